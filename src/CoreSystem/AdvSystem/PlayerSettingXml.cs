/*
 * A scene component that hands start-up settings to the adventure system and gives debug hooks for
 * stepping through its cuts. StartCallBack copies the inspector's file name, jump label and index
 * into the shared `GameDataSaveSet.Instance.advDataControlUser`. EditorAwake pushes the chosen
 * mode and step flag into static fields. The navigation methods and GetDebugLines all work through
 * `avgDataModel`. While that field is null, they do nothing or return null.
 */
using CoreSystem.AdvSystem;
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// An execution order of -1000 makes Awake, Start and Update here run before those of
    /// components left at the default order 0.
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class PlayerSettingXml : MonoBehaviour, IGameStarterCallback
    {
        [SerializeField]
        private string m_filename;

        [SerializeField]
        private string m_jumplabel;

        [SerializeField]
        private int m_indexNum;

        [SerializeField]
        private int m_indexSnap;

        [SerializeField]
        private bool m_stepMode;

        [SerializeField]
        private bool m_clickPlay;

        //プログレスバー表示用
        public int viewIndexNum;

        public int viewIndexMax;

        public int viewIndexLine;

        //コントロール
        private AdventureDataModel avgDataModel;

        public bool stopSnap;

        public AdvMode advmode;

        //デバックシステム
        public static int[] debuglines;

        void Awake()
        {
        }

        void Update()
        {
        }

        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public void EditorAwake()
        {
            // The `Conditional("UNITY_EDITOR")` attribute removes every call to this method from
            // builds without that symbol, so these static fields then keep whatever other code
            // sets.
            AdventureDataControl.advMode = advmode;
            AdventureDataModel.stepMode = m_stepMode;
        }

        public void AwakeCallBack()
        {
        }

        public void StartCallBack()
        {
            // Only the file name, jump label and index are copied. The other inspector flags here
            // are not passed on through this object.
            AdvDataControlUser control = GameDataSaveSet.Instance.advDataControlUser;

            control.filename = m_filename;
            control.jumplabel = m_jumplabel;
            control.indexNum = m_indexNum;
        }

        void Start()
        {
        }

        private int m_setIndexNum = -1;

        private int _PlayerSettingXml_end = -1;

        public void SetNum(int n)
        {
            if (avgDataModel != null)
            {
                var cn = avgDataModel.controlData.indexNum + n;
                // The new index is clamped to the range 0 to indexMax-1. For example, indexMax 10,
                // index 8 and n +5 give 13, which is clamped to 9. Index 5 and n -10 give -5,
                // which is clamped to 0. If indexMax is 0, the first clamp gives -1 and the second
                // lifts it to 0.
                if (cn > avgDataModel.controlData.indexMax - 1) cn = avgDataModel.controlData.indexMax - 1;
                if (cn < 0) cn = 0;
                avgDataModel.controlData.indexNum = cn;
                avgDataModel.OnCutNext();
            }
        }

        /// <summary>
        /// Unlike SetNum, this sets the index with no clamping and advances with OnNext rather than
        /// OnCutNext.
        /// </summary>
        public void SetNumAbs(int n)
        {
            if (avgDataModel != null)
            {
                avgDataModel.controlData.indexNum = n;
                avgDataModel.OnNext();
            }
        }

        public void SetNumSkip(int n)
        {
            if (avgDataModel != null)
            {
                // `LockSkipAuto` is static, so the value stays in force for every
                // AdventureDataModel after this call.
                AdventureDataModel.LockSkipAuto = n;
                avgDataModel.OnNext();
            }
        }

        public void SetNext()
        {
            if (avgDataModel != null)
            {
                avgDataModel.OnNext();
            }
        }

        [SerializeField]
        private bool _autoScroll;

        /// <summary>
        /// The cache is filled only once. A null result leaves `debuglines` null, so the next call
        /// tries again.
        /// </summary>
        public void GetDebugLine()
        {
            if (debuglines == null)
            {
                debuglines = GetDebugLines();
            }
        }

        /// <summary>
        /// Returns one cutLine per cut, in cut order. An empty cut list gives an empty array, while
        /// a missing model or cut data gives null.
        /// </summary>
        public int[] GetDebugLines()
        {
            List<int> lines = new List<int>();
            if (avgDataModel != null && avgDataModel.cutdata != null)
            {
                int count = avgDataModel.cutdata.cuts.Count;
                for (int i = 0; i < count; i++)
                {
                    ViewControlData cut = avgDataModel.cutdata.cuts[i];
                    lines.Add(cut.cutLine);
                }
                return lines.ToArray();
            }
            return null;
        }
    }
}
