/*
 * Drives one log line. Show sets its text, and ShowExec waits a frame so the text size is known,
 * then sizes the line to the text width plus 20 and slides it horizontally to its row. While
 * sliding it is counted in the shared moveLogs counter, and after TimeOut it sets isTimeOut for
 * the owning log control.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InformationLogHandler : ComponentsBase
{
	[SerializeField]
	private Text m_Text;

	public InformationLogControl.DialogQueueData Data;

	public bool isTimeOut;

	public bool isRight;

	public float TimeOut = 5f;

	private bool isMove;

	public override void ResetControlComponents()
	{
		SetControlComponents();
	}

	public override void SetControlComponents()
	{
		m_Text = this.SetCheckComponents(m_Text, "Text");
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		if (isMove)
		{
			InformationLogControl.moveLogs--;
		}
	}

	private void Update()
	{
	}

	public void Show(InformationLogControl.DialogQueueData dl, int c)
	{
		isTimeOut = false;
		Data = dl;
		StartCoroutine(ShowExec(c));
	}

	public void Hide()
	{
		isTimeOut = false;
		GetComponent<CanvasGroup>().DOFade(0f, 0.3f).SetEase(Ease.Linear);
	}

	public void SideDown()
	{
		Vector2 anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
		anchoredPosition.y += 24f;
		GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
	}

	private IEnumerator ShowExec(int c)
	{
		InformationLogControl.moveLogs++;
		isMove = true;
		m_Text.text = Data.text;
		yield return new WaitForEndOfFrame();
		float w = m_Text.GetComponent<RectTransform>().sizeDelta.x + 20f;
		// Rows are 24 units high, so the third line sits at y = -72.
		float h = c * -24f;
		float startPos = 0f;
		float endPos = 0f - w;
		if (isRight)
		{
			startPos = -1280f - w;
			endPos = -1280f;
		}
		GetComponent<RectTransform>().sizeDelta = new Vector2(w, 24f);
		GetComponent<RectTransform>().anchoredPosition = new Vector2(startPos, h);
		GetComponent<RectTransform>().DOAnchorPos(new Vector2(endPos, h), 0.3f).SetEase(Ease.OutCubic);
		yield return new WaitForSecondsRealtime(0.4f);
		InformationLogControl.moveLogs--;
		isMove = false;
		yield return new WaitForSecondsSkip(TimeOut);
		isTimeOut = true;
	}
}
