using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// One scenario file, read from JSON (bundle "scenario/&lt;file&gt;"): the cuts in play order,
    /// the events run when the file loads and the assets to preload.
    /// </summary>
    [DataContract]
    public class ViewControlRoot
    {
        [DataMember] public List<ViewControlData> cuts = new List<ViewControlData>();
        /// <summary>Asset paths; those containing "char" are preloaded by bundle (text before '@').</summary>
        [DataMember] public List<string> assets = new List<string>();
        /// <summary>';'-separated event functions run when the file is loaded.</summary>
        [DataMember] public string fileEvent = string.Empty;

        public int Count
        {
            get { return cuts.Count; }
        }

        public int count
        {
            get { return cuts.Count; }
        }

        /// <summary>
        /// Index of the first cut whose label is l. An unknown label gives Count, past the last
        /// cut, so the file ends (or returns from a call) there.
        /// </summary>
        public int seekLabelIndexD(string l)
        {
            for (var i = 0; i < cuts.Count; i++)
            {
                if (cuts[i] != null && cuts[i].label == l)
                {
                    return i;
                }
            }

            Debug.LogWarning("seekLabelIndexD: label not found = " + l);
            return cuts.Count;
        }
    }
}
