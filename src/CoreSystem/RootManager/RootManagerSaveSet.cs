using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// Per-save state of the node graph: where it is, where it goes, what was visited.
    /// </summary>
    [DataContract]
    public class RootManagerSaveSet
    {
        /// <summary>
        /// A node position: node file and guid.
        /// </summary>
        [DataContract]
        public class isNodeData
        {
            [DataMember]
            public string guid;
            [DataMember]
            public string file;

            public isNodeData()
            {
                Reset();
            }

            public isNodeData(isNodeData d)
            {
                Set(d);
            }

            public void Set(string guid, string file)
            {
                this.guid = guid;
                this.file = file;
            }

            public void Set(isNodeData d)
            {
                guid = d.guid;
                file = d.file;
            }

            public void Reset()
            {
                guid = string.Empty;
                file = string.Empty;
            }
        }

        public const int OverflagCount = 16;

        [DataMember]
        public isNodeData currentNode;
        [DataMember]
        public isNodeData nextNode;
        [DataMember]
        public isNodeData prevNode;
        /// <summary>Visited nodes.</summary>
        [DataMember]
        public List<isNodeData> isNodes;
        /// <summary>Return points of called sub-files, by sub-file.</summary>
        [DataMember]
        public Dictionary<string, isNodeData> recallList;

        [DataMember]
        public string NodeName;
        [DataMember]
        public string SaveName;
        [DataMember]
        public string SaveSubName;
        [DataMember]
        public string loadSceneName;
        /// <summary>Out-node name to follow when the node ends.</summary>
        [DataMember]
        public string over;
        /// <summary>Fixed out-node names, read at flagType-1.</summary>
        [DataMember]
        public string[] overflag;
        /// <summary>1 start, 3 in node, 5 next, 6 end.</summary>
        [DataMember]
        public int status;
        /// <summary>Node id of the debug jump, -1 for none.</summary>
        [DataMember]
        public int debug;

        public RootManagerSaveSet()
        {
            currentNode = new isNodeData();
            nextNode = new isNodeData();
            prevNode = new isNodeData();
            isNodes = new List<isNodeData>();
            recallList = new Dictionary<string, isNodeData>();
            NodeName = string.Empty;
            SaveName = string.Empty;
            SaveSubName = string.Empty;
            loadSceneName = string.Empty;
            over = string.Empty;
            overflag = new string[OverflagCount];
            status = 0;
            debug = -1;
        }

        /// <summary>
        /// Makes sure the lists exist (e.g. after reading an older save).
        /// </summary>
        public void addInit()
        {
            if (isNodes == null) isNodes = new List<isNodeData>();
            if (recallList == null) recallList = new Dictionary<string, isNodeData>();
            if (overflag == null) overflag = new string[OverflagCount];
        }
    }
}
