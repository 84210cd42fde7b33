/*
 * Plays a run of full-screen images. On open, every image is made opaque, optional BGM starts, and
 * the images fade out one after another before the splash asks the modal system to close it.
 * Closing kills the sequence, stops the BGM, fades the first image back in and moves to the next
 * node.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// 3枚イメージシーン
/// </summary>
public class SplashImageControl : ControlBase, IModalStartDelay {
	[SerializeField] Image[] m_Image;
	[SerializeField] AudioClip m_bgm;
	[SerializeField] float m_fadein = 1.0f;
	[SerializeField] float m_timeOut = 5.0f;

	Sequence seq;

	// Use this for initialization
	public override void ResetControlComponents() {
		SetControlComponents();
	}
	public override void SetControlComponents ()
	{
	}
	// Use this for initialization
	void Start()
	{
		CoreModalControl.Instance.activeModal(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}
	// クリック時の処理
	public void OnPointerClick() {
		if (IsShow) {
			// Acts only while shown, so a click after closing has begun does nothing.
			CoreModalControl.Instance.restorModal(gameObject);
		}
	}
	// オープン
	public override IEnumerator OnOpen() {
		IsShow = true;
		if(m_bgm != null) {
			CoreSystem.SoundManager.SoundManager5.Instance.PlayBgm(m_bgm);
		}
		for (int i = 0; i < m_Image.Length; i++) {
			m_Image [i].color = new Color (1, 1, 1, 1);
		}
		seq = DOTween.Sequence ();
		seq.Append(m_Image[0].DOFade(0.0f,1.0f).SetEase(Ease.Linear));
		// With three images: fade image 0 over 1 s, wait m_timeOut, fade image 1, wait, fade image
		// 2. With the 5 s default that is 13 s before OnPointerClick runs. m_Image needs at least
		// one element.
		for (int i = 1; i < m_Image.Length; i++) {
			seq.AppendInterval (m_timeOut);
			seq.Append (m_Image [i].DOFade (0.0f, 1.0f).SetEase (Ease.Linear));
		}
		seq.AppendCallback(OnPointerClick);
		seq.Play();
		CoreModalControl.Instance.SetLock(true,firstSelected);
		yield break;
	}
	// クローズ
	public override IEnumerator OnClose() {
		IsShow = false;
		seq.Kill();
		yield return StartCoroutine(HideMotion());
	}
	IEnumerator HideMotion() {
		IsShow = false;
		if(m_bgm != null) {
			CoreSystem.SoundManager.SoundManager5.Instance.StopBgm(0.5f);
		}
		CoreModalControl.Instance.SetLock(false);
		seq.Kill();
		m_Image[0].DOFade(1,0.5f).SetEase(Ease.Linear);
		yield return new WaitForSecondsSkip(0.5f);
		CoreSystem.RootManager.RootManager.GoNode();
	}
	/// <summary>
    /// 入力検出
    /// </summary>
	public override void OnKeyUpdate() {
	} 
	/// <summary>
    /// 右クリック時の処理
    /// </summary>
    public override void OnRightClick() {
	}   
	/// <summary>
    /// 左クリック時の処理
    /// </summary>
    public override void OnClick() {
    }   
}
