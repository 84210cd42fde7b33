using UnityEngine;

namespace CoreSystem.Expander
{
    /// <summary>
    /// Common base of the expanders.
    /// </summary>
    public class ExpanderEventBase : MonoBehaviour
    {
        /// <summary>
        /// The last expander clicked, kept so the selection can be restored after a modal.
        /// </summary>
        public static GameObject backupSelectTarget;
    }
}
