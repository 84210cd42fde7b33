using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// The whole node graph, read from the JSON TextAsset "nodedatas" in Resources:
    /// { "nodeSystem": {...}, "nodeFiles": { "file name": { "nodes": [ RootManagerDataNode... ] } } }.
    /// </summary>
    [DataContract]
    public class RootManagerDatas
    {
        private NodeSystemDataSave _nodeSystem;

        [DataMember]
        public NodeSystemDataSave nodeSystem
        {
            get { return _nodeSystem; }
            set
            {
                _nodeSystem = value;
                if (_nodeSystem != null)
                {
                    _nodeSystem.datas = this;
                }
            }
        }

        /// <summary>Node files by name.</summary>
        [DataMember]
        public Dictionary<string, NodeDataSave> nodeFiles;

        public RootManagerDatas()
        {
            nodeFiles = new Dictionary<string, NodeDataSave>();
            nodeSystem = new NodeSystemDataSave();
        }

        /// <summary>
        /// Node set of a node file, or null when absent.
        /// </summary>
        public NodeDataSave GetNodeDataSave(string file)
        {
            NodeDataSave nd;
            if (file != null && nodeFiles != null && nodeFiles.TryGetValue(file, out nd))
            {
                return nd;
            }
            return null;
        }
    }
}
