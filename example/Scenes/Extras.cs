// Scenes of the extras: the gallery pages (CG, all scenes, H scenes, etc.) with the image viewer, and the music room.
using CoreSystem;
using CoreSystem.Expander;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        static partial void RegisterExtras()
        {
            Host.RegisterScene("ExtraCgScene", () => ExtraScene(ExtraMainControl.ExtraMode.CG));
            Host.RegisterScene("ExtraAllScene", () => ExtraScene(ExtraMainControl.ExtraMode.ALL));
            Host.RegisterScene("ExtraHScene", () => ExtraScene(ExtraMainControl.ExtraMode.H));
            Host.RegisterScene("ExtraEtcScene", () => ExtraScene(ExtraMainControl.ExtraMode.ETC));
            Host.RegisterScene("ExtraBgmScene", ExtraBgmScene);
        }

        // The tab bar of every extras screen: button0..4 switch screens, ReturnButton goes back to the title.
        static void ExtraTabs(GameObject parent, ExtraMainControl.ExtraMode mode)
        {
            var tabs = Ui(parent, "Tabs", typeof(ExtraMainControl));
            var m = tabs.GetComponent<ExtraMainControl>();
            m.startExtramode = mode;
            string[] names = { "CG", "All", "H", "BGM", "Etc" };
            for (int i = 0; i < 5; i++) Expander(tabs, "button" + i, m.SetPages, names[i]).buttonIndex = i;
            Expander(tabs, "ReturnButton", m.OnReturnTitle, "Return");
        }

        // A gallery page: 36 slots, page buttons, completion percentage, name of the pointed slot; and the image viewer.
        static void ExtraScene(ExtraMainControl.ExtraMode mode)
        {
            Screen<ExtraControl>("Extra", c =>
            {
                var ev = c.AddComponent<ExtraEventHandler>();
                var list = c.AddComponent<ExtraListHandler>();
                var pages = c.AddComponent<ExtraPageHandler>();
                Set(ev, "_lists", list);
                Set(ev, "_pages", pages);
                var select = Ui(c, "Select");
                for (int i = 0; i < 36; i++)
                {
                    var item = Expander(select, "item" + i, ev.OnViewShow);
                    item.buttonIndex = i;
                    item.onEnter.AddListener(ev.OnInfomationShow);
                    Ui(item.gameObject, "Image", typeof(Image));
                    Ui(item.gameObject, "Count", typeof(Text), typeof(ValueControl));
                    item.gameObject.AddComponent<ExtraCgButtonHandler>();
                }
                var pg = Ui(c, "Pages");
                for (int i = 0; i < 10; i++) Expander(pg, "Button" + i, pages.SetPages, (i + 1).ToString()).buttonIndex = i;
                Set(Ui(c, "par", typeof(Text), typeof(ValueControl)).GetComponent<ValueControl>(), "_format", "{1}%");
                Ui(c, "title", typeof(Text), typeof(ValueControl));
                ExtraTabs(c, mode);
            });

            // Registered with the modal stack by being in the scene; the gallery asks for it by the name ViewCanvas.
            var view = Canvas(null, "ViewCanvas", typeof(ImageViewerControl));
            var panel = Ui(view, "Panel");
            Ui(panel, "Image", typeof(Image));
            Expander(panel, "viewImage", view.GetComponent<ImageViewerControl>().OnPointerClick);
            Reset(view);
            panel.SetActive(false);
        }

        // The music room: a button per track (Track/Button_0..67), play / pause / stop, the slider following the track.
        static void ExtraBgmScene()
        {
            Screen<ExtraBgmControl>("ExtraBgm", c =>
            {
                var b = c.GetComponent<ExtraBgmControl>();
                var mode = Ui(Ui(c, "Panel", typeof(CanvasGroup)), "BgmMode");
                var track = Ui(mode, "Track");
                for (int i = 0; i < 68; i++) Expander(track, "Button_" + i, b.BgmPlayStop, "");
                Ui(mode, "TrackText", typeof(TextMeshProUGUI));
                Ui(mode, "PlayTrackText", typeof(TextMeshProUGUI));
                Ui(mode, "TrackSlider", typeof(Slider)).GetComponent<Slider>().onValueChanged.AddListener(b.OnSlider);
                Ui(Ui(mode, "Images"), "Image", typeof(Image));
                var pages = Ui(mode, "Pages");
                var play = Expander(pages, "PlayButton", e => b.BgmPlay(), "Play");
                Expander(pages, "PauseButton", e => b.BgmPause(), "Pause");
                var stop = Expander(pages, "StopButton", e => b.BgmStop(), "Stop");
                Set(b, "_upNavigation", play.ButtonTarget);
                Set(b, "_downNavigation", stop.ButtonTarget);
                ExtraTabs(c, ExtraMainControl.ExtraMode.BGM);
                Ui(c, "Front", typeof(Image));
            });
        }
    }
}
