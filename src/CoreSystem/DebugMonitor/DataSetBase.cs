/*
 * Declares an obsolete difficulty enum on literalDataSet with values 1 to 5, and a
 * DebugFunctionSet whose switch array starts empty rather than null.
 */
using System;
using UnityEngine;

/// <summary>
/// 난이도ID
/// </summary>
public partial class literalDataSet
{
    [Obsolete] public enum DifficultyType
    {
        Easy = 0x00000001,
        Normal = 0x00000002,
        Hard = 0x00000003,
        VeryHard = 0x00000004,
        Crazy = 0x00000005
    }
}

namespace CoreSystem.DebugMonitor
{
    public class DebugFunctionSet
    {
        public DebugSwitchSet[] SwitchSet = new DebugSwitchSet[0];
    }
}
