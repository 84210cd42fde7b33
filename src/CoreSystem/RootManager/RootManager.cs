/*
 * Drives a graph of game-flow nodes. A persistent singleton holds the loaded node data, and a
 * coroutine walks from the saved current node until it loads a scene or the walk ends.
 * InitRootManager has to run before any processing, because it stores the data set, the event
 * handlers and the start node, and the routing state lives in the save set reached through
 * GameDataSaveSet. StartProcessExec is a small state machine over mode 0 (init), 1 (enter node), 2
 * (route to an out node) and 99, and it loops until the mode drops below zero. Event hooks are
 * called by name through EventClassBase objects, and their int results steer the branch taken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using CoreSystem.SoundManager;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// The negative order makes this Awake run ahead of scripts with the default order, so Instance
    /// is set before their Awake reads it.
    /// </summary>
    [DefaultExecutionOrder(-800)]
    public class RootManager : MonoBehaviour
    {
        /// <summary>
        /// StartProcessExec sets this to true on every pass of its loop, and nothing in this class
        /// clears it.
        /// </summary>
        public static bool isStart;

        public bool LogerEditor = true;
        /// <summary>
        /// Inside StartProcessExec the coroutine's own mode parameter shadows this field.
        /// </summary>
        public int mode;

        /// <summary>
        /// Holds the node set for the file named in loadedNodeFile. StartProcessExec replaces it
        /// when the current node's file changes.
        /// </summary>
        private NodeDataSave _nodedatas = new NodeDataSave();
        private NodeSystemDataSave _nodesystemdatas;
        private RootManagerDatas _rootManagerDatas;

        /// <summary>
        /// Maps a node's sceneType to its scene file and handler name. AddNodeType fills it from
        /// attributes on DefaultRootClass, and index 0 is an empty entry.
        /// </summary>
        private Dictionary<int, NodeType> _sceneTypes = new Dictionary<int, NodeType>();

        private EventClassBase _nodeEvent;
        /// <summary>
        /// Extra handlers that run after _nodeEvent when EventCallsNcalc includes them. Each one
        /// receives the result left by the one before it.
        /// </summary>
        private HashSet<EventClassBase> _nodeEvents;

        private EventClassBase _sceneEvent;
        private static RootManager _instance;
        private BgmSetting _BgmSetting = new BgmSetting();
        /// <summary>
        /// Static, so it outlives scene loads and new instances. Its "none" start value makes the
        /// first pass with a real file name load that file's node data.
        /// </summary>
        private static string loadedNodeFile = "none";
        public static readonly string titleSceneName = "TitleScene";

        public NodeDataSave nodedatas { get { return _nodedatas; } }
        public NodeSystemDataSave nodesystemdatas { get { return _nodesystemdatas; } }
        public RootManagerDatas rootManagerDatas { get { return _rootManagerDatas; } }

        /// <summary>
        /// All routing state (current, next and previous node, over, overflag, recallList) lives in
        /// this shared save set, not in this component. It is fetched again on each access.
        /// </summary>
        private RootManagerSaveSet _saves
        {
            get { return (GameDataSaveSet.Instance != null) ? GameDataSaveSet.Instance.rootManagerSaveSet : null; }
        }

        public EventClassBase NodeEvent { get { return _nodeEvent; } }
        public HashSet<EventClassBase> NodeEvents { get { return _nodeEvents; } }

        public EventClassBase SceneEvent { get { return _sceneEvent; } }

        public static RootManager Instance => _instance;

        /// <summary>
        /// Loads a TextAsset from a Resources path and parses its text as JSON. It returns null
        /// when the asset is missing, and it is static, so it needs no instance.
        /// </summary>
        public static RootManagerDatas ReadData(string fn)
        {
            RootManagerDatas data = null;
            TextAsset ta = Resources.Load<TextAsset>(fn);
            if (ta != null)
            {
                data = BinaryLoad.JsonToObject<RootManagerDatas>(ta.text);
            }

            Debug.Log("ReadData({0}) = {1}".Params(fn, data));
            return data;
        }

        void Awake()
        {
            // A second copy, such as one in a scene loaded later, destroys its own GameObject, so
            // only the first instance is kept.
            if (_instance != null)
            {
                Destroy(this.gameObject);
                return;
            }

            _instance = this;
            // Keeps this object alive across Single-mode scene loads, along with any
            // StartProcessExec coroutine running on it.
            DontDestroyOnLoad(this.gameObject);
            Debug.Log("RootManager.Standby".Green());
        }

        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// Initialises, then starts the walk in mode 0, which runs the node's init events before
        /// entering it.
        /// </summary>
        public void StartRootManager(RootManagerDatas sv, EventClassBase nod, EventClassBase sce, HashSet<EventClassBase> nods)
        {
            InitRootManager(sv, nod, sce, nods);
            StartProcess(0);
        }


        public void InitRootManager(RootManagerDatas sv, EventClassBase nod, EventClassBase sce, HashSet<EventClassBase> nods)
        {
            // Dictionary.Add throws on a repeated key, so InitRootManager must run only once per
            // instance.
            AddNodeType(_sceneTypes);
            _nodeEvent = nod;
            _sceneEvent = sce;
            _nodeEvents = nods;
            _rootManagerDatas = sv;
            // Runs only on the first init. It takes the node-system settings from the data set,
            // builds a version string such as "1.2 beta" from the three version fields, and points
            // the current node at guid "init" in the start file.
            if (_nodesystemdatas == null)
            {
                _nodesystemdatas = _rootManagerDatas.nodeSystem;
                GameDatas.Instance.gameVersion = string.Format("{0}.{1} {2}", _nodesystemdatas.gameVersions.gameMajor, _nodesystemdatas.gameVersions.gameMiner, _nodesystemdatas.gameVersions.gameString);
                _saves.nextNode.Reset();
                _saves.currentNode.Set("init", _nodesystemdatas.startNode);
            }

            // A loaded save may carry an empty file name. Falling back to the start file gives
            // StartProcessExec a file to load node data from.
            if (string.IsNullOrEmpty(_saves.currentNode.file))
            {
                _saves.currentNode.file = _nodesystemdatas.startNode;
            }

            GameDatas.Instance.SaveloadUserCheckAll();
        }
        
        /// <summary>
        /// Reflects over the members declared on DefaultRootClass. Each
        /// RootManagerSceneTypeAttribute adds an entry under its Index, and the member name plus
        /// "()" becomes the event name passed to callFunction later. A repeated Index throws.
        /// </summary>
        private void AddNodeType(Dictionary<int, NodeType> nt)
        {
            nt.Add(0, new NodeType("-", string.Empty, string.Empty));
            var dData = typeof(DefaultRootClass).GetMembers(
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.DeclaredOnly);
            foreach (System.Reflection.MemberInfo dExMethod in dData)
            {
                var dCustomAttributes = dExMethod.GetCustomAttributes(typeof(RootManagerSceneTypeAttribute), false);
                foreach (RootManagerSceneTypeAttribute dAttribute in dCustomAttributes)
                {
                    nt.Add(dAttribute.Index, new NodeType(dAttribute.Types, dExMethod.Name + "()", dAttribute.Files));
                }
            }
        }

        /// <summary>
        /// Enters the current node directly in mode 1, which skips the init events of mode 0.
        /// </summary>
        public void StartProcess()
        {
            StartProcess(1);
        }
        
        public void StartProcess(int n)
        {
            // Each call starts a separate coroutine, so several walks can run at once if callers
            // overlap.
            StartCoroutine(StartProcessExec(n));
        }

        IEnumerator StartProcessExec(int mode)
        {
            // The first pass runs one frame after the call, not inside it.
            yield return null;

            // Each pass re-reads the current node, acts according to mode and sets the next mode,
            // and any negative mode ends the coroutine. Example: mode 0 sets mode 1, then a plain
            // node in mode 1 loads its scene and sets -1.
            while (mode >= 0)
            {
                Debug.Log("StartProcess({0}) = {1}".Params(mode, _saves.currentNode.guid).Cyan());
                isStart = true;
                // Node data is swapped only when the file changes and is not empty. If the data
                // set has no entry for that file, the old node set stays, but loadedNodeFile still
                // records the new name.
                if (loadedNodeFile != _saves.currentNode.file && !string.IsNullOrEmpty(_saves.currentNode.file))
                {
                    NodeDataSave nz = _rootManagerDatas.GetNodeDataSave(_saves.currentNode.file);
                    _nodedatas = (nz != null) ? nz : _nodedatas;
                    loadedNodeFile = _saves.currentNode.file;
                }

                RootManagerDataNode nd = _nodedatas.FindNodesGuid(_saves.currentNode.guid);

                // An unknown guid logs an error and leaves the loop at once, without changing
                // status.
                if (nd == null)
                {
                    Debug.LogError("RootManagerDataNode.Null = {0}({1})".Params(_saves.currentNode.file, _saves.currentNode.guid));
                    break;
                }

                // Mode 12 nodes are passed through to their default out node. If that guid is not
                // found, nd becomes null and processing ends.
                while (nd != null && nd.nodeModeType == 12)
                {
                    _saves.currentNode.guid = nd.GetDefaultGuid("");
                    nd = _nodedatas.FindNodesGuid(_saves.currentNode.guid);
                }

                Debug.Log("RootManager.Start -> {0}.{1} ({2})".Params(_saves.currentNode.file, nd?.Name, _saves.currentNode.guid).Cyan());


                // nd is null here only after a mode-12 chain led to a missing guid.
                if (nd != null)
                {
                    switch (mode)
                    {
                        // Marks the node as visited and records status 1 and its names. It then
                        // runs the built-in init hook and the node's own pre events with the Init
                        // type, ignores their results and moves to mode 1.
                        case 0:
                            /* システムNode */
                            SetIsNode();
                            _saves.status = 1; /* Start */
                            _saves.NodeName = nd.Name;
                            _saves.loadSceneName = nd.sceneName;
                            if (nd.saveTitle != 0)
                            {
                                // saveTitle 0 keeps the current save name. Any other value indexes
                                // the system's saveTitle list.
                                _saves.SaveName = _nodesystemdatas.saveTitle[nd.saveTitle];
                            }

                            EventCallsNcalc("OnNodeInitEvent()", nd, EventClassBase.EventType.Init, false);
                            EventCallsNcalc(nd.nodePreEvent, nd, EventClassBase.EventType.Init, true);
                            mode = 1;
                            break;

                        case 1:
                            /* Scene */
                            CoreSystem.SoundManager.SoundManager5.Instance.StopSoundAll();
                            SetIsNode();
                            _saves.status = 3; /* inNode */
                            if (nd.saveTitle != 0)
                            {
                                _saves.SaveName = _nodesystemdatas.saveTitle[nd.saveTitle];
                            }

                            _saves.NodeName = nd.Name;
                            // Precomputes the default route: the guid of the "next" out node,
                            // otherwise that of the first out node. With no out nodes, the old
                            // nextNode guid is kept.
                            _saves.nextNode.guid = nd.GetDefaultGuid(_saves.nextNode.guid);
                            _saves.nextNode.file = _saves.currentNode.file;
                            Debug.Log("RootManager.InNode " + _saves.prevNode.file + "{" + _saves.prevNode.guid + "} --> " + _saves.currentNode.file + "." + _saves.currentNode.guid);

                            // A positive result from the pre-tag hook picks an out node by
                            // one-based index, just as skipNode does, and skipNode wins when both
                            // are set. Example: ev 2 sets over to outNode[1].name and routes in
                            // mode 2.
                            int ev = EventCallsNcalc("OnTagEventPre()", nd, EventClassBase.EventType.Tag, false);
                            /* スキップ処理 */
                            if (nd.skipNode > 0)
                            {
                                // skipNode is one-based, so a skipNode of 1 selects outNode[0].
                                _saves.over = nd.outNode[nd.skipNode - 1].name;
                                mode = 2;
                            }
                            else if (ev > 0)
                            {
                                _saves.over = nd.outNode[ev - 1].name;
                                mode = 2;
                            }
                            else if (nd.nodeModeType == 1)
                            {
                                // Type 1 calls the scene handler's Setinitialize. If sceneOption
                                // holds a node id, it jumps to that node in the start file and
                                // re-enters; otherwise it routes by out nodes. int.Parse throws on
                                // non-numeric text.
                                _sceneEvent.callFunction("Setinitialize()", new object[] { _saves, nd, EventClassBase.EventType.Scene, -1 });
                                if (!string.IsNullOrEmpty(nd.sceneOption))
                                {
                                    string guid = _nodedatas.FindGuid(int.Parse(nd.sceneOption));
                                    _saves.nextNode.Set(guid, _nodesystemdatas.startNode);
                                    _saves.prevNode.Set(_saves.currentNode);
                                    _saves.currentNode.Set(_saves.nextNode);
                                    mode = 1;
                                }
                                else
                                {
                                    mode = 2;
                                }
                            }
                            else if (nd.nodeModeType == 10)
                            {
                                // 一時停止
                                EventCallsNcalc("OnNodePreEvent()", nd, EventClassBase.EventType.Pre, false);
                                EventCallsNcalc(nd.nodePreEvent, nd, EventClassBase.EventType.Pre, true);
                                // Type 10 moves to guid "end" in the start file after its pre
                                // events, and prevNode keeps the node being left.
                                _saves.nextNode.Set("end", _nodesystemdatas.startNode);
                                _saves.prevNode.Set(_saves.currentNode);
                                _saves.currentNode.Set(_saves.nextNode);
                                mode = 1;
                            }
                            else if (nd.nodeModeType == 9)
                            {
                                // タイトルへ
                                EventCallsNcalc("OnNodePreEvent()", nd, EventClassBase.EventType.Pre, false);
                                EventCallsNcalc(nd.nodePreEvent, nd, EventClassBase.EventType.Pre, true);
                                // Type 9 moves to guid "title" in the start file after its pre
                                // events, then re-enters in mode 1.
                                _saves.nextNode.Set("title", _nodesystemdatas.startNode);
                                _saves.prevNode.Set(_saves.currentNode);
                                _saves.currentNode.Set(_saves.nextNode);
                                mode = 1;
                            }
                            else if (nd.nodeModeType == 11)
                            {
                                /* ゲームオーバー */
                                mode = -1; /* 終了 */

                            }
                            else if (nd.nodeModeType == 7)
                            {
                                // Type 7 enters a sub file. The caller is stored in recallList
                                // under the sub file's name, and the walk restarts at guid "start"
                                // there. Entering the same sub file again before it returns
                                // overwrites the stored caller.
                                Debug.Log("RootManager.SubNext " + _saves.currentNode.file + "(" + _saves.currentNode.guid + ") --> " + nd.subFile + "(0)");
                                EventCallsNcalc("OnNodePreEvent()", nd, EventClassBase.EventType.Pre, false);
                                EventCallsNcalc(nd.nodePreEvent, nd, EventClassBase.EventType.Pre, true);
                                _saves.recallList[nd.subFile] = new RootManagerSaveSet.isNodeData(_saves.currentNode);
                                _saves.currentNode.Set("start", nd.subFile);
                                mode = 1;
                            }
                            else if (nd.nodeModeType == 6)
                            {
                                // Type 6 returns from a sub file. With an entry for the current
                                // file, currentNode goes back to the stored caller and the entry
                                // is removed. The next pass then routes that type-7 caller in mode
                                // 2 to its default out node; without an entry, the type-6 node
                                // routes itself.
                                if (!string.IsNullOrEmpty(_saves.currentNode.file))
                                {
                                    if (_saves.recallList.ContainsKey(_saves.currentNode.file))
                                    {
                                        RootManagerSaveSet.isNodeData nr = _saves.recallList[_saves.currentNode.file];
                                        Debug.Log("RootManager.SubRetrun " + _saves.currentNode.file + "(" + _saves.currentNode.guid + ") --> " + nr.file + "(" + nr.guid + ")");
                                        _saves.recallList.Remove(_saves.currentNode.file);
                                        _saves.currentNode.Set(nr);
                                    }
                                    mode = 2;
                                }
                                else
                                {
                                    mode = -1; /* 終了 */
                                }
                            }
                            else
                            {
                                // 通常の処理
                                bool eventSkip = false;

                                // For normal nodes, the scene handler's pre hook runs first and
                                // its result is ignored. The built-in and node pre events may each
                                // return a control code, and the last one that is not -1 wins.
                                _sceneEvent.callFunction("OnNodePreEvent()", new object[] { _saves, nd, EventClassBase.EventType.Scene, -1 });
                                int ix = -1; int ixr = -1;
                                ixr = EventCallsNcalc("OnNodePreEvent()", nd, EventClassBase.EventType.Pre, false);
                                ix = (ixr != -1) ? ixr : ix;
                                ixr = EventCallsNcalc(nd.nodePreEvent, nd, EventClassBase.EventType.Pre, true);
                                ix = (ixr != -1) ? ixr : ix;

                                // Codes: 1 ends the walk without loading, 2 routes at once, and 3
                                // re-enters mode 1 on whatever currentNode is now. SetToRootNode
                                // returns 3 after moving currentNode, so a hook can jump by
                                // returning its result. Other values go on to scene loading.
                                if (ix == 1)
                                {
                                    eventSkip = true; /* 強制Sceneスキップ */
                                    mode = -1;
                                }
                                else if (ix == 2)
                                {
                                    mode = 2; /* 強制移動 */
                                }
                                else if (ix == 3)
                                {
                                    eventSkip = true;
                                    mode = 1;
                                }
                                else
                                {
                                    // The scene file comes from the sceneType table, and the
                                    // node's own sceneName overrides it unless that name is empty
                                    // or "-".
                                    if (_sceneTypes.ContainsKey(nd.sceneType))
                                    {
                                        _saves.loadSceneName = _sceneTypes[nd.sceneType].Files;
                                    }
                                    else
                                    {
                                        _saves.loadSceneName = string.Empty;
                                    }

                                    if (!string.IsNullOrEmpty(nd.sceneName) && nd.sceneName != "-")
                                    {
                                        _saves.loadSceneName = nd.sceneName;
                                    }

                                    Debug.Log("loadSceneName= [" + _saves.loadSceneName + "]");

                                    // With no scene name there is nothing to load, so the node
                                    // counts as skipped.
                                    if (string.IsNullOrEmpty(_saves.loadSceneName))
                                    {
                                        eventSkip = true; /* Sceneスキップ */
                                    }
                                    else if (_sceneTypes.ContainsKey(nd.sceneType) && !string.IsNullOrEmpty(_sceneTypes[nd.sceneType].Events))
                                    {
                                        // A sceneType with a handler name gets a call on the scene
                                        // handler, and a positive int result skips the scene. A
                                        // non-null result that is not an int throws on the cast.
                                        var sr = _sceneEvent.callFunction(_sceneTypes[nd.sceneType].Events, new object[] { _saves, nd, EventClassBase.EventType.Scene, -1 });
                                        if (sr != null)
                                        {
                                            if ((int)sr > 0)
                                            {
                                                eventSkip = true;
                                            }
                                        }
                                    }

                                    if (!eventSkip)
                                    {
                                        if (!string.IsNullOrEmpty(_saves.loadSceneName))
                                        {
                                            // These BGM values are stored for scene code to read
                                            // through GetBgmSetting after the load. A MainBgm
                                            // without '/' gets the musicaudio/ prefix.
                                            _BgmSetting.bgmStop = nd.stopBgm;
                                            _BgmSetting.bgmMain = addPath(nd.MainBgm, "musicaudio/");
                                            _BgmSetting.bgmRestor = nd.restorBgm;
                                            _BgmSetting.bgmFadeIn = nd.fadeInBgm;
                                            _BgmSetting.bgmFadeOut = nd.fadeOutBgm;
                                            // The walk waits for LoadScene to finish its frames
                                            // and then ends with mode -1.
                                            yield return LoadScene(_saves.loadSceneName); /* 遊びの始まり */
                                        }

                                        mode = -1;
                                    }
                                    else if (nd.outNode.Count > 0)
                                    {
                                        mode = 2; /* 移動 */
                                    }
                                    else
                                    {
                                        mode = -1; /* 該当なし */
                                    }
                                }
                            }
                            break;

                        case 2:
                            /* outNode Routing */
                            if (nd.nodeModeType == 7)
                            {
                                // A type-7 node reached here, such as a caller resumed after its
                                // sub file returned, gets its default out node in its own file as
                                // the next node. OnEndNode can still override this with overflag
                                // or over.
                                _saves.nextNode.guid = nd.GetDefaultGuid("");
                                _saves.nextNode.file = _saves.currentNode.file;
                            }

                            // OnEndNode returns 1 to enter the chosen node, or -1 when there are
                            // no out nodes.
                            mode = OnEndNode(nd, true);
                            break;

                        // Mode 99 runs the node's pre events with the End type. It then jumps to
                        // the guid FindGuid returns for the save's debug value and resets debug to
                        // -1 before entering.
                        case 99:
                            _saves.status = 1; /* Start */
                            _saves.NodeName = nd.Name;
                            _saves.loadSceneName = nd.sceneName;
                            _saves.SaveName = _nodesystemdatas.saveTitle[nd.saveTitle];
                            EventCallsNcalc(nd.nodePreEvent, nd, EventClassBase.EventType.End, true);
                            _saves.currentNode.guid = _nodedatas.FindGuid(_saves.debug);
                            _saves.debug = -1;
                            mode = 1;
                            break;
                    }
                }
                else
                {
                    mode = -1; /* 終了 */
                }
            }
        }
        
        /// <summary>
        /// Loads the scene named by the save's loadSceneName in Single mode, with a frame yield
        /// before and after the load call.
        /// </summary>
        IEnumerator LoadScene(string s)
        {
            yield return null;
            SceneManager.LoadScene(_saves.loadSceneName, LoadSceneMode.Single);
            yield return null;
            Debug.Log("SceneManager.LoadSceneAsync = {0}".Params(_saves.loadSceneName).Yellow());
        }
        
        /// <summary>
        /// When the node has out nodes, ev true first runs the post events: the tag hook, then the
        /// node's post list with the extra handlers, then the built-in post hook. It then advances
        /// currentNode and returns 1. With no out nodes it sets status 6 and returns -1.
        /// </summary>
        private int OnEndNode(RootManagerDataNode nd, bool ev)
        {
            if (nd.outNode.Count > 0)
            {
                _saves.status = 5; // * Next */
                if (ev)
                {
                    EventCallsNcalc("OnTagEventPost()", nd, EventClassBase.EventType.Tag, false);
                    EventCallsNcalc(nd.nodePostEvent, nd, EventClassBase.EventType.Post, true);
                    EventCallsNcalc("OnNodePostEvent()", nd, EventClassBase.EventType.Post, false);
                }

                // Picks the next guid by priority: overflag slot flagType-1, then over, otherwise
                // the nextNode already set. Example: flagType 2 with overflag[1] "win" makes
                // nextNode the guid of out node "win", or of "next" if there is no "win".
                if (nd.flagType > 0 && !string.IsNullOrEmpty(_saves.overflag[nd.flagType - 1]))
                { /* nextの固定化 */
                    _saves.nextNode.guid = nd.GetNodeGuid(_saves.overflag[nd.flagType - 1]);
                }
                else if (!string.IsNullOrEmpty(_saves.over))
                { /* nextの固定化 */
                    _saves.nextNode.guid = nd.GetNodeGuid(_saves.over);
                }

                // over is cleared unless the node sets overthrow, in which case the chosen route
                // name carries over to the next node.
                if (!nd.overthrow)
                {
                    _saves.over = string.Empty;
                }
                Debug.Log("RootManager.Next {0}.{1} -> {2}({3})".Params(_saves.currentNode.file, nd.Name, _saves.nextNode.file, _saves.nextNode.guid).Yellow());
                // prevNode takes the node being left before currentNode moves on. nextNode keeps
                // its value, including its file.
                _saves.prevNode.Set(_saves.currentNode);
                _saves.currentNode.Set(_saves.nextNode);
                GameDatas.isLoaded = false;
                return 1;
            }
            else
            {
                _saves.status = 6; // * End */
                return -1; /* 終了 */
            }
        }

        public BgmSetting GetBgmSetting()
        {
            return _BgmSetting;
        }

        /// <summary>
        /// The default fade times match the 0.5 defaults on RootManagerDataNode.
        /// </summary>
        public class BgmSetting
        {
            public bool bgmStop = false;
            public string bgmMain = string.Empty;
            public bool bgmRestor = false;
            public float bgmFadeIn = 0.5f;
            public float bgmFadeOut = 0.5f;
        }

        public class RootManagerControl
        {
            public bool eventSkip;
            public int Result;
            public RootManagerControl()
            {
                eventSkip = false;
                Result = 0;
            }
        }

        /// <summary>
        /// Calls each option that contains '@', using the text before its first '@' as the event
        /// name, on _nodeEvent and then on every extra handler. Each call gets the running result
        /// and may replace it. Options without '@' are skipped, and the result is -1 if nothing
        /// answers.
        /// </summary>
        private int EventCalls(RootManagerDataNode nd, EventClassBase.EventType tp)
        {
            int ixr = -1;
            foreach (string opt in nd.options)
            {
                if (opt.IndexOf('@') == -1)
                {
                    continue;
                }

                string[] evopt = opt.Split('@');
                object x = _nodeEvent.callFunction(evopt[0], new object[] { _saves, nd, tp, ixr });
                ixr = (x != null) ? (int)x : ixr;
                foreach (EventClassBase e in _nodeEvents)
                {
                    object xx = e.callFunction(evopt[0], new object[] { _saves, nd, tp, ixr });
                    ixr = (xx != null) ? (int)xx : ixr;
                }
            }

            return ixr;
        }

        /// <summary>
        /// Runs a ';'-separated list of event names, skipping any that hold '#'. Empty input
        /// returns -1. With includeNodeEvents false only _nodeEvent is called. A non-null result that is not an
        /// int throws on the cast.
        /// </summary>
        private int EventCallsNcalc(string ev, RootManagerDataNode nd, EventClassBase.EventType tp, bool includeNodeEvents)
        {
            int ixr = -1;
            if (string.IsNullOrEmpty(ev))
            {
                return ixr;
            } /* blank */
            // TrimEnd removes trailing ';', so "A();B();" gives two names rather than an empty
            // third.
            string[] evSeq = ev.TrimEnd(';').Split(';');
            foreach (string opt in evSeq)
            {
                if (opt.IndexOf('#') != -1)
                {
                    continue;
                }

                // The running result goes in as the fourth argument, so each hook sees the code
                // left by the earlier ones.
                object x = _nodeEvent.callFunction(opt, new object[] { _saves, nd, tp, ixr });
                ixr = (x != null) ? (int)x : ixr;
                if (includeNodeEvents)
                {
                    foreach (EventClassBase e in _nodeEvents)
                    {
                        object xx = e.callFunction(opt, new object[] { _saves, nd, tp, ixr });
                        ixr = (xx != null) ? (int)xx : ixr;
                    }
                }
            }

            return ixr;
        }

        /// <summary>
        /// Loads loadSceneName asynchronously with activation held back. Progress stops at 0.9
        /// while activation is held, so the loop waits for that point, pauses one real-time second
        /// and then lets the scene activate.
        /// </summary>
        IEnumerator loadStart()
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(_saves.loadSceneName);
            async.allowSceneActivation = false;
            while (async.progress < 0.9f)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSecondsRealtime(1f);
            async.allowSceneActivation = true;
            yield return null;
        }

        /// <summary>
        /// Adds pt only to a bare name: "theme" becomes "musicaudio/theme", "bgm/theme" stays as it
        /// is, and a null or empty input gives an empty string.
        /// </summary>
        private string addPath(string dat, string pt)
        {
            string rt = string.Empty;
            if (!string.IsNullOrEmpty(dat))
            {
                rt = dat;
                if (!rt.Contains("/"))
                {
                    rt = pt + rt;
                }
            }
            return rt;
        }

        /// <summary>
        /// Records the current file and guid in isNodes, and a pair already listed is not added
        /// again. addInit runs on every call, before the check.
        /// </summary>
        public void SetIsNode()
        {
            _saves.addInit();
            RootManagerSaveSet.isNodeData isd = _saves.isNodes.Find(a => a.file == _saves.currentNode.file && a.guid == _saves.currentNode.guid);
            if (isd != null)
            {
                return;
            }
            _saves.isNodes.Add(new RootManagerSaveSet.isNodeData(_saves.currentNode));
        }

        /// <summary>
        /// Both look up the node set loaded for the current file, not the whole data set.
        /// </summary>
        public static string GetIdToGuid(int s) { return Instance.nodedatas.FindGuid(s); }
        public static string GetNameToGuid(string s) { return Instance.nodedatas.FindGuid(s); }
        public RootManagerDataNode GetCurrentNode()
        {
            return _nodedatas.FindNodesGuid(_saves.currentNode.guid);
        }

        /// <summary>
        /// If the current guid is not in the loaded node set, nd is null and this call throws.
        /// </summary>
        public bool IsOutNode(string s)
        {
            RootManagerDataNode nd = GetCurrentNode();
            Debug.Log("IsOutNode(" + s + ")= " + nd.IsOutNode(s));
            return nd.IsOutNode(s);
        }

        public static void startRootNode()
        {
            Instance.StartProcess(1);
        }

        /// <summary>
        /// Routes the current node through OnEndNode, which runs its post events and follows
        /// nextNode unless over or overflag names another route.
        /// </summary>
        private void _GoNode()
        {
            StartProcess(2); // end 
        }
        public static void GoNode()
        {
            if (Instance != null)
            {
                Instance._GoNode();
            }
        }

        /// <summary>
        /// over makes OnEndNode pick the out node with this name. It falls back to "next" when no
        /// out node has the name, and to an empty guid if there is no "next" either.
        /// </summary>
        private void _GoNode(string s)
        {
            _saves.over = s;
            StartProcess(2); // end 
        }

        public static void GoNode(string s)
        {
            if (Instance != null)
            {
                Instance._GoNode(s);
            }
        }

        /// <summary>
        /// n is zero-based here, while a node's flagType is one-based, so flagType 1 reads slot 0.
        /// </summary>
        private void _SetOverflag(int n, string s)
        {
            _saves.overflag[n] = s;
        }


        public static void SetOverflag(int n, string s)
        {
            if (Instance != null)
            {
                Instance._SetOverflag(n, s);
            }
        }

        private void _SetOver(string s)
        {
            _saves.over = s;
        }


        public static void SetOver(string s)
        {
            if (Instance != null)
            {
                Instance._SetOver(s);
            }
        }

        /// <summary>
        /// Resolves an id within the current file through the node-system data, then routes to it.
        /// </summary>
        private void _GoNextNode(int n)
        {
            GoNextNode(nodesystemdatas.FindGuid(n, _saves.currentNode.file));
        }

        public static void GoNextNode(int n)
        {
            if (Instance != null)
            {
                Instance._GoNextNode(n);
            }
        }

        /// <summary>
        /// nextNode.file keeps its earlier value, normally the current file set in mode 1. An
        /// overflag matching the node's flagType still takes priority in OnEndNode.
        /// </summary>
        private void _GoNextNode(string n)
        {
            _saves.nextNode.guid = n;
            _saves.over = string.Empty;
            StartProcess(2);
        }

        public static void GoNextNode(string n)
        {
            if (Instance != null)
            {
                Instance._GoNextNode(n);
            }
        }
        

        /// <summary>
        /// Both look up a guid inside the named file through the node-system data.
        /// </summary>
        public string GetFileGuid(int n, string s) { return nodesystemdatas.FindGuid(n, s); }
        public string GetFileGuid(string n, string s) { return nodesystemdatas.FindGuid(n, s); }

        private void _GoToNode(int n, string s)
        {
            GoToNodeGuid(GetFileGuid(n, s), s);
        }

        public static void GoToNode(int n, string s)
        {
            if (Instance != null)
            {
                Instance._GoToNode(n, s);
            }
        }
        private void _GoToNode(string n, string s)
        {
            GoToNodeGuid(GetFileGuid(n, s), s);
        }

        public static void GoToNode(string n, string s)
        {
            if (Instance != null)
            {
                Instance._GoToNode(n, s);
            }
        }

        /// <summary>
        /// An empty file or guid leaves that part of currentNode unchanged. The jump skips the left
        /// node's post events and does not update prevNode.
        /// </summary>
        public void GoToNodeGuid(string n, string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                _saves.currentNode.file = s;
            }
            if (!string.IsNullOrEmpty(n))
            {
                _saves.currentNode.guid = n;
            }

            _saves.over = string.Empty;
            Instance.StartProcess(1);
        }

        /// <summary>
        /// Moves currentNode like GoToNodeGuid but starts nothing, and returns 3, the pre-event
        /// code that makes StartProcessExec re-enter mode 1. A negative n keeps the guid. The id
        /// lookup uses the loaded node set, not file s.
        /// </summary>
        public int SetToRootNode(int n, string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                _saves.currentNode.file = s;
            }
            if (n > -1)
            {
                _saves.currentNode.guid = Instance.nodedatas.FindGuid(n);
            }

            _saves.over = string.Empty;
            return 3;
        }

        /// <summary>
        /// Only sets over, so the route takes effect at the next OnEndNode.
        /// </summary>
        private void _NextRootNode(string s) { _saves.over = s; }
        public static void NextRootNode(string s)
        {
            if (Instance != null) { Instance._NextRootNode(s); }
        }

        /// <summary>
        /// Enters guid "title" in the system's rootFile, clearing over.
        /// </summary>
        private void _GoToTitle()
        {
            GoToNodeGuid("title", Instance._nodesystemdatas.rootFile);
        }

        public static void GoToTitle()
        {
            if (Instance != null)
            {
                Instance._GoToTitle();
            }
        }
    }

}
