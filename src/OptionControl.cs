/*
 * Binds the option sliders and toggles to two option sets reached through OptionSaveSet.Save.
 * Awake attaches listeners that write each control's value straight into its set. DrawUpdate
 * copies the stored values onto the controls on the first OnOpen, and OnClose saves through
 * GameDatas. OnCloseDone then hands the scene back to CoreModalControl. The static isLoad flag
 * lets OnShow load the scene only once until this instance's OnDestroy clears it. _push carries
 * the caller's flag across the scene load to the Home button.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CoreSystem;
using CoreSystem.Expander;

/// <summary>
/// Option screen in the scene "OptionScene", opened as a modal over the screen that called
/// OnShow. Each control shows one value of OptionSaveSet.Save and writes it back when changed; the
/// values are saved with the system data when the screen closes.
/// </summary>
public class OptionControl : ControlBase
{
    [SerializeField, SetComponent("Panel/TextSpeed")]
    private Slider _textSpeed;
    [SerializeField, SetComponent("Panel/AutoTime")]
    private Slider _autoTime;
    [SerializeField, SetComponent("Panel/WindowAlpha")]
    private Slider _windowAlpha;
    [SerializeField, SetComponent("Panel/SceneSkipS")]
    private Slider _sceneSkipS;
    [SerializeField, SetComponent("Panel/SceneSkipH")]
    private Slider _sceneSkipH;

    [SerializeField, SetComponent("Panel/SkipUnread")]
    private Toggle _skipUnread;
    [SerializeField, SetComponent("Panel/SkipColor")]
    private Toggle _skipColor;
    [SerializeField, SetComponent("Panel/SkipStopSelect")]
    private Toggle _skipStopSelect;
    [SerializeField, SetComponent("Panel/SkipStopScene")]
    private Toggle _skipStopScene;
    [SerializeField, SetComponent("Panel/VoiceCut")]
    private Toggle _voiceCut;
    [SerializeField, SetComponent("Panel/BackVoice")]
    private Toggle _backVoice;
    [SerializeField, SetComponent("Panel/MoveAction")]
    private Toggle _moveAction;
    [SerializeField, SetComponent("Panel/SceneJump")]
    private Toggle _sceneJump;

    [SerializeField, SetComponent("Panel/QuickSaveDialog")]
    private Toggle _quickSaveDialog;
    [SerializeField, SetComponent("Panel/QuickLoadDialog")]
    private Toggle _quickLoadDialog;
    [SerializeField, SetComponent("Panel/SkipDialog")]
    private Toggle _skipDialog;

    [SerializeField, SetComponent("Panel/Home")]
    private Button _HomeButton;

    /// <summary>
    /// Guards against loading the scene twice; OnDestroy clears it when the scene goes away.
    /// </summary>
    private static bool isLoad;

    /// <summary>
    /// Set when opened from the title, which has no title to go back to.
    /// </summary>
    private static bool _push;

    /// <summary>
    /// Each access reads OptionSaveSet.Save again, so the listeners write into whatever object it
    /// holds when they fire.
    /// </summary>
    private static AdvOptionDataSet adv
    {
        get { return OptionSaveSet.Save.advOption; }
    }

    private static DefaultDataSet def
    {
        get { return OptionSaveSet.Save.defaultOption; }
    }

    public static void OnShow(bool push = false)
    {
        if (isLoad == false)
        {
            // Set before the load call, so a second OnShow that arrives before the scene is
            // destroyed is ignored, together with its push argument.
            isLoad = true;
            _push = push;
            CoreModalControl.Instance.LoadScene("OptionScene");
        }
    }

    private void Awake()
    {
        // DrawUpdate later assigns these controls after the listeners exist, so every assignment
        // that changes a value fires its listener and writes the stored value back unchanged.
        _textSpeed.onValueChanged.AddListener(v => adv.textSpeeds = v);
        _autoTime.onValueChanged.AddListener(v => adv.autoModeTime = v);
        _windowAlpha.onValueChanged.AddListener(v => adv.windowAlpha = v);
        // The cast truncates toward zero: a slider value of 2.7 stores 2.
        _sceneSkipS.onValueChanged.AddListener(v => adv.sceneSkipS = (int)v);
        _sceneSkipH.onValueChanged.AddListener(v => adv.sceneSkipH = (int)v);

        SetToggle(_skipUnread, b => adv.skipModeType = b);
        SetToggle(_skipColor, b => adv.skipModeColor = b);
        SetToggle(_skipStopSelect, b => adv.skipModeSelect = b);
        SetToggle(_skipStopScene, b => adv.skipModeScene = b);
        SetToggle(_voiceCut, b => adv.VoiceCutEnable = b);
        SetToggle(_backVoice, b => adv.backVoiceEnable = b);
        SetToggle(_moveAction, b => adv.MoveActionEnable = b);
        SetToggle(_sceneJump, b => adv.sceneJump = b);

        // These three write into the default option set, not the ADV set.
        SetToggle(_quickSaveDialog, b => def.quickSaveDialog = b);
        SetToggle(_quickLoadDialog, b => def.quickLoadDialog = b);
        SetToggle(_skipDialog, b => def.skipDialog = b);
    }

    private void OnDestroy()
    {
        // Cleared only when the scene object is destroyed, so OnShow stays blocked from the moment
        // it loads until the scene is unloaded.
        isLoad = false;
    }

    private void DrawUpdate()
    {
        _textSpeed.value = adv.textSpeeds;
        _autoTime.value = adv.autoModeTime;
        _windowAlpha.value = adv.windowAlpha;
        _sceneSkipS.value = adv.sceneSkipS;
        _sceneSkipH.value = adv.sceneSkipH;

        _skipUnread.isOn = adv.skipModeType;
        _skipColor.isOn = adv.skipModeColor;
        _skipStopSelect.isOn = adv.skipModeSelect;
        _skipStopScene.isOn = adv.skipModeScene;
        _voiceCut.isOn = adv.VoiceCutEnable;
        _backVoice.isOn = adv.backVoiceEnable;
        _moveAction.isOn = adv.MoveActionEnable;
        _sceneJump.isOn = adv.sceneJump;

        _quickSaveDialog.isOn = def.quickSaveDialog;
        _quickLoadDialog.isOn = def.quickLoadDialog;
        _skipDialog.isOn = def.skipDialog;
    }

    /// <summary>
    /// Coming back from a dialog above only unlocks input.
    /// </summary>
    public override IEnumerator OnOpen()
    {
        if (IsShow)
        {
            OnUnlockInput();
        }
        else
        {
            IsShow = true;
            // Runs only on the first open; values changed elsewhere while the screen stays shown
            // are not redrawn when it regains focus.
            DrawUpdate();
            _HomeButton.interactable = !_push;
            OnUnlockInputFirst();
        }
        yield break;
    }

    public override IEnumerator OnClose()
    {
        OnlockInput();
        // Clearing IsShow makes the next OnOpen take the first-open path and redraw from the
        // stored values.
        IsShow = false;
        // Saves on every close, whether or not any value changed.
        GameDatas.Instance.SaveSystemDatas();
        yield break;
    }

    public void OnCloseDone(ButtonEventData e)
    {
        // Uses the same scene name that OnShow loaded.
        CoreModalControl.Instance.RestorModalUnloadScene(gameObject, "OptionScene");
    }

    public void OnTitleGoback(ButtonEventData e)
    {
        // Only a Yes answer (b true) starts the title return. The coroutine is owned by this
        // component, and Unity stops it if this object is destroyed or deactivated.
        DialogControl.QueueDialog("タイトルに戻りますか?;", "保存されてないデータは破棄されます", (b) =>
        {
            if (b)
            {
                StartCoroutine(CoreModalControl.Instance.TitleGoback());
            }
        }, DialogControl.Mode.YesNo, true);
    }

    private static void SetToggle(Toggle t, Action<bool> set)
    {
        // Called only from Awake, once per toggle; a second call on the same toggle would add a
        // second listener.
        t.onValueChanged.AddListener(b => set(b));
    }
}
