using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// One cut of a scenario. A cut carries the whole stage (backgrounds, characters, camera) so
    /// that the story can start again at any cut; lists left out are empty, so their layers are
    /// hidden. Audio entries left out (null) keep what is playing.
    /// </summary>
    [DataContract]
    public class ViewControlData
    {
        /// <summary>Source line of the cut (debug line list).</summary>
        [DataMember] public int cutLine;
        /// <summary>Label that jumps (jumplabel, choice labels, event labels) seek.</summary>
        [DataMember] public string label = string.Empty;
        /// <summary>Scene tag, e.g. "S_01;"; "saveTagControl;" on a scene's last cut records it as seen.</summary>
        [DataMember] public string fileTag = string.Empty;
        [DataMember] public string subTitle = string.Empty;
        [DataMember] public string jumplabel = string.Empty;
        [DataMember] public string jumpfile = string.Empty;
        /// <summary>Out-node name the node graph follows when the story ends at this cut.</summary>
        [DataMember] public string jumpOtption = string.Empty;
        /// <summary>1 = call jumpfile (come back after this cut when it ends), 2 = return from a call.</summary>
        [DataMember] public int controlCall;
        /// <summary>true = the cut is not shown (labels, jumps, calls).</summary>
        [DataMember] public bool controlCut;
        [DataMember] public float preWait;
        [DataMember] public ViewCallbackEventData preEvent;

        [DataMember] public bool window_enable;
        [DataMember] public ViewTextData window = new ViewTextData();
        [DataMember] public bool select_enable;
        [DataMember] public List<ViewSelectData> select = new List<ViewSelectData>();

        [DataMember] public List<ViewImageData> bgimage = new List<ViewImageData>();
        [DataMember] public List<ViewImageData> mainimage = new List<ViewImageData>();
        [DataMember] public List<ViewImageData> subimage = new List<ViewImageData>();
        /// <summary>Camera position (transform) and moves (moveData).</summary>
        [DataMember] public ViewImageData camrrapos = new ViewImageData();

        [DataMember] public ViewEffectData effect = new ViewEffectData();
        [DataMember] public ViewAudioData audio = new ViewAudioData();
        [DataMember] public ViewAnimeData anime = new ViewAnimeData();
    }
}
