using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace CoreSystem.AdvSystem
{
    /// <summary>Message window of a cut.</summary>
    [DataContract]
    public class ViewTextData
    {
        [DataMember] public string name = string.Empty;
        /// <summary>';' is a line break.</summary>
        [DataMember] public string text = string.Empty;
        [DataMember] public float textsize = 28f;
        [DataMember] public ViewColorData textcolor = new ViewColorData();
        [DataMember] public ViewColorData namecolor = new ViewColorData();
        [DataMember] public ViewImageData face = new ViewImageData();
        [DataMember] public bool faceimage_enable;
        [DataMember] public ViewCameraEfxData faceeffect = new ViewCameraEfxData();
        /// <summary>Index into AdvImageObject.windowImage.</summary>
        [DataMember] public int windowimage;
    }

    /// <summary>One image layer (or the camera): where it starts and how it moves.</summary>
    [DataContract]
    public class ViewImageData
    {
        /// <summary>Layer index on the stage (bg0.., char0.., sub0..).</summary>
        [DataMember] public int id;
        /// <summary>Asset path, "bundle@file"; empty shows nothing.</summary>
        [DataMember] public string image = string.Empty;
        /// <summary>Overlay image drawn over image.</summary>
        [DataMember] public string addimage = string.Empty;
        [DataMember] public bool enable = true;
        /// <summary>Start state; offsets from the layer's place in the scene.</summary>
        [DataMember] public ViewTransformData transform = new ViewTransformData();
        /// <summary>Move steps played one after another from the start state.</summary>
        [DataMember] public List<ViewMoveData> moveData = new List<ViewMoveData>();
    }

    /// <summary>Position and rotation are offsets from the object's place in the scene, scale a factor on its scale.</summary>
    [DataContract]
    public class ViewTransformData
    {
        [DataMember] public Vector3 position = new Vector3(0f, 0f, 0f);
        [DataMember] public Vector3 rotation = new Vector3(0f, 0f, 0f);
        [DataMember] public Vector3 scale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>One move step: reach transform (and color) in moveTime seconds; null parts stay.</summary>
    [DataContract]
    public class ViewMoveData
    {
        [DataMember] public float moveTime;
        [DataMember] public ViewTransformData transform;
        [DataMember] public ViewColorData color;
    }

    [DataContract]
    public class ViewColorData
    {
        [DataMember] public float r = 1f;
        [DataMember] public float g = 1f;
        [DataMember] public float b = 1f;
        [DataMember] public float a = 1f;

        public ViewColorData()
        {
        }

        public ViewColorData(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color ToColor()
        {
            return new Color(r, g, b, a);
        }
    }

    /// <summary>One answer of a choice cut.</summary>
    [DataContract]
    public class ViewSelectData
    {
        [DataMember] public bool enable = true;
        /// <summary>Kept in the choice log and passed to the cut's preEvent.</summary>
        [DataMember] public int id;
        [DataMember] public string text = string.Empty;
        [DataMember] public string jumplabel = string.Empty;
        [DataMember] public string jumpfile = string.Empty;
    }

    /// <summary>Event hook of a cut, run when the cut is checked and when a choice is made.</summary>
    [DataContract]
    public class ViewCallbackEventData
    {
        /// <summary>';'-separated functions of the event class.</summary>
        [DataMember] public string func = string.Empty;
        [DataMember] public string option = string.Empty;
        /// <summary>-1 = call func; 0 or more = use this result instead (tests).</summary>
        [DataMember] public int testMode = -1;
        /// <summary>Jump labels picked by the event's result.</summary>
        [DataMember] public List<string> label = new List<string>();
    }

    /// <summary>Sounds of a cut; a slot left null keeps what plays.</summary>
    [DataContract]
    public class ViewAudioData
    {
        /// <summary>Empty file = stop the BGM (delay = fade seconds).</summary>
        [DataMember] public ViewSoundData bgm;
        [DataMember] public ViewSoundData voice;
        [DataMember] public ViewSoundData voiceback;
        [DataMember] public ViewSoundData systemsound;
        /// <summary>Ambience; null or empty stops it.</summary>
        [DataMember] public ViewSoundData atoms;
        [DataMember] public List<ViewSoundData> sound = new List<ViewSoundData>();
        [DataMember] public bool voicestop;
        [DataMember] public bool soundstop;
    }

    [DataContract]
    public class ViewSoundData
    {
        /// <summary>Asset path, "bundle@file".</summary>
        [DataMember] public string file = string.Empty;
        [DataMember] public string tag = string.Empty;
        /// <summary>1-based voice channel, -1 = master voice volume.</summary>
        [DataMember] public int channel = -1;
        [DataMember] public float delay;
        /// <summary>BGM: resume where it stopped.</summary>
        [DataMember] public bool restor;
    }

    /// <summary>Transitions, overlay image and camera effects of a cut.</summary>
    [DataContract]
    public class ViewEffectData
    {
        [DataMember] public bool transfx_enabled;
        [DataMember] public string transfx_mask = string.Empty;
        [DataMember] public float transfx_time = 0.5f;
        [DataMember] public bool fix_enable;
        [DataMember] public ViewColorData fix_color = new ViewColorData(0f, 0f, 0f, 1f);
        [DataMember] public float fix_alpha;
        [DataMember] public string fix_mask = string.Empty;
        [DataMember] public string fix_image = string.Empty;
        [DataMember] public float fix_time = 1f;
        [DataMember] public float fix_delay;
        [DataMember] public string fixeffect = string.Empty;
        [DataMember] public bool fixdis_enabled;
        [DataMember] public ViewCameraEfxData cam_efx = new ViewCameraEfxData();
    }

    /// <summary>Camera shake.</summary>
    [DataContract]
    public class ViewCameraEfxData
    {
        [DataMember] public bool enable;
        /// <summary>Face camera: follow the main camera's effect.</summary>
        [DataMember] public bool sync;
        /// <summary>Shake amplitude in local units.</summary>
        [DataMember] public float power = 4f;
    }

    /// <summary>Animation clips played on the camera, background and character stages.</summary>
    [DataContract]
    public class ViewAnimeData
    {
        [DataMember] public string camera_anime = string.Empty;
        [DataMember] public string bg_anime = string.Empty;
        [DataMember] public string sprite_anime = string.Empty;
        /// <summary>1/2/3 = wait for the camera/background/character clip.</summary>
        [DataMember] public int anime_wait;
    }
}
