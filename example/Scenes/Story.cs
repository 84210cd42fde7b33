// Scene AdvViews: the story stage, message window, choices, back-log and story buttons.
using CoreSystem;
using CoreSystem.AdvSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers the story scene under the name "AdvViews".
        /// </summary>
        static partial void RegisterStory()
        {
            Host.RegisterScene("AdvViews", AdvViews);
        }

        /// <summary>
        /// Shorthand for a TextMeshProUGUI child with the given name.
        /// </summary>
        static GameObject AdvText(GameObject parent, string name) => Ui(parent, name, typeof(TextMeshProUGUI));

        static void AdvViews()
        {
            // The CoreSystem object is built first. AdvMain and later FaceCamera are separate
            // roots made with new GameObject, not through Canvas.
            CoreSystemObject();
            var main = new GameObject("AdvMain", typeof(RectTransform), typeof(AdventureControl), typeof(AdventureDataControl));
            var control = main.GetComponent<AdventureControl>();

            var player = Ui(main, "AdvPlayer", typeof(AdventureDataModel)).GetComponent<AdventureDataModel>();
            // Two fixed colours go to the player model; their use is left to AdventureDataModel.
            Set(player, "_tagdColor", new Color(0.6f, 0.8f, 1f, 1f));
            Set(player, "_selectColor", new Color(1f, 0.8f, 0.4f, 1f));

            var stage = Ui(main, "Stage");
            Ui(stage, "RawImage", typeof(RawImage));
            // Back and front images each get their own 4×4 RenderTexture with no depth buffer,
            // named "stage" and "snap".
            Ui(stage, "BackRawImage", typeof(RawImage)).GetComponent<RawImage>().texture = new RenderTexture(4, 4, 0) { name = "stage" };
            Ui(stage, "FrontRawImage", typeof(RawImage), typeof(MaterialHandler)).GetComponent<RawImage>().texture = new RenderTexture(4, 4, 0) { name = "snap" };
            Ui(stage, "FadeRawImage", typeof(Image), typeof(MaterialHandler));

            var back = Ui(main, "BackStageHandler", typeof(BackStageHandler), typeof(Animation));
            // Four background layers, then four "sub" and four "char" layers, each with a
            // MoveHandler, so each layer can show and move one image.
            for (var i = 0; i < 4; i++) Ui(back, "bg" + i, typeof(Image), typeof(MoveHandler));
            var chars = Ui(main, "CharsStageHandler", typeof(CharsStageHandler), typeof(Animation));
            for (var i = 0; i < 4; i++) Ui(chars, "sub" + i, typeof(Image), typeof(MoveHandler));
            for (var i = 0; i < 4; i++) Ui(chars, "char" + i, typeof(Image), typeof(MoveHandler));
            var cam = Ui(main, "MainCameraHandler", typeof(MainCameraHandler), typeof(Animation));
            // The Camera object is made with new GameObject, so unlike the Ui children it has no
            // RectTransform, and its MoveHandler has no Image and only moves.
            new GameObject("Camera", typeof(Camera), typeof(MoveHandler)).transform.SetParent(cam.transform, false);

            // Message window, marks and scene banners.
            var ui = Ui(main, "UiControl", typeof(Canvas), typeof(GraphicRaycaster), typeof(AdventureUiControl));
            var window = Ui(ui, "CanvasWindow", typeof(WindowHandler));
            var wimg = Ui(window, "windowImage", typeof(Image), typeof(CanvasGroup));
            // Path builds the nested NameSize/NameImage objects under the window image and returns
            // the last one, which gets the Name text.
            var nameImage = Path(wimg, "NameSize/NameImage", typeof(Image));
            AdvText(nameImage, "Name");
            AdvText(wimg, "Text");
            Ui(wimg, "MarkImage", typeof(Image));
            Ui(wimg, "FaceImageAuto", typeof(CanvasGroup));
            Path(window, "FaceCamera/FaceSprite", typeof(Image), typeof(MoveHandler));
            // The window's image set exists only in memory: one 4×4 sprite with a centred pivot
            // named "window", and an empty namePlate array rather than null.
            var images = ScriptableObject.CreateInstance<AdvImageObject>();
            var tex = new Texture2D(4, 4);
            images.windowImage = new[] { Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)) };
            images.windowImage[0].name = "window";
            images.namePlate = new Sprite[0];
            Set(window.GetComponent<WindowHandler>(), "_AdvImageObject", images);
            Ui(ui, "FixEffect", typeof(Image));
            Ui(ui, "AutoBar", typeof(Image));
            AdvText(Ui(ui, "SceneJump"), "Text");
            AdvText(Ui(ui, "SceneName"), "Text");

            var select = Ui(main, "SelectHandler", typeof(Canvas), typeof(GraphicRaycaster), typeof(CanvasSelectHandler));
            var spanel = Ui(select, "Panel");
            // Six choice buttons, each an Image and Button with a Text child.
            for (var i = 0; i < 6; i++) AdvText(Ui(spanel, "Select" + i, typeof(Image), typeof(Button)), "Text");

            var log = Ui(main, "CanvasLogControl3", typeof(Canvas), typeof(GraphicRaycaster), typeof(CanvasLogControl3));
            var lpanel = Ui(log, "Panel", typeof(Image));
            // Five back-log lines, each with a Name and a Text field.
            for (var i = 0; i < 5; i++)
            {
                var line = Ui(lpanel, "Line" + i);
                AdvText(line, "Name");
                AdvText(line, "Text");
            }
            // The close button is built with a null handler.
            Button(lpanel, "CloseButton", null, "Close");

            // Story buttons and the message area, all through SystemButtonHandler except the mode buttons.
            var buttons = Ui(main, "CanvasUIHandler", typeof(Canvas), typeof(GraphicRaycaster), typeof(SystemButtonHandler));
            var sys = buttons.GetComponent<SystemButtonHandler>();
            Set(sys, "_control", control);
            Set(sys, "_ui", ui.GetComponent<AdventureUiControl>());
            // This Log button sits in the choices panel, not the system bar, so the log can be
            // opened while choices are on screen.
            Expander(spanel, "LogButton", sys.OnLogShowSelect, "Log");
            // The message area is a full button going to SystemButtonHandler.OnClick. It also
            // carries AdvInputControl and is registered as AdventureUiControl's page button.
            var area = Expander(buttons, "MessageArea", sys.OnClick);
            area.gameObject.AddComponent<AdvInputControl>();
            Set(ui.GetComponent<AdventureUiControl>(), "_pageButton", area.gameObject);
            var cb = Ui(buttons, "ControlButton");
            // Skip, Auto and Jump call AdventureControl directly; Hide goes through
            // SystemButtonHandler.
            Expander(cb, "SkipButton", control.OnSkipMode, "Skip");
            Expander(cb, "AutoButton", control.OnAutoMode, "Auto");
            Expander(cb, "JumpButton", control.OnSceneJump, "Jump");
            Expander(cb, "HideButton", sys.OnWindowHide, "Hide");
            var sb = Ui(buttons, "SystemButton");
            Expander(sb, "LogButton", sys.OnLogShow, "Log");
            Expander(sb, "SaveButton", sys.OnSaveShow, "Save");
            Expander(sb, "LoadButton", sys.OnLoadShow, "Load");
            Expander(sb, "QSaveButton", sys.OnQuickSave, "QSave");
            Expander(sb, "QLoadButton", sys.OnQuickLoad, "QLoad");
            Expander(sb, "OptionButton", sys.OnOptionShow, "Option");
            // The help button is built with no handler; its listener is the OnHelpShow of a
            // HelpShowHandler added to the button itself.
            var help = Expander(sb, "uiInfo_bt_que", null, "?");
            help.onClick.AddListener(help.gameObject.AddComponent<HelpShowHandler>().OnHelpShow);

            var face = new GameObject("FaceCamera", typeof(FaceCameraHandler));
            Reset(face);
            Reset(main);
        }
    }
}
