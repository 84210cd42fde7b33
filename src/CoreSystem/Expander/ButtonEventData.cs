using UnityEngine;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    /// <summary>
    /// Payload of the expander events.
    /// </summary>
    public class ButtonEventData
    {
        /// <summary>
        /// The object whose event was raised (the button, or the drop receiver).
        /// </summary>
        public GameObject target;

        /// <summary>
        /// The object that was clicked, selected or dragged.
        /// </summary>
        public GameObject selectTarget;

        public PointerEventData eventData;

        /// <summary>
        /// Index of the button that raised the event; -1 for none.
        /// </summary>
        public int buttonIndex;

        public ButtonEventData(GameObject target, GameObject select, PointerEventData eventData, int index)
        {
            this.target = target;
            this.selectTarget = select;
            this.eventData = eventData;
            this.buttonIndex = index;
        }
    }
}
