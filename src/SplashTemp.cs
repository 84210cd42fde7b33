/*
 * Placeholder splash that moves straight to the next node: Start builds a sequence whose only step
 * calls ShowEnd. A click kills that sequence and fades the panel in over 0.5 s after a 0.3 s
 * delay, then calls ShowEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using CoreSystem;

/// <summary>
/// 仮スプラッシュ
/// </summary>
public class SplashTemp : CoreMonoBehaviour,IPointerClickHandler {

	public Image TrialImage;

	[SerializeField,SetComponent("Panel")]
	private UnityEngine.UI.Image m_Image;

	// Use this for initialization
	void Start() {
		Show ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	Sequence seq;

	public void Show() {

		IsShow = true;
		seq = DOTween.Sequence();
		seq.AppendCallback(ShowEnd);

		seq.Play();
	}

    protected  void ShowEnd()
    {
		IsShow = false;
		CoreSystem.RootManager.RootManager.GoNode();
    }

	#region	欺くための見えざる壁
	/// <summary>
	/// クリック時の処理
	/// </summary>
	public void OnPointerClick(PointerEventData eventData) {
		            seq.Kill();
			m_Image.DOFade(1.0f,0.5f).SetDelay(0.3f).SetEase(Ease.Linear).OnComplete(ShowEnd);

	}
	#endregion
}
