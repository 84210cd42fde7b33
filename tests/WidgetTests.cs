/*
 * Builds small UI scenes with the Example.Build helpers and drives them through Host input and
 * frames. It checks the expander widgets: the digit counter and its modes, sprite swaps and greyed
 * labels, check and toggle groups, drag and drop, selection moves, and the fading fronts of menu
 * views. Scene() runs the fill callback inside the bench scene build, so components receive their
 * messages only when the scene loads. A sound manager is added afterwards and one frame is run
 * before any assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreSystem.Expander;
using CoreSystem.SoundManager;
using Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Example.Build;

public class WidgetTests
{
    /// <summary>
    /// PlainDrag accepts drags but is not a ButtonDrugExpander, so dragging it must never reach a
    /// drop receiver.
    /// </summary>
    class PlainDrag : MonoBehaviour, IDragHandler { public void OnDrag(PointerEventData e) { } }
    /// <summary>
    /// Focus records the last RectTransform it is sent, so the test can see what
    /// ObjectRectActiveReciever reports.
    /// </summary>
    class Focus : IObjectRectActiveReciever { public RectTransform rect; public void SetScreenFoucas(RectTransform r) => rect = r; }

    // A scene with one canvas that fill builds (then the editor's Reset), loaded and run for a frame.
    static void Scene(Action<GameObject> fill)
    {
        // Build.Reset runs after fill, so the components' reset defaults are applied to the
        // finished hierarchy.
        Bench.Fresh(build: () =>
        {
            var c = Build.Canvas(null, "Canvas");
            fill(c);
            Build.Reset(c);
        });
        SoundManager5.AddSoundManager();
        Host.Frame();
    }

    static CountControlExpnder Counter(GameObject c, List<int> calls)
    {
        var go = Ui(c, "Counter", typeof(CountControlExpnder));
        // Seven digit labels are made, but Digits reads only the first four, from value0 upward.
        for (int i = 0; i < 7; i++) Label(go, "value" + i);
        var counter = go.GetComponent<CountControlExpnder>();
        var ev = new CountControlExpnder.CountControlEvent();
        ev.AddListener(calls.Add);
        // The callback records every value the counter reports, in order, into calls.
        Set(counter, "_callback", ev);
        return counter;
    }

    /// <summary>
    /// Digits reads the labels from value0 upward and adds "g" to any grey label. For 15, value0 is
    /// "5", value1 is "1" and the two upper zeros are grey, giving "510g0g".
    /// </summary>
    static string Digits(CountControlExpnder c) =>
        string.Concat(Enumerable.Range(0, 4).Select(i => c.transform.Find("value" + i).GetComponent<Text>()).Select(t => t.text + (t.color == Color.gray ? "g" : "")));

    [Fact]
    public void ExpanderClicksStepTheCounterDigits()
    {
        var calls = new List<int>();
        CountControlExpnder counter = null;
        ButtonExpander up = null;
        Scene(c =>
        {
            counter = Counter(c, calls);
            up = Scenes.Expander(c, "Up", counter.OnUpDown, "+");
            // The sign of buttonIndex is the direction and its size is the digit, 1 for ones. So 2
            // adds ten, giving 5 to 15, and -1 takes one, giving 15 to 14.
            up.buttonIndex = 2;
            Scenes.Expander(c, "Down", counter.OnUpDown, "-").buttonIndex = -1;
        });
        counter.valueLimit = 9999;
        counter.SetInit(5);
        Assert.True(Host.Click(up.gameObject));
        Assert.Equal(15, counter.value);
        Assert.Equal("510g0g", Digits(counter));
        // Each change sends one callback, so calls holds 15 then 14.
        Host.Click(GameObject.Find("Canvas/Down"));
        Assert.Equal(new[] { 15, 14 }, calls);
        // With enabledEvent off, a click leaves the value at 14 and sends no callback.
        up.enabledEvent = false;
        Host.Click(up.gameObject);
        Assert.Equal(14, counter.value);
    }

    [Fact]
    public void CounterModesWrapClampAndSnapToTheStep()
    {
        var calls = new List<int>();
        CountControlExpnder counter = null;
        Scene(c => counter = Counter(c, calls));
        counter.valueLimit = 9999;
        // After sets the mode, starts at a value and steps one digit, using the same index rule as
        // buttonIndex.
        int After(CountControlExpnder.CMODE mode, int start, int nx)
        {
            Set(counter, "_mode", mode);
            counter.SetInit(start);
            counter.SetUpDown(nx);
            return counter.value;
        }
        // Dial mode wraps within one digit: ones up from 9 gives 0, and tens down from 0 gives 90.
        Assert.Equal(0, After(CountControlExpnder.CMODE.dial, 9, 1));
        Assert.Equal(90, After(CountControlExpnder.CMODE.dial, 0, -2));
        // Calc mode carries across digits but does not go below zero: tens down from 3 stays 3,
        // and tens up gives 13.
        Assert.Equal(3, After(CountControlExpnder.CMODE.clac, 3, -2));
        Assert.Equal(13, After(CountControlExpnder.CMODE.clac, 3, 2));
        // Mix mode subtracts and wraps below zero: 3 minus ten gives 93, and 93 minus ten gives
        // 83.
        Assert.Equal(93, After(CountControlExpnder.CMODE.mix, 3, -2));
        Assert.Equal(83, After(CountControlExpnder.CMODE.mix, 93, -2));
        counter.SetLimit(50);
        // The limit clamps calc mode: 45 plus ten stops at 50.
        Assert.Equal(50, After(CountControlExpnder.CMODE.clac, 45, 2));
        // A part of 0.25 gives a step of 4, and results land on multiples of it. 5 up gives 8, 8
        // down gives 4, and 49 up gives 48, the largest multiple within the limit 50.
        counter.SetPar(0.25f);
        Assert.Equal(4, counter.step);
        Assert.Equal(8, After(CountControlExpnder.CMODE.clac, 5, 1));
        Assert.Equal(4, After(CountControlExpnder.CMODE.clac, 8, -1));
        Assert.Equal(48, After(CountControlExpnder.CMODE.clac, 49, 1));
        counter.SetLimit(0);
        Assert.Equal(0, After(CountControlExpnder.CMODE.clac, 0, 1));
        // With limit 0 the step gives 0, and the reset reports 0 again; both show up as the two
        // trailing zeros in calls.
        counter.OnReset(null);
        Assert.Equal(new[] { 0, 90, 3, 13, 93, 83, 50, 8, 4, 48, 0, 0 }, calls);
        // At zero all four digits are grey, the ones digit included.
        Assert.Equal("0g0g0g0g", Digits(counter));
    }

    [Fact]
    public void ExpanderSwapsSpritesAndGreysItsLabels()
    {
        ButtonExpander ex = null;
        Sprite normal = Bench.Sprite("normal"), swap = Bench.Sprite("swap"), off = Bench.Sprite("off");
        Scene(c =>
        {
            ex = Scenes.Expander(c, "Button", null, "tmp");
            Label(ex.gameObject, "Label", "text");
            Ui(ex.gameObject, "Icon", typeof(Image));
            ex.GetComponent<Image>().sprite = normal;
            ex.GetComponent<Button>().spriteState = new SpriteState { disabledSprite = off };
        });
        var image = ex.GetComponent<Image>();
        var colors = new Graphic[] { ex.GetComponentInChildren<Text>(), ex.MLabelTarget, ex.transform.Find("Icon").GetComponent<Image>() };

        // Before a swap sprite is assigned, turning the swap on leaves the normal sprite.
        ex.SetSwapSprite(true);
        Assert.Same(normal, image.sprite);
        Set(ex, "_SwapSprite", swap);
        ex.SetSwapSprite(true);
        // Turning the swap on twice still allows a return to the normal sprite, so the second call
        // does not replace the stored original.
        ex.SetSwapSprite(true);
        Assert.Same(swap, image.sprite);
        ex.SetSwapSprite(false);
        Assert.Same(normal, image.sprite);

        // The disabled swap shows the Button's disabledSprite, and turning it off brings back the
        // normal one.
        ex.SetSwapSpriteDisble(true);
        Assert.Same(off, image.sprite);
        ex.SetSwapSpriteDisble(false);
        Assert.Same(normal, image.sprite);

        ex.SetSwapSprite(true);
        // Turning everything off makes the button non-interactable. It also puts back the normal
        // sprite even though the swap is on, and turns the text child, the label target and the
        // icon grey.
        ex.SetInteractableAll(false);
        Assert.False(ex.ButtonTarget.interactable);
        Assert.Same(normal, image.sprite);
        Assert.All(colors, g => Assert.Equal(Color.gray, g.color));
        // This restores the white colours only; the expander's interactable stays false.
        ex.SetInteractableIconText(true);
        Assert.All(colors, g => Assert.Equal(Color.white, g.color));
        Assert.False(ex.interactable);
        ex.SetInteractable(false, true, false);
        // With these flags only the label target is grey.
        Assert.Equal(new[] { Color.white, Color.gray, Color.white }, colors.Select(g => g.color));
    }

    [Fact]
    public void GroupsCheckAndToggleOneMemberAtATime()
    {
        ButtonExpanderGroup group = null;
        ButtonToggleExpander leader = null;
        var checks = new List<ButtonExpander>();
        var tabs = new List<ButtonToggleExpander>();
        Sprite normal = Bench.Sprite("normal"), on = Bench.Sprite("on");
        Scene(c =>
        {
            group = Ui(c, "Group", typeof(ButtonExpanderGroup)).GetComponent<ButtonExpanderGroup>();
            for (int i = 0; i < 3; i++)
            {
                var ex = Scenes.Expander(c, "Check" + i, group.OnUpdateCheck);
                // Each check button has a hidden "Check" child; the group shows the child of
                // exactly one button at a time.
                Ui(ex.gameObject, "Check").SetActive(false);
                ex.buttonIndex = i;
                Set(ex, "_CheckGroup", group);
                checks.Add(ex);
            }
            leader = Toggle(c, "Tabs", null);
            for (int i = 0; i < 3; i++) tabs.Add(Toggle(c, "Tab" + i, leader));
            // Tab 2 starts switched on, and tab 0 is given a normal sprite and an "on" sprite to
            // swap between.
            Set(tabs[2], "_IsOn", true);
            tabs[0].GetComponent<Image>().sprite = normal;
            Set(tabs[0], "_swap", on);
        });

        // The click reaches OnUpdateCheck with the button's index; UpdateCheck(2) then selects by
        // index directly.
        Host.Click(checks[1].gameObject);
        Assert.Equal(new[] { false, true, false }, checks.Select(x => x.transform.Find("Check").gameObject.activeSelf));
        group.UpdateCheck(2);
        Assert.Equal(new[] { false, false, true }, checks.Select(x => x.transform.Find("Check").gameObject.activeSelf));

        // A tab counts as on only when IsOn is true and its "On" child is shown.
        bool[] Ons() => tabs.Select(t => t.IsOn && t.transform.Find("On").gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { false, false, true }, Ons());
        Host.Click(tabs[0].gameObject);
        Assert.Equal(new[] { true, false, false }, Ons());
        Assert.Same(on, tabs[0].GetComponent<Image>().sprite);
        Host.Click(tabs[1].gameObject);
        // A second click on a tab that is already on keeps it on. Switching to tab 1 also puts tab
        // 0 back on its normal sprite.
        Host.Click(tabs[1].gameObject);
        Assert.Equal(new[] { false, true, false }, Ons());
        Assert.Same(normal, tabs[0].GetComponent<Image>().sprite);
        // Calling SetToggleGroup(null) on the leader switches every member off.
        leader.SetToggleGroup(null);
        Assert.Equal(new[] { false, false, false }, Ons());
    }

    static ButtonToggleExpander Toggle(GameObject parent, string name, ButtonToggleExpander group)
    {
        var go = Ui(parent, name, typeof(Image), typeof(Button), typeof(ButtonToggleExpander));
        // The Button is pointed at the same object's Image, so the sprite checks see what the
        // button shows.
        go.GetComponent<Button>().image = go.GetComponent<Image>();
        var t = go.GetComponent<ButtonToggleExpander>();
        Set(t, "_Toggle", Ui(go, "On"));
        Set(t, "_ToggleGroup", group);
        return t;
    }

    [Fact]
    public void LeftDragsOfADrugExpanderDropAndReleasesElsewhereReset()
    {
        GameObject master = null, piece = null, slot = null, floor = null, plain = null;
        var drops = new List<ButtonEventData>();
        Scene(c =>
        {
            master = Ui(c, "DropMaster", typeof(DropMasterReciever));
            master.SetActive(false);
            piece = Scenes.Expander(c, "Piece", null).gameObject;
            // The drag component is added after the expander and given the inactive drop master.
            Set(piece.AddComponent<ButtonDrugExpander>(), "m_DropMaster", master.GetComponent<DropMasterReciever>());
            piece.AddComponent<CanvasGroup>();
            slot = Ui(c, "Slot", typeof(Image), typeof(DropReciever));
            var ev = new ExpanderButtonEvent();
            ev.AddListener(drops.Add);
            Set(slot.GetComponent<DropReciever>(), "m_OnDrop", ev);
            floor = Ui(c, "Floor", typeof(Image));
            plain = Ui(c, "Plain", typeof(Image), typeof(PlainDrag));
        });
        var drag = piece.GetComponent<ButtonDrugExpander>();
        var rect = piece.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(10, 20);

        // A left drag onto the slot sends one drop event. It names the slot as target and the
        // piece as the selected object, with buttonIndex -1 because this expander's index was
        // never set.
        Assert.True(Host.Drag(piece, slot));
        Assert.Single(drops);
        Assert.Same(slot, drops[0].target);
        Assert.Same(piece, drops[0].selectTarget);
        Assert.Equal(-1, drops[0].buttonIndex);
        // A drag with mouse button 1, and a drag from the plain object, send no drop.
        Host.Drag(piece, slot, 1);
        Host.Drag(plain, slot);
        Assert.Single(drops);

        Host.MouseButton(0, true);
        // With the left button held, a drag to the floor returns false. On the next frame the
        // master is shown and holds the piece as its drag target.
        Assert.False(Host.Drag(piece, floor));
        var dm = master.GetComponent<DropMasterReciever>();
        Host.Frame();
        Assert.True(master.activeSelf);
        Assert.Same(piece, dm.DrugTarget);
        Host.MouseButton(0, false);
        // Releasing the button hides the master and clears its target. It also ends the drag, puts
        // the piece back at (10, 20) and lets the piece receive raycasts again.
        Host.Frame();
        Assert.False(master.activeSelf);
        Assert.Null(dm.DrugTarget);
        Assert.False(drag.IsDrag);
        Assert.Equal(new Vector2(10, 20), rect.anchoredPosition);
        Assert.True(piece.GetComponent<CanvasGroup>().blocksRaycasts);
    }

    [Fact]
    public void SelectionMovesOnAndReportsTheSelectedRect()
    {
        GameObject from = null, to = null, item = null;
        int calls = 0;
        Scene(c =>
        {
            from = Ui(c, "From", typeof(SelectedMover));
            to = Ui(c, "To");
            var call = new UnityEvent();
            call.AddListener(() => calls++);
            Set(from.GetComponent<SelectedMover>(), "to", to);
            Set(from.GetComponent<SelectedMover>(), "call", call);
            item = Ui(c, "Item", typeof(ObjectRectActiveReciever));
        });
        var focus = new Focus();
        item.GetComponent<ObjectRectActiveReciever>().Set(focus);

        var es = EventSystem.current;
        // Selecting From invokes its event at once, but the selection moves to To only on the next
        // frame.
        es.SetSelectedGameObject(from);
        Assert.Equal(1, calls);
        Assert.Same(from, es.currentSelectedGameObject);
        Host.Frame();
        Assert.Same(to, es.currentSelectedGameObject);
        // Selecting the item sends its RectTransform to the receiver given through Set.
        es.SetSelectedGameObject(item);
        Assert.Same(item.GetComponent<RectTransform>(), focus.rect);
    }

    [Fact]
    public void MenuAndFrontViewsFadeTheirFront()
    {
        GameObject menu = null;
        FrontView fv = null;
        Scene(c =>
        {
            menu = Ui(c, "Menu", typeof(MenuView));
            Ui(menu, "Front", typeof(Image)).SetActive(false);
            fv = Ui(c, "FrontView", typeof(FrontView)).GetComponent<FrontView>();
            Ui(fv.gameObject, "Front", typeof(Image)).SetActive(false);
            Set(fv, "_StartTrue", true);
        });
        var mv = menu.GetComponent<MenuView>();
        var mf = menu.transform.Find("Front").GetComponent<Image>();
        // Both fronts start inactive in the build, and both are shown at full alpha once the scene
        // has loaded.
        Assert.True(mf.gameObject.activeSelf && fv.front.gameObject.activeSelf);
        Assert.Equal(1f, fv.front.color.a);

        // OpenMotion is half faded after 15 frames and has hidden the front by 35; CloseMotion
        // shows it again at full alpha within 25 frames.
        mv.StartCoroutine(mv.OpenMotion());
        Host.Frames(15);
        Assert.InRange(mf.color.a, 0.3f, 0.7f);
        Host.Frames(20);
        Assert.False(mf.gameObject.activeSelf);
        mv.StartCoroutine(mv.CloseMotion());
        Host.Frames(25);
        Assert.True(mf.gameObject.activeSelf);
        Assert.Equal(1f, mf.color.a);

        // With these arguments the front keeps full alpha for the first 12 frames. It is half
        // faded by frame 30 and hidden by frame 46.
        fv.OpenMotionStart(0.5f, 0.25f);
        Host.Frames(12);
        Assert.Equal(1f, fv.front.color.a);
        Host.Frames(18);
        Assert.InRange(fv.front.color.a, 0.3f, 0.7f);
        Assert.True(fv.front.gameObject.activeSelf);
        Host.Frames(16);
        Assert.False(fv.front.gameObject.activeSelf);
        // CloseMotionStart fades back in: about half after 10 frames and full by 22, with the
        // front kept active.
        fv.CloseMotionStart(0.3f);
        Host.Frames(10);
        Assert.InRange(fv.front.color.a, 0.3f, 0.7f);
        Host.Frames(12);
        Assert.Equal(1f, fv.front.color.a);
        Assert.True(fv.front.gameObject.activeSelf);
        // Close and Open switch the front off and on immediately, with no frames in between.
        fv.Close();
        Assert.False(fv.front.gameObject.activeSelf);
        fv.Open();
        Assert.True(fv.front.gameObject.activeSelf);
    }
}
