// The scene files of the game, as builders: every scene carries the CoreSystem object, then its own screens.
using System;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.RootManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scene name of the first scene; only this scene's CoreSystem is built with boot set and
        /// with a RootManager.
        /// </summary>
        public const string Boot = "Boot";
        /// <summary>
        /// Null means no network: CoreSystemObject then sets _NetworkMode to false and _Url to an
        /// empty string. It is read each time a scene is built, so it must be set before that.
        /// </summary>
        public static string AssetUrl;

        /// <summary>
        /// Registers every scene builder by name: the boot, splash, title and dialog-test scenes
        /// here, then the groups whose registration lives in the other Scenes files.
        /// </summary>
        public static void Register()
        {
            // The RootManager is its own root object, outside CoreSystem, and is passed to the
            // GameStarter through _root.
            Host.RegisterScene(Boot, () => { var root = new GameObject("RootManager").AddComponent<RootManager>(); CoreSystemObject(true, root); });
            Host.RegisterScene("SplashScene", () => Screen<SplashSceneControl>("SplashCanvas", c => Ui(c, "MainImage", typeof(RawImage))));
            Host.RegisterScene("SplashLogoScene", () => Screen<SplashLogoControl>("SplashCanvas", c => Set(c.GetComponent<SplashLogoControl>(), "_MainImage", Ui(c, "MainImage", typeof(Image)).transform)));
            Host.RegisterScene("SplashSingleScene", () => Screen<SplashSingleControl>("SplashCanvas", c => Set(c.GetComponent<SplashSingleControl>(), "_MainImage", Ui(c, "MainImage", typeof(Image)).transform)));
            // SplashImageControl gets an array of exactly two Images, Image0 and Image1, in that
            // order.
            Host.RegisterScene("SplashImageScene", () => Screen<SplashImageControl>("SplashCanvas", c =>
                Set(c.GetComponent<SplashImageControl>(), "m_Image", new[] { Ui(c, "Image0", typeof(Image)).GetComponent<Image>(), Ui(c, "Image1", typeof(Image)).GetComponent<Image>() })));
            Host.RegisterScene("SplashTempScene", () => Screen<SplashTemp>("SplashCanvas", c => Ui(c, "Panel", typeof(Image))));
            Host.RegisterScene("TitleScene", TitleScene);
            Host.RegisterScene("DialogTestScene", () => Screen<DialogTestControl>("DialogTest", c =>
            {
                var t = c.GetComponent<DialogTestControl>();
                Expander(c, "Test1", t.Test1, "Test1");
                Expander(c, "Test2", t.Test2, "Test2");
                Expander(c, "Test3", t.Test3, "Test3");
            }));
            RegisterStory();
            RegisterSaveLoad();
            RegisterExtras();
            RegisterOptionHelp();
            RegisterMovie();
        }

        // Each screen group registers its scenes and prefabs in a file of its own.
        static partial void RegisterStory();
        static partial void RegisterSaveLoad();
        static partial void RegisterExtras();
        static partial void RegisterOptionHelp();
        static partial void RegisterMovie();
        // Screens every scene's CoreSystem carries besides the dialog (information pop-ups, side log, debug window).
        static partial void AddCoreScreens(GameObject core);

        // The object every scene carries: GameStarter + CoreModalControl + SaveLoadMode, FrontView, the dialog, an EventSystem.
        public static GameObject CoreSystemObject(bool boot = false, RootManager root = null)
        {
            // Built with a RectTransform so the canvases added below can be parented to it.
            var core = new GameObject("CoreSystem", typeof(RectTransform));
            var modal = core.AddComponent<CoreModalControl>();
            var starter = core.AddComponent<GameStarter>();
            core.AddComponent<SaveLoadMode>();
            // The EventSystem is a child of CoreSystem, so it comes and goes with it, and the
            // modal control gets a reference to it.
            var es = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
            es.transform.SetParent(core.transform, false);
            Set(modal, "_EventSystemTarget", es.GetComponent<EventSystem>());
            // Set to an empty array rather than left null.
            modal.addSceneList = new string[0];
            Set(starter, "_start", boot);
            Set(starter, "_root", root);
            // Network mode is on exactly when AssetUrl is set, and the URL falls back to an empty
            // string.
            Set(starter, "_NetworkMode", AssetUrl != null);
            Set(starter, "_Url", AssetUrl ?? string.Empty);

            var front = Canvas(core, "FrontView", typeof(FrontView));
            var f = Ui(front, "Front", typeof(Image));
            // The front image starts inactive.
            f.SetActive(false);

            var dialog = Canvas(core, "Dialog", typeof(DialogControl));
            var d = dialog.GetComponent<DialogControl>();
            var panel = Ui(dialog, "Panel");
            Ui(panel, "Back", typeof(Image));
            var frame = Ui(panel, "Frame", typeof(Image));
            Ui(frame, "Title", typeof(TMPro.TextMeshProUGUI));
            Ui(frame, "Text", typeof(TMPro.TextMeshProUGUI));
            // The dialog's Yes and No go to DialogControl's apply and cancel handlers.
            Expander(frame, "yesButton", d.OnApply, "Yes");
            Expander(frame, "noButton", d.OnCancel, "No");
            // The extra core screens are added before Reset, so they are also under the object
            // Reset is called on.
            AddCoreScreens(core);
            Reset(core);
            return core;
        }

        // A scene with CoreSystem and one screen canvas holding control T; fill adds the screen's objects.
        public static GameObject Screen<T>(string name, Action<GameObject> fill) where T : Component
        {
            // The CoreSystem object is built first and returned nowhere, so it stands as a
            // separate root beside the screen canvas.
            CoreSystemObject();
            var canvas = Canvas(null, name, typeof(T));
            // fill runs after the canvas and its control exist, so it can fetch the control with
            // GetComponent; Reset runs only after fill has added everything.
            fill(canvas);
            Reset(canvas);
            return canvas;
        }

        // A button with a ButtonExpander whose click event goes to handler.
        public static ButtonExpander Expander(GameObject parent, string name, UnityAction<ButtonEventData> handler, string label = null)
        {
            var go = Ui(parent, name, typeof(Image), typeof(Button), typeof(ButtonExpander));
            // Button.image is pointed at the Image on the same object, so the button's colour
            // transitions act on it.
            go.GetComponent<Button>().image = go.GetComponent<Image>();
            // A label child is made only when label is not null; an empty string still gives an
            // empty Text child.
            if (label != null) Ui(go, "Text", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>().text = label;
            var ex = go.GetComponent<ButtonExpander>();
            // With a null handler no listener is added, so the caller can attach one itself, as
            // the help button in AdvViews does.
            if (handler != null) ex.onClick.AddListener(handler);
            return ex;
        }

        static void TitleScene()
        {
            // The title screen canvas also carries a TitleView next to TitleControl.
            Screen<TitleControl>("Title", c =>
            {
                c.AddComponent<TitleView>();
                var t = c.GetComponent<TitleControl>();
                Set(t, "_bgmName", "bgm/title");
                Ui(c, "Debug", typeof(Image));
                var menu = Ui(c, "Menu");
                // _buttons holds the menu buttons' GameObjects in menu order, from Start to Quit.
                Set(t, "_buttons", new[]
                {
                    Expander(menu, "StartButton", t.OnStart, "Start").gameObject,
                    Expander(menu, "LoadButton", t.OnLoadShow, "Load").gameObject,
                    Expander(menu, "ExtraButton", t.OnSceneRecollection, "Extra").gameObject,
                    Expander(menu, "TutorialButton", t.OnSceneTutorial, "Tutorial").gameObject,
                    Expander(menu, "OptionButton", t.OnOptionShow, "Option").gameObject,
                    Expander(menu, "QuitButton", t.OnQuit, "Quit").gameObject,
                });
            });
        }
    }
}
