/*
 * Holds the battle option values saved through the data contract. Construction runs ResetValue,
 * which gives each field its default, such as click on with a wait of 1, auto off, and script 1.
 */
using System.Runtime.Serialization;
using CoreSystem;
using UnityEngine;

[DataContract]
public class BattleOptionDataSet : IOptionDataSetBase
{
	[DataMember]
	public bool click;

	[DataMember]
	public float clickWait;

	[DataMember]
	public bool auto;

	[DataMember]
	public float waitTime;

	[DataMember]
	public bool hoarseness;

	[DataMember]
	public bool particle;

	[DataMember]
	public bool viewPlate;

	[DataMember]
	public bool viewVersus;

	[DataMember]
	public bool viewCutin;

	[DataMember]
	public bool collective;

	[DataMember]
	public int script;

	[DataMember]
	public int statusMode;

	[DataMember]
	public float tooltip;

	public BattleOptionDataSet()
	{
		ResetValue();
	}

	/// <summary>
	/// Overwrites all thirteen fields, so calling it again discards any loaded settings.
	/// </summary>
	public void ResetValue()
	{
		click = true;
		clickWait = 1f;
		auto = false;
		waitTime = 1f;
		hoarseness = false;
		particle = true;
		viewPlate = true;
		viewVersus = true;
		viewCutin = true;
		collective = true;
		script = 1;
		statusMode = 0;
		tooltip = 1f;
	}
}
