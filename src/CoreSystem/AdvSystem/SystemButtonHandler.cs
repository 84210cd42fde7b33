/*
 * Receives UI button events and forwards each one to the adventure controller's method of the same
 * name, passing the event data on. OnWindowHide is the only one routed to the UI controller
 * instead, and it drops the event. Both references must be set in the inspector, since none of the
 * calls checks for null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.AdvSystem
{
    public class SystemButtonHandler : CoreMonoBehaviour
    {
        [SerializeField]
        private AdventureControl _control;

        [SerializeField] private AdventureUiControl _ui;
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void OnWindowHide(Expander.ButtonEventData e)
        {
            // The event data is not used here; the UI controller's OnWindowHide takes no
            // arguments.
            _ui.OnWindowHide();
        }

        public void OnClick(Expander.ButtonEventData e)
        {
            _control.OnClick(e);
        }

        public void OnSaveShow(Expander.ButtonEventData e)
        {
            _control.OnSaveShow(e);
        }

        public void OnLoadShow(Expander.ButtonEventData e)
        {
            _control.OnLoadShow(e);
        }

        public void OnQuickSave(Expander.ButtonEventData e)
        {
            _control.OnQuickSave(e);
        }

        public void OnQuickLoad(Expander.ButtonEventData e)
        {
            _control.OnQuickLoad(e);
        }

        public void OnOptionShow(Expander.ButtonEventData e)
        {
            _control.OnOptionShow(e);
        }

        public void OnLogShow(Expander.ButtonEventData e)
        {
            _control.OnLogShow(e);
        }

        public void OnLogShowSelect(Expander.ButtonEventData e)
        {
            _control.OnLogShowSelect(e);
        }

        public void OnHelpManuScene(Expander.ButtonEventData e)
        {
            _control.OnHelpManuScene(e);
        }
    }
}
