namespace CoreSystem.RootManager
{
    /// <summary>
    /// Entry of RootManager's scene-type table.
    /// </summary>
    public class NodeType
    {
        public string Types;
        /// <summary>Starter run through the scene event, e.g. "SetTitleStarter()".</summary>
        public string Events;
        /// <summary>Scene loaded for this type.</summary>
        public string Files;

        public NodeType(string types, string events, string files)
        {
            Types = types;
            Events = events;
            Files = files;
        }
    }
}
