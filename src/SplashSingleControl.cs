/// <summary>
/// イメージのみスプラッシュ
/// </summary>
using System.Collections;
using UnityEngine;
/// <summary>
/// スプラッシュ表示
/// </summary>
public class SplashSingleControl : ControlBase,IModalStartDelay {

	[SerializeField]RectTransform _MainImage;
	[SerializeField] float _intervalTime;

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
	/// <summary>
	/// Opens the front view over 0.5 s and holds for _intervalTime seconds. It then hands the
	/// GameObject back to the modal system through restorModal.
	/// </summary>
	public override IEnumerator OnOpen()
	{
		IsShow = true;
		yield return _FrontView.OpenMotion(0.5f);
		yield return new WaitForSecondsSkip(_intervalTime);
		CoreModalControl.Instance.restorModal(gameObject);
	}
	/// <summary>
	/// The 0.5 s fade-out finishes before moving to the next node, so the next screen starts only
	/// after this one is hidden.
	/// </summary>
	public override IEnumerator OnClose()
	{
		IsShow = false;
		yield return _FrontView.CloseMotion(0.5f);
		CoreSystem.RootManager.RootManager.GoNode();
	}
	public override void OnKeyUpdate()
	{
	} 
    public override void OnRightClick()
	{
	}

    public override void OnClick()
    {
    }
}
