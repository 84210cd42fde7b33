/*
 * Holds two saved dungeon option flags, both set true by ResetValue at construction.
 */
using System.Runtime.Serialization;
using CoreSystem;
using UnityEngine;

[DataContract]
public class DungeonOptionDataSet : IOptionDataSetBase
{
	[DataMember]
	public bool moveSpeed;

	[DataMember]
	public bool RootSearch;

	public DungeonOptionDataSet()
	{
		ResetValue();
	}

	public void ResetValue()
	{
		moveSpeed = true;
		RootSearch = true;
	}
}
