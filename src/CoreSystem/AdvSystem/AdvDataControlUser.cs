using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// One entry of the call stack: where to come back to when a called file ends.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AdvCallData
    {
        [DataMember] public string file = string.Empty;
        [DataMember] public int index;
        [DataMember] public bool isCall;

        public AdvCallData()
        {
        }

        public AdvCallData(string f, int i, bool c)
        {
            file = f;
            index = i;
            isCall = c;
        }
    }

    /// <summary>
    /// Story position of one save: current file and cut, the call stack and the scene log of this
    /// play-through. Pending jumps are not saved: showing the saved cut again sets them.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AdvDataControlUser
    {
        [DataMember] public string filename = string.Empty;
        /// <summary>File to switch to; CutsNext empties it once the switch is made.</summary>
        public string jumpfile = string.Empty;
        /// <summary>Label to seek; "scene" keeps the loaded file, "QUIT" ends the story.</summary>
        public string jumplabel = string.Empty;
        [DataMember] public int indexNum;
        [DataMember] public int indexMax;
        [DataMember] public bool IsCall;
        [DataMember] public List<AdvCallData> callStack = new List<AdvCallData>();
        [DataMember] public List<string> scenarioLog = new List<string>();

        public AdvDataControlUser()
        {
        }

        public AdvDataControlUser(AdvDataControlUser d)
        {
            filename = d.filename;
            jumpfile = d.jumpfile;
            jumplabel = d.jumplabel;
            indexNum = d.indexNum;
            indexMax = d.indexMax;
            IsCall = d.IsCall;
            foreach (var c in d.callStack)
            {
                callStack.Add(new AdvCallData(c.file, c.index, c.isCall));
            }
            scenarioLog.AddRange(d.scenarioLog);
        }

        public bool IsEnableCallStack
        {
            get { return callStack.Count > 0; }
        }

        public void stackCall(string file, int index, bool isCall)
        {
            callStack.Add(new AdvCallData(file, index, isCall));
        }

        /// <summary>
        /// Pops the newest caller. An empty stack, which a well-formed scenario never reaches, gives
        /// the end of the current file outside any call, so the story goes on from its last cut.
        /// </summary>
        public AdvCallData returnCall()
        {
            if (callStack.Count == 0)
            {
                return new AdvCallData(filename, indexMax, false);
            }

            var last = callStack[callStack.Count - 1];
            callStack.RemoveAt(callStack.Count - 1);
            return last;
        }

        public void SetSceneLog(string s)
        {
            if (!string.IsNullOrEmpty(s) && !scenarioLog.Contains(s))
            {
                scenarioLog.Add(s);
            }
        }

        public void RemoveSceneLog(string s)
        {
            scenarioLog.Remove(s);
        }
    }
}
