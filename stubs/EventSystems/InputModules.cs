// Stand-in for Unity's UnityEngine.EventSystems input modules (keyboard submit/cancel to the selected object; pointers come from EventSystem.HostClick).
namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
        BaseEventData m_BaseEventData;

        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        protected virtual BaseEventData GetBaseEventData()
        {
            if (m_BaseEventData == null) m_BaseEventData = new BaseEventData(eventSystem);
            m_BaseEventData.Reset();
            return m_BaseEventData;
        }

        public abstract void Process();
        public virtual void UpdateModule() { }
        public virtual void ActivateModule() { }
        public virtual void DeactivateModule() { }
        public virtual bool IsModuleSupported() { return true; }
    }

    public abstract class PointerInputModule : BaseInputModule { }

    public class StandaloneInputModule : PointerInputModule
    {
        // Unity's default input axes: Submit = Return, keypad Enter, Space; Cancel = Escape.
        static bool SubmitDown() { return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space); }
        static bool CancelDown() { return Input.GetKeyDown(KeyCode.Escape); }

        public override void Process()
        {
            var es = eventSystem;
            if (es == null || es.currentSelectedGameObject == null) return;
            var data = GetBaseEventData();
            ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            // Unity would send a move event from the arrow keys before submit, but no move event
            // is sent here, so keys never change the selection.
            if (data.used || !es.sendNavigationEvents) return;
            data = GetBaseEventData();
            if (SubmitDown()) ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
            if (CancelDown() && es.currentSelectedGameObject != null) ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
        }
    }
}
