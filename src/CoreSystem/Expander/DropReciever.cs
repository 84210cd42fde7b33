/*
 * Raises m_OnDrop when a left-button drag that carries a DrugExpander is dropped here. The event
 * data holds this receiver, the dragged object, the pointer data and -1 as index. SetEndDrag
 * replaces the event at run time.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Expander/DrugDrop/DropReciever")]
    [DisallowMultipleComponent]
    public class DropReciever : MonoBehaviour, IDropHandler
    {
        /// <summary>
        /// 挿入先のエクスペンダ
        /// </summary>
        [SerializeField]
        ExpanderButtonEvent m_OnDrop = null;

        public ExpanderButtonEvent OnDropEvent
        {
            get { return m_OnDrop; }
        }

        public void SetEndDrag(ExpanderButtonEvent ev)
        {
            m_OnDrop = ev;
        }

        public void OnDrop(PointerEventData eventData)
        {
            // Drops made with the right or middle button are ignored.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (eventData.pointerDrag == null)
                return;

            // Only objects that carry a DrugExpander raise the event; other drags dropped here are
            // ignored.
            DrugExpander exp = eventData.pointerDrag.GetComponent<DrugExpander>();
            if (exp != null)
            {
                m_OnDrop.Invoke(new ButtonEventData(gameObject,
                    eventData.pointerDrag,
                    eventData,
                    -1
                    ));
            }
        }

    }
}
