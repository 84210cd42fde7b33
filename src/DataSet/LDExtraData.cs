using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DataSet
{
    /// <summary>
    /// One extras entry: a gallery picture set, a recollection scene or a music-room track.
    /// </summary>
    [DataContract]
    public class LDExtraData
    {
        /// <summary>Unlock ident (gallery), ';'-separated scene idents, or the BGM ident.</summary>
        [DataMember]
        public string ident = string.Empty;
        /// <summary>Thumbnail: "bundle/name", or a name in the extra bundle.</summary>
        [DataMember]
        public string thum = string.Empty;
        /// <summary>Display name (scene title, track name).</summary>
        [DataMember]
        public string name = string.Empty;
        /// <summary>BGM file under bgm/ (music room).</summary>
        [DataMember]
        public string file = string.Empty;
        /// <summary>Number of images of a gallery entry.</summary>
        [DataMember]
        public int dataCount;
        /// <summary>Images of a gallery entry, "bundle@name".</summary>
        [DataMember]
        public List<string> data = new List<string>();
    }
}
