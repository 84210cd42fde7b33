// The example host: does what Unity and the scene files would do, then runs the steps given on the command line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = Scenes.Boot, save = "save", url = null;
            var steps = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--scene": scene = args[++i]; break;
                    case "--save": save = args[++i]; break;
                    case "--asset-url": url = args[++i]; break;
                    default: steps.Add(args[i]); break;
                }
            }
            Start(scene, save, url);
            IEnumerable<string> input = steps.Count > 0 ? steps : ReadLines();
            foreach (var s in input)
            {
                if (Host.QuitRequested) break;
                var shown = Step(s);
                if (shown != null) Console.Out.Write(shown);
            }
            return 0;
        }

        static IEnumerable<string> ReadLines()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (line.Trim().Length > 0) yield return line.Trim();
            }
        }

        // The folder holding data/ (the repository root), from the working folder or the program's folder upward.
        public static string DataRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (Directory.Exists(System.IO.Path.Combine(d.FullName, "data", "Resources"))) return System.IO.Path.Combine(d.FullName, "data");
                }
            }
            throw new DirectoryNotFoundException("data/Resources not found");
        }

        // Sets the folders, registers the scenes and prefabs, and loads the first scene.
        public static void Start(string scene, string save, string assetUrl)
        {
            var data = DataRoot();
            Directory.CreateDirectory(save);
            Host.Reset();
            Host.SetFolders(System.IO.Path.Combine(data, "Resources"), System.IO.Path.Combine(data, "StreamingAssets"), System.IO.Path.GetFullPath(save));
            Scenes.AssetUrl = assetUrl;
            Scenes.Register();
            Host.LoadFirstScene(scene);
        }

        // Runs one step; returns what it shows (dump) or null.
        public static string Step(string step)
        {
            int c = step.IndexOf(':');
            string verb = c < 0 ? step : step.Substring(0, c), arg = c < 0 ? "" : step.Substring(c + 1);
            switch (verb)
            {
                case "frames":
                    Host.Frames(int.Parse(arg));
                    return null;
                case "click":
                    // A left click: the button goes down for a frame (Input sees it), then the click reaches the object on release.
                    var target = GameObject.Find(arg);
                    Host.PressKey(KeyCode.Mouse0);
                    Host.Frame();
                    if (target == null) Debug.LogWarning("click: no active object " + arg);
                    else Host.Click(target);
                    Host.Frame();
                    return null;
                case "type":
                    // type:PATH=TEXT enters text into the input field at PATH and ends the edit, or moves the slider at PATH to the value.
                    int eq = arg.IndexOf('=');
                    var typed = GameObject.Find(arg.Substring(0, eq));
                    var field = typed?.GetComponent<InputField>();
                    var slider = typed?.GetComponent<Slider>();
                    // A handler's exception is logged and the game goes on, as the event system does for a click.
                    try
                    {
                        if (field != null) { field.text = arg.Substring(eq + 1); field.onEndEdit.Invoke(field.text); }
                        else if (slider != null) slider.value = float.Parse(arg.Substring(eq + 1), System.Globalization.CultureInfo.InvariantCulture);
                        else Debug.LogWarning("type: no input field or slider " + arg);
                    }
                    catch (Exception e) { Debug.LogException(e); }
                    Host.Frame();
                    return null;
                case "key":
                    Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                    Host.Frame();
                    return null;
                case "dump":
                    return Dump();
                default:
                    throw new ArgumentException("unknown step " + step);
            }
        }

        // The screen: the loaded scenes, then every active object that shows text, a sprite or a value.
        public static string Dump()
        {
            var sb = new StringBuilder();
            var scenes = new List<string>();
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++) scenes.Add(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);
            sb.AppendLine("scenes: " + string.Join(", ", scenes));
            var lines = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (var comp in UnityEngine.Object.FindObjectsOfType<Component>())
            {
                var shown = Shows(comp);
                if (shown == null) continue;
                var path = PathOf(comp.gameObject);
                lines[path] = lines.TryGetValue(path, out var had) ? had + " " + shown : shown;
            }
            foreach (var kv in lines) sb.AppendLine(kv.Key + ": " + kv.Value);
            return sb.ToString();
        }

        static string Shows(Component c)
        {
            if (c is Behaviour b && !b.enabled) return null;
            switch (c)
            {
                case Text t: return string.IsNullOrEmpty(t.text) ? null : "\"" + t.text + "\"";
                case TMPro.TMP_Text t: return string.IsNullOrEmpty(t.text) ? null : "\"" + t.text.Substring(0, Math.Min(t.text.Length, Math.Max(0, t.maxVisibleCharacters))) + "\"";
                case Image i: return (i.overrideSprite ?? i.sprite) == null ? null : "[sprite " + (i.overrideSprite ?? i.sprite).name + "]";
                case RawImage r: return r.texture == null ? null : "[texture " + r.texture.name + "]";
                case Toggle t: return "[toggle " + (t.isOn ? "on" : "off") + "]";
                case Slider s: return "[slider " + s.value.ToString("0.##") + "]";
                case InputField f: return "[input \"" + f.text + "\"]";
                case Dropdown d: return "[dropdown " + d.value + "]";
                case Button bt: return bt.interactable ? "[button]" : "[button disabled]";
                case CanvasGroup g: return g.alpha < 1f ? "[alpha " + g.alpha.ToString("0.##") + "]" : null;
            }
            return null;
        }

        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) parts.Add(t.gameObject.name);
            parts.Reverse();
            return string.Join("/", parts);
        }
    }
}
