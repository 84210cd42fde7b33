/*
 * Drives a visual-novel style scenario: it loads a cut list from a JSON scenario asset, then steps
 * through it one cut at a time, building the stage, sound, text window and choices for each cut. A
 * coroutine main loop started by OnStartAvg moves through the MainLoopStatus states: start loads
 * the file, cut resolves call stacks and jumps and draws the next cut, next stops tweens and moves
 * the index on, and standby waits for a click or the auto-mode timer. UI callbacks such as OnNext,
 * onSelected, OnSkipMode and OnAutoModeStop only change shared flags or the loop state, and the
 * loop acts on them on its next pass. Play position, jump targets and the call stack live in
 * controlData, so they persist beyond this object.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Debug = UnityEngine.Debug;
using TMPro;
using CoreSystem.RootManager;
using CoreSystem.SoundManager;
using Random = UnityEngine.Random;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// AdvSystemの統括クラス。
    /// このクラスが全ての動作を統括、処理を行う。
    /// </summary>
    public class AdventureDataModel : CoreMonoBehaviour
    {
        /// <summary>
        /// When set, a cut with no window text does not move on to the next cut by itself, because
        /// execSceneView then skips setting the loop to next.
        /// </summary>
        public static bool stepMode;

        /// <summary>
        /// Takes the face window's camera effect in SetViewDataStage, either copied from the stage
        /// camera effect when sync is on or from the window's own face effect.
        /// </summary>
        [SetComponent("./FaceCamera")] public FaceCameraHandler FaceCamera;
        /// <summary>
        /// Receives scenario event calls from fileEvent at load and from preEvent at cut and choice
        /// time; OnStartAvg creates it before the loop starts.
        /// </summary>
        private AdvEventUserBase _advEventUser;

        /// <summary>
        /// Front overlay image: snapScreen2 copies the back render into its texture, and the
        /// transition shader reveals the new stage by tweening the material's _Range value.
        /// </summary>
        [SerializeField, SetComponent("./AdvMain/Stage/FrontRawImage")]
        private MaterialHandler _fontRawTexture;
        
        [SerializeField, SetComponent("./AdvMain/Stage/BackRawImage")]
        private RawImage _backRawTexture;
        
        /// <summary>
        /// Full-screen fix image, shown black and enabled by InitProcess outside simple mode and
        /// driven per cut by initFixImageScene and execFixImageScene.
        /// </summary>
        [SerializeField, SetComponent("./AdvMain/Stage/FadeRawImage")]
        private MaterialHandler _FixImage;

        public bool            editmode;
        /// <summary>
        /// Cut currently being shown; CheckDrawViewData sets it from cutdata.cuts at
        /// controlData.indexNum, and at loop end its jumpOtption picks the node to go to.
        /// </summary>
        [NonSerialized] public ViewControlData  stage;
        /// <summary>
        /// Whole scenario file parsed by ScenarioLoad; its Count bounds controlData.indexNum in
        /// CutsNext.
        /// </summary>
        [NonSerialized] public ViewControlRoot  cutdata;

        /// <summary>
        /// True while execViewTxt or execViewSelector is filling the window, so execSceneView does
        /// not start a second text display on top of one in progress.
        /// </summary>
        public bool isTextView;

        /// <summary>
        /// Choices of the current cut that are enabled; the position in this list is the button
        /// index SetSelect receives and onSelected reads back.
        /// </summary>
        [NonSerialized]
        public List<ViewSelectData> enableSelectors;

        /// <summary>
        /// Last non-empty fileTag seen by CheckDrawViewData, kept across cuts that have no tag so
        /// the scene-skip check still has a tag to test.
        /// </summary>
        private string _tagBuff = string.Empty;

        /// <summary>
        /// Realtime moment at which auto mode moves on, set in execSceneView as now plus
        /// options.autoModeTime and reset to zero by OnResetAutoMode.
        /// </summary>
        private float _autoModeExecTime;
        /// <summary>
        /// True while the auto-mode wait is held back by a playing voice; the standby state clears
        /// it once the voice stops, and only then does the timer run.
        /// </summary>
        public bool _autoModeIsVoice;

        [SerializeField, SetComponent("./AdvMain")]
        private AdventureDataControl _advDataControl;

        public bool         TextReadMode;
        /// <summary>
        /// Value SetReadLog returned for the current cut; it picks the window text color and feeds
        /// TestSkipMode.
        /// </summary>
        private bool        _logSetter;

        [SerializeField]
        private bool _jumpStop;

        public bool IsSkipMode;
        /// <summary>
        /// Skip flags are static so they outlive this object; CutsNext copies them into IsSkipMode
        /// at the start of each cut.
        /// </summary>
        public static bool LockSkipButton;
        public static bool LockSkipControl;

        public bool IsAutoMode;
        public static bool LockAutoButton;

        public bool IsJumpMode;
        public static bool LockJumpButton;

        /// <summary>
        /// Cut index up to which skip is forced; -1 or zero turns it off. For a value of 5, cuts 0
        /// to 4 are skipped, and on reaching 5 CutsNext sets it back to -1 and turns skip off.
        /// </summary>
        public static int  LockSkipAuto = -1;

        /// <summary>
        /// Current main loop state; UI callbacks write it and UpdateMainLoop reads it once per
        /// frame.
        /// </summary>
        AdventureDataModel.MainLoopStatus _mainLoopStatus = MainLoopStatus.start;

        [SerializeField]
        private Color _tagdColor;

        [SerializeField]
        private Color _selectColor;

        /// <summary>
        /// States of UpdateMainLoop. start, cut, next and standby have switch cases; execute is set
        /// while a nested coroutine runs so callbacks such as OnNext, which acts only in standby,
        /// do nothing; end stops the loop.
        /// </summary>
        public enum MainLoopStatus
        {
            start = 0,
            cut   = 1,
            next  = 2,
            execute  = 3,
            end   = 4,
            standby = 5,
            pre = 6
        }

        public BackStageHandler BackStage
        {
            get { return _advDataControl.BackStage; }
        }

        public CharsStageHandler CharsStage
        {
            get { return _advDataControl.CharsStage; }
        }

        public MainCameraHandler MainCamera
        {
            get { return _advDataControl.MainCamera; }
        }

        public AdventureUiControl UiBase
        {
            get { return _advDataControl.UiBase; }
        }

        /// <summary>
        /// Returns null when no GameDataSaveSet instance exists, so callers that read controlData
        /// need that instance to be present.
        /// </summary>
        public AdvDataControlUser controlData
        {
            get { return (GameDataSaveSet.Instance != null) ? GameDataSaveSet.Instance.advDataControlUser : null; }
        }

        public AdvDataControlSystem systemData
        {
            get { return SystemDataSet.Save.advDataControl; }
        }

        public AdvOptionDataSet options
        {
            get { return OptionSaveSet.Save.advOption; }
        }

        public bool CutStandby;

        /// <summary>
        /// While the reveal loop in execViewTxt runs, clearing this flag from outside ends the loop
        /// early and shows the full text at once.
        /// </summary>
        public bool textCounterEnable;
        /// <summary>
        /// When set before Start runs, all static skip, auto and jump locks are cleared so a loaded
        /// game does not inherit them.
        /// </summary>
        public static    bool isLoaded;

        /// <summary>
        /// Clears only the button and control locks; IsSkipMode, IsAutoMode and IsJumpMode follow
        /// these values again at the next cut or scene start.
        /// </summary>
        public static void SetLockRelease()
        {
            LockSkipButton = false;
            LockSkipControl = false;
            LockAutoButton = false;
            LockJumpButton = false;
            Debug.Log("SetLockRelease".Magenta());
        }

        public MainLoopStatus LoopStatus
        {
            get { return _mainLoopStatus; }
        }

        private void Awake()
        {
            Debug.Log("AdventureDataModel.Awake".Magenta());
        }

        private void Start()
        {
            // Only a game flagged as loaded resets the static locks here; otherwise values left by
            // an earlier scene stay in force.
            if (isLoaded)
            {
                SetLockRelease();
            }

            Debug.Log("AdventureDataModel.Start".Magenta());
        }

        private void Update()
        {
        }

        /// <summary>
        /// In simple mode the fix image starts transparent and off; in every other mode it starts
        /// as an opaque black layer that execSceneView later switches off.
        /// </summary>
        public void InitProcess()
        {
            if (AdventureDataControl.advMode == AdvMode.simple)
            {
                _FixImage.image.color = Color.clear;
                _FixImage.targetEnabled = false;
            }
            else
            {
                _FixImage.image.color = Color.black;
                _FixImage.targetEnabled = true;
            }
        }

        /// <summary>
        /// Entry point of a scenario run; it must be called after controlData points at a file,
        /// because the start state loads controlData.filename.
        /// </summary>
        public void OnStartAvg()
        {
            Debug.Log("onStartAvg.jumplabel= " + controlData.jumplabel);
            // Looks up the event handler type by name through reflection; when no such type
            // exists, the base class is used so event calls still have a target.
            var type = Type.GetType("CoreSystem.AdvSystem.AdvEventUser");

            if (type != null)
            {
                _advEventUser = Activator.CreateInstance(type) as AdvEventUserBase;
            }
            else
            {
                _advEventUser = new AdvEventUserBase();
            }

            Debug.Log("onStartAvg._advEventUser({0})= {1}".Params(type, _advEventUser));

            // Resets the state before the coroutine starts so a restart begins by loading the file
            // rather than carrying over an old state.
            _mainLoopStatus = MainLoopStatus.start;

            StartCoroutine(UpdateMainLoop());
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
            Debug.Log("AdventureDataModel.OnDestroy()".Red());
        }

        /// <summary>
        /// Main state machine, one pass per frame. It ends when the state becomes end, which
        /// CutsNext sets on QUIT or at the end of the file with no caller left, and then it unloads
        /// cached assets and goes to the node named by the last cut.
        /// </summary>
        private IEnumerator UpdateMainLoop()
        {
            // Waits one frame before the first pass so other components can finish their setup
            // first.
            yield return null;
            while (_mainLoopStatus != MainLoopStatus.end)
            {
                switch (_mainLoopStatus)
                {
                    // Loads the file, then sets cut unconditionally, so a jump that CutsStart
                    // reaches still proceeds to draw the cut at the current index.
                    case MainLoopStatus.start:
                    {
                        CoreModalControl.Instance.SetLock(false);
                        _mainLoopStatus = MainLoopStatus.execute;

                        // Scene-jump mode is forced on when scene jump is enabled and either
                        // scene-skip option is above zero; otherwise the existing lock value is
                        // kept.
                        LockJumpButton = ((options.sceneSkipS > 0 || options.sceneSkipH > 0) && options.sceneJump) ? true : LockJumpButton;
                        IsJumpMode = LockJumpButton;

                        yield return CutsStart();

                        // Marks that the first cut of the file is ready to be drawn.
                        CutStandby = true;

                        _mainLoopStatus = MainLoopStatus.cut;
                    }
                        break;

                    // Handles one cut: CutsNext sets the next state itself (standby, next, start
                    // or end), so execute here only holds off callbacks while it runs.
                    case MainLoopStatus.cut:
                    {
                        CoreModalControl.Instance.SetLock(false);
                        // Turns scene-jump mode back on at each cut while the jump lock is held,
                        // so clearing only IsJumpMode does not stick.
                        if (!IsJumpMode && LockJumpButton)
                        {
                            IsJumpMode = true;
                        }

                        _mainLoopStatus = MainLoopStatus.execute;
                        yield return CutsNext();
                    }
                        break;

                    // Sets execute before GoNext so the same cut is not advanced twice; GoNext
                    // ends in OnCutsEnd, which sets cut.
                    case MainLoopStatus.next:
                    {
                        _mainLoopStatus = MainLoopStatus.execute;
                        GoNext();
                    }
                        break;

                    // Waits for a click, which OnNext turns into next. In auto mode a voice must
                    // finish first, then the timer runs; with autoModeTime 3 and one second gone,
                    // the bar fill is 1 - 2/3 = 0.33.
                    case MainLoopStatus.standby:
                    {
                        if (AdventureDataControl.stageStatus == AdvStageStatus.clickWaits)
                        {
                            if (IsAutoMode)
                            {
                                // A voice started in execViewTxt holds back the countdown; the bar
                                // is not updated until the voice has stopped.
                                if (_autoModeIsVoice)
                                {
                                    if (!SoundManager5.Instance.IsVoicePlay())
                                    {
                                        _autoModeIsVoice = false;
                                    }
                                }
                                else
                                {
                                    // Fill ratio is the part of the wait gone by, from 0 to 1.
                                    UiBase.autoBarFillAmount = 1f - (_autoModeExecTime - Time.realtimeSinceStartup) / options.autoModeTime;
                                    // When the time is reached, the auto values are cleared so the
                                    // next cut starts with a fresh wait.
                                    if (Time.realtimeSinceStartup >= _autoModeExecTime)
                                    {
                                        OnResetAutoMode();
                                        _mainLoopStatus = MainLoopStatus.next;
                                    }
                                }
                            }
                        }
                    }
                        break;
                }

                yield return null;
            }

            // Frees cached image and audio entries only after the scenario has fully ended.
            AssetLoad.UnloadDBContains("image");
            AssetLoad.UnloadDBContains("audio");

            // The node jump runs inside the callback of RestorModal, so it waits for the modal to
            // be restored first.
            CoreModalControl.Instance.RestorModal(null, () => { global::CoreSystem.RootManager.RootManager.GoNode(stage.jumpOtption); });
        }

        /// <summary>
        /// Ends the movement of the current cut before moving on, so tweens do not spill into the
        /// next cut; the option picks which stop call is used on every background, character and
        /// camera mover.
        /// </summary>
        private void GoNext()
        {
            // The stopTweenNext call is used when move actions are off and stopTween when they are
            // on, both over the same set of movers.
            if (!options.MoveActionEnable)
            {
                for (int n = BackStage.bgSprites.Length, i = 0; i < n; i++)
                {
                    BackStage.bgSprites[i].stopTweenNext();
                }

                for (int n = CharsStage.Sprites.Length, i = 0; i < n; i++)
                {
                    CharsStage.Sprites[i].stopTweenNext();
                }

                MainCamera.moveControl.stopTweenNext();
            }
            else
            {
                for (int n = BackStage.bgSprites.Length, i = 0; i < n; i++)
                {
                    BackStage.bgSprites[i].stopTween();
                }

                for (int n = CharsStage.Sprites.Length, i = 0; i < n; i++)
                {
                    CharsStage.Sprites[i].stopTween();
                }

                MainCamera.moveControl.stopTween();
            }

            // Moves the index forward and returns the loop to the cut state.
            OnCutsEnd();
        }

        /// <summary>
        /// Shared by GoNext and onSelected; any pending jumplabel or jumpfile is resolved in
        /// CutsNext after this increment, so a jump overrides the plain next index.
        /// </summary>
        public void OnCutsEnd()
        {
            controlData.indexNum++;
            _mainLoopStatus = MainLoopStatus.cut;
        }

        /// <summary>
        /// Loads "scenario/" plus the name from an asset bundle and parses it into cutdata; when
        /// the asset does not load, cutdata keeps its previous value.
        /// </summary>
        public IEnumerator ScenarioLoad(string fn)
        {
            var rec = AssetLoad.GetAssetBundleReceiver("scenario/" + fn);
            yield return rec;
            var txt = AssetLoad.Load<TextAsset>(rec);
            if (txt != null)
            {
                // The bundle entry is released after parsing, because only the parsed object is
                // used from here on.
                cutdata = BinaryLoad.JsonToObject<ViewControlRoot>(txt.text);
                AssetLoad.UnloadDB(rec);
            }
        }

        /// <summary>
        /// Prepares a scenario file. Sound is stopped first so nothing from the previous file keeps
        /// playing; then the file is loaded, the index clamped, the load events run and the
        /// character bundles preloaded.
        /// </summary>
        private IEnumerator CutsStart()
        {
            Debug.Log("AdventureDataModel.CutsStart");
            // カットシーン初期化する。

            SoundManager5.Instance.StopVoice();
            SoundManager5.Instance.StopAtoms();
            SoundManager5.Instance.StopSound();

            // Skip mode is cancelled at each scene start when the skipModeScene option is set.
            if (options.skipModeScene && IsSkipMode)
            {
                LockSkipButton = false;
                IsSkipMode = false;
            }

            // A jumplabel of "scene" leaves the current cutdata in place and does not reload the
            // file.
            if (controlData.jumplabel != "scene")
            {
                Debug.Log("AdventureDataModel.ScenarioLoad = " + controlData.filename);
                yield return ScenarioLoad(controlData.filename);
                if (cutdata != null)
                {
                    Debug.Log("AdventureDataModel.StartIndex = {0}".Params(controlData.indexNum));
                    controlData.indexMax = cutdata.Count;

                    // Clamps a saved index that is past the end; with 10 cuts and a saved index of
                    // 12 the index becomes 9, the last cut.
                    if (controlData.indexNum >= controlData.indexMax)
                    {
                        controlData.indexNum = controlData.indexMax - 1;
                    }

                    if (!string.IsNullOrEmpty(cutdata.fileEvent))
                    {
                        Debug.Log("AdventureDataModel.OnLoadEvent = " + cutdata.fileEvent);
                        // Event lists are ';' separated with an optional trailing ';': "a;b;"
                        // gives two calls, a then b, each with the Load type, no stage and
                        // selection -1.
                        var events = cutdata.fileEvent.TrimEnd(';').Split(';');
                        for (var i = 0; i < events.Length; i++)
                        {
                            _advEventUser.callFunction(events[i], cutdata, null, -1, EventClassBase.EventType.Load);
                        }
                    }

                    //キャッシュ予測
                    var cl = new List<string>();
                    // Collects each distinct part before '@' of asset entries that contain "char";
                    // entries "charA@1" and "charA@2" give a single "charA".
                    for (var i = 0; i < cutdata.assets.Count; i++)
                    {
                        if (cutdata.assets[i].Contains("char"))
                        {
                            var ab = cutdata.assets[i].Split('@');
                            if (!cl.Contains(ab[0]))
                            {
                                cl.Add(ab[0]);
                            }
                        }
                    }

                    // Fetches each collected bundle in turn so the cuts that show these characters
                    // do not wait on loading.
                    for (var i = 0; i < (cl.Count); i++)
                    {
                        var rec = AssetLoad.GetAssetBundleReceiver(cl[i], string.Empty, string.Empty);

                        yield return rec;
                    }
                }
            }
        }

        /// <summary>
        /// Picks and draws one cut. The loop repeats only for cuts that CheckDrawViewData rejects,
        /// moving the index on each time; the break at its end stops after the first cut drawn or
        /// after any jump, call or quit.
        /// </summary>
        public IEnumerator CutsNext()
        {
            // Skipping cuts by continue stays inside this bound, so running past the last cut
            // falls through to the end-of-file handling below.
            while (cutdata.Count > controlData.indexNum)
            {
                if (options.VoiceCutEnable)
                {
                    SoundManager5.Instance.StopVoice();
                }

                Debug.Log("CutsNext = {0}/{1}".Monitor(controlData.indexNum, cutdata.count));

                // The cut still in stage is the one just left, so its fileTag with saveTagControl
                // is saved for scene skip before the next cut replaces it.
                if (stage != null &&
                    stage.fileTag.IndexOf("saveTagControl;") != -1)
                {
                    systemData.sceneSkipSave(stage.fileTag, options);
                }

                if (controlData.jumplabel != "QUIT")
                {
                    if (stage != null)
                    {
                        // Call stack step taken from the cut just left: 1 pushes the current file,
                        // index and call flag, then marks that a call is active; 2 pops the caller
                        // when the stack has one.
                        switch (stage.controlCall)
                        {
                            // The pushed index is the one already moved past the calling cut, so a
                            // return resumes after it.
                            case 1:
                            {
                                controlData.stackCall(controlData.filename, controlData.indexNum, controlData.IsCall);
                                controlData.IsCall = true;
                            }
                                break;
                            // The popped file is set as jumpfile, so the file jump path below
                            // reloads the caller's file at its index.
                            case 2:
                            {
                                if (controlData.IsEnableCallStack)
                                {
                                    var caller = controlData.returnCall();
                                    controlData.jumpfile = caller.file;
                                    controlData.indexNum = caller.index;
                                    controlData.IsCall = caller.isCall;
                                }
                            }
                                break;
                        }

                        // Cleared so the same call step is not taken again if this cut is reached
                        // once more.
                        stage.controlCall = 0;
                    }

                    // A file jump takes priority over a label jump and over drawing; the start
                    // state loads the new file at the current index.
                    if (!string.IsNullOrEmpty(controlData.jumpfile))
                    {
                        // ファイルジャンプの場合
                        controlData.filename = controlData.jumpfile;
                        controlData.jumpfile = string.Empty;
                        // The state is set to start, so the next pass of the main loop runs
                        // CutsStart for the new file.
                        _mainLoopStatus = MainLoopStatus.start;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(controlData.jumplabel))
                        {
                            //「メッセージラベルでジャンプする
                            controlData.indexNum = seekLabelIndex(controlData.jumplabel);
                            controlData.jumplabel = string.Empty;
                        }
                        
                        // The label search can return an index past the end, in which case nothing
                        // is drawn and the end-of-file handling below takes over.
                        if (cutdata.Count > controlData.indexNum)
                        {
                            // 再生中データが存在する場合は実行する
                            if (LockSkipButton)
                            {
                                // 手動でスキップモードにした場合
                                IsSkipMode = true;
                            }
                            else
                            {
                                // 設定でのスキップモードのチェック
                                IsSkipMode = LockSkipControl;
                            }

                            // Forced skip by index overrides the skip computed from the lock flags
                            // just above.
                            if (LockSkipAuto > 0)
                            {
                                if (controlData.indexNum < LockSkipAuto)
                                {
                                    IsSkipMode = true;
                                }
                                else
                                {
                                    LockSkipAuto = -1;
                                    IsSkipMode = false;
                                }
                            }

                            if (IsSkipMode)
                            {
                                SoundManager5.Instance.StopVoice();
                                SoundManager5.Instance.StopVoiceBack();
                                SoundManager5.Instance.StopAtoms();
                                SoundManager5.Instance.StopSound();
                            }

                            // Auto mode follows its button lock only while not skipping; in skip
                            // mode it keeps its last value.
                            if (!IsSkipMode)
                            {
                                //スキップの場合はOFFにする スキップを終了できないようにする
                                IsAutoMode = LockAutoButton;
                            }

                            // Cleared so a reveal loop left running from an earlier cut cannot
                            // keep going.
                            textCounterEnable = false;
                            // The yield before execSceneView gives one frame between picking the
                            // cut and building its view.
                            if (CheckDrawViewData())
                            {
                                yield return null;
                                yield return execSceneView();
                            }
                            else
                            {
                                // Cuts that are not drawn, such as control cuts or a scene-jump
                                // skip, move straight to the next index.
                                ++controlData.indexNum;
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    // LIBスクリプトコマンドでのシーン終了
                    controlData.jumplabel = string.Empty;
                    _mainLoopStatus = MainLoopStatus.end;
                }

                // Stops after one cut is handled; the next cut is reached through the main loop's
                // next or cut state.
                break;
            }

            // At the end of a called file the caller's file and position are restored and the
            // start state reloads that file; with no caller the scenario ends.
            if (cutdata.Count <= controlData.indexNum)
            {
                // indexNumが最大値を越えたとき
                if (controlData.IsCall)
                {
                    // CALLしている場合は前のシーンにもどる
                    var caller = controlData.returnCall();
                    controlData.jumpfile = string.Empty;
                    controlData.filename = caller.file;
                    controlData.indexNum = caller.index;
                    controlData.IsCall = caller.isCall;
                    _mainLoopStatus = MainLoopStatus.start;
                }
                else
                {
                    controlData.jumplabel = string.Empty;
                    _mainLoopStatus = MainLoopStatus.end;
                }
            }
            
            
            // Shows the subtitle banner whenever the current cut set a non-empty subtitle.
            var rm = GameDataSaveSet.Instance.rootManagerSaveSet;
            if (rm.SaveSubName != string.Empty)
            {
                // ラベルタイトルをアクティブにする


                UiBase.ShowSceneJumpName(rm.SaveName + " " + rm.SaveSubName);
            }
        }

        /// <summary>
        ///  次の処理を行わせる
        /// </summary>
        public void OnNext()
        {
            // Clicks count only while the loop waits in standby; in any other state the call does
            // nothing.
            if (_mainLoopStatus == MainLoopStatus.standby)
            {
                _mainLoopStatus = MainLoopStatus.next;
            }
        }

        /// <summary>
        /// Finishes the text tween at once and sends the loop back to the cut state, which redraws
        /// at the current index since the index is not changed.
        /// </summary>
        public void OnCutNext()
        {
            UiBase.CanvasWindow.CanvasText.DOComplete();
            _mainLoopStatus = MainLoopStatus.cut;
        }

        /// <summary>
        /// Returns false when the volume that would play this voice is zero, so the voice asset is
        /// not loaded at all.
        /// </summary>
        public bool GetVolPlayVoice(int channel)
        {
            if (channel != -1)
            {
                // Channels count from 1, so channel 2 reads subVoiceVolume[1]; -1 means the main
                // voice volume is checked.
                if (SoundManager5.Save.subVoiceVolume[channel - 1] == 0)
                {
                    return false;
                }
            }
            else
            {
                if (SoundManager5.Save.VoiceVolume == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Shows the window text of the current cut. With skip set, no voice is played and the text
        /// appears in full; otherwise a voice may start and the text is revealed over time.
        /// </summary>
        private IEnumerator execViewTxt(bool skip)
        {
            AdventureDataControl.stageStatus = AdvStageStatus.execViewTxt;
            isTextView = true;
            // NONEの場合、ウィンドウは表示しない
            if (stage.window_enable)
            {
                UiBase.CanvasWindow.CanvasText.fontSize = stage.window.textsize;
                UiBase.CanvasWindow.CanvasText.text = string.Empty;
                UiBase.CanvasWindow.SetName(stage.window.name);
                // The skip-mode color is used only when the cut's read-log result is set and the
                // skipModeColor option is on; every other case gives white text.
                if (_logSetter)
                {
                    if (options.skipModeColor)
                    {
                        UiBase.CanvasWindow.SetColor(_tagdColor);
                    }
                    else
                    {
                        UiBase.CanvasWindow.SetColor(Color.white);
                    }
                }
                else
                {
                    UiBase.CanvasWindow.SetColor(Color.white);
                }


                if (stage.audio.voice != null && !string.IsNullOrEmpty(stage.audio.voice.file))
                {
                    _advDataControl.AdvCanvasLogHandler.SetLog(stage.window.name, stage.window.text, stage.audio.voice.file, stage.audio.voice.channel);
                }
                else
                {
                    _advDataControl.AdvCanvasLogHandler.SetLog(stage.window.name, stage.window.text, string.Empty, -1);
                }

                // 新行 → 改行変換
                string texts = string.Empty;
                // ';' in the stored text becomes a line break; the length is unchanged, so the
                // reveal count based on the raw text still matches.
                if (stage.window.text.Length > 0)
                {
                    texts = stage.window.text.Replace(";", "\n");
                }

                _autoModeIsVoice = false;

                if (!skip)
                {
                    if (stage.audio.voice != null && !string.IsNullOrEmpty(stage.audio.voice.file))
                    {
                        SoundManager5.Instance.StopVoice();

                        // The background voice is muted when its tag matches the main voice tag or
                        // is "all", and unmuted otherwise.
                        if (stage.audio.voiceback != null && stage.audio.voiceback.tag != string.Empty)
                        {
                            var m = ((stage.audio.voice.tag == stage.audio.voiceback.tag) || (stage.audio.voiceback.tag == "all"));
                            SoundManager5.Instance.MuteVoiceBack(m);
                        }

                        // The voice is loaded only when its channel volume is above zero; only
                        // then is _autoModeIsVoice set, so a silent voice never holds back auto
                        // mode.
                        if (GetVolPlayVoice(stage.audio.voice.channel))
                        {
                            var rec = AssetLoad.GetAssetBundleReceiver(stage.audio.voice.file);
                            yield return rec;
                            var audioClip = AssetLoad.Load<AudioClip>(rec);

                            SoundManager5.Instance.PlayVoice(audioClip, stage.audio.voice.file, true, stage.audio.voice.channel);
                            _autoModeIsVoice = true;

                            AssetLoad.UnloadDB(rec);
                            yield return null;
                        }
                    }
                }

                // A text speed of zero or skip shows the whole text at once.
                if (!skip && options.textSpeeds > 0f)
                {
                    // Each character takes textSpeeds/300 seconds: with textSpeeds 5 that is 1/60
                    // s, so 60 characters take 1 s and 30 are visible after 0.5 s.
                    var charTime = ((1f / 30f) * (options.textSpeeds * 0.1f));
                    var revealTime = stage.window.text.Length * charTime;
                    UiBase.CanvasWindow.CanvasText.text = texts;

                    var elapsed = 0f;
                    UiBase.CanvasWindow.CanvasText.maxVisibleCharacters = 0;
                    textCounterEnable = true;
                    // The loop also ends when textCounterEnable is cleared from outside; for empty
                    // text revealTime is 0 and the loop does not run.
                    while (elapsed < revealTime && textCounterEnable)
                    {
                        UiBase.CanvasWindow.CanvasText.maxVisibleCharacters = Mathf.FloorToInt(stage.window.text.Length * (elapsed / revealTime));
                        elapsed += Time.deltaTime;
                        yield return null;
                    }

                    // Whatever ended the loop, the full text is shown after it.
                    UiBase.CanvasWindow.CanvasText.maxVisibleCharacters = texts.Length;
                    textCounterEnable = false;
                }
                else
                {
                    UiBase.CanvasWindow.CanvasText.text = texts;
                    UiBase.CanvasWindow.CanvasText.maxVisibleCharacters = texts.Length;
                    yield return null;
                }

                isTextView = false;
            }
            else
            {
                UiBase.windowHide();
                isTextView = false;
            }
        }

        /// <summary>
        /// Shows the window text together with the choice buttons and opens the choice canvas as a
        /// modal; the loop then waits in standby until onSelected advances it.
        /// </summary>
        private void execViewSelector()
        {
            AdventureDataControl.stageStatus = AdvStageStatus.execViewSelector;
            isTextView = true;
            UiBase.windowShow(false);
            UiBase.CanvasWindow.SetTexts(stage.window);
            UiBase.CanvasWindow.CanvasText.maxVisibleCharacters = UiBase.CanvasWindow.CanvasText.text.Length;
            if (_logSetter)
            {
                if (options.skipModeColor)
                {
                    UiBase.CanvasWindow.SetColor(_tagdColor);
                }
                else
                {
                    UiBase.CanvasWindow.SetColor(Color.white);
                }
            }
            else
            {
                UiBase.CanvasWindow.SetColor(Color.white);
            }

            // The list is reused and cleared, so indexes from the last choice never mix with the
            // new one.
            if (enableSelectors == null)
            {
                enableSelectors = new List<ViewSelectData>();
            }
            else
            {
                enableSelectors.Clear();
            }

            // Null or disabled choices are dropped, so button indexes count only the choices
            // shown.
            for (int n = stage.select.Count, i = 0; i < n; i++)
            {
                if (stage.select[i] != null && stage.select[i].enable)
                {
                    enableSelectors.Add(stage.select[i]);
                }
            }

            _advDataControl.CanvasSelect.SelectReset();

            for (var i = 0; i < enableSelectors.Count; i++)
            {
                // Choices picked before in this file and cut are drawn in _selectColor.
                var chosenBefore = systemData.GetSelectLog(controlData.filename, controlData.indexNum, enableSelectors[i].id);
                _advDataControl.CanvasSelect.SetSelect(i, enableSelectors[i].text, chosenBefore ? _selectColor : Color.white);
            }

            CoreModalControl.Instance.activeModal(_advDataControl.CanvasSelect.gameObject);

            isTextView = false;
        }

        /// <summary>
        /// Handles a choice button: n is an index into enableSelectors as filled by
        /// execViewSelector. Jump targets set here are resolved by CutsNext once OnCutsEnd moves
        /// the loop to the cut state.
        /// </summary>
        public void onSelected(int n)
        {
            if (enableSelectors[n] != null)
            {
                systemData.SetSelectLog(controlData.filename, controlData.indexNum, enableSelectors[n].id);

                _advDataControl.CanvasSelect.SelectShow(false);
                if (!string.IsNullOrEmpty(enableSelectors[n].jumplabel))
                {
                    controlData.jumplabel = enableSelectors[n].jumplabel;
                }

                if (!string.IsNullOrEmpty(enableSelectors[n].jumpfile))
                {
                    controlData.jumpfile = enableSelectors[n].jumpfile;
                }

                // The preEvent runs with the Select type and the chosen id, after the jump targets
                // are set.
                if (stage.preEvent != null)
                {
                    executeEvent(stage.preEvent, EventClassBase.EventType.Select, enableSelectors[n].id);
                }

                // Moves past the choice cut; a jump set above takes priority over the plain next
                // index.
                OnCutsEnd();
            }
        }

        /// <summary>
        /// Stops the camera, background and character animations, then plays the named clips;
        /// anime_wait picks whose clip length to wait for: 1 camera, 2 background, 3 character,
        /// anything else no wait.
        /// </summary>
        private IEnumerator execAnimePlay()
        {
            AdventureDataControl.stageStatus = AdvStageStatus.execAnimePlay;
            var _cam = MainCamera.gameObject.GetComponent<Animation>();
            var _bg = BackStage.gameObject.GetComponent<Animation>();
            var _cha = CharsStage.gameObject.GetComponent<Animation>();

            _cam.Stop();
            _bg.Stop();
            _cha.Stop();

            if (!string.IsNullOrEmpty(stage.anime.camera_anime) || !string.IsNullOrEmpty(stage.anime.bg_anime) ||
                !string.IsNullOrEmpty(stage.anime.sprite_anime))
            {
                if (!string.IsNullOrEmpty(stage.anime.camera_anime))
                {
                     if (!_cam.isPlaying)
                         _cam.Play(stage.anime.camera_anime);
                }

                if (!string.IsNullOrEmpty(stage.anime.bg_anime))
                {
                     if (!_bg.isPlaying)
                         _bg.Play(stage.anime.bg_anime);
                }

                if (!string.IsNullOrEmpty(stage.anime.sprite_anime))
                {
                    if (!_cha.isPlaying)
                        _cha.Play(stage.anime.sprite_anime);
                }

                // The wait uses real time, so it does not depend on the time scale.
                if (stage.anime.anime_wait > 0)
                {
                    var waitLength = 0f;
                    switch (stage.anime.anime_wait)
                    {
                        case 1:
                            waitLength = _cam[stage.anime.camera_anime].clip.length;
                            break;
                        case 2:
                            waitLength = _bg[stage.anime.bg_anime].clip.length;
                            break;
                        case 3:
                            waitLength = _cha[stage.anime.sprite_anime].clip.length;
                            break;
                        default:
                            waitLength = 0f;
                            break;
                    }

                    yield return new WaitForSecondsRealtime(waitLength);
                }
            }
        }

        /// <summary>
        /// Starts movement tweens for the cut: an image or the camera moves only when its first
        /// move entry has a positive moveTime, and each image is addressed by its id into the
        /// sprite arrays.
        /// </summary>
        private void execMovePlay()
        {
            AdventureDataControl.stageStatus = AdvStageStatus.execMovePlay;
            for (var i = 0; i < stage.bgimage.Count; i++)
            {
                ViewImageData bg = stage.bgimage[i];
                if (bg == null)
                {
                    continue;
                }

                // Characters tween their color as well as their position, while background images
                // tween only position.
                if (stage.bgimage[i].moveData.Count > 0 && bg.moveData[0].moveTime > 0f)
                {
                    BackStage.bgSprites[bg.id].setMoveTween(bg);
                }
            }

            for (var i = 0; i < stage.mainimage.Count; i++)
            {
                if (stage.mainimage[i] == null)
                {
                    continue;
                }

                if (stage.mainimage[i].moveData.Count > 0)
                {
                    var chara = stage.mainimage[i];
                    if (chara.moveData[0].moveTime > 0f)
                    {
                        CharsStage.Sprites[chara.id].setMoveTween(chara);
                        CharsStage.subSprites[chara.id].setColorTween(chara);
                    }
                }
            }

            if ((stage.camrrapos.moveData != null) && (stage.camrrapos.moveData.Count > 0) &&
                stage.camrrapos.moveData[0].moveTime > 0f)
            {
                MainCamera.moveControl.setCamMoveTween(stage.camrrapos);
                Debug.Log("stage.camrrapos.moveData.Count= " + stage.camrrapos.moveData.Count);
            }
        }


        /// <summary>
        /// Plays the cut's sounds. With s false, only sounds and the system sound with zero delay
        /// play; atoms and the background voice either start from the cut or are stopped.
        /// </summary>
        private IEnumerator execSoundPlay(bool s)
        {
            AdventureDataControl.stageStatus = AdvStageStatus.execSoundPlay;
            for (var i = 0; i < stage.audio.sound.Count; i++)
            {
                // Each sound gets its own channel name from its list index, so the third entry
                // plays on "sfx2".
                if (!string.IsNullOrEmpty(stage.audio.sound[i].file) &&
                    (s || (stage.audio.sound[i].delay == 0)))
                {
                    var rec = AssetLoad.GetAssetBundleReceiver(stage.audio.sound[i].file);
                    yield return rec;
                    var audioClip = AssetLoad.Load<AudioClip>(rec);
                    SoundManager5.Instance.PlaySound("sfx" + i, audioClip, stage.audio.sound[i].delay);
                }
            }

            if (stage.audio.systemsound != null &&
                !string.IsNullOrEmpty(stage.audio.systemsound.file) &&
                (s || (stage.audio.systemsound.delay == 0)))
            {
                var rec = AssetLoad.GetAssetBundleReceiver(stage.audio.systemsound.file);
                yield return rec;
                var audioClip = AssetLoad.Load<AudioClip>(rec);
                SoundManager5.Instance.PlaySystem("system", audioClip, stage.audio.systemsound.delay);
            }

            // A cut without atoms stops the ones still playing.
            if (stage.audio.atoms != null && !string.IsNullOrEmpty(stage.audio.atoms.file))
            {
                var rec = AssetLoad.GetAssetBundleReceiver(stage.audio.atoms.file);
                yield return rec;
                var audioClip = AssetLoad.Load<AudioClip>(rec);
                SoundManager5.Instance.PlayAtoms(audioClip);
            }
            else
            {
                SoundManager5.Instance.StopAtoms();
            }

            if (stage.audio.voiceback != null &&
                options.backVoiceEnable && !string.IsNullOrEmpty(stage.audio.voiceback.file))
            {
                SoundManager5.Instance.StopVoice();
                var rec = AssetLoad.GetAssetBundleReceiver(stage.audio.voiceback.file);
                yield return rec;
                var audioClip = AssetLoad.Load<AudioClip>(rec);
                SoundManager5.Instance.PlayVoiceBack(audioClip);
                SoundManager5.Instance.MuteVoiceBack(false);
            }
            else
            {
                SoundManager5.Instance.StopVoiceBack();
            }
        }

        /// <summary>
        /// Hides the front overlay and resets its color to opaque black.
        /// </summary>
        private void execTransSceneEnd()
        {
            _fontRawTexture.targetEnabled = false;
            _fontRawTexture.rawimage.color = new Color(0f, 0f, 0f, 1f);
        }

        /// <summary>
        /// Fades an opaque black front image to clear over one second of real time, then hides it.
        /// </summary>
        private IEnumerator execTransSceneLoad()
        {
            AdventureDataControl.stageStatus = AdvStageStatus.execTransScene;
            _fontRawTexture.rawimage.color = new Color(0f, 0f, 0f, 1f);
            _fontRawTexture.targetEnabled = true;
            _fontRawTexture.rawimage.DOFade(0f, 1f).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(1f);
            execTransSceneEnd();
        }

        /// <summary>
        /// Mask transition: the front overlay keeps the old frame, and tweening _Range from 0 to 1
        /// over transfx_time reveals the new stage through the mask texture.
        /// </summary>
        private IEnumerator execTransScene()
        {
            AdventureDataControl.stageStatus = AdvStageStatus.execTransScene;
            _fontRawTexture.rawimage.color = new Color(1f, 1f, 1f, 1f);
            // _Range starts at 0 so the old frame fully covers the stage before the tween begins.
            _fontRawTexture.material.SetFloat("_Range", 0f);
            if (!string.IsNullOrEmpty(stage.effect.transfx_mask))
            {
                var rec = AssetLoad.GetAssetBundleReceiver("maskimage/" + stage.effect.transfx_mask);
                yield return rec;
                var text2d = AssetLoad.Load<Texture2D>(rec);
                _fontRawTexture.material.SetTexture("_MaskTex", text2d);
            }
            else
            {
                _fontRawTexture.material.SetTexture("_MaskTex", null);
            }

            _fontRawTexture.targetEnabled = true;
            _fontRawTexture.material.DOFloat(1f, "_Range", stage.effect.transfx_time);
            yield return new WaitForSecondsRealtime(stage.effect.transfx_time);
            execTransSceneEnd();
        }

        /// <summary>
        /// Prepares the fix image for this cut: color, mask and sprite; the start value of _Range
        /// is set here, before execFixImageScene tweens it.
        /// </summary>
        private IEnumerator initFixImageScene()
        {
            var color = stage.effect.fix_color.ToColor();
            _FixImage.image.color = color;
            // A fix_alpha of 0 starts _Range at 1; any other value starts it at 0.
            var st = ((stage.effect.fix_alpha == 0) ? 1 : 0);
            _FixImage.material.SetFloat("_Range", st);
            if (!string.IsNullOrEmpty(stage.effect.fix_mask))
            {
                var rec = AssetLoad.GetAssetBundleReceiver("maskimage/" + stage.effect.fix_mask);
                yield return rec;
                var text2d = AssetLoad.Load<Texture2D>(rec);
                _FixImage.material.SetTexture("_MaskTex", text2d);
            }
            else
            {
                _FixImage.material.SetTexture("_MaskTex", null);
            }

            if (!string.IsNullOrEmpty(stage.effect.fix_image))
            {
                var rec = AssetLoad.GetAssetBundleReceiver(stage.effect.fix_image);
                yield return rec;
                var text2d = AssetLoad.Load<Texture2D>(rec);
                _FixImage.image.sprite = Sprite.Create(text2d, new Rect(0f, 0f, text2d.width, text2d.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                _FixImage.image.sprite = null;
            }

            _FixImage.targetEnabled = true;
        }

        /// <summary>
        /// Tweens _Range to the opposite of its start value after fix_delay, so with fix_alpha 0 it
        /// goes from 1 to 0.
        /// </summary>
        private void execFixImageScene()
        {
            var st = ((stage.effect.fix_alpha == 0) ? 1 : 0);
            var ed = st == 1 ? 0 : 1;
            _FixImage.material.DOFloat(ed, "_Range", stage.effect.fix_time).SetDelay(stage.effect.fix_delay);
        }

        /// <summary>
        /// Copies the back render into the front overlay only when the cut has no fixeffect, then
        /// shows the overlay fully opaque.
        /// </summary>
        private IEnumerator snapScreen()
        {
            AdventureDataControl.stageStatus = AdvStageStatus.snapScreen;
            if (string.IsNullOrEmpty(stage.effect.fixeffect))
            {
                Graphics.Blit(_backRawTexture.texture, _fontRawTexture.rawimage.texture as RenderTexture);
            }
            _fontRawTexture.rawimage.color = new Color(1f, 1f, 1f, 1f);
            _fontRawTexture.targetEnabled = true;

            yield return null;
        }

        /// <summary>
        /// Freezes the current frame on the front overlay so the stage can be rebuilt behind it
        /// without showing partial states.
        /// </summary>
        private void snapScreen2()
        {
            AdventureDataControl.stageStatus = AdvStageStatus.snapScreen;
            Graphics.Blit(_backRawTexture.texture, _fontRawTexture.rawimage.texture as RenderTexture);
            _fontRawTexture.rawimage.color = new Color(1f, 1f, 1f, 1f);
            _fontRawTexture.material.SetFloat("_Range", 0f);
            _fontRawTexture.targetEnabled = true;
        }

        /// <summary>
        /// Builds and presents one cut in a fixed order: freeze the frame, prepare the fix image,
        /// build the stage, reveal it, start sound and movement, mark the cut read, then show a
        /// choice or text and pick the next loop state.
        /// </summary>
        private IEnumerator execSceneView()
        {
            if (!stage.select_enable)
            {
                // SELECT中以外 テキスト初期化しない
                UiBase.CanvasWindow.SetText(string.Empty, string.Empty);
            }

            // All overlays are switched off first; snapScreen2 then turns the front overlay back
            // on with the old frame.
            _FixImage.targetEnabled = false;
            _fontRawTexture.targetEnabled = false;
            UiBase.CanvasFixEffect.enabled = false;

            UiBase.NoneWaits();

            // The freeze must come before SetViewDataStage changes the stage, or the rebuild would
            // be visible.
            snapScreen2();
            if (stage.effect.fix_enable)
            {
                yield return initFixImageScene();
            }

            yield return SetViewDataStage(IsSkipMode);

            // With no transition, or under skip or with move actions off, the overlay is hidden at
            // once and the new stage appears directly.
            if (stage.effect.transfx_enabled && !IsSkipMode && options.MoveActionEnable)
            {
                yield return execTransScene();
            }
            else
            {
                execTransSceneEnd();
            }

            // The fix image tween runs only when the cut is played normally.
            if (stage.effect.fix_enable && !IsSkipMode && options.MoveActionEnable)
            {
                execFixImageScene();
            }

            if (!IsSkipMode)
            {
                yield return execSoundPlay(options.MoveActionEnable);
            }

            // preWait follows movement only when movement runs, so skip mode does not wait here.
            if (!IsSkipMode && options.MoveActionEnable)
            {
                execMovePlay();
                yield return new WaitForSecondsRealtime(stage.preWait);
            }

            // WAITを表示してからでないとダメ
            yield return new WaitForEndOfFrame();
            _logSetter = systemData.SetReadLog(controlData.filename, controlData.indexNum);

            if (stage.select_enable)
            {
                // 選択肢を表示する
                execViewSelector();
                Debug.Log("" + AdventureDataControl.stageStatus);
                UiBase.onClickSelectWait();
            }
            else
            {
                // A cut with no window or no text goes straight to next, unless stepMode is set.
                if (!stage.window_enable || string.IsNullOrEmpty(stage.window.text))
                {
                    if (!stepMode)
                    {
                        _mainLoopStatus = MainLoopStatus.next;
                    }

                    yield break;
                }

                UiBase.onClickTextWait();
                if (!isTextView)
                {
                    yield return execViewTxt(IsSkipMode);
                }

                // In skip mode, or while skip is locked on, the click wait is bypassed and the
                // loop moves to the next cut.
                if (IsSkipMode || LockSkipControl)
                {

                    AdventureDataControl.stageStatus = AdvStageStatus.clickSkip;
                    _mainLoopStatus = MainLoopStatus.next;
                    yield break;
                }

                // The auto-mode deadline is taken after the text has appeared, so the wait counts
                // from the end of the reveal.
                if (IsAutoMode)
                {
                    _autoModeExecTime = Time.realtimeSinceStartup + options.autoModeTime;
                }


                // The modal lock is released again by the start and cut states.
                CoreModalControl.Instance.SetLock(true);
                AdventureDataControl.stageStatus = AdvStageStatus.clickWaits;
                UiBase.OnClickWait(!IsAutoMode);
            }

            // Choice cuts also reach standby here; onSelected then advances them instead of
            // OnNext.
            _mainLoopStatus = MainLoopStatus.standby;
        }

        /// <summary>
        /// シナリオシーケンスの変更 ラベル、ファイルジャンプを中心とした判定で次の再生シーケンスを判別する
        /// １。ラベルシーケンスからのトランジション
        ///   ・再生種類　→　ラベル及びスクリプトの種別で再生するかどうかを判別する
        /// ２.スキップモードがONのときに強制表示
        ///   ・ラベル種別　→　条件式でセレクトボタンの選択決定を行う    
        /// </summary>
        /// <returns></returns>
        private bool CheckDrawViewData()
        {
            // Loads the cut at the current index into stage and decides whether to draw it:
            // control cuts are not drawn. It also copies the cut's jump targets, runs its preEvent
            // and may turn off skip mode or start a scene jump.
            AdventureDataControl.stageStatus = AdvStageStatus.CheckDrawViewData;
            // No bounds check here; CutsNext calls this only while the index is below
            // cutdata.Count.
            stage = cutdata.cuts[controlData.indexNum];

            if (!string.IsNullOrEmpty(stage.fileTag))
            {
                if (_tagBuff != stage.fileTag)
                {
                    _tagBuff = stage.fileTag;
                }
            }

            // Control cuts still set jumps and events below but are never drawn.
            var draw = !stage.controlCut;

            GameDataSaveSet.Instance.rootManagerSaveSet.SaveSubName = stage.subTitle;

            controlData.jumplabel = stage.jumplabel;
            controlData.jumpfile = stage.jumpfile;
            // The preEvent result, when it is a valid index into the label list, replaces the
            // cut's own jumplabel.
            if (stage.preEvent != null)
            {
                // ラベル実行時のイベント呼び出し
                var labelIndex = executeEvent(stage.preEvent, EventClassBase.EventType.Pre, -1);
                // A result of -1 or one past the end of the label list leaves the cut's jumplabel
                // in place.
                if (labelIndex > -1 && labelIndex < stage.preEvent.label.Count)
                {
                    // ここでは実体として存在しないラベルは認めない
                    controlData.jumplabel = stage.preEvent.label[labelIndex];
                }
            }

            if (!string.IsNullOrEmpty(controlData.jumplabel))
            {
                Debug.Log("setViewDataExec.controlData.jumplabel= " + controlData.jumplabel);
            }

            // Only the first matching rule applies: a choice stops skip when skipModeSelect is on;
            // otherwise an unread cut stops skip when skipModeType is off; otherwise scene jump is
            // tested.
            if (options.skipModeSelect && stage.select_enable && IsSkipMode)
            {
                LockSkipButton = false;
                IsSkipMode = false;
            } 
            else if (!systemData.GetReadLog(controlData.filename, controlData.indexNum) &&
                     !options.skipModeType && IsSkipMode)
            {
                // 「未読スルー」なら既読ではなくてスキップモード
                LockSkipButton = false;
                IsSkipMode = false;
            }
            else if (IsJumpMode && !IsAutoMode)
            {
                //シーンジャンプスキップ処理
                if (CoreSystem.RootManager.RootManager.isStart)
                {
                    // The scene is skipped only outside recollection mode, without a jump lock, on
                    // a non-choice cut, and when sceneSkipCheck accepts the tag and position.
                    if (!AdventureDataControl.RecollectionMode && !AdventureDataControl.LockJump &&
                        systemData.sceneSkipCheck(_tagBuff, options, controlData.filename, controlData.indexNum, false) && !stage.select_enable)
                    {
                        LockSkipButton = false;
                        IsSkipMode = false;

                        var rm = GameDataSaveSet.Instance.rootManagerSaveSet;
                        var sceneName = string.Empty;
                        if (rm.SaveSubName != string.Empty)
                        {
                            sceneName = rm.SaveName + " " + rm.SaveSubName;
                        }

                        // A skipped cut is not drawn and all sound stops; the subtitle is shown
                        // with the jump banner.
                        draw = false;
                        SoundManager5.Instance.StopAll();
                        UiBase.ShowSceneJump(true, sceneName);
                        AdventureDataControl.stageStatus = AdvStageStatus.sceneSkip;
                    }
                    else
                    {
                        UiBase.ShowSceneJump(false, string.Empty);
                    }
                }
            }

            // False sends CutsNext to the next index without drawing.
            return draw;
        }

        /// <summary>
        /// Places backgrounds, characters, camera, effects, window and BGM for the cut. skp is true
        /// for skip or when move actions are off, and then images and camera are set straight to
        /// their end state.
        /// </summary>
        private IEnumerator SetViewDataStage(bool skip)
        {
            AdventureDataControl.stageStatus = AdvStageStatus.SetViewDataStage;
            // skip alone controls the window show and BGM fade below, while skp also covers the
            // move-action option.
            bool skp = skip || !options.MoveActionEnable;

            if (stage != null)
            {
                // A background whose path contains savedImageDir is logged by file name without
                // extension; a path ending "x/ev01.png" logs "ev01".
                for (var i = 0; i < stage.bgimage.Count; i++)
                {
                    if (stage.bgimage[i].image.IndexOf(options.savedImageDir) != -1)
                    {
                        systemData.SetImageLog(Path.GetFileNameWithoutExtension(stage.bgimage[i].image));
                    }
                }

                // The background coroutine finishes before characters are set, so both change in
                // the same frame only when it does not yield.
                yield return BackStage.IESetBGSprite(stage.bgimage, false, skp);
                CharsStage.SetSubSprite(stage.subimage, false, skp);
                CharsStage.SetSprite(stage.mainimage, false, skp);

                // Immediate placement uses setData2Transform; otherwise updateCam2Transform is
                // used.
                if (skp)
                {
                    MainCamera.moveControl.setData2Transform(stage.camrrapos);
                }
                else
                {
                    MainCamera.moveControl.updateCam2Transform(stage.camrrapos);
                }

                //Camera Shake
                if (stage.effect.cam_efx.enable)
                {
                    MainCamera.SetCameraEfx(stage.effect);
                }
                else
                {
                    MainCamera.SetCameraEfx(null);
                }

                if (stage.window != null)
                {
                    // With sync on, the face effect takes the stage camera effect and its enable
                    // flag.
                    if (stage.window.faceeffect.sync)
                    {
                        //Sync
                        stage.window.faceeffect.enable = stage.effect.cam_efx.enable;
                        FaceCamera.SetCameraEfx(stage.effect.cam_efx);
                    }
                    else if (stage.window.faceeffect.enable)
                    {
                        FaceCamera.SetCameraEfx(stage.window.faceeffect);
                    }
                    else
                    {
                        FaceCamera.SetCameraEfx(null);
                    }
                }

                //Fix Distance
                if (stage.effect.fixdis_enabled)
                {
                    MainCamera.SetEfx(stage.effect);
                }
                else
                {
                    MainCamera.SetEfx(null);
                }

                if (!stage.select_enable)
                {
                    if (stage.window != null)
                    {
                        if (stage.window.faceimage_enable)
                        {
                            UiBase.CanvasWindow.SetAutoFaceImage(stage.window);
                        }

                        UiBase.CanvasWindow.SetFaceImageEnable(stage.window.faceimage_enable);

                        if (stage.window_enable)
                        {
                            UiBase.SetWindowAlpha(options.windowAlpha);
                            UiBase.windowShow(skip);
                            UiBase.CanvasWindow.SetWindowImage(stage.window.windowimage);
                        }
                        else
                        {
                            UiBase.windowHide();
                        }
                    }
                    else
                    {
                        UiBase.windowHide();
                    }
                }
            }

            // A BGM entry with an empty file stops the music using its delay; no entry leaves the
            // music as it is.
            if (stage.audio.bgm != null)
            {
                if (string.IsNullOrEmpty(stage.audio.bgm.file))
                {
                    // BGMクリア
                    SoundManager5.Instance.StopBgm(stage.audio.bgm.delay);
                }
                else
                {
                    // The same file as the one playing is not reloaded, so the music keeps its
                    // position across cuts.
                    if (!string.IsNullOrEmpty(stage.audio.bgm.file) &&
                        SoundManager5.Instance.bgm.file != stage.audio.bgm.file)
                    {
                        var rec = AssetLoad.GetAssetBundleReceiver(stage.audio.bgm.file);
                        yield return rec;
                        var bgmAudioClip = AssetLoad.Load<AudioClip>(rec);

                        if (bgmAudioClip != null)
                        {
                            // The mode passed is 2 when restor is set and 0 otherwise; the fade is
                            // 0 in skip and 0.3 otherwise.
                            SoundManager5.Instance.PlayBgm(bgmAudioClip, stage.audio.bgm.file, (stage.audio.bgm.restor) ? 2 : 0,
                                skip ? 0f : 0.3f);
                        }
                    }
                }
            }

            // The BGM log records every cut that names a file, including one already playing.
            if (stage.audio.bgm != null && !string.IsNullOrEmpty(stage.audio.bgm.file))
            {
                systemData.SetBgmLog(stage.audio.bgm.file);
            }

            if (stage.audio.voicestop)
            {
                SoundManager5.Instance.StopVoice();
            }

            if (stage.audio.soundstop)
            {
                SoundManager5.Instance.StopSound();
            }
        }

        /// <summary>
        /// Clears the deadline and the voice hold so the next auto wait starts clean.
        /// </summary>
        public void OnResetAutoMode()
        {
            _autoModeExecTime = 0f;
            _autoModeIsVoice = false;
        }

        ///「未読スルー」が有効で未読ならスキップモードに入らず、未読スキップマークが消えないようにする
        public bool TestSkipMode()
        {
            // True when the skipModeType option is off and the current cut's read-log result is
            // not set.
            return !options.skipModeType && !_logSetter;
        }

        // SKIPが有効になったとき
        public bool OnSkipMode()
        {
            // Only sets the lock when not already skipping; CutsNext turns it into IsSkipMode at
            // the next cut, and a cut waiting for a click moves on at once. Every path returns
            // true.
            if (!IsSkipMode)
            {
                textCounterEnable = false;
                LockSkipButton = true;
                if (AdventureDataControl.stageStatus == AdvStageStatus.clickWaits)
                {
                    AdventureDataControl.stageStatus = AdvStageStatus.clickSkip;
                    _mainLoopStatus = MainLoopStatus.next;
                }
            }

            return true;
        }

        /// <summary>
        /// Clears only the lock; IsSkipMode follows at the next cut in CutsNext.
        /// </summary>
        public void OnSkipStop()
        {
            if (IsSkipMode)
            {
                LockSkipButton = false;
            }
        }

        /// <summary>
        /// Stops auto mode at once, clears its timer and switches the click wait back to manual.
        /// </summary>
        public void OnAutoModeStop()
        {
            if (IsAutoMode)
            {
                LockAutoButton = false;
                IsAutoMode = false;
                OnResetAutoMode();
                UiBase.OnClickWait(true);
            }
        }

        /// <summary>
        /// Clears both flags, but the cut state sets IsJumpMode again while LockJumpButton is held.
        /// </summary>
        public void OnSceneJumpStop()
        {
            LockJumpButton = false;
            IsJumpMode = false;
        }


        /// <summary>
        /// Runs the functions of an event and returns the result of the last call that returns a
        /// value, or -1 when no call does. A testMode above -1 is returned directly for non-Select
        /// types and replaces the selection for Select.
        /// </summary>
        public int executeEvent(ViewCallbackEventData ev, EventClassBase.EventType tp, int sel)
        {
            var result = -1;
            // For Pre events a testMode of 2 returns 2 without calling any function.
            if ((tp != EventClassBase.EventType.Select) && ev.testMode > -1)
            {
                result = ev.testMode;
            }
            else
            {
                if (!string.IsNullOrEmpty(stage.preEvent.func))
                {
                    Debug.Log("executeEvent(" + ev.func + "[" + ev.option + "])= " + result);
                    if ((tp == EventClassBase.EventType.Select) && ev.testMode > -1)
                    {
                        sel = ev.testMode;
                    }

                    // "f1;f2;" runs f1 then f2, each with the scenario, current cut, selection and
                    // type.
                    var funcs = ev.func.TrimEnd(';').Split(';');
                    for (var i = 0; i < funcs.Length; i++)
                    {
                        var funcResult = _advEventUser.callFunction(funcs[i], cutdata, stage, sel, tp);
                        // A null result keeps the previous value, so a later call that returns
                        // nothing does not erase an earlier result.
                        result = (funcResult != null) ? (int) funcResult : result;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// ラベル指定から処理を再開する
        /// </summary>
        /// <param name="l"></param>
        public int seekLabelIndex(string l)
        {
            // The index found is stored as controlData.indexNum by CutsNext, which draws it only
            // when it is below cutdata.Count.
            return cutdata.seekLabelIndexD(l);
        }
    }
}
