/*
 * Runs the title screen. Awake reads an optional version option string and hides a button for demo
 * modes, and Start resets shared game and adventure state and opens this screen as a modal. Button
 * handlers lock input, record the chosen destination in the static titleMode and restore the
 * modal. OnClose then reads titleMode to pick an exit motion and node. OnOpen plays BGM and the
 * opening motion on first show, or unlocks input and reverses the settings motion when the screen
 * is shown again.
 */
using UnityEngine;
using UnityEngine.Video;
using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.AdvSystem;
using CoreSystem.RootManager;
using CoreSystem.SoundManager;

public class TitleControl:ControlBase,IModalStartDelay{

	public enum TitleMode:int
	{
		standby,
		setting,
		start,
		extra,
		tutorial,
		debug
	}

	#region element
		#region SerializeField
		[SerializeField]
		[CoreSystem.SetComponent("this")]
		TitleView _ViewBase = null;
		[SerializeField]
		[CoreSystem.SetComponent("Debug")]
		GameObject _Debug = null;
		#endregion
	#endregion

	/// <summary>
	/// Being static, the mode outlives this instance. Awake resets it to standby and OnClose
	/// switches on it, so each handler must set it before the modal closes.
	/// </summary>
	public static TitleMode titleMode = TitleMode.standby;
	[SerializeField]
	string _bgmName;
	[SerializeField]
	GameObject[] _buttons;
	/// <summary>
	/// This stays empty when RootManager has not started, so OnTitleSetting then hides nothing.
	/// </summary>
	string _titleSettingMode = string.Empty;

	void Awake()
	{
		if (RootManager.isStart)
		{
			_titleSettingMode = RootManager.Instance.nodesystemdatas.gameVersions.optionString;
		}
		titleMode = TitleMode.standby;
		_Debug.SetActive(Debug.isDebugBuild);
		AdventureDataControl.RecollectionMode = false;
		OnTitleSetting();
	}

	public void OnTitleSetting()
	{
		switch (_titleSettingMode)
		{
			case "demoadv":
			case "demoslg":
				// Demo modes hide the fourth button, so _buttons must hold at least four entries
				// or this line throws.
				_buttons[3].SetActive(false);
				break;
		}
	}

	void Start(){
		GameDatas.Instance.ProcessInit();
		AdventureDataControl.OnResetControl();
		AdventureDataControl.RecollectionMode = false;
		ExtraMainControl.ResetPages();
		_ViewBase.SetInitialize(null);

		CoreModalControl.Instance.activeModal(this.gameObject);
	}

	void Update(){
	}

	public override IEnumerator OnLoadAsset()
	{
		yield break;
	}

	/// <summary>
	/// Starts the settings motion without waiting for it, unlike InitStart, which yields on it
	/// before opening SettingControl.
	/// </summary>
	public void OnInitStart(ButtonEventData e)
	{
		OnlockInput();
		titleMode = TitleMode.setting;
		_ViewBase.OnStartSettingMotion(null);
		CoreModalControl.Instance.activeModal("SettingControl");
	}

	public IEnumerator InitStart()
	{
		yield return _ViewBase.OnStartSettingMotion(null);
		CoreModalControl.Instance.activeModal("SettingControl");
		yield break;
	}

	/// <summary>
	/// OnClose's debug case does nothing, so closing after this handler enters no node there.
	/// </summary>
	public void OnDebugStart()
	{
		OnlockInput();
		titleMode = TitleMode.debug;
		Debug.Log("start.root");
		AdventureDataControl.advMode = AdvMode.normal;
		CoreModalControl.Instance.restorModal();
	}

	public void OnSceneRecollection(ButtonEventData e)
	{
		OnlockInput();
		titleMode = TitleMode.extra;
		AdventureDataControl.RecollectionMode = true;
		CoreModalControl.Instance.restorModal();
	}

	public void OnSceneTutorial(ButtonEventData e)
	{
		OnlockInput();
		titleMode = TitleMode.tutorial;
		AdventureDataControl.RecollectionMode = true;
		CoreModalControl.Instance.restorModal();
	}

	public IEnumerator SceneTutorial()
	{
		OnlockInput();
		yield return _ViewBase.OnCloseMotion(null);
		Debug.Log("start.root");
		titleMode = TitleMode.tutorial;
		yield break;
	}

	public void OnQuit(ButtonEventData e)
	{
		DialogControl.QuitDialog();
	}

	public override IEnumerator OnOpen()
	{
		// IsShow separates the first opening from a later reshow; OnClose clears it.
		if (IsShow == false)
		{
			IsShow = true;
			yield return StartCoroutine(PlayBgm());
			yield return _ViewBase.OnOpenMotion(null);
			OnUnlockInputFirst();
		}
		else
		{
			OnUnlockInput();
			// Only a return from settings reverses the settings motion; both branches end by
			// resetting titleMode to standby.
			if (titleMode == TitleMode.setting)
				yield return _ViewBase.OnStartSettingBackMotion(null);
		}
		titleMode = TitleMode.standby;
	}

	public override IEnumerator OnClose()
	{
		IsShow = false;
		OnlockInput();
		// The switch has no case for standby or setting, so closing in those modes only locks
		// input.
		switch (titleMode)
		{
			case TitleMode.start:
				yield return _ViewBase.OnDirectStartMotion(null);
				RootManager.GoNode("start");
				break;
			case TitleMode.extra:
				yield return _ViewBase.OnCloseMotion(null);
				RootManager.GoNode("extra");
				break;
			case TitleMode.tutorial:
				yield return _ViewBase.OnCloseMotion(null);
				RootManager.GoNode("tutorial");
				break;
			case TitleMode.debug:
				break;
		}

		yield break;
	}
	
	public override void OnKeyUpdate(){
	}
	public override void OnRightClick(){
	}
	public override void OnClick(){
	}

	public IEnumerator PlayBgm()
	{
		// A null or empty name skips loading and playing entirely.
		if (!string.IsNullOrEmpty(_bgmName))
		{
			AssetBundleReceiver rec = AssetLoad.GetAssetBundleReceiver(_bgmName);
			yield return rec;
			AudioClip bgmAudioClip = AssetLoad.Load<AudioClip>(rec);
			AssetLoad.UnloadDB(rec);
			// A load that returns null plays nothing and raises no error.
			if (bgmAudioClip != null)
			{
				SoundManager5.Instance.PlayBgm(bgmAudioClip, _bgmName, 0, 0f);
			}
		}
	}

	public void OnLoadShow(ButtonEventData e)
	{
		SaveLoadMode.OnShow(SaveLoadControl.ModeType.Load, true);
	}

	public void OnOptionShow(ButtonEventData e)
	{
		OptionControl.OnShow(true);
	}


	/// <summary>
	/// Unlike the other handlers, this one passes this object to restorModal. OnClose's start case
	/// then plays the direct-start motion and goes to the start node.
	/// </summary>
	public void OnStart(ButtonEventData e)
	{
		OnlockInput();
		titleMode = TitleMode.start;
		CoreModalControl.Instance.restorModal(this.gameObject);
	}
}
