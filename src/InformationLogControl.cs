/*
 * Displays queued text lines as a stacked log: each line slides in, and the oldest scrolls away
 * after its timeout. Update takes at most one step per frame. It shows the next queued line while
 * startCue is on and no removal motion runs; otherwise, when no line is sliding in, it starts
 * removing the oldest line once that line's handler reports a timeout. Each line is an
 * instantiated InformationLogHandler that runs its own slide-in and timer.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InformationLogControl : ComponentsBase
{
	public class DialogQueueData
	{
		public string text;

		public DialogQueueData(string t)
		{
			this.text = t;
		}
	}

	[SerializeField]
	private GameObject m_LogLine;

	[SerializeField]
	private GameObject m_LogLines;

	public bool isRight;

	private IEnumerator coroutine;

	/// <summary>
	/// Lines in display order; index 0 is the oldest and the only one checked for timeout.
	/// </summary>
	private List<GameObject> Logs = new List<GameObject>();

	public float TimeOut = 5f;

	private Queue<DialogQueueData> DialogQueue = new Queue<DialogQueueData>();

	/// <summary>
	/// Counts lines still sliding in, shared by all log controls. Timeouts are processed only while
	/// it is 0. A line destroyed while it slides in takes its count back.
	/// </summary>
	public static int moveLogs = 0;

	/// <summary>
	/// While false, queued lines stay queued and Update moves on to timeouts.
	/// </summary>
	public bool startCue = true;

	private bool isMotion;

	public override void ResetControlComponents()
	{
		SetControlComponents();
	}

	public override void SetControlComponents()
	{
	}

	private void Awake()
	{
		IsShow = true;
		coroutine = null;
	}

	private void OnDestroy()
	{
	}

	private void Start()
	{
	}

	public void ClearLog()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
		coroutine = null;
		isMotion = false;
		for (int i = 0; i < Logs.Count; i++)
		{
			UnityEngine.Object.Destroy(Logs[i]);
		}
		Logs.Clear();
	}

	public void ClearCue()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			// The line the stopped motion was hiding times out again, so the next motion removes it.
			Logs[0].GetComponent<InformationLogHandler>().isTimeOut = true;
		}
		coroutine = null;
		isMotion = false;
		DialogQueue.Clear();
	}

	public void QueueDialog(string t)
	{
		DialogQueue.Enqueue(new DialogQueueData(t));
		Debug.Log("QueueDialog( " + IsShow + "," + t + ")= " + DialogQueue.Count);
	}

	/// <summary>
	/// The line's stack position is the new count, so the first line gets 1.
	/// </summary>
	public void ShowDialog(DialogQueueData eq)
	{
		GameObject logLine = UnityEngine.Object.Instantiate(m_LogLine);
		logLine.transform.SetParent(m_LogLines.transform);
		logLine.name = "log" + Logs.Count;
		Logs.Add(logLine);
		InformationLogHandler component = logLine.GetComponent<InformationLogHandler>();
		component.isRight = isRight;
		component.TimeOut = TimeOut;
		component.Show(eq, Logs.Count);
	}

	public void LogTimeOut()
	{
		if (coroutine == null && Logs[0].GetComponent<InformationLogHandler>().isTimeOut)
		{
			coroutine = LogTimeOutMotion();
			// The stored enumerator is the one started, so ClearLog and ClearCue can stop it.
			StartCoroutine(coroutine);
		}
	}

	/// <summary>
	/// Fades the oldest line and scrolls the container up one 24-unit row over 0.3 seconds. It then
	/// destroys that line, snaps the container back, and moves each remaining line up 24, so the
	/// lines stay where the scroll left them.
	/// </summary>
	private IEnumerator LogTimeOutMotion()
	{
		if (!isMotion)
		{
			isMotion = true;
			if (Logs.Count > 0)
			{
				Logs[0].GetComponent<InformationLogHandler>().Hide();
			}
			m_LogLines.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 24f), 0.3f).SetEase(Ease.Linear);
			yield return new WaitForSecondsSkip(0.3f);
			if (Logs.Count > 0)
			{
				UnityEngine.Object.Destroy(Logs[0]);
				Logs.RemoveAt(0);
			}
			m_LogLines.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
			for (int i = 0; i < Logs.Count; i++)
			{
				Logs[i].GetComponent<InformationLogHandler>().SideDown();
			}
			coroutine = null;
			isMotion = false;
		}
	}

	private void Update()
	{
		if (DialogQueue.Count > 0 && startCue && coroutine == null)
		{
			DialogQueueData eq = DialogQueue.Dequeue();
			ShowDialog(eq);
		}
		else if (Logs.Count > 0 && moveLogs == 0 && coroutine == null)
		{
			LogTimeOut();
		}
	}
}
