using UnityEngine;

namespace CoreSystem.Expander
{
    /// <summary>
    /// Draggable object that can be put back where its drag started.
    /// </summary>
    public class DrugExpander : ExpanderEventBase
    {
        /// <summary>
        /// Catches releases outside any drop receiver; optional.
        /// </summary>
        [SerializeField]
        protected DropMasterReciever m_DropMaster;

        protected Vector2 m_StartPosition;

        public bool IsDrag { get; protected set; }

        protected RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        /// <summary>
        /// Puts the object back at the position stored when the drag began.
        /// </summary>
        public virtual void ResetPosision()
        {
            rectTransform.anchoredPosition = m_StartPosition;
            IsDrag = false;
        }
    }
}
