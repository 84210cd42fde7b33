/*
 * Dragging for an expander component that sits on the same object, driven by the pointer event
 * data passed in. OnBeginDrag records the start anchored position and the offset from pointer to
 * object, turns raycast blocking off on any CanvasGroup, and activates the drop master with this
 * object as its target. OnDrag applies that offset. OnEndDrag goes through ResetPosision, which
 * restores raycast blocking after the base reset. OnDrag and OnEndDrag act only while IsDrag is
 * set, and OnBeginDrag sets it only for an interactable expander.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CoreSystem.Expander
{
    /// <summary>
    /// Drag of an expander: it follows the pointer, lets drop receivers under it see the pointer
    /// while dragged, and goes back to its place when the drag ends.
    /// </summary>
    public class DrugExpanderBase<TExpander, TTarget> : DrugExpander
        where TExpander : ExpanderBase<TTarget>
        where TTarget : Selectable
    {
        private Vector2 m_Offset;

        protected TExpander Expander
        {
            // GetComponent runs again on every access, so the expander must sit on this same
            // GameObject.
            get { return GetComponent<TExpander>(); }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!Expander.interactable)
            {
                return;
            }
            IsDrag = true;
            m_StartPosition = rectTransform.anchoredPosition;
            // Example: the object at (100,50) and a press at (120,60) give an offset of (-20,-10),
            // so the grabbed point stays under the pointer as it moves.
            m_Offset = m_StartPosition - eventData.position;
            SetBlocksRaycasts(false);
            if (m_DropMaster != null)
            {
                m_DropMaster.SetActive(true);
                m_DropMaster.SetDrugTarget(gameObject);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (IsDrag)
            {
                rectTransform.anchoredPosition = eventData.position + m_Offset;
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (IsDrag)
            {
                ResetPosision();
            }
        }

        public override void ResetPosision()
        {
            base.ResetPosision();
            SetBlocksRaycasts(true);
        }

        private void SetBlocksRaycasts(bool b)
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            if (group != null)
            {
                group.blocksRaycasts = b;
            }
        }
    }
}
