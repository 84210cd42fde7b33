/*
 * Shows queued information cut-ins one at a time as prefabs placed on a stage. The static
 * QueueInfo and QueueInfoNow overloads add entries to a queue kept in the user save data, so
 * pending entries belong to that save rather than to this object. Each frame, DrawUpdate removes
 * the first entry whose index is 0 or matches the current index, once isDialog is set and nothing
 * is showing, and ShowDialog instantiates its prefab and activates this control as a modal. OnOpen
 * plays the view's motion and hands control back, and OnClose destroys the prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CoreSystem;
using UnityEngine;

public class InformationCutinControl : ControlBase
{
	[SerializeField]
	[SetComponent("Stage")]
	private RectTransform _Stage;

	public InformationCutinQueueData execQueue;

	public static InformationCutinControl Instance;

	/// <summary>
	/// Gate for DrawUpdate: entries leave the queue only while this is true, and DrawUpdate clears
	/// it once no entry matches.
	/// </summary>
	public bool isDialog;

	public int index;

	public int dialogCount;

	private ViewBase _ViewBase;

	private GameObject _infomationObject;

	public static bool Quiting = false;

	/// <summary>
	/// Instances of each type that carries the callback attribute, built once by SetClassData and
	/// shared by all controls.
	/// </summary>
	private static HashSet<object> _callback;

	private static InformationCutinQueueDataQueue DialogQueue => BaseDataSet<UserControlDataSet>.Save.DialogQueue;

	public InformationCutinControl()
	{
	}

	/// <summary>
	/// Scans the types of every assembly loaded at the first call and creates one instance of each
	/// attributed type through its parameterless constructor; later calls do nothing because the
	/// set already exists.
	/// </summary>
	public void SetClassData()
	{
		if (_callback == null)
		{
			_callback = new HashSet<object>();
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly assembly in assemblies)
			{
				Type[] types = assembly.GetTypes();
				for (int j = 0; j < types.Length; j++)
				{
					if (types[j].GetCustomAttributes(typeof(InformationCutinCallbackAttribute), inherit: true).Length != 0)
					{
						_callback.Add(Activator.CreateInstance(types[j]));
					}
				}
			}
			Debug.Log("Create InformationCutinControl.callback= " + _callback.Count);
		}
	}

	/// <summary>
	/// Calls the public method named s, with no arguments, on each collected object that has one.
	/// SetClassData must run first, or the set is null.
	/// </summary>
	public void InvorkClassFindType(string s)
	{
		foreach (object item in _callback)
		{
			MethodInfo method = item.GetType().GetMethod(s);
			if (method != null)
			{
				method.Invoke(item, null);
			}
		}
	}

	public override void ResetControlComponents()
	{
	}

	public override void SetControlComponents()
	{
	}

	private void Awake()
	{
		IsShow = false;
		isDialog = false;
		Instance = this;
		execQueue = null;
		isDialog = false;
	}

	private void OnDestroy()
	{
	}

	private void Start()
	{
	}

	public void SetDialogId(int n)
	{
		index = n;
		Instance.isDialog = true;
	}

	public bool CheckDialog()
	{
		if (DialogQueue.Count > 0 || IsShow)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Queues without setting isDialog, so the entry waits until showing is enabled elsewhere; the
	/// Now variants also set it when an instance exists.
	/// </summary>
	public static void QueueInfo(string t, string l, string c)
	{
		DialogQueue.Add(new InformationCutinQueueData(t, l, c, string.Empty));
		Debug.Log("QueueDialog( " + t + "," + l + "," + c + " )= " + DialogQueue.Count);
	}

	public static void QueueInfoNow(string t, string l, string c)
	{
		DialogQueue.Add(new InformationCutinQueueData(t, l, c, string.Empty));
		Debug.Log("QueueDialog( " + t + "," + l + "," + c + " )= " + DialogQueue.Count);
		if (Instance != null)
		{
			Instance.isDialog = true;
		}
	}

	public static void QueueInfo(int i, string t, string c)
	{
		DialogQueue.Add(new InformationCutinQueueData(i, t, c, string.Empty));
		Debug.Log("QueueDialog( " + i + "," + t + "," + c + " )= " + DialogQueue.Count);
	}

	public static void QueueInfoNow(int i, string t, string c)
	{
		DialogQueue.Add(new InformationCutinQueueData(i, t, c, string.Empty));
		Debug.Log("QueueDialog( " + i + "," + t + "," + c + " )= " + DialogQueue.Count);
		if (Instance != null)
		{
			Instance.isDialog = true;
		}
	}

	public static void QueueInfo(int i, string t, string c, string d)
	{
		DialogQueue.Add(new InformationCutinQueueData(i, t, c, d));
		Debug.Log("QueueDialog( " + i + "," + t + "," + c + " )= " + DialogQueue.Count);
	}

	public static void QueueInfoNow(int i, string t, string c, string d)
	{
		DialogQueue.Add(new InformationCutinQueueData(i, t, c, d));
		Debug.Log("QueueDialog( " + i + "," + t + "," + c + " )= " + DialogQueue.Count);
		if (Instance != null)
		{
			Instance.isDialog = true;
		}
	}

	public static void ClearQueue()
	{
		DialogQueue.Clear();
		if (Instance != null)
		{
			Instance.isDialog = false;
		}
	}

	/// <summary>
	/// Loads the prefab named by the entry's class name from the InformationCutin resources folder,
	/// places it on the stage at the origin with unit scale, and keeps its ViewBase for OnOpen.
	/// </summary>
	public void ShowDialog(InformationCutinQueueData eq)
	{
		execQueue = eq;
		Debug.Log("ShowDialog= " + execQueue.text);
		GameObject prefab = (GameObject)Resources.Load("InformationCutin/" + execQueue.className);
		if (prefab != null)
		{
			Debug.Log("ShowDialog.prefab= " + prefab);
			_infomationObject = UnityEngine.Object.Instantiate(prefab);
			_infomationObject.name = execQueue.className;
			_infomationObject.transform.SetParent(_Stage);
			_infomationObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			_infomationObject.GetComponent<RectTransform>().localScale = Vector3.one;
			_infomationObject.SetActive(value: true);
			_ViewBase = _infomationObject.GetComponent<ViewBase>();
			CoreModalControl.Instance.activeModal(base.gameObject);
		}
	}

	private void Update()
	{
		dialogCount = DialogQueue.Count;
		DrawUpdate();
	}

	private void LateUpdate()
	{
	}

	/// <summary>
	/// Returns the queue position of the first entry for nx or for index 0, or -1. For example,
	/// queued indexes 3, 0 and 2 with nx 2 give 1.
	/// </summary>
	public int IsDialoging(int nx)
	{
		if (DialogQueue.Count > 0)
		{
			return DialogQueue.FindIndex((InformationCutinQueueData a) => (a.index == 0 || a.index == nx) ? true : false);
		}
		return -1;
	}

	/// <summary>
	/// IsShow is set before ShowDialog, so later frames take nothing new until OnClose clears it,
	/// and entries appear one after another.
	/// </summary>
	public void DrawUpdate()
	{
		if (DialogQueue.Count > 0 && isDialog)
		{
			if (!IsShow)
			{
				int found = DialogQueue.FindIndex((InformationCutinQueueData a) => (a.index == 0 || a.index == index) ? true : false);
				if (found != -1)
				{
					IsShow = true;
					InformationCutinQueueData informationCutinQueueData = DialogQueue[found];
					DialogQueue.RemoveAt(found);
					ShowDialog(informationCutinQueueData);
				}
				else
				{
					isDialog = false;
				}
			}
		}
		else
		{
			isDialog = false;
		}
	}

	/// <summary>
	/// Logs the entry's text if it has any, waits for the view's open motion, then moves the stage
	/// 1000 units down and returns control to the modal controller, passing whether entries for
	/// this index remain.
	/// </summary>
	public override IEnumerator OnOpen()
	{
		IsShow = true;
		if (!string.IsNullOrEmpty(execQueue.log))
		{
			BaseDataSet<UserControlDataSet>.Save.activeLogControl.AddActiveLog(execQueue.log);
		}
		_Stage.anchoredPosition = Vector2.zero;
		_infomationObject.SetActive(value: true);
		yield return ((ITnfoCutView)_ViewBase).OnOpenMotion(execQueue.text);
		execQueue = null;
		_Stage.anchoredPosition = new Vector2(0f, -1000f);
		List<InformationCutinQueueData> q = DialogQueue.FindAll((InformationCutinQueueData a) => (a.index == 0 || a.index == index) ? true : false);
		CoreModalControl.Instance.restorModal(base.gameObject, q.Count > 0);
	}

	/// <summary>
	/// Clearing IsShow here lets DrawUpdate take the next entry.
	/// </summary>
	public override IEnumerator OnClose()
	{
		UnityEngine.Object.Destroy(_infomationObject);
		_infomationObject = null;
		IsShow = false;
		yield break;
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
