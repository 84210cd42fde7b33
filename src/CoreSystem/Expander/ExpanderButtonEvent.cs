using UnityEngine.Events;

namespace CoreSystem.Expander
{
    /// <summary>
    /// Event raised by the expanders with a ButtonEventData.
    /// </summary>
    [System.Serializable]
    public class ExpanderButtonEvent : UnityEvent<ButtonEventData>
    {
    }
}
