using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// System part of the node graph: where it starts, save titles and the version.
    /// </summary>
    [DataContract]
    public class NodeSystemDataSave
    {
        /// <summary>Node file holding the "init", "title" and "end" nodes.</summary>
        [DataMember]
        public string startNode;
        /// <summary>Node file GoToTitle jumps into (node "title").</summary>
        [DataMember]
        public string rootFile;
        /// <summary>Save titles indexed by RootManagerDataNode.saveTitle.</summary>
        [DataMember]
        public List<string> saveTitle;
        [DataMember]
        public GameVersions gameVersions;

        /// <summary>The graph this belongs to (set by RootManagerDatas).</summary>
        [IgnoreDataMember]
        public RootManagerDatas datas;

        public NodeSystemDataSave()
        {
            startNode = string.Empty;
            rootFile = string.Empty;
            saveTitle = new List<string>();
            gameVersions = new GameVersions();
        }

        public string FindGuid(int id, string file)
        {
            NodeDataSave nd = (datas != null) ? datas.GetNodeDataSave(file) : null;
            return (nd != null) ? nd.FindGuid(id) : string.Empty;
        }

        public string FindGuid(string name, string file)
        {
            NodeDataSave nd = (datas != null) ? datas.GetNodeDataSave(file) : null;
            return (nd != null) ? nd.FindGuid(name) : string.Empty;
        }
    }
}
