/*
 * Holds the adventure-mode option values that are saved through the data contract, along with
 * prefix, tag and folder strings that serialization skips. The constructor calls ResetValue, so
 * every new instance starts from the same defaults, for example an auto mode time of 2 and a
 * window alpha of 1.
 */
using System.Runtime.Serialization;
using CoreSystem;
using UnityEngine;

[DataContract]
public class AdvOptionDataSet : IOptionDataSetBase
{
	[DataMember]
	public float windowAlpha;

	[DataMember]
	public bool skipModeType;

	[DataMember]
	public bool skipModeColor;

	[DataMember]
	public bool skipModeSelect;

	[DataMember]
	public bool skipModeScene;

	[DataMember]
	public float autoModeTime;

	[DataMember]
	public bool backVoiceEnable;

	[DataMember]
	public bool VoiceCutEnable;

	[DataMember]
	public bool MoveActionEnable;

	[DataMember]
	public bool skipSwap;

	[DataMember]
	public bool sceneJump;

	[DataMember]
	public int sceneSkipS;

	[DataMember]
	public int sceneSkipH;

	[DataMember]
	public bool sceneSkipT;

	[DataMember]
	public float textSpeeds = 10f;

	[IgnoreDataMember]
	public string sceneSkipSaveS = "S_";

	[IgnoreDataMember]
	public string sceneSkipSaveH = "H_";

	[IgnoreDataMember]
	public string sceneSkipTag = "@_ex";

	[IgnoreDataMember]
	public string savedImageDir = "cg_";

	[IgnoreDataMember]
	public string loadDataDir = "scenario";

	public AdvOptionDataSet()
	{
		ResetValue();
	}

	/// <summary>
	/// Restores only the serialized fields; the ignored strings keep whatever they already hold.
	/// </summary>
	public void ResetValue()
	{
		windowAlpha = 1f;
		skipModeType = false;
		skipModeColor = true;
		skipModeSelect = false;
		skipModeScene = true;
		autoModeTime = 2f;
		textSpeeds = 10f;
		backVoiceEnable = true;
		VoiceCutEnable = true;
		MoveActionEnable = true;
		skipSwap = true;
		sceneJump = false;
		sceneSkipS = 0;
		sceneSkipH = 0;
		sceneSkipT = false;
	}

	public void ClearSwitch()
	{
	}
}
