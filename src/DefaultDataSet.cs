/*
 * Holds general option values saved through the data contract: confirmation dialog switches, a
 * ten-entry dialog flag array, controller mode and move speed. The constructor applies ResetValue,
 * which turns every dialog switch on.
 */
using System.Runtime.Serialization;
using CoreSystem;
using UnityEngine;

[DataContract]
public class DefaultDataSet : IOptionDataSetBase
{
	[DataMember]
	public bool quitDialog;

	[DataMember]
	public bool quickSaveDialog;

	[DataMember]
	public bool quickLoadDialog;

	[DataMember]
	public bool optionDialog;

	[DataMember]
	public bool skipDialog;

	[DataMember]
	public bool sleepDialog;

	[DataMember]
	public bool battleStartDialog;

	[DataMember]
	public bool[] Dialogs;

	[DataMember]
	public int controlerMode;

	[DataMember]
	public float movespeed;

	public DefaultDataSet()
	{
		ResetValue();
	}

	public void ResetValue()
	{
		quitDialog = true;
		quickSaveDialog = true;
		quickLoadDialog = true;
		optionDialog = true;
		skipDialog = true;
		sleepDialog = true;
		battleStartDialog = true;
		// A new array is created on each reset, replacing any loaded array of another length.
		Dialogs = new bool[10] { true, true, true, true, true, true, true, true, true, true };
		controlerMode = 0;
		movespeed = 0.3f;
	}
}
