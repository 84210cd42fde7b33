/*
 * Holds the adventure screen's static state: mode, save/load, skip and jump locks, stage status
 * and a background texture for the next start. InitProcess clears the backgrounds, characters,
 * camera, UI and choices, applies staticBackGround or a black camera, then hides the message
 * window using the option window alpha.
 */
using CoreSystem.Expander;
using CoreSystem.SoundManager;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using UnityEngine.EventSystems;

namespace CoreSystem.AdvSystem {
	/// <summary>エリアタイプ</summary>
	public enum AdvMode {
		/// <summary>
		/// advMode and normal share value 0, so a comparison against advMode also matches normal.
		/// </summary>
		advMode = 0,
		normal = 0,
		simple = 1,
		titleMode = 2,
		readSave = 3,
		executing = 4,
		reading = 5,
		valueSave = 6,
		tipsMode = 7,
		ending = 8,
	}
	/// <summary>
	/// アドベンチャーコントロールデータ制御
	/// </summary>
	public class AdventureDataControl : CoreMonoBehaviour {
		public static AdvMode advMode = AdvMode.advMode;

		/// <summary>セーブ、ロード、クイックセーブ、クイックロード制限</summary>
		public static bool LockSaveLoad = false;
		/// <summary>スキップ制限</summary>
		public static bool LockSkip = false;
		/// <summary>シーンジャンプ制限</summary>
		public static bool LockJump = false;
		/// <summary>
		/// Set to start in Start; AdventureControl reads it to decide when keys are accepted.
		/// </summary>
		public static AdvStageStatus stageStatus;
		public static Texture2D staticBackGround = null;

		/// <summary>回想モード</summary>
		public static bool RecollectionMode = false;

		private AdvDataControlUser _saves {
			get {
				return GameDataSaveSet.Instance.advDataControlUser;
			}
		}

		[SerializeField,SetComponent("BackStageHandler")]
		public BackStageHandler BackStage;
		[SerializeField,SetComponent("CharsStageHandler")]
		public CharsStageHandler CharsStage;
		[SerializeField,SetComponent("MainCameraHandler")]
		public MainCameraHandler MainCamera;
		[SerializeField,SetComponent("UiControl")]
		public AdventureUiControl UiBase;

		[SerializeField,SetComponent("SelectHandler")]
		public CanvasSelectHandler CanvasSelect;
		[SerializeField,SetComponent("CanvasLogControl3")]
		public CanvasLogControl3 AdvCanvasLogHandler;
		[SerializeField,SetComponent("Stage/RawImage")]
		private UnityEngine.UI.RawImage _RawImage;

		[SerializeField,SetComponent("AdvPlayer")]
		public AdventureDataModel avgDataModel;
		public bool standby = false;

		void Awake() {
			Debug.Log(StringExtensions.Magenta("AdventureDataControl.Awake"));
		}

		// Use this for initialization
		void Start() {
			stageStatus = AdvStageStatus.start;
			Debug.Log(StringExtensions.Magenta("AdventureDataControl.Start"));
		}
		/// <summary>
		/// 初期化処理
		/// </summary>
		public void InitProcess() {
			BackStage.SetClear();
			CharsStage.SetClear();
			MainCamera.SetClear();
			UiBase.SetClear();
			CanvasSelect.SelectReset();
			// A background handed over through staticBackGround is shown at full opacity with a
			// clear camera. Without one, the image is disabled and the camera clears to black. The
			// field is then reset, so it applies to one start only.
			if(staticBackGround != null) {
				_RawImage.enabled = true;
				_RawImage.color = new Color(1,1,1,1);
				_RawImage.texture = staticBackGround;
				MainCamera.targetCamera.backgroundColor = Color.clear;
			} else {
				_RawImage.enabled = false;
				_RawImage.color = new Color(0,0,0,1);
				_RawImage.texture = null;
				MainCamera.targetCamera.backgroundColor = Color.black;
			}
			staticBackGround = null;
			UiBase.NoneWaits();
			UiBase.windowHide();
			UiBase.SetWindowAlpha(avgDataModel.options.windowAlpha);
		}
		
		// Update is called once per frame
		void Update () {
		}

		/// <summary>
		/// Overwrites every pixel of t with black and uploads the result; GetPixels throws if the
		/// texture is not readable.
		/// </summary>
		public void FillColor(Texture2D t) {
			var theColours = t.GetPixels(); 
			for (var i=0; i<theColours.Length; i++) { 
				theColours[i] = Color.black; 
			} 
			t.SetPixels(theColours); 
			t.Apply(); 
		}

		/// <summary>
		/// 強制リセット
		/// </summary>
		public static void OnResetControl() {
			AdventureDataModel.SetLockRelease();
		}

	}
}
