/*
 * Keeps a newest-first list of text lines, capped at a maximum length. Only the list is a data
 * member, so the cap is not part of the serialized data.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;

[DataContract]
public class ActiveLogControl
{
    [DataMember]
    private List<string> _ActiveLog;
    [IgnoreDataMember]
    private int MaxLine = 20;

    public ActiveLogControl()
    {
        _ActiveLog = new List<string>();
    }

    public ActiveLogControl(int n)
    {
        MaxLine = n;
        _ActiveLog = new List<string>();
    }

    [IgnoreDataMember]
    public List<string> ActiveLog
    {
        get{ return _ActiveLog; }
    }

    [IgnoreDataMember]
    public int Count
    {
        get { return _ActiveLog.Count; }
    }

    public void AddActiveLog(string s)
    {
        // The newest line goes first; the oldest is dropped once the count goes past the cap.
        _ActiveLog.Insert(0, s);
        if (_ActiveLog.Count > MaxLine)
        {
            // With a cap of 20, the insert makes 21 items and index 20 holds the oldest line, so
            // that line is the one removed.
            _ActiveLog.RemoveAt(MaxLine);
        }
    }

    public void ClearActiveLog()
    {
        _ActiveLog.Clear();
    }
}
