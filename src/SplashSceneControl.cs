/// <summary>
/// 全画面イメージ有りスプラッシュ。
/// </summary>
using System.Collections;
using CoreSystem;
using CoreSystem.SoundManager;
using CoreSystem.AdvSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 遷移シーン表示
/// </summary>
public class SplashSceneControl : ControlBase,IModalStartDelay {
	/// <summary>
	/// Static settings read in OnOpen. They outlive each instance, so a later splash reuses them
	/// unless SetData sets them again.
	/// </summary>
	public static float duration = 3.0f;
	public static string imageFile = string.Empty;
	public static string soundFile = string.Empty;
	[SetComponent("MainImage")]
	[SerializeField] RawImage m_MainImage;

	// Use this for initialization
	void Awake()
	{
	
	}
	// Use this for initialization
	void Start()
	{
		CoreModalControl.Instance.activeModal(gameObject);

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void OnPointerClick() {
		if (IsShow) {
			CoreModalControl.Instance.restorModal(gameObject);
		}
	}
	// オープン
	public override IEnumerator OnOpen() {
		IsShow = true;
		// With an image name, the asset bundle is awaited, the texture taken and the bundle
		// unloaded before the front view opens. An empty name keeps the image already in the
		// scene.
		if (!string.IsNullOrEmpty(imageFile)) {
			AssetBundleReceiver rec = AssetLoad.GetAssetBundleReceiver(imageFile);
			yield return rec;
			m_MainImage.texture = AssetLoad.Load<Texture> (rec);
			AssetLoad.UnloadDB(rec);
		}
		if(!string.IsNullOrEmpty(soundFile)) {
			SoundManager5.Instance.PlaySystem (soundFile);
		}
		yield return _FrontView.OpenMotion(1.0f);
		// Shows for duration seconds, 3 by default, before asking to close; OnPointerClick can ask
		// earlier.
		yield return new WaitForSecondsSkip(duration);
		CoreModalControl.Instance.restorModal(gameObject);
	}
	// クローズ
	public override IEnumerator OnClose() {
		IsShow = false;
		OnlockInput();
		SoundManager5.Instance.StopBgm(0.5f);
		yield return _FrontView.CloseMotion(0.5f);
		CoreSystem.RootManager.RootManager.GoNode();
	}
	public override void OnKeyUpdate() {
	} 
    public override void OnRightClick() {
	}

    public override void OnClick() {
    }

	/// <summary>
	/// Sets the image name, sound name and display seconds, in that order.
	/// </summary>
	public void SetData(string nm,string sn,float tm){
		imageFile = nm;
		soundFile = sn;
		duration = tm;
	}


}
