// Scenes of the option screen, the help pages and their two test screens.
using CoreSystem;
using CoreSystem.Expander;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers four scenes. OptionScene and HelpScene are built by plain methods without
        /// Screen, while the two Create test scenes go through Screen and so each gets a
        /// CoreSystem.
        /// </summary>
        static partial void RegisterOptionHelp()
        {
            Host.RegisterScene("OptionScene", OptionScene);
            Host.RegisterScene("HelpScene", HelpScene);
            Host.RegisterScene("CreateOptionScene", () => Screen<CreateOptionControl>("CreateOption", c =>
            {
                var t = c.GetComponent<CreateOptionControl>();
                Expander(c, "Test1", t.Test1, "Test1");
                Expander(c, "Test2", t.Test2, "Test2");
            }));
            Host.RegisterScene("CreateHelpScene", () => Screen<CreateHelpControl>("CreateHelp", c =>
            {
                var t = c.GetComponent<CreateHelpControl>();
                Expander(c, "Test1", t.Test1, "Test1");
                Expander(c, "Test2", t.Test2, "Test2");
            }));
        }

        // Loaded additively over the screen that opens it (CoreModalControl.LoadScene): no CoreSystem of its own.
        static void OptionScene()
        {
            // Canvas is given a null parent and CoreSystemObject is never called, so this scene is
            // only a root canvas holding OptionControl.
            var root = Canvas(null, "OptionScene", typeof(OptionControl));
            var o = root.GetComponent<OptionControl>();
            var panel = Ui(root, "Panel", typeof(Image));
            // Slider ranges: text speed 0 to 20, auto time 0 to 10, window alpha 0 to 1, and the
            // two scene-skip values 0 to 2.
            OptionSlider(panel, "TextSpeed", 0f, 20f);
            OptionSlider(panel, "AutoTime", 0f, 10f);
            OptionSlider(panel, "WindowAlpha", 0f, 1f);
            OptionSlider(panel, "SceneSkipS", 0f, 2f);
            OptionSlider(panel, "SceneSkipH", 0f, 2f);
            // Each option flag gets an Image and a Toggle found by name; no listener is attached
            // to them here.
            foreach (var n in new[] { "SkipUnread", "SkipColor", "SkipStopSelect", "SkipStopScene", "VoiceCut", "BackVoice", "MoveAction", "SceneJump", "QuickSaveDialog", "QuickLoadDialog", "SkipDialog" })
                Ui(panel, n, typeof(Image), typeof(Toggle));
            Expander(panel, "Home", o.OnTitleGoback, "Title");
            Expander(panel, "Close", o.OnCloseDone, "Close");
            Reset(root);
        }

        /// <summary>
        /// Builds a Slider named after the option and sets its range. minValue is set before
        /// maxValue.
        /// </summary>
        static void OptionSlider(GameObject panel, string name, float min, float max)
        {
            var s = Ui(panel, name, typeof(Slider));
            s.GetComponent<Slider>().minValue = min;
            s.GetComponent<Slider>().maxValue = max;
        }

        static void HelpScene()
        {
            // Like OptionScene, a single root canvas with no CoreSystem of its own.
            var root = Canvas(null, "HelpScene", typeof(HelpControl));
            var h = root.GetComponent<HelpControl>();
            var stage = Ui(root, "Stage", typeof(RawImage));
            var panel = Ui(stage, "panel");
            // "<" and ">" step through the pages by calling HelpControl's previous and next
            // handlers.
            Expander(panel, "RevButton", h.OnRevDone, "<");
            Expander(panel, "NextButton", h.OnNextDone, ">");
            // The cancel button gets no label from Expander. Instead a Text child carrying a
            // ValueControl is added, unlike the TextMeshPro labels of the other buttons.
            var cancel = Expander(panel, "HelpCancelButton", h.OnCloseDone);
            Ui(cancel.gameObject, "Text", typeof(Text), typeof(ValueControl));
            Reset(root);
        }
    }
}
