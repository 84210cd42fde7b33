/*
 * Fades a black image over the menu: Awake starts it opaque at the anchor origin, OpenMotion fades
 * it to clear and hides it, and CloseMotion fades it back to black and leaves it shown. Callers
 * yield on the coroutines to wait for each fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class MenuView:ViewBase{
	#region element
		#region SerializeField
		[SerializeField]
		[CoreSystem.SetComponent("Front")]
		Image _Front = null;
		#endregion
	#endregion

	void Awake()
	{
		_Front.gameObject.SetActive(true);
		_Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		_Front.color = new Color(0f, 0f, 0f, 1f);
	}

	void Start(){
	}

	void Update(){
	}

	public IEnumerator OpenMotion()
	{
		_Front.color = new Color(0f, 0f, 0f, 1f);
		_Front.gameObject.SetActive(true);
		_Front.DOFade(0f, 0.5f).SetEase(Ease.Linear);
		// This wait in unscaled time matches the 0.5 s tween, so the image is deactivated only
		// after its fade time has passed.
		yield return new WaitForSecondsRealtime(0.5f);
		_Front.gameObject.SetActive(false);
		yield break;
	}
	public IEnumerator CloseMotion()
	{
		_Front.color = new Color(0f, 0f, 0f, 0f);
		_Front.gameObject.SetActive(true);
		_Front.DOFade(1f, 0.3f).SetEase(Ease.Linear);
		yield return new WaitForSecondsRealtime(0.3f);
		yield break;
	}

	public override void SetInitialize(object obj)
	{

	}

	public override void DrawUpdate()
	{

	}
}
