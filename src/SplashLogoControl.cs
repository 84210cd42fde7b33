/*
 * Logo splash that fades its front view in over 1 s, waits _intervalTime in real time, then asks
 * to close. Closing fades out over 0.5 s and moves to the next node.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CoreSystem.SoundManager;


public class SplashLogoControl : ControlBase,IModalStartDelay
{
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

	public override IEnumerator OnOpen()
	{

		IsShow = true;
		yield return _FrontView.OpenMotion(1.0f);
		// WaitForSecondsRealtime ignores Time.timeScale, so the pause lasts even when game time is
		// scaled or stopped.
		yield return new WaitForSecondsRealtime(_intervalTime);
		CoreModalControl.Instance.restorModal(gameObject);
	}

	public override IEnumerator OnClose()
	{
		IsShow = false;
		yield return _FrontView.CloseMotion(0.5f);
		CoreSystem.RootManager.RootManager.GoNode();
	}

	#region override method
	public override void OnKeyUpdate()
	{
	}
	public override void OnRightClick()
	{
	}
	public override void OnClick()
	{
	}
	#endregion override method

}
