/*
 * Front controller of the adventure screen. On Start it initialises the data control and the
 * model, and it turns buttons and keys into calls on AdventureDataModel such as OnNext, skip, auto
 * and scene jump. Handlers check the static locks on AdventureDataControl and whether the log is
 * shown, and most lock input before opening another modal. OnOpen waits until the model reports
 * CutStandby before showing the front view.
 */
using System.Collections;
using CoreSystem.SessionVariable.UserDataSet;
using SimpleJSON;
using UnityEngine;
using CoreSystem.Expander;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using CoreSystem;
/// <summary>
/// アドベンチャーゲーム制御部
/// </summary>
namespace CoreSystem.AdvSystem {
	public class AdventureControl : ControlBase,IModalStartDelay {
		[SetComponent("UiControl")]
		public GraphicRaycaster _GraphicRaycaster;
		[SerializeField,SetComponent("UiControl")]
		private AdventureUiControl _uiControl;				//	UIコントロール
		public AdventureUiControl UiControl {
			get {
				return this._uiControl;
			}
		}
		[SerializeField,SetComponent("CanvasLogControl3")]
		private CanvasLogControl3 _AdvCanvasLogHandler;		//	ログ制御
		public CanvasLogControl3 AdvCanvasLogHandler {
			get {
				return _AdvCanvasLogHandler;
			}
		}
		[SerializeField,SetComponent("SelectHandler")]
		private CanvasSelectHandler _CanvasSelect;			//	選択肢制御
		public CanvasSelectHandler CanvasSelect {
			get {
				return this._CanvasSelect;
			}
		}
		[SerializeField,SetComponent("./CoreSystem")]
		private SaveLoadMode _SaveLoadMode;					//	セーブ／ロード処理

		[SetComponent("AdvPlayer")]
		public AdventureDataModel advDataModel;
		[SetComponent("this")]
		public AdventureDataControl advDataControl;
		[SerializeField] RawImage _stimage;

		private bool openSystem = false;
		private	int inputcnt = 0;
		[SerializeField] string _helpImage = string.Empty;

		/// <summary>
		/// Reads the adventure option block from the option save set on every access.
		/// </summary>
		public AdvOptionDataSet options{get{return OptionSaveSet.Save.advOption;}}

		void Awake() {
			Debug.Log("AdventureControl.Awake");
		}

		// Use this for initialization
		void Start() {
			// Stage, UI and background are cleared before the model is initialised. Only then is
			// this GameObject made the active modal.
			advDataControl.InitProcess();
			advDataModel.InitProcess();
			CoreModalControl.Instance.activeModal(gameObject);
		}

		// Update is called once per frame
		void Update () {
			if (CoreModalControl.Instance.IsActive(gameObject)){
				// While the model waits at a cut, holding Ctrl sets the static skip lock every
				// frame. Any key press or scrolling down stops skip and auto mode and turns off
				// the text counter.
				if(advDataModel.CutStandby) {
					AdventureDataModel.LockSkipControl = GetSkipKey();
					if(Input.anyKeyDown || Input.mouseScrollDelta.y<0.0f) {
						advDataModel.OnSkipStop();
						advDataModel.OnAutoModeStop();
						advDataModel.textCounterEnable = false;
					}
				}
			}
		}
        public override void StopPrtocess()
        {
			advDataModel.StopAllCoroutines();
			advDataModel.StopAllCoroutines();
        }

        /// <summary>
        /// True while either Control key is held, used as a hold-to-skip signal.
        /// </summary>
        public bool GetSkipKey() {
			return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
		}
		/// <summary>
        /// クリック時
        /// </summary>
		public void OnClick(ButtonEventData e) {
			// Input is locked first. The UI is then set to click-wait and OnNext is called, but
			// only if the UI reports its click button.
			OnlockInput();
			if(_uiControl.GetClickButton()) {
				_uiControl.OnClickWait(true);
				advDataModel.OnNext();
			}
		}
		/// <summary>
		/// スキップモードボタン入力時
		/// </summary>
		public  void OnSkipMode(ButtonEventData e) {
			// Skip starts only in advMode, which shares value 0 with normal, and only when
			// LockSkip is off. The static LockSkipButton is set before OnNext.
			if(AdventureDataControl.advMode == AdvMode.advMode) {
				if(AdventureDataControl.LockSkip == false) {
					AdventureDataModel.LockSkipButton = true;
					advDataModel.OnNext();
				}
			}
		}
		/// <summary>
		/// オートモードボタン入力時
		/// </summary>
		public  void OnAutoMode(ButtonEventData e) {
			// Unlike skip, auto mode ignores LockSkip and only requires advMode.
			if(AdventureDataControl.advMode == AdvMode.advMode) {
				AdventureDataModel.LockAutoButton = true;
				advDataModel.OnNext();
			}
		}

		/// <summary>
		/// ジャンプモードボタン入力時
		/// </summary>
		public  void OnSceneJump(ButtonEventData e) {
			// A jump needs the jump lock off, advMode, and no jump already running. If either
			// scene-skip option is above zero it jumps, asking first when skipDialog is on and
			// jumping only on Yes. If both options are zero, or the mode check fails, any jump is
			// stopped instead.
			if(AdventureDataControl.LockJump == false){
				if(AdventureDataControl.advMode == AdvMode.advMode && !advDataModel.IsJumpMode) {
					if(options.sceneSkipS > 0 || options.sceneSkipH > 0) {
						if(OptionSaveSet.Save.defaultOption.skipDialog) {
							DialogControl.QueueDialog("シーンジャンプしますか？",string.Empty,(b) => {
								if(b) {
									AdventureDataModel.LockJumpButton = true;
									advDataModel.OnNext();
								}
							},DialogControl.Mode.YesNo);
						} else {
							AdventureDataModel.LockJumpButton = true;
							advDataModel.OnNext();
						}
					} else {
						advDataModel.OnSceneJumpStop();
					}
				} else {
					advDataModel.OnSceneJumpStop();
				}
			}
		}
		/// <summary>
		/// ジャンプモードボタン入力時
		/// </summary>
		public  void OnSceneJumpCancel(ButtonEventData e) {
			if(AdventureDataControl.LockJump == false) {
				advDataModel.OnSceneJumpStop();
			}
		}

		#region override method
		/// <summary>
		/// The _stimage colour marks progress: blue at entry, green when done, magenta on close.
		/// </summary>
		public override IEnumerator OnOpen() {
			Debug.Log(StringExtensions.Yellow("AdventureControl.OnOpen"));
			if(_stimage != null) {
				_stimage.color = Color.blue;
			}
			// On the first open, locks are released if a save was just loaded, the scenario starts
			// and each frame is polled until CutStandby. The front view then animates in over 0.5
			// s after a load or appears at once otherwise, and isLoaded is cleared.
			if( !IsShow) {
				IsShow = true;
				if (AdventureDataModel.isLoaded){
					AdventureDataModel.SetLockRelease();
				}
				advDataModel.OnStartAvg();
				while(!advDataModel.CutStandby) {
					yield return null;
				}
				if(AdventureDataModel.isLoaded) {
					yield return StartCoroutine(_FrontView.OpenMotion(0.5f));
				} else {
					_FrontView.OpenFirst();
					yield return null;
				}
				Debug.Log(StringExtensions.Yellow("AdventureControl.OnOpen.End"));
				AdventureDataModel.isLoaded = false;
			} else {
				// If already shown, a scene jump is stopped when both skip options are zero, then
				// input is unlocked.
				if(options.sceneSkipS == 0 && options.sceneSkipH == 0) {
					advDataModel.OnSceneJumpStop();
				}
				OnUnlockInput();
			}
			if(_stimage != null) {
				_stimage.color = Color.green;
			}
			yield break;
		}

		public override IEnumerator OnClose() {
			if(_stimage != null) {
				_stimage.color = Color.magenta;
			}
			// Input stays locked after closing until an OnOpen while shown unlocks it.
			IsShow = false;
			OnlockInput();
			yield return null;
		}
		/// <summary>
		/// 入力検出
		/// </summary>
		public override void OnKeyUpdate() {
			// Keys are read only when not skipping, with the scene-jump panel hidden and the stage
			// waiting for a click. The first matching branch wins, so at most one action runs per
			// frame.
			if(!advDataModel.IsSkipMode && !_uiControl.IsShowSceneJump()) {
				if(AdventureDataControl.stageStatus == AdvStageStatus.clickWaits) {
				
					if(Input.GetKeyDown(KeyCode.RightControl) || Input.GetKeyDown(KeyCode.LeftControl)) {
						advDataModel.OnNext();
					} else if(Input.GetKeyDown(KeyCode.Mouse2)) {
						// Shortcuts trigger the on-screen button at the given hierarchy path
						// instead of calling handlers directly.
						CoreMonoBehaviour.ExecuteEventClick("CanvasUIHandler/ControlButton/SkipButton");
					} else if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
						advDataModel.OnNext();
					} else if((Input.GetKeyDown(KeyCode.Mouse0) && Input.GetKeyDown(KeyCode.Mouse1)) ||
						(Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
					) {
						CoreMonoBehaviour.ExecuteEventClick ("CanvasUIHandler/ControlButton/AutoButton");
					} else if(Input.GetKeyDown(KeyCode.F4) || Input.mouseScrollDelta.y > 0.0f) {
						CoreMonoBehaviour.ExecuteEventClick ("CanvasUIHandler/SystemButton/LogButton");
					} else if(Input.GetKeyDown(KeyCode.Tab)) {
						CoreMonoBehaviour.ExecuteEventClick ("CanvasUIHandler/ControlButton/JumpButton");
					} else if(Input.GetKeyDown(KeyCode.F5)) {
						CoreMonoBehaviour.ExecuteEventClick ("CanvasUIHandler/SystemButton/SaveButton");
					} else if(Input.GetKeyDown(KeyCode.F6)) {
						CoreMonoBehaviour.ExecuteEventClick ("CanvasUIHandler/SystemButton/LoadButton");
					} else if(Input.GetKeyDown(KeyCode.F7)) {
						CoreMonoBehaviour.ExecuteEventClick ("CanvasUIHandler/SystemButton/QSaveButton");
					} else if(Input.GetKeyDown(KeyCode.F8)) {
						CoreMonoBehaviour.ExecuteEventClick ("CanvasUIHandler/SystemButton/QLoadButton");
					} else if(Input.GetKeyDown(KeyCode.F2)) {
						CoreMonoBehaviour.ExecuteEventClick ("CanvasUIHandler/SystemButton/OptionButton");
					} else if(Input.GetKeyDown(KeyCode.Space)) {
						// Space toggles the message window, the same as a right click.
						_uiControl.windowShowHide();
					} else if(Input.mouseScrollDelta.y<0.0f) {
						advDataModel.OnNext();
					} else if(Input.GetKeyDown(KeyCode.F1)) {
						CoreMonoBehaviour.ExecuteEventClick ("uiInfo_bt_que");
					}
				}
			}
		}
		public override void OnRightClick() {
			_uiControl.windowShowHide();
		}
		public override void OnClick() {
		}
		#endregion

		#region	ボタン処理
		/// <summary>セーブ画面呼び出し</summary>
		public  void OnSaveShow(ButtonEventData ev) {
			// Save and load are refused while the log is shown or LockSaveLoad is set.
			if(!_AdvCanvasLogHandler.IsShow) {
				if(!AdventureDataControl.LockSaveLoad) {
					OnlockInput();
					SaveLoadMode.OnShow(SaveLoadControl.ModeType.Save);
				}
			}
		}
		/// <summary>ロード画面呼び出し</summary>
		public  void OnLoadShow(ButtonEventData ev) {
			if(!_AdvCanvasLogHandler.IsShow) {
				if(!AdventureDataControl.LockSaveLoad) {
					OnlockInput();
					SaveLoadMode.OnShow(SaveLoadControl.ModeType.Load);
				}
			}
		}
		/// <summary>クイックセーブ</summary>
		public  void OnQuickSave(ButtonEventData ev) {
			if(!_AdvCanvasLogHandler.IsShow) {
				if(!AdventureDataControl.LockSaveLoad) {
					OnlockInput();
					_SaveLoadMode.QuickSaveCall(true);
				}
			}
		}
		/// <summary>クイックロード</summary>
		public  void OnQuickLoad(ButtonEventData ev) {
			if(!_AdvCanvasLogHandler.IsShow) {
				if(!AdventureDataControl.LockSaveLoad) {
					// Input is locked only when a quick load is available, so a refused quick load
					// leaves input usable.
					if(_SaveLoadMode.IsQuickLoadCall()) {
						OnlockInput();
						_SaveLoadMode.QuickLoadCall();
					}
				}
			}
		}

		/// <summary>オプション画面</summary>
		public  void OnOptionShow(ButtonEventData ev) {
			if(!_AdvCanvasLogHandler.IsShow) {
				OnlockInput();
				OptionControl.OnShow();
			}
		}

		/// <summary>ログ画面表示</summary>
		public  void OnLogShow(ButtonEventData ev) {
			if(!_AdvCanvasLogHandler.IsShow) {

				OnlockInput();
				var avgLogObj = _AdvCanvasLogHandler.gameObject;
				if(avgLogObj != null) {
					// The log opens as a modal, given the first choice while choices are on screen
					// or the page button otherwise.
					if(AdventureDataControl.stageStatus == AdvStageStatus.execViewSelector) {
						CoreModalControl.Instance.activeModal(avgLogObj,_CanvasSelect.firstSelected);
					} else {
						CoreModalControl.Instance.activeModal(avgLogObj,_uiControl.PageButton);
					}
				}
			}
		}

		/// <summary>ログ画面表示（選択肢時のみ）</summary>
		public void OnLogShowSelect(ButtonEventData ev) {
			// Unlike OnLogShow, this passes no element and makes no stage check.
			if(!_AdvCanvasLogHandler.IsShow) {
				OnlockInput();
				var avgLogObj = _AdvCanvasLogHandler.gameObject;
				CoreModalControl.Instance.activeModal(avgLogObj);
			}
		}

		/// <summary>ヘルプ（メニューへ戻る）</summary>
		public  void OnHelpManuScene(ButtonEventData ev) {
		}
		#endregion
	}
}
