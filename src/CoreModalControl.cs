/*
 * Manages a stack of modal UI panels, which are GameObjects carrying ICoreModalControl, and sends
 * player input to whichever panel is active. Awake collects the panels in the active scene and
 * turns off their raycasts. MainLoop waits for IsReady, loads extra scenes additively and awaits
 * each panel's OnLoadAsset. It then starts the BGM and only after that lets queued requests run.
 * Open and close requests never act directly: they enqueue CueModals steps, and ModalUpdater
 * starts these one at a time from Update only while the state is Standby. The open, close and
 * action steps set a busy state and return to Standby when they finish, so transitions run in
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreSystem;
using CoreSystem.RootManager;
using CoreSystem.SoundManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Awake, Start and Update of this component run after those of scripts at the default order 0.
/// </summary>
[DefaultExecutionOrder(500)]
public class CoreModalControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; a second instance's Awake replaces the first.
    /// </summary>
    static CoreModalControl _instance = null;

    public static CoreModalControl Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Gate for MainLoop, which polls it every frame; Awake resets it to false, so other code must
    /// set it true before setup continues.
    /// </summary>
    public static bool IsReady = false;

    /// <summary>
    /// Update ignores all input until MainLoop sets this true; RestorModal sets it false once the
    /// modal stack empties.
    /// </summary>
    public bool IsStartInput = false;

    /// <summary>
    /// Standby is the only state in which ModalUpdater starts the next queued step; every other
    /// state holds the queue.
    /// </summary>
    public enum State
    {
        Start, //起動時
        Setting, //初期設定
        Standby, //待機中 
        modeling, //モーダル中

        Open, //モーダルを開く途中
        Close, //モーダルを閉じる途中
        OpenClose, //モーダルを変更する処理途中
        Execute, //モーダル命令実行処理中
        PreOpen, //前画面有効

        CloseAdd,

        Action,
        LoadScene,

        Quit,
    }

    State _State = State.Start;

    public State ModalState
    {
        get
        {
            return _State;
        }
    }

    [SerializeField]
    UnityEngine.EventSystems.EventSystem _EventSystemTarget;

    public UnityEngine.EventSystems.EventSystem EventSystemTarget
    {
        get
        {
            return _EventSystemTarget;
        }
    }

    [SerializeField]
    GameObject _avtiveGameObject;

    /// <summary>
    /// Cached ICoreModalControl of the active panel; input forwarding and open/close callbacks go
    /// through it.
    /// </summary>
    ICoreModalControl _avtiveControlBase;

    public GameObject avtiveGameObject
    {
        get
        {
            return _avtiveGameObject;
        }
        // Always set through this property so the cached interface matches the object; an object
        // without ICoreModalControl leaves the cache null, and the Call* forwarders then do
        // nothing.
        set
        {
            if (value != null)
            {
                _avtiveGameObject = value;
                _avtiveControlBase = avtiveGameObject.GetComponent<ICoreModalControl>();
            }
            else
            {
                _avtiveGameObject = null;
                _avtiveControlBase = null;
            }
        }
    }

    /// <summary>
    /// Registry of panels that may be opened; activeModal and RestorModal ignore objects not in it,
    /// and name lookups return the first match.
    /// </summary>
    List<GameObject> _controlList = new List<GameObject>();

    /// <summary>
    /// The array getters return copies, so changing them does not touch the internal collections.
    /// </summary>
    public GameObject[] controlList
    {
        get
        {
            return _controlList.ToArray();
        }
    }

    /// <summary>
    /// Top is the most recently opened panel; activeModalExec pushes when its step runs, while
    /// RestorModal and switchModal pop as soon as a close is queued.
    /// </summary>
    Stack<GameObject> _modalStack = new Stack<GameObject>();

    public GameObject[] modalStack
    {
        get
        {
            return _modalStack.ToArray();
        }
    }

    Stack<GameObject> _modalButton = new Stack<GameObject>();

    public GameObject[] modalButton
    {
        get
        {
            return _modalButton.ToArray();
        }
    }

    /// <summary>
    /// One queued step: the coroutine to run and the panel it concerns, or null for plain actions;
    /// an empty or null id is replaced with a new GUID.
    /// </summary>
    public class CueModals
    {
        public string id;
        public GameObject obj;
        public IEnumerator action;

        public CueModals(GameObject o, IEnumerator a, string i)
        {
            obj = o;
            action = a;
            if (string.IsNullOrEmpty(i))
            {
                id = System.Guid.NewGuid().ToString();
            }
            else
            {
                id = i;
            }
        }
    }

    /// <summary>
    /// FIFO of pending steps; ModalUpdater starts at most one per frame.
    /// </summary>
    Queue<CueModals> _modalCue = new Queue<CueModals>();

    public CueModals[] modalCue
    {
        get
        {
            return _modalCue.ToArray();
        }
    }

    /// <summary>
    /// Copied into _LockInput in Awake, so it sets whether input starts enabled.
    /// </summary>
    public bool startLockInput = true;

    public bool isLockInput
    {
        get
        {
            return _LockInput;
        }
    }

    public bool isInputLockInput
    {
        get
        {
            return _InputLockInput;
        }
    }

    public string startGameObject;
    /// <summary>
    /// Scene names MainLoop loads additively; its loop reads Length, so the array must not be null.
    /// </summary>
    public string[] addSceneList;

    /// <summary>
    /// Forwards the selection backup kept by ExpanderEventBase.
    /// </summary>
    public GameObject backupSelectTarget
    {
        get
        {
            return CoreSystem.Expander.ExpanderEventBase.backupSelectTarget;
        }
    }

    public bool focusActive = true;

    [SerializeField]
    private GameObject _defaultHelpPrefab;

    public GameObject HelpObject;

    /// <summary>
    /// Reference resolution SetCanvasScaler applies, 1280x720 unless changed in the inspector.
    /// </summary>
    [SerializeField]
    private Vector2 m_ScreenSize = new Vector2(1280f, 720f);

    //トランザクション中
    bool _masterLockInput = false;

    //白紙中
    bool _LockInput = false;

    //キーアウトを無効
    bool _InputLockInput = false;

    //キャンセル処理中
    bool _UnLockInputCancel = false;

    public static void SetfocusActiveSelect()
    {
        focusActiveSelect = true;
    }

    /// <summary>
    /// Looks the object up with GameObject.Find and does nothing when no active object matches.
    /// </summary>
    public static void SetfocusActiveSelect(string g)
    {
        GameObject go = GameObject.Find(g);
        if (go != null)
        {
            SetfocusActiveSelect(go);
        }
    }

    public static void SetfocusActiveSelect(GameObject g)
    {
        StackSelectTarget = g;
    }

    /// <summary>
    /// True when EventSystem.current's selected object is the GameObject of any entry in b; an
    /// empty array gives false.
    /// </summary>
    public static bool IsCheckSelect(Selectable[] b)
    {
        var o = EventSystem.current.currentSelectedGameObject;
        for (int n = 0; n < b.Length; n++)
        {
            if (o == b[n].gameObject)
            {
                return true;
            }
        }

        return false;
    }

    public static GameObject StackSelectTarget;
    private static bool focusActiveSelect;

    [SerializeField]
    private bool _multiTouchEnabled = false;

    public static bool IsTouch
    {
        get
        {
            return Input.touchCount > 0;
        }
    }

    /// <summary>
    /// Forces every active CanvasScaler to scale with screen size at m_ScreenSize;
    /// MatchWidthOrHeight keeps each scaler's own match weight.
    /// </summary>
    void SetCanvasScaler()
    {
        CanvasScaler[] ary = GameObject.FindObjectsOfType<CanvasScaler>();
        for (int i = 0; i < ary.Length; i++)
        {
            ary[i].uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize; //設定値の変更
            ary[i].referenceResolution = m_ScreenSize;
            ary[i].screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        }
    }

    /// <summary>
    /// _instance is set first so scripts that run later can reach Instance; the queue cannot start
    /// yet because _startCue stays false until MainLoop finishes.
    /// </summary>
    void Awake()
    {
        _instance = this;
        IsReady = false;

        Input.multiTouchEnabled = _multiTouchEnabled;

        _State = State.Start;

        Debug.Log("CoreModalControl.Awake".Cyan());

        _LockInput = startLockInput;

        //stackは何もしなければ空になっている
        _modalStack.Clear();

        // Keyboard and gamepad navigation are turned off on the EventSystem, which must be
        // assigned in the inspector; CallKeyUpdate hands keys to the active panel instead.
        EventSystemTarget.sendNavigationEvents = false;

        WaitForSecondsSkip.ResetWaitForSecondsCounter();

        _controlList.Clear();
        // Only active-scene panels are collected here, and each has raycasts turned off so no
        // panel takes pointer input until SetLock(true).
        FindObjectOfInterfacesGameObjects(_controlList);

        //遅延処理リストフラグを無効にする
        EnabledDelayList(false);
    }

    void OnDestroy()
    {
        _instance = null;
        Debug.Log("OnDestroy".Red());
    }

    /// <summary>
    /// Compares by name against every loaded scene, so MainLoop never loads an extra scene twice.
    /// </summary>
    bool ContainsScene(string sceneName)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == sceneName)
            {
                return true;
            }
        }
        return false;
    }

    void Start()
    {
        StartCoroutine(MainLoop());
    }

    /// <summary>
    /// Setup sequence. Each phase is awaited before the next, so OnLoadAsset sees every extra scene
    /// loaded, and queued modal requests wait until BGM setup is done.
    /// </summary>
    IEnumerator MainLoop()
    {
        while (!IsReady)
        {
            yield return null;
        }

        //モデール準備開始
        _State = State.Setting;

        Debug.Log("CoreModalControl.Start".Cyan());

        //シーンを追加読み込み
        for (int i = 0; i < addSceneList.Length; i++)
        {
            // A scene that is already loaded is skipped, and its panels are not added to the
            // registry here.
            if (!ContainsScene(addSceneList[i]))
            {
                yield return SceneManager.LoadSceneAsync(addSceneList[i], LoadSceneMode.Additive);
                Debug.Log("CoreModalControl.LoadScene= " + addSceneList[i]);
                // Panels are matched by scene name right after loading, so only that scene's
                // objects are registered.
                AddFindObjectOfInterfacesGameObjects(_controlList, addSceneList[i]);
            }
            else
            {
                yield return null;
            }
        }

        Debug.Log("CoreModalControl.OnLoadAsset= " + _controlList.Count);

        // OnLoadAsset runs one panel at a time, in registry order: first the active scene's
        // panels, then those of each extra scene.
        foreach (var g in _controlList)
        {
            var obj = g.GetComponent<ICoreModalControl>();
            if (obj != null)
            {
                yield return obj.OnLoadAsset();
            }
            else
            {
                yield return null;
            }
        }

        //遅延処理リストフラグを有効にする
        EnabledDelayList(true);

        yield return null;

        //======================================================
        //BGMの再生
        if (RootManager.Instance != null)
        {
            var bg = RootManager.Instance.GetBgmSetting();

            // A stop request fades out and waits the fade time: with bgmFadeOut 0.5, the loop
            // waits 0.5 seconds before going on.
            if (bg.bgmStop)
            {
                SoundManager5.Instance.StopBgm(bg.bgmFadeOut);
                yield return new WaitForSeconds(bg.bgmFadeOut);
            }
            else if (!string.IsNullOrEmpty(bg.bgmMain))
            {
                var rec = AssetLoad.GetAssetBundleReceiver(bg.bgmMain);
                yield return rec;
                AudioClip bgmAudioClip = AssetLoad.Load<AudioClip>(rec);
                if (bgmAudioClip != null)
                {
                    SoundManager5.Instance.PlayBgm(bgmAudioClip, bg.bgmMain, bg.bgmRestor ? 2 : 0, bg.bgmFadeOut);
                }

                // The bundle is released right after PlayBgm takes the clip.
                AssetLoad.UnloadDB(rec);
            }

            bg.bgmStop = false;
        }

        //======================================================
        yield return null;

        Debug.Log("CoreModalControl.Stanby");

        IsStartInput = true;

        // From here ModalUpdater may start queued steps; activeModal calls made earlier only
        // queued their work.
        _startCue = true;
        yield break;
    }

    bool _startCue = false;

    /// <summary>
    /// Called first in Update. StartCoroutine runs a step up to its first yield at once, so an open
    /// or close step changes the state away from Standby before this returns, and the next step
    /// waits. For example, with a queue of close C then reopen B, close C starts and sets Close,
    /// and reopen B starts on the first Update after OnClose finishes and sets Standby.
    /// </summary>
    public void ModalUpdater()
    {
        //モーダルの開閉処理の管理
        if (_startCue && _modalCue.Count > 0 && _State == State.Standby)
        {
            Debug.Log("CoreModalControl.ModalUpdater = {0}".Params(_modalCue.Count).Magenta());
            StartCoroutine(_modalCue.Dequeue().action);
        }
    }

    // アタッチされているコンポーネントの中から指定したインターフェースを継承してるコンポーネントを全て抽出
    public T[] FindObjectOfInterfaces<T>() where T : class
    {
        var result = new List<T>();
        var components = FindObjectsOfType<Component>();
        for (int i = 0; i < components.Length; i++)
        {
            var c = components[i] as T;
            if (c != null)
            {
                result.Add(c);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Same as FindObjectOfInterfaces but only looks at MonoBehaviours.
    /// </summary>
    public T[] FindObjectOfInterfaces2<T>() where T : class
    {
        var result = new List<T>();
        var components = FindObjectsOfType<MonoBehaviour>();
        for (int i = 0; i < components.Length; i++)
        {
            var c = components[i] as T;
            if (c != null)
            {
                result.Add(c);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Gives at most one T per GameObject, because GetComponent returns only the first match.
    /// </summary>
    public T[] FindObjectOfInterfacesCore<T>() where T : class
    {
        var result = new List<T>();

        var components = FindObjectsOfType(typeof(GameObject));
        // foreach文で宣言されているGameObjectを全て取得する
        foreach (GameObject go in components)
        {
            var c = go.GetComponent<T>();
            if (c != null)
            {
                result.Add(c);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Adds active-scene objects with ICoreModalControl not yet in list and turns off their
    /// raycasts; calling it again adds nothing twice.
    /// </summary>
    public void FindObjectOfInterfacesGameObjects(List<GameObject> list)
    {
        var components = FindObjectsOfType(typeof(GameObject));
        for (int i = 0; i < components.Length; i++)
        {
            GameObject go = (GameObject)components[i];
            if (go.scene == SceneManager.GetActiveScene())
            {
                var bb = go.GetComponent<ICoreModalControl>();
                if (bb != null)
                {
                    if (!list.Contains(go))
                    {
                        list.Add(go);

                        bb.SetRaycastEnabled(false);

                        Debug.Log("FindObjectOfInterfacesGameObjects = {0}".Params(go.name).Yellow());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scene-name version of FindObjectOfInterfacesGameObjects, used after an additive load.
    /// </summary>
    public void AddFindObjectOfInterfacesGameObjects(List<GameObject> list, string sc)
    {
        var components = FindObjectsOfType(typeof(GameObject));
        for (int i = 0; i < components.Length; i++)
        {
            GameObject go = (GameObject)components[i];
            if (go.scene.name == sc)
            {
                var bb = go.GetComponent<ICoreModalControl>();
                if (bb != null)
                {
                    if (!list.Contains(go))
                    {
                        list.Add(go);
                        bb.SetRaycastEnabled(false);
                    }
                }
            }
        }
    }

    public static PointerEventData GetPointerEventData()
    {
        return GetPointerEventData(-1);
    }

    /// <summary>
    /// 0, 1 and 2 select Left, Right and Middle; any other n, such as the -1 from the overload
    /// above, leaves button at the constructor's value.
    /// </summary>
    public static PointerEventData GetPointerEventData(int n)
    {
        var ped = new PointerEventData(EventSystem.current);
        switch (n)
        {
            case 0:
                ped.button = PointerEventData.InputButton.Left;
                break;
            case 1:
                ped.button = PointerEventData.InputButton.Right;
                break;
            case 2:
                ped.button = PointerEventData.InputButton.Middle;
                break;
        }

        return ped;
    }

    public static PointerEventData GetPointerEventDataLeft()
    {
        var ped = new PointerEventData(EventSystem.current);
        ped.button = PointerEventData.InputButton.Left;

        return ped;
    }

    /// <summary>
    /// These instance methods forward to the static helpers of the same kind.
    /// </summary>
    public void ExecuteClick(GameObject o)
    {
        ExecuteEventClick(o);
    }

    public void ExecuteEnter(GameObject o)
    {
        ExecuteEventEnter(o);
    }

    public void EventSubmit(GameObject o)
    {
        ExecuteEventSubmit(o);
    }

    public static bool ExecuteEventClick(string s)
    {
        return ExecuteEventClick(s, 0);
    }

    public static bool ExecuteEventClick(string s, int n)
    {
        return ExecuteEventClick(GameObject.Find(s), n);
    }

    public static bool ExecuteEventClick(GameObject s)
    {
        return ExecuteEventClick(s, 0);
    }

    /// <summary>
    /// ExecuteEvents.Execute runs only handlers on g itself and returns whether one handled the
    /// click; a null g gives false.
    /// </summary>
    public static bool ExecuteEventClick(GameObject g, int n)
    {
        bool b = false;

        if (g != null)
        {
            b = ExecuteEvents.Execute<IPointerClickHandler>(g, GetPointerEventData(n), ExecuteEvents.pointerClickHandler);
        }
        return b;
    }

    public static bool ExecuteEventEnter(GameObject g)
    {
        bool b = false;

        if (g != null)
        {
            b = ExecuteEvents.Execute<IPointerEnterHandler>(g, GetPointerEventData(0), ExecuteEvents.pointerEnterHandler);
        }

        return b;
    }

    public static bool ExecuteEventSelect(GameObject g)
    {
        bool b = false;

        if (g != null)
        {
            b = ExecuteEvents.Execute<ISelectHandler>(g, GetPointerEventData(0), ExecuteEvents.selectHandler);
        }

        return b;
    }

    public static bool ExecuteEventSubmit(GameObject g)
    {
        bool b = false;

        if (g != null)
        {
            // Submit handlers receive null event data here.
            b = ExecuteEvents.Execute<ISubmitHandler>(g, null, ExecuteEvents.submitHandler);
        }
        return b;
    }

    public void SetSelectFind(string s)
    {
        var sele = GameObject.Find(s);
        if (sele)
        {
            SetSelect(sele);
        }
    }

    public void ClearSelect()
    {
        _EventSystemTarget.SetSelectedGameObject(null, null);
    }

    /// <summary>
    /// SetSelectedGameObject is only called when obj is non-null and differs from the current
    /// selection.
    /// </summary>
    public void SetSelect(GameObject obj)
    {
        if (obj)
        {
            if (_EventSystemTarget.currentSelectedGameObject != obj)
            {
                _EventSystemTarget.SetSelectedGameObject(obj);
            }
        }
    }

    public void SetSelectString(string str)
    {
        var obj = GameObject.Find(str);
        SetSelect(obj);
    }

    public GameObject GetSelected()
    {
        return _EventSystemTarget.currentSelectedGameObject;
    }

    public bool IsSelected(GameObject g)
    {
        return _EventSystemTarget.currentSelectedGameObject == g;
    }

    public GameObject SelectedGameObject
    {
        get
        {
            return _EventSystemTarget.currentSelectedGameObject;
        }
    }

    /// <summary>
    /// ModalUpdater runs first, so a step queued earlier can start before this frame's input is
    /// handled.
    /// </summary>
    void Update()
    {
        ModalUpdater();

        if (IsStartInput)
        {
            // Any key, a scroll down (negative y) or a new first touch counts as a click; this
            // check ignores _LockInput and only respects _InputLockInput.
            if (Input.anyKeyDown || Input.mouseScrollDelta.y < 0 || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
            {
                if (!_InputLockInput)
                {
                    CallClick();
                    WaitForSecondsSkip.ResetWaitForSecondsCounter();
                }
            }

            // The remaining input reaches the panel only while _LockInput is true and no step is
            // running; Escape comes first, then right-click, then the per-frame key update.
            if (_LockInput)
            {
                if (_State == State.Standby)
                {
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        DialogControl.QuitDialog();
                    }
                    else if (!Input.GetMouseButton(0) && Input.GetMouseButtonDown(1) && !Input.GetMouseButton(2))
                    {
                        CallRightClick();
                    }
                    else if (!_InputLockInput)
                    {
                        CallKeyUpdate();
                    }
                }
            }
        }
    }

    bool _paused = false;

    void OnApplicationFocus(bool focusStatus)
    {
        _paused = !focusStatus;
    }

    /// <summary>
    /// Turns the whole EventSystem off as well; only SetLock(true) turns it back on.
    /// </summary>
    public void SetLockAlt()
    {
        EventSystemTarget.enabled = false;
        SetLock(false);
    }

    /// <summary>
    /// Despite the name, true enables input: it turns on the active panel's raycasts and the
    /// EventSystem. A pending _UnLockInputCancel swallows one SetLock(true) and clears itself;
    /// false always passes. For example, restorModal(obj, true) sets the flag, and the next
    /// SetLock(true) anywhere does nothing.
    /// </summary>
    public void SetLock(bool b)
    {
        if (_UnLockInputCancel && b)
        {
            _UnLockInputCancel = false;
            return;
        }

        _LockInput = b;
        if (_avtiveControlBase != null)
        {
            _avtiveControlBase.SetRaycastEnabled(_LockInput);
        }
        if (_LockInput)
        {
            EventSystemTarget.enabled = true;
        }
    }

    /// <summary>
    /// The cancel check is repeated here so a swallowed unlock also skips the selection.
    /// </summary>
    public void SetLock(bool b, GameObject obj)
    {
        if (_UnLockInputCancel && b)
        {
            _UnLockInputCancel = false;
            return;
        }

        SetLock(b);

        if (obj != null)
        {
            SetSelect(obj);
        }
    }

    public void setLock(bool b, string str)
    {
        if (_UnLockInputCancel && b)
        {
            _UnLockInputCancel = false;
            return;
        }

        SetLock(b);

        if (!string.IsNullOrEmpty(str))
        {
            SetSelectFind(str);
        }
    }

    public bool GetLock()
    {
        return _LockInput;
    }

    public void SetMasterLock(bool b)
    {
        _masterLockInput = b;
    }

    public bool GetMasterLock()
    {
        return _masterLockInput;
    }

    public void SetInputLockInput(bool b)
    {
        _InputLockInput = b;
    }

    public void SetUnLockInputCancel()
    {
        _UnLockInputCancel = true;
    }

    public bool IsActive(GameObject obj)
    {
        return avtiveGameObject == obj;
    }

    /// <summary>
    /// True only when obj is active and input is enabled.
    /// </summary>
    public bool IsActiveInput(GameObject obj)
    {
        return avtiveGameObject == obj && _LockInput;
    }

    /// <summary>
    /// Only names are compared, so a different object with the same name counts as active. False
    /// while no dialog is active.
    /// </summary>
    public bool IsActive(string str)
    {
        var modal = _controlList.FirstOrDefault(a => a.name == str);
        if (modal != null)
        {
            return avtiveGameObject != null && avtiveGameObject.name == modal.name;
        }
        return false;
    }

    public void activeModal(GameObject obj)
    {
        activeModal(obj, null);
    }

    public void activeModal(string s)
    {
        activeModal(GetModal(s), null);
    }

    public void activeModal(string s, GameObject o)
    {
        activeModal(GetModal(s), o);
    }

    public void activeModal(string s, string o)
    {
        activeModal(GetModal(s), GetModal(o));
    }

    /// <summary>
    /// The panel is not queued while any step for it is pending, including its close, and
    /// unregistered objects are ignored. Input is turned off at once, before the step runs.
    /// </summary>
    public void activeModal(GameObject obj, GameObject robj)
    {
        if (!IsModalCueAny(obj))
        {
            if (_controlList.Contains(obj))
            {
                SetLock(false);

                _modalCue.Enqueue(new CueModals(obj, activeModalExec(obj, robj), string.Empty));
            }
        }

        // Standby lets the queue start when called during Setting or before the first open. A
        // busy state set by a step that is still running is kept, so the next step waits for it.
        if (_State == State.Start || _State == State.Setting)
        {
            _State = State.Standby;
        }
    }

    /// <summary>
    /// Compares by reference with every pending step's obj.
    /// </summary>
    public bool IsModalCueAny(GameObject obj)
    {
        foreach (var ab in _modalCue)
        {
            if (ab.obj == obj)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The push happens when the step runs, not when it is queued. After the end-of-frame wait,
    /// ResetInputAxes clears input so buttons and axes read as released while the panel opens. The
    /// state returns to Standby only after OnOpen completes.
    /// </summary>
    IEnumerator activeModalExec(GameObject obj,GameObject robj)
    {
        _State = State.Open;
        Debug.Log("activeModal.start = {0}".Params(_modalStack.Count).Cyan());

        avtiveGameObject = obj;
        _modalStack.Push(obj);

        yield return new WaitForEndOfFrame();
        Input.ResetInputAxes();

        Debug.Log("activeModal.Opened.start = {0}".Params(_avtiveControlBase).Yellow());
        
        yield return _avtiveControlBase.OnOpen();

        Debug.Log("activeModal.Opened = {0}".Params(_avtiveControlBase).Yellow());

        _State = State.Standby;
        yield break;
    }

    public void restorModalEvent(Action ac)
    {
        RestorModal(null, ac);
    }

    /// <summary>
    /// Closes every stacked panel, then loads sc in single mode.
    /// </summary>
    public void restorModalGoScene(string sc)
    {
        RestorModal(null, () =>
        {
            SceneManager.LoadScene(sc);
        });
    }

    public void restorModalGoNode(string op)
    {
        RestorModal(null, () => 
        {
            RootManager.GoNode(op);
        });
    }

    /// <summary>
    /// Closes the active panel and any above it, then reopens the one below.
    /// </summary>
    public void restorModal()
    {
        RestorModal(avtiveGameObject, null);
    }

    /// <summary>
    /// Uses GameObject.Find, not the registry name, to resolve s.
    /// </summary>
    public void restorModal(string s)
    {
        var o = GameObject.Find(s);
        RestorModal(o, null);
    }

    public void restorModal(GameObject obj)
    {
        RestorModal(obj, null);
    }

    /// <summary>
    /// b also arms _UnLockInputCancel, so the next SetLock(true) is ignored.
    /// </summary>
    public void restorModal(GameObject obj, bool b)
    {
        if (b)
        {
            SetUnLockInputCancel();
        }
        RestorModal(obj, null);
    }

    public void RestorModal(GameObject obj, Action ac)
    {
        RestorModal(obj, ac, null);
    }

    /// <summary>
    /// Closes panels from the top down to obj, then reopens the panel below. For example, with
    /// stack A,B,C (C on top) and obj B: C is popped and its close queued; B is popped and its
    /// close queued; A remains, so a reopen of A is queued and the loop stops. With obj null, or
    /// obj at the bottom, every panel is closed. ac and cal run after the closes. If obj is not
    /// both registered and stacked, only the input lock happens.
    /// </summary>
    public void RestorModal(GameObject obj, Action ac, IEnumerator cal)
    {
        Debug.Log("RestorModal = {0}({1})".Params(obj, ac).Cyan());
                            
        SetLock(false);
        if (_controlList.Contains(obj) && _modalStack.Contains(obj) || obj == null)
        {

            while (_modalStack.Count > 0)
            {

                var currentobj = _modalStack.Pop();
                // The panel below is passed to the close step so it gets OnPreOpen before the
                // upper one closes.
                GameObject robj = _modalStack.Count > 0 ? _modalStack.Peek() : null;

                //ここで閉じ終わるのを待つ
                _modalCue.Enqueue(new CueModals(currentobj, restorModalExec(currentobj, robj), string.Empty));

                if (_modalStack.Count > 0 && currentobj == obj)
                {
                    _modalCue.Enqueue(new CueModals(robj, reactiveModalExec(robj, null), string.Empty));
                    Debug.Log("restorModal.add = " + _modalStack.Count);
                    break;
                }
            }

            if (ac != null)
            {
                _modalCue.Enqueue(new CueModals(null, NodeActionExec(ac), string.Empty));
            }

            if (cal != null)
            {
                _modalCue.Enqueue(new CueModals(null, cal, string.Empty));
            }

            if (_modalStack.Count == 0)
            {
                // With no panel left, Update stops forwarding input.
                IsStartInput = false;
            }
        }
    }

    /// <summary>
    /// Leaves the state at LoadScene, so ModalUpdater starts no further step after it.
    /// </summary>
    IEnumerator LoadSceneExec(string scene)
    {
        _State = State.LoadScene;

        Debug.Log("restorModalExec.LoadScene= " + _modalStack.Count);
        SceneManager.LoadScene(scene);
        yield return null;
        Debug.Log("restorModalExec.end");
    }

    /// <summary>
    /// Runs ac synchronously, so the state is back to Standby within the same frame; if ac throws,
    /// the state stays Action and the queue stops.
    /// </summary>
    IEnumerator NodeActionExec(Action ac)
    {
        _State = State.Action;

        Debug.Log("restorModalEvent.NodeActionExec = {0}".Params(_modalStack.Count).Cyan());
        ac();
        Debug.Log("restorModalEvent.end".Cyan());

        _State = State.Standby;
        yield break;
    }

    /// <summary>
    /// Empties stack and registry without changing the state or the queue.
    /// </summary>
    IEnumerator ReleaseExec()
    {
        _modalStack.Clear();
        _controlList.Clear();

        Debug.Log("ReleaseExec.end".Red());
        yield break;
    }

    /// <summary>
    /// The closing panel becomes active so its OnClose is called through the cache. It stays the
    /// active object after closing until another step changes it.
    /// </summary>
    IEnumerator restorModalExec(GameObject obj, GameObject robj)
    {
        _State = State.Close;

        SetLock(false);

        Debug.Log("restorModalExec.start= " + obj.name);

        if (robj != null)
        {
            robj.GetComponent<ICoreModalControl>().OnPreOpen(obj);
        }

        avtiveGameObject = obj;

        yield return new WaitForEndOfFrame();
        Input.ResetInputAxes();

        if (_avtiveControlBase != null)
        {
            yield return _avtiveControlBase.OnClose();
        }
        Debug.Log("restorModalExec.end = {0}".Params(_avtiveControlBase));
        
        _State = State.Standby;
        yield break;
    }

    /// <summary>
    /// Reopens a panel already on the stack, so nothing is pushed, and there is no end-of-frame
    /// wait before OnOpen.
    /// </summary>
    IEnumerator reactiveModalExec(GameObject obj, GameObject robj)
    {
        _State = State.Open;

        Debug.Log("reactiveModalExec.start = {0}/{1} = {2}".Params(obj.name, robj, _modalStack.Count).Cyan());

        avtiveGameObject = obj;

        yield return _avtiveControlBase.OnOpen();

        Debug.Log("reactiveModalExec.end= " + avtiveGameObject.name + " =" + _modalStack.Count);

        _State = State.Standby;

        yield break;
    }

    public void switchModal(string s)
    {
        GameObject obj = GameObject.Find(s);
        switchModal(obj, null);
    }

    public void switchModal(GameObject obj)
    {
        switchModal(obj, null);
    }

    /// <summary>
    /// Replaces the top panel. The current top is popped at once, so the stack must not be empty;
    /// its close is queued, then obj's open, which pushes obj when it runs. Unlike activeModal, no
    /// pending-step check is made.
    /// </summary>
    public void switchModal(GameObject obj, GameObject robj)
    {
        if (_controlList.Contains(obj))
        {
            GameObject currentobj = _modalStack.Pop();
            GameObject robj2 = _modalStack.Count > 0 ? _modalStack.Peek() : null;

            //ここで閉じ終わるのを待つ
            _modalCue.Enqueue(new CueModals(currentobj, restorModalExec(currentobj, robj2), string.Empty));

            //ここで開く
            _modalCue.Enqueue(new CueModals(obj, activeModalExec(obj, robj), string.Empty));
        }
    }

    /// <summary>
    /// Forcing Standby lets ModalUpdater start the next step even while the current one is still
    /// running.
    /// </summary>
    public void SetStandby()
    {
        _State = State.Standby;
        Debug.Log("SendWaitUnlocked= " + _State);
    }

    public bool IsStandby
    {
        get
        {
            return _State == State.Standby;
        }
    }

    /// <summary>
    /// Only the stack is cleared; queued steps and the active panel are kept.
    /// </summary>
    public void resetModal()
    {
        _modalStack.Clear();
        Debug.Log("resetModal= " + _modalStack.Count);
    }

    /// <summary>
    /// obj must carry a GraphicRaycaster, which is turned off directly instead of through
    /// SetRaycastEnabled.
    /// </summary>
    public void addModal(GameObject obj)
    {
        if (!_controlList.Contains(obj))
        {
            _controlList.Add(obj);

            var graphicRaycaster = obj.GetComponent<GraphicRaycaster>();
            graphicRaycaster.enabled = false;
            Debug.Log("addModal(" + obj + ")= " + _controlList.Count);
        }
    }

    /// <summary>
    /// Only unregisters; a stacked or queued copy of obj is left as it is.
    /// </summary>
    public void delModal(GameObject obj)
    {
        if (_controlList.Contains(obj))
        {
            _controlList.Remove(obj);
            Debug.Log("addModal(" + obj + ")= " + _controlList.Count);
        }
    }

    public GameObject GetModal(string str)
    {
        var obj = _controlList.Find(a => a.name.Equals(str));
        Debug.Log("GetModal= " + str + "=>" + obj);
        return obj;
    }

    /// <summary>
    /// Returns default(T) when no registered panel has that name or it lacks T.
    /// </summary>
    public T GetModal<T>(string str)
    {
        var obj = _controlList.FirstOrDefault(a => a.name.Equals(str));
        T c = default(T);
        Debug.Log("GetModal= " + str + "=>" + obj);
        if (obj != null)
        {
            c = obj.GetComponent<T>();
        }
        return c;
    }

    /// <summary>
    /// Unknown names are ignored; matching uses the registry, not GameObject.Find.
    /// </summary>
    public void CallOpen(string str)
    {
        GameObject modal = _controlList.FirstOrDefault(a => a.name.Equals(str));
        if (modal != null)
        {
            activeModal(modal);
            Debug.Log("callOpen= " + modal);
        }
    }

    public void CallClose(string str)
    {
        GameObject modal = _controlList.FirstOrDefault(a => a.name.Equals(str));
        if (modal != null)
        {
            restorModal(modal);
            Debug.Log("callClose= " + modal);
        }
    }

    void CallKeyUpdate()
    {
        if (_avtiveControlBase != null)
        {
            _avtiveControlBase.OnKeyUpdate();
        }
    }

    void CallRightClick()
    {
        if (_avtiveControlBase != null)
        {
            _avtiveControlBase.OnRightClick();
        }
        Debug.Log("callRightClick= " + _modalStack.Count);
    }

    void CallClick()
    {
        if (_avtiveControlBase != null)
        {
            _avtiveControlBase.OnClick();
        }
    }

    public ICoreModalControl GetAvtiveControl()
    {
        return _avtiveControlBase;
    }

    public void CallUpdateDrawEvent()
    {
        var a = GetAvtiveControl();
        if (a != null)
        {
            a.CallUpdateDrawEvent();
        }
    }

    public static void CheckPause()
    {
        CheckPause(string.Empty);
    }

    public static void CheckPause(string s)
    {
    }


    /// <summary>
    /// Toggles every IModalStartDelay on active objects; the foreach casts each to MonoBehaviour,
    /// so implementers must derive from it.
    /// </summary>
    public void EnabledDelayList(bool b)
    {
        var components = FindObjectsOfType<GameObject>();
        foreach (var gameObj in components)
        {
            var coms = gameObj.GetComponents<IModalStartDelay>();
            foreach (MonoBehaviour com in coms)
            {
                com.enabled = b;
                Debug.Log("CoreModalControl.EnabledDelayList({0})= {1}".Params(com.GetType().Name,com.enabled).Cyan());
            }
        }
    }
    public void EnabledDelayList()
    {
        Debug.Log("CoreModalControl.EnabledDelayList.Start".Magenta());
        EnabledDelayList(true);
    }

    public void LoadScene(string nm)
    {
        Debug.Log("LoadScene = {0}".Params(nm).Cyan());
        StartCoroutine(LoadOptionSceneEnum(nm));
    }

    /// <summary>
    /// The scene must contain a root object named like the scene with ICoreModalControl; it is
    /// registered with raycasts off, and after one frame it is opened. If no such object is found,
    /// the scene stays loaded and nothing is opened.
    /// </summary>
    IEnumerator LoadOptionSceneEnum(string nm)
    {
        yield return SceneManager.LoadSceneAsync(nm, LoadSceneMode.Additive);

        GameObject gameObj = GameObject.Find(nm);
        if (gameObj != null)
        {
            _controlList.Add(gameObj);

            var setting = gameObj.GetComponent<ICoreModalControl>();
            setting.SetRaycastEnabled(false);

            yield return null;


            activeModal(nm);
        }
    }

    /// <summary>
    /// Does nothing, not even unloading, unless an object named like the scene is found; the unload
    /// is started without waiting.
    /// </summary>
    public void UnloadScene(string nm)
    {
        GameObject gameObj = GameObject.Find(nm);
        if (gameObj != null)
        {
            Debug.Log("UnloadScene = {0}".Params(gameObj.name).Cyan());

            _controlList.Remove(gameObj);
            SceneManager.UnloadSceneAsync(nm);
        }
    }

    /// <summary>
    /// Awaitable form, used as the final queued step by RestorModalUnloadScene so the scene unloads
    /// after its panels close.
    /// </summary>
    public IEnumerator UnloadSceneEnum(string nm)
    {
        GameObject gameObj = GameObject.Find(nm);
        if (gameObj != null)
        {
            Debug.Log("UnloadScene = {0}".Params(gameObj.name).Cyan());

            _controlList.Remove(gameObj);
            yield return SceneManager.UnloadSceneAsync(nm);
        }
    }

    public void RestorModalUnloadScene(GameObject obj, string nm)
    {
        RestorModal(obj, null, UnloadSceneEnum(nm));
    }

    /// <summary>
    /// Plays FrontView's 0.4 second close motion when that object exists, then goes to the title
    /// either way.
    /// </summary>
    public IEnumerator TitleGoback()
    {
        GameObject frontViewObject = GameObject.Find("CoreSystem/FrontView");
        if (frontViewObject != null)
        {
            var fv = frontViewObject.GetComponent<FrontView>();
            yield return fv.CloseMotion(0.4f);
        }

        RootManager.GoToTitle();
    }
}
