// The save/load screen (SaveloadScene), opened additively as a modal by SaveLoadControl.OnShow.
using CoreSystem.SoundManager;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers the one save/load scene under the name "SaveloadScene".
        /// </summary>
        static partial void RegisterSaveLoad()
        {
            Host.RegisterScene("SaveloadScene", SaveloadScene);
        }

        static void SaveloadScene()
        {
            // A single root canvas with SaveLoadControl, and no CoreSystem object is built, unlike
            // the scenes made through Screen.
            var c = Canvas(null, "SaveloadScene", typeof(SaveLoadControl));
            var t = c.GetComponent<SaveLoadControl>();
            // The control is given its own new SoundResources instance rather than one shared with
            // other scenes.
            Set(t, "_soundResources", new SoundResources());
            var panel = Ui(c, "Panel");
            var info = Ui(panel, "InfoBack");
            Expander(info, "Home", t.OnTitleGobback, "Title");
            Expander(info, "Return", t.OnCloseWindow, "Return");
            // The info area uses the same child layout as a slot (see SlotView), so one set of
            // field names serves both handlers.
            SlotView(Ui(info, "Info", typeof(SaveloadInfoHandler)));
            Ui(info, "NowPlayTimes", typeof(TMPro.TextMeshProUGUI));
            Ui(info, "TitleText", typeof(TMPro.TextMeshProUGUI));
            var list = Ui(panel, "ListPanel");
            // Eleven slots. Each one's buttonIndex (0 to 10) is the number passed along with its
            // events, and its Delete button gets the same index so the delete handler knows which
            // slot it belongs to.
            for (int i = 0; i < 11; i++)
            {
                var slot = Expander(list, "saveload_" + i, t.OnSaveLoad);
                slot.buttonIndex = i;
                slot.onEnter.AddListener(t.OnEnter);
                slot.onSelect.AddListener(t.OnSelected);
                slot.gameObject.AddComponent<SaveloadButtonHandler>();
                SlotView(slot.gameObject);
                Expander(slot.gameObject, "Delete", t.OnDeletSaveLoad, "Delete").buttonIndex = i;
            }
            var tab = Ui(list, "Tab");
            Expander(tab, "<<-", t.OnPageMoveCountSub, "<<-");
            // Eleven page buttons labelled 0 to 10, with buttonIndex equal to the label, placed
            // between the step-back and step-forward buttons.
            for (int i = 0; i < 11; i++) Expander(tab, "ButtonP" + i, t.OnPageMove, i.ToString()).buttonIndex = i;
            Expander(tab, "->>", t.OnPageMoveCountAdd, "->>");
            Reset(c);
        }

        // What SaveloadButtonHandler and SaveloadInfoHandler draw into.
        static void SlotView(GameObject go)
        {
            // The four text fields are created in this order under the given object, with no text
            // set on them here.
            foreach (var n in new[] { "Number", "Name", "Time", "PlayTime" }) Label(go, n);
            Ui(go, "Thumbnail", typeof(RawImage));
            // Only the New marker gets a fixed text, "NEW".
            Label(go, "New", "NEW");
        }
    }
}
