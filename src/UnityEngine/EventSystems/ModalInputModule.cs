/*
 * Standalone input module subclass whose Process just defers to the base.
 */
using UnityEngine.EventSystems;
namespace UnityEngine.EventSystems
{
    public class ModalInputModule : StandaloneInputModule
    {
        public override void Process()
        {
            base.Process();
        }
    }
}
