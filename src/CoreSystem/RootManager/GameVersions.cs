/*
 * Data-contract record of the version numbers and strings, serialized field by field through
 * DataMember; both strings start empty rather than null.
 */
using System.Runtime.Serialization;

namespace CoreSystem.RootManager
{
    [DataContract]
    public class GameVersions
    {
        [DataMember]
        public int gameMajor;
        [DataMember]
        public int gameMiner;
        [DataMember]
        public string gameString = string.Empty;
        /// <summary>Build option, e.g. "demoadv".</summary>
        [DataMember]
        public string optionString = string.Empty;
    }
}
