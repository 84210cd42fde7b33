// Scene MoviePlay, the information pop-up prefab, and the CoreSystem screens: information pop-ups, side log, debug window.
using CoreSystem;
using CoreSystem.DebugMonitor;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers the MoviePlay scene and a prefab factory under the key "InformationCutin/"
        /// plus the class name, so renaming InformationTextView also changes the key its loader
        /// must ask for.
        /// </summary>
        static partial void RegisterMovie()
        {
            // The full-screen click area ends the movie early.
            Host.RegisterScene("MoviePlay", () => Screen<MoviePlayControl>("MoviePlay", c =>
                Expander(c, "Screen", c.GetComponent<MoviePlayControl>().OnPointerClick)));
            Host.RegisterPrefab("InformationCutin/" + nameof(InformationTextView), () =>
            {
                // The view has no parent and is what the factory returns, so whoever instantiates
                // the prefab owns where it goes.
                var view = Ui(null, nameof(InformationTextView), typeof(CanvasGroup), typeof(Image), typeof(InformationTextView));
                Label(view, "Text");
                Reset(view);
                return view;
            });
        }

        /// <summary>
        /// Called from CoreSystemObject before Reset(core), so these three canvases sit under every
        /// scene's CoreSystem, including Boot and the scenes built through Screen.
        /// </summary>
        static partial void AddCoreScreens(GameObject core)
        {
            // Pop-ups are placed on the Stage.
            Ui(Canvas(core, "InformationCutin", typeof(InformationCutinControl)), "Stage");

            // Side log: lines are copies of the template LogLine, placed under LogLines.
            var log = Canvas(core, "InformationLog", typeof(InformationLogControl));
            // The template line is built directly under the log canvas, while m_LogLines is a
            // separate empty container made right after it.
            var line = Ui(log, "LogLine", typeof(CanvasGroup), typeof(InformationLogHandler));
            Label(line, "Text");
            Set(log.GetComponent<InformationLogControl>(), "m_LogLine", line);
            Set(log.GetComponent<InformationLogControl>(), "m_LogLines", Ui(log, "LogLines"));

            var debug = Canvas(core, "DebugWindow", typeof(DebugWindowControl));
            var d = debug.GetComponent<DebugWindowControl>();
            var panel = Ui(debug, "DebugCanvasPanel", typeof(Image));
            // The debug panel starts inactive, so none of the controls below shows until something
            // turns the panel on.
            panel.SetActive(false);
            Set(d, "_mainpanel", panel);
            Set(d, "_NodeID", Label(panel, "NodeID"));
            Set(d, "_NodeName", Label(panel, "NodeName"));
            var jump = Ui(panel, "NodeJump", typeof(InputField)).GetComponent<InputField>();
            // The listener is added to the same InputField that is then handed to the control, so
            // typing and reading go through one object.
            jump.onEndEdit.AddListener(d.OnJumpId);
            Set(d, "_NodeJump", jump);
            // Jumps by route name: Next, Jump, the typed name, and buttons named after a route (tutorial) and a node id (9).
            Button(panel, "Next", d.OnNext, "Next");
            Button(panel, "Jump", d.OnJump, "Jump");
            Ui(panel, "NodeJumpName", typeof(InputField)).GetComponent<InputField>().onEndEdit.AddListener(d.OnJump);
            Button(panel, "tutorial", d.OnJumpNext, "tutorial");
            Button(panel, "9", d.OnJumpName, "9");
            var level = Ui(panel, "debugLevel", typeof(Dropdown)).GetComponent<Dropdown>();
            // Four options with the labels 0 to 3; Dropdown.onValueChanged passes the option
            // index, so the index and the label are the same number, e.g. picking "2" calls
            // SetDebugLevel(2).
            for (int i = 0; i < 4; i++) level.options.Add(new Dropdown.OptionData(i.ToString()));
            level.onValueChanged.AddListener(d.SetDebugLevel);
            Set(d, "_debugLevel", level);
            var diff = Ui(panel, "difficulty", typeof(InputField)).GetComponent<InputField>();
            diff.onEndEdit.AddListener(d.SetDifficulty);
            Set(d, "_difficulty", diff);
            var diff2 = Ui(panel, "difficulty2", typeof(InputField)).GetComponent<InputField>();
            diff2.onEndEdit.AddListener(d.SetDifficulty2);
            Set(d, "_difficulty2", diff2);
            Set(d, "_text", Label(panel, "text"));

            var pos = Ui(panel, "Posision");
            // There is one toggle per entry of GameDatas.debugSwitch, so the length of that array
            // sets how many toggles the window has.
            var toggles = new Toggle[GameDatas.debugSwitch.Length];
            for (int i = 0; i < toggles.Length; i++)
            {
                toggles[i] = Ui(pos, "Toggle" + i, typeof(Toggle)).GetComponent<Toggle>();
                Label(toggles[i].gameObject, "Label");
                // DebugWindowControl needs a public method SetDebugSwitch0, SetDebugSwitch1 and so
                // on, each taking one bool, for every index. If one is absent, GetMethod returns
                // null and CreateDelegate cannot bind it, so building the scene fails.
                var m = typeof(DebugWindowControl).GetMethod("SetDebugSwitch" + i);
                toggles[i].onValueChanged.AddListener((UnityEngine.Events.UnityAction<bool>)m.CreateDelegate(typeof(UnityEngine.Events.UnityAction<bool>), d));
            }
            Set(d, "_debugSwitchs", toggles);
            // One button per debug event the function set declares.
            int events = new DebugMonitorFunction().GetEventKeys().Count;
            for (int i = 0; i < events; i++)
            {
                // n is a copy of i made on each pass, so every lambda keeps its own index.
                // Capturing i directly would give all buttons the value i has after the loop ends.
                int n = i;
                Button(pos, "Button" + i, () => d.SetDebugEvent(n), "");
            }

            var flags = Ui(panel, "FlagViewer", typeof(DebugUserFlagHander));
            var f = flags.GetComponent<DebugUserFlagHander>();
            Set(f, "_text", Label(flags, "Text"));
            var add = Ui(flags, "AddInput", typeof(InputField)).GetComponent<InputField>();
            var find = Ui(flags, "FindInput", typeof(InputField)).GetComponent<InputField>();
            // The typed string is dropped, and every edit of the find field calls OnChange.
            find.onValueChanged.AddListener(s => f.OnChange());
            Set(f, "_addInput", add);
            Set(f, "_findInput", find);
            Button(flags, "AddButton", f.OnAddLog, "Add");
            Button(flags, "RemoveButton", f.OnRemoveLog, "Remove");
        }
    }
}
