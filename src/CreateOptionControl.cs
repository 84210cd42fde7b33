/*
 * Modal control that registers itself with the modal controller on Start; its two button handlers
 * open the option screen, the second with push set.
 */
using System.Collections;
using CoreSystem.Expander;
using UnityEngine;

public class CreateOptionControl : ControlBase, IModalStartDelay
{
	public CreateOptionControl()
	{
	}

	private void Awake()
	{
	}

	private void Start()
	{
		CoreModalControl.Instance.activeModal(base.gameObject);
	}

	private void Update()
	{
	}

	public override void OnKeyUpdate()
	{
	}

	/// <summary>
	/// The first open marks it shown and uses the first-time unlock; later opens only unlock input.
	/// </summary>
	public override IEnumerator OnOpen()
	{
		if (IsShow)
		{
			OnUnlockInput();
		}
		else
		{
			IsShow = true;
			OnUnlockInputFirst();
		}
		yield break;
	}

	public override IEnumerator OnClose()
	{
		IsShow = false;
		OnlockInput();
		yield break;
	}

	public void Test1(ButtonEventData e)
	{
		OptionControl.OnShow();
	}

	public void Test2(ButtonEventData e)
	{
		OptionControl.OnShow(push: true);
	}
}
