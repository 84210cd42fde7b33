using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// The nodes of one node file.
    /// </summary>
    [DataContract]
    public class NodeDataSave
    {
        [DataMember]
        public List<RootManagerDataNode> nodes;

        public NodeDataSave()
        {
            nodes = new List<RootManagerDataNode>();
        }

        /// <summary>
        /// Node with this guid, or null.
        /// </summary>
        public RootManagerDataNode FindNodesGuid(string guid)
        {
            return nodes.Find(a => a.guid == guid);
        }

        /// <summary>
        /// guid of the node with this id, or an empty string.
        /// </summary>
        public string FindGuid(int id)
        {
            RootManagerDataNode nd = nodes.Find(a => a.id == id);
            return (nd != null) ? nd.guid : string.Empty;
        }

        /// <summary>
        /// guid of the node with this name, or an empty string.
        /// </summary>
        public string FindGuid(string name)
        {
            RootManagerDataNode nd = nodes.Find(a => a.Name == name);
            return (nd != null) ? nd.guid : string.Empty;
        }
    }
}
