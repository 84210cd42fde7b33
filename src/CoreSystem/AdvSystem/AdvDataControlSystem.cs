using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using DataSet;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Story logs shared by every save: read cuts, choices taken, images seen, BGM heard and
    /// scenes seen. The extras screens unlock their entries from these logs.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AdvDataControlSystem
    {
        /// <summary>file -> indices of the cuts read.</summary>
        [DataMember] public Dictionary<string, List<int>> readLog = new Dictionary<string, List<int>>();
        /// <summary>"file:index" -> ids of the choices taken there.</summary>
        [DataMember] public Dictionary<string, List<int>> selectLog = new Dictionary<string, List<int>>();
        [DataMember] public List<string> imageLog = new List<string>();
        [DataMember] public List<string> bgmLog = new List<string>();
        [DataMember] public List<string> sceneLog = new List<string>();

        public AdvDataControlSystem()
        {
        }

        public AdvDataControlSystem(AdvDataControlSystem d)
        {
            foreach (var kv in d.readLog)
            {
                readLog[kv.Key] = new List<int>(kv.Value);
            }
            foreach (var kv in d.selectLog)
            {
                selectLog[kv.Key] = new List<int>(kv.Value);
            }
            imageLog.AddRange(d.imageLog);
            bgmLog.AddRange(d.bgmLog);
            sceneLog.AddRange(d.sceneLog);
        }

        /// <summary>
        /// Reduces an asset path to the name the logs keep: "bg@cg_01:sub", "bgm/bgm01.wav" and
        /// "cg_01" give "cg_01", "bgm01" and "cg_01".
        /// </summary>
        public static string LogName(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            var n = s.Substring(s.LastIndexOf('@') + 1);
            var c = n.IndexOf(':');
            if (c != -1)
            {
                n = n.Substring(0, c);
            }
            return Path.GetFileNameWithoutExtension(n);
        }

        private static bool AddOnce(List<string> l, string s)
        {
            if (string.IsNullOrEmpty(s) || l.Contains(s))
            {
                return false;
            }
            l.Add(s);
            return true;
        }

        #region read / select
        public bool GetReadLog(string file, int index)
        {
            List<int> l;
            return readLog.TryGetValue(file ?? string.Empty, out l) && l.Contains(index);
        }

        /// <summary>
        /// Marks the cut read and returns whether it was read before this call.
        /// </summary>
        public bool SetReadLog(string file, int index)
        {
            List<int> l;
            var key = file ?? string.Empty;
            if (!readLog.TryGetValue(key, out l))
            {
                l = new List<int>();
                readLog[key] = l;
            }
            if (l.Contains(index))
            {
                return true;
            }
            l.Add(index);
            return false;
        }

        public bool GetSelectLog(string file, int index, int id)
        {
            List<int> l;
            return selectLog.TryGetValue(file + ":" + index, out l) && l.Contains(id);
        }

        public void SetSelectLog(string file, int index, int id)
        {
            List<int> l;
            var key = file + ":" + index;
            if (!selectLog.TryGetValue(key, out l))
            {
                l = new List<int>();
                selectLog[key] = l;
            }
            if (!l.Contains(id))
            {
                l.Add(id);
            }
        }
        #endregion

        #region image / bgm
        public void SetImageLog(string s)
        {
            AddOnce(imageLog, LogName(s));
        }

        public bool CheckImageLog(string s)
        {
            return imageLog.Contains(LogName(s));
        }

        /// <summary>
        /// Images of the gallery entry (extras data set 0) with this ident; an ident that is not
        /// in the data set stands for a single image of the same name.
        /// </summary>
        private static List<string> GalleryImages(string ident)
        {
            var set = new ExtraSceneDatas().GetData(0);
            if (set != null)
            {
                foreach (var e in set)
                {
                    if (e != null && e.ident == ident && e.data != null)
                    {
                        return e.data;
                    }
                }
            }
            return new List<string> { ident };
        }

        /// <summary>
        /// A gallery entry is unlocked once any of its images has been seen.
        /// </summary>
        public bool CheckImageLog2(string s)
        {
            return GetImageLogCount(s) > 0;
        }

        /// <summary>
        /// Number of the gallery entry's images seen so far.
        /// </summary>
        public int GetImageLogCount(string s)
        {
            var n = 0;
            foreach (var img in GalleryImages(s))
            {
                if (CheckImageLog(img))
                {
                    n++;
                }
            }
            return n;
        }

        public void SetBgmLog(string s)
        {
            AddOnce(bgmLog, LogName(s));
        }

        /// <summary>
        /// The music room passes a track ident, the story logs the played file; both are compared
        /// by their bare file name ("bgm@bgm01" and "bgm01" match).
        /// </summary>
        public bool CheckBgmLog(string s)
        {
            return bgmLog.Contains(LogName(s));
        }
        #endregion

        #region scene
        public void SetSceneLog(string s)
        {
            AddOnce(sceneLog, s);
        }

        /// <summary>
        /// A scene of the extras lists several idents ("a;b;" split by the caller); it is
        /// unlocked once any of them is in the scene log.
        /// </summary>
        public bool CheckSceneLog2(string[] s)
        {
            foreach (var i in s)
            {
                if (!string.IsNullOrEmpty(i) && sceneLog.Contains(i))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scene ids of a file tag: the ';'-separated parts that start with op.sceneSkipSaveS
        /// ("S_") or op.sceneSkipSaveH ("H_"), e.g. "saveTagControl;S_01;" gives S_01.
        /// </summary>
        private static List<string> TagScenes(string tag, AdvOptionDataSet op)
        {
            var l = new List<string>();
            if (string.IsNullOrEmpty(tag))
            {
                return l;
            }
            foreach (var p in tag.Split(';'))
            {
                var t = p.Trim();
                if (t.Length > 0 && (t.StartsWith(op.sceneSkipSaveS) || t.StartsWith(op.sceneSkipSaveH)))
                {
                    l.Add(t);
                }
            }
            return l;
        }

        /// <summary>
        /// Records the scenes of the tag as seen. The story calls it when it leaves a cut whose
        /// tag holds "saveTagControl;", so that marker belongs on the last cut of a scene.
        /// </summary>
        public void sceneSkipSave(string tag, AdvOptionDataSet op)
        {
            foreach (var s in TagScenes(tag, op))
            {
                AddOnce(sceneLog, s);
            }
        }

        /// <summary>
        /// Whether scene jump may pass over the cut (file, index) of the scene tagged tag. The
        /// option of the scene's kind (sceneSkipS for "S_", sceneSkipH for "H_") decides:
        /// 0 never, 1 only a scene seen before (in the scene log, or this cut read, or seen
        /// forced true), 2 always. A tag holding op.sceneSkipTag ("@_ex") is never passed over.
        /// </summary>
        public bool sceneSkipCheck(string tag, AdvOptionDataSet op, string file, int index, bool seen)
        {
            if (string.IsNullOrEmpty(tag) || tag.Contains(op.sceneSkipTag))
            {
                return false;
            }
            foreach (var s in TagScenes(tag, op))
            {
                var mode = s.StartsWith(op.sceneSkipSaveS) ? op.sceneSkipS : op.sceneSkipH;
                if (mode >= 2)
                {
                    return true;
                }
                if (mode == 1 && (seen || sceneLog.Contains(s) || GetReadLog(file, index)))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
