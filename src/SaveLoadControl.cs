/*
 * Runs the save/load screen. The static OnShow stores the mode and the title flag in static fields
 * and then loads SaveloadScene. Start and OnOpen read those fields to choose the title text, the
 * thumbnail handling and which buttons are usable. The list shows slot 0 plus ten slots of the
 * current page, and every button handler goes through _targetNumber and
 * OptionSaveSet.Save.GetSaveNumber before it reads GameDatas.savedataList. Saving and loading are
 * handed to the SaveLoadMode on the CoreSystem object after a confirmation dialog, and isLoad
 * keeps the scene from being loaded twice until this component is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using SoundManager = CoreSystem.SoundManager;
using CoreSystem.Expander;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class SaveLoadControl : ControlBase, IScrollHandler
{
    public enum ModeType
    {
        Save,
        Load,
        HandSave,
    }

    [SerializeField] [SetComponent("SaveLoadMode")]
    private SaveLoadMode _SaveLoadMode;

    /// <summary>
    /// Set by OnShow; when true, OnOpen makes the Home button non-interactable.
    /// </summary>
    private static bool                                _isTitle;
    [SerializeField] private SoundManager.SoundResources _soundResources;
    [SerializeField] [SetComponent("Panel/InfoBack/Home")]   private Button _HomeButtom;
    [SerializeField] [SetComponent("Panel/InfoBack/Return")] private Button _ReturnButtom;
    [SerializeField] private AudioClip _execAudio;
    /// <summary>
    /// This is an index into _pageButtons (0–10), not a save number, and -1 means open without
    /// focusing any row. Each handler overwrites it with the index of the pressed button.
    /// </summary>
    [SerializeField] int                _targetNumber = 1;
    /// <summary>
    /// True while a delete or a load is in progress; while it is set, a repeated OnOpen does not
    /// unlock input.
    /// </summary>
    private static  bool            _enableLoading;
    private static  bool            _lockMode;
    /// <summary>
    /// Set by OnShow and cleared in OnDestroy, so a second OnShow while the scene is loaded does
    /// nothing.
    /// </summary>
    public static   bool            isLoad;
    /// <summary>
    /// Static so that the mode chosen by the static OnShow is still available when Start applies it
    /// through SetMode.
    /// </summary>
    private static  ModeType        _mode = ModeType.Save;

    [SerializeField] [SetComponent("Panel/InfoBack/Info")] private SaveloadInfoHandler _saveloadInfoHandler;

    /// <summary>
    /// Eleven row buttons. Index 0 always shows slot 0, and indices 1–10 show the current page's
    /// slots (see DrawUpdate).
    /// </summary>
    [SerializeField] [SetComponent("Panel/ListPanel/saveload_{0}", 11)]
    private SaveloadButtonHandler[] _pageButtons;

    [SerializeField] [SetComponent("Panel")]            private RectTransform _Panel;
    [SerializeField] [SetComponent("Panel/InfoBack")]   private RectTransform _InfoBack;
    [SerializeField] [SetComponent("Panel/InfoBack/NowPlayTimes")] private TMPro.TextMeshProUGUI _playTimeText;
    [SerializeField] [SetComponent("Panel/InfoBack/TitleText")] private TMPro.TextMeshProUGUI _titleText;

    /// <summary>
    /// Eleven page tabs, one for each page 0–10; the tab of the current page is kept
    /// non-interactable.
    /// </summary>
    [SerializeField] [SetComponent("Panel/ListPanel/Tab/ButtonP{0}", 11)]
    private ButtonExpander[] ButtonP;

    private bool _snapEnable;

    GameDatas.SaveLoadAttach[] dataList
    {
        get { return CoreSystem.GameDatas.Instance.savedataList; }
    }

    void Start()
    {
        // When a CoreSystem object exists, its SaveLoadMode replaces whatever was assigned in the
        // inspector.
        GameObject w = GameObject.Find("CoreSystem");
        if (w != null)
        {
            _SaveLoadMode = w.GetComponent<SaveLoadMode>();
        }

        _enableLoading = false;
        SetMode(_mode);
    }

    void Update()
    {
        if (IsShow)
        {
            // Ticks elapsed since startPlayTimes, plus the accumulated gamePlayTimes, give the
            // total play time.
            long ticks = System.DateTime.Now.Ticks - GameDatas.startPlayTimes.Ticks + GameDatas.gamePlayTimes;
            System.TimeSpan realDate = new System.TimeSpan(ticks);
            // Whole days are folded into the hours, so 1 day 2 h 5 min 9 s is shown as 26:05:09.
            _playTimeText.text = "プレイ時間 {0}:{1:00}:{2:00}".Params((realDate.Days*24) + realDate.Hours, realDate.Minutes, realDate.Seconds);
        }
    }

    public void SetMode(ModeType md)
    {
        _mode = md;
        // Hand-over saves use a fixed thumbnail, so the screen snapshot is turned off for that
        // mode only.
        SetSnapEnable(md != ModeType.HandSave);
    }

    public override IEnumerator OnOpen()
    {
        // If the screen is already shown, this only refreshes the page and the info panel and
        // re-enables input; a first open runs the full show motion.
        int count =  OptionSaveSet.Save.GetSaveNumber(_targetNumber);
        PageMove(OptionSaveSet.Save.currentUserPage);
        SetInfoPanel(count);
        _HomeButtom.interactable = !_isTitle;
        // Return is disabled in hand-over mode, which matches OnCloseWindow refusing to close in
        // that mode.
        _ReturnButtom.interactable = _mode != ModeType.HandSave;
        if (IsShow)
        {
            if (_enableLoading == false)
            {
                OnUnlockInput();
            }
        }
        else
        {
            // 表示遷移
            _enableLoading = false;
            IsShow = true;
            // Hand-over save resets the root node and user data and swaps in a fixed thumbnail
            // before the show motion. SetMode turns the snapshot off for this mode, so ShowMotion
            // keeps that thumbnail.
            if (_mode == ModeType.HandSave)
            {
                var manager = CoreSystem.GameDataSaveSet.Instance.rootManagerSaveSet;
                manager.currentNode.guid = "start";
                manager.currentNode.file = "rootnode";
                manager.SaveName = "引継ぎ用セーブデータ";
                manager.SaveSubName = string.Empty;
                BaseDataSet<UserDataSet>.Save.OnDataReset();

                _SaveLoadMode.shot = CoreSystem.AssetLoad.Resource<Texture2D>("thumsave/thum_handover.png");
            }

            yield return StartCoroutine(OnShowMotion());
            // Any value other than -1 must be a valid _pageButtons index (0–10).
            if (_targetNumber != -1)
            {
                OnUnlockInputFirst(_pageButtons[_targetNumber].gameObject);
            }
            else
            {
                OnUnlockInputFirst();
            }
        }
    }

    public void OnCloseWindow(ButtonEventData e)
    {
        // The hand-over save screen cannot be closed here; the close sound and the scene unload
        // run only for Save and Load.
        if (_mode != ModeType.HandSave)
        {
            var manager = SoundManager.SoundManager5.Instance;
            manager.PlaySystem(_soundResources.Close);

            CoreModalControl.Instance.RestorModalUnloadScene(gameObject, "SaveloadScene");
        }
    }

    public override IEnumerator OnClose()
    {
        // 表示遷移
        OnlockInput();
        IsShow = false;
        yield return StartCoroutine(HideMotion());
    }

    private void OnCloseEnd()
    {
        SetPanelActive(false);
    }

    public void OnDeletSaveLoad(ButtonEventData ev)
    {
        OnSelected(ev);
        // count is fixed here and captured by the dialog callbacks, so a page change while the
        // dialog is open does not change which slot is deleted.
        int n = ev.buttonIndex;
        _targetNumber = n;
        int count = OptionSaveSet.Save.GetSaveNumber(n);
        // Only a plain left click deletes; a drag or another mouse button only selects the slot.
        if (ev.eventData.dragging == false && ev.eventData.button == PointerEventData.InputButton.Left)
        {
            Debug.Log("OnDeletSaveLoad= " + ev.selectTarget.name + " = " + n);
            DialogControl.QueueDialog("消去しますか?", string.Empty, (b) =>
            {
                if (b)
                {
                    // Stays true during the deletion so that OnOpen does not unlock input; it is
                    // cleared once the file and the list entry are gone.
                    _enableLoading = true;
                    DialogControl.QueueDialog("消去しています", string.Empty, (d) =>
                    {
                        // The stored file is deleted first and then the in-memory entry is
                        // cleared, so DrawUpdate shows the slot as empty.
                        CoreSystem.BinaryLoad.DeleteSaveUser(count);
                        CoreSystem.GameDatas.Instance.savedataList[count] = null;
                        _enableLoading = false;
                        DrawUpdate();
                    }, 0.0f);
                }
            });
        }
    }

    /// <summary>
    /// This overload, OnEnter and OnSelected(ButtonEventData) all do the same thing: record the row
    /// index and show that slot in the info panel.
    /// </summary>
    public void OnSelected(int n)
    {
        _targetNumber = n;
        int count = OptionSaveSet.Save.GetSaveNumber(_targetNumber);
        SetInfoPanel(count);
    }

    public void OnEnter(ButtonEventData ev)
    {
        int n = ev.buttonIndex;
        _targetNumber = n;
        int count = OptionSaveSet.Save.GetSaveNumber(_targetNumber);
        SetInfoPanel(count);
    }

    public void OnSelected(ButtonEventData ev)
    {
        int n = ev.buttonIndex;
        _targetNumber = n;
        int count = OptionSaveSet.Save.GetSaveNumber(_targetNumber);
        SetInfoPanel(count);
    }

    public void OnSaveLoad(ButtonEventData ev)
    {
        OnSelected(ev);
        // proc keeps the row index, not the save number, because UserSaveCallback and
        // UserLoadCallback convert it with GetSaveNumber themselves.
        int proc = _targetNumber;
        int count = OptionSaveSet.Save.GetSaveNumber(proc);
        Debug.Log("OnSaveLoad= " + _targetNumber + "/" +proc);
        switch (_mode)
        {
            case ModeType.Save:
            case ModeType.HandSave:
                // Every index DrawUpdate shows can be saved to: with pages 0–10 the highest is
                // 10*10+10 = 110.
                if (count < CoreSystem.GameDatas.SaveSlotCount)
                {
                    var soundManager = SoundManager.SoundManager5.Instance;
                    soundManager.PlaySystem(_soundResources.Click);
                    // The prompt asks to overwrite when the slot already holds data and asks to
                    // save otherwise.
                    string query = dataList[count]!= null ? "上書きしますか?" : "保存しますか?";
                    DialogControl.QueueDialog(query, string.Empty, (b) =>
                    {
                        if (b)
                        {
                            soundManager = SoundManager.SoundManager5.Instance;
                            soundManager.PlaySystem(_execAudio);
                            _enableLoading = false;
                            _SaveLoadMode.UserSaveCallback(proc);
                        }
                    });
                }
                break;
            case ModeType.Load:
                // A load is offered only for slots that hold data; pressing an empty slot does
                // nothing.
                if (dataList[count] != null)
                {
                    var soundManager = SoundManager.SoundManager5.Instance;
                    soundManager.PlaySystem(_soundResources.Click);
                    DialogControl.QueueDialog("読み込みますか?", string.Empty, (b) =>
                    {
                        if (b)
                        {
                            soundManager = SoundManager.SoundManager5.Instance;
                            soundManager.StopAll();
                            // All sound is stopped, and _enableLoading stays true while the load
                            // coroutine runs, so OnOpen does not unlock input in the meantime.
                            _enableLoading = true;
                            StartCoroutine(_SaveLoadMode.UserLoadCallback(proc));
                        }
                    }, DialogControl.Mode.YesNo, true);
                }
                break;
        }
    }

    public void OnQuickLoad(ButtonEventData ev)
    {
        // Hands everything to SaveLoadMode, which reads slot 0 whatever row was pressed.
        _SaveLoadMode.QuickLoadCall();
    }

    public void OnPageMove(int n)
    {
        // Pages wrap around 0–10. Stepping back from page 0 gives -1, which becomes 10, and
        // stepping forward from page 10 gives 11, which becomes 0.
        if (n < 0)
        {
            n = 10;
        }
        if (n > 10)
        {
            n = 0;
        }
        OptionSaveSet.Save.currentUserPage = n;
        // The info panel is refreshed for the row in _targetNumber after the page has been set.
        int count = OptionSaveSet.Save.GetSaveNumber(_targetNumber);
        PageMove(OptionSaveSet.Save.currentUserPage);
        SetInfoPanel(count);
    }

    public void OnPageMoveCountSub(ButtonEventData e)
    {
        int n = OptionSaveSet.Save.currentUserPage - 1;
        OnPageMove(n);
    }

    public void OnPageMoveCountAdd(ButtonEventData e)
    {
        int n = OptionSaveSet.Save.currentUserPage + 1;
        OnPageMove(n);
    }

    public void OnTitleGobback(ButtonEventData e)
    {
        DialogControl.QueueDialog("タイトルに戻りますか?;", "保存されてないデータは破棄されます", (b) =>
        {
            if (b)
            {
                var soundManager = SoundManager.SoundManager5.Instance;
                soundManager.PlaySystem(_execAudio);

                StartCoroutine(CoreModalControl.Instance.TitleGoback());
            }
        }, DialogControl.Mode.YesNo, true);
    }

    public void OnQuit(ButtonEventData e)
    {
        DialogControl.QuitDialog();
    }

    public override void OnKeyUpdate()
    {
    }

    public void OnScroll(PointerEventData eventData)
    {
        // Scrolling up clicks the previous-page tab and scrolling down clicks the next-page tab; a
        // zero vertical delta does nothing.
        if (eventData.scrollDelta.y > 0.0f)
        {
            CoreModalControl.ExecuteEventClick("Panel/ListPanel/Tab/<<-");
        }
        else if (eventData.scrollDelta.y < 0.0f)
        {
            CoreModalControl.ExecuteEventClick("Panel/ListPanel/Tab/->>");
        }
    }

    public void OnPageMove(ButtonEventData e)
    {
        // Jumps straight to the tab's page. Unlike OnPageMove(int) there is no wrap-around, so the
        // index must already be in 0–10.
        PageMove(e.buttonIndex);
    }

    public static void OnShow(ModeType m, bool b)
    {
        // Only the first call loads SaveloadScene; later calls are ignored until OnDestroy resets
        // isLoad.
        if (isLoad == false)
        {
            isLoad = true;
            _mode = m;
            _isTitle = b;
            Debug.Log("OnShow = " + isLoad);
            CoreModalControl.Instance.LoadScene("SaveloadScene");
        }
    }

    public static void OnHide(GameObject o)
    {
        // Unloads only when the scene was loaded through OnShow.
        if (isLoad == true)
        {
            Debug.Log("OnShow = " + isLoad);
            CoreModalControl.Instance.RestorModalUnloadScene(o , "SaveloadScene");
        }
    }

    private void OnDestroy()
    {
        // Re-arms OnShow for the next time the screen is opened.
        isLoad = false;
    }

    public void SetInfoPanel(int n)
    {
        // -1 means no slot, so the info panel is cleared instead of indexing dataList.
        if (n == -1)
        {
            _saveloadInfoHandler.SetData(0, null,false);
        }
        else
        {
            _saveloadInfoHandler.SetData(n , dataList[n],false);
        }
    }

    public void SetPanelActive(bool b)
    {
        _Panel.gameObject.SetActive(b);
    }


    public void SetSnapEnable(bool b)
    {
        _snapEnable = b;
    }

    public IEnumerator OnShowMotion()
    {
        DrawUpdate();
        _saveloadInfoHandler.SetData(0, null,false);

        switch (_mode)
        {
            case ModeType.Save:
                _titleText.text = "セーブ";
                break;
            case ModeType.HandSave:
                _titleText.text = "引継ぎ用セーブ";
                break;
            case ModeType.Load:
                _titleText.text = "ロード";
                break;
        }

        // 表示遷移
        yield return StartCoroutine(ShowMotion());
    }

    IEnumerator ShowMotion()
    {
        IsShow = true;
        // The snapshot runs before _Panel is activated below. The texture it leaves in
        // SaveLoadMode.shot is what UserSaveCallback stores.
        if (_snapEnable)
        {
            yield return StartCoroutine(_SaveLoadMode.SnapScreen());
        }


        _Panel.gameObject.SetActive(true);
        _Panel.anchoredPosition = new Vector2(0.0f, 0.0f);
        // InfoBack starts 50 px to the left and slides in over 0.4 s while the group fades in over
        // 0.2 s. The realtime wait is not affected by Time.timeScale.
        _InfoBack.anchoredPosition = new Vector2(-50.0f, 0.0f);
        canvasGroup.alpha = 0.0f;
        _InfoBack.DOAnchorPosX(0.0f, 0.4f).SetEase(Ease.OutCubic);
        canvasGroup.DOFade(1.0f, 0.2f).SetEase(Ease.Linear);
        yield return new WaitForSecondsRealtime(0.4f);
        // The tabs are refreshed after the motion so that only the current page's tab is disabled.
        for (int i = 0; i < 11; i++)
        {
            ButtonP[i].interactable = OptionSaveSet.Save.currentUserPage != i;
        }
        DrawUpdate();
    }


    IEnumerator HideMotion()
    {
        IsShow = false;

        _Panel.anchoredPosition = new Vector2(0.0f, 0.0f);
        _InfoBack.anchoredPosition = Vector2.zero;

        _InfoBack.DOAnchorPosX(-50.0f, 0.2f).SetEase(Ease.InCubic);
        canvasGroup.DOFade(0.0f, 0.2f).SetEase(Ease.Linear);
        // The 0.3 s wait lets both 0.2 s tweens finish before the panel is moved off-screen to
        // -1280 and deactivated.
        yield return new WaitForSecondsRealtime(0.3f);
        _Panel.anchoredPosition = new Vector2(-1280.0f, 0.0f);
        
        _Panel.gameObject.SetActive(false);
    }

    private IEnumerator SaveSystemDatas()
    {
        CoreSystem.GameDatas.Instance.SaveSystemDatas();
        yield break;
    }

    /// <summary>
    /// n is not range-checked and is compared with the tab indices, so it must be in 0–10;
    /// OnPageMove(int) wraps it before calling here.
    /// </summary>
    public void PageMove(int n)
    {
        OptionSaveSet.Save.currentUserPage = n;
        for (int i = 0; i < 11; i++)
        {
            ButtonP[i].interactable = n != i;
        }
        DrawUpdate();
    }

    public void DrawUpdate()
    {
        // Row 0 always shows slot 0 and is never flagged as new.
        SaveloadButtonHandler b = _pageButtons[0].GetComponent<SaveloadButtonHandler>();
        if (dataList[0] != null)
        {
            b.SetData(0, dataList[0], false,_mode);
        }
        else
        {
            b.SetData(0, null, false,_mode);
        }

        for (int i = 1; i < 11; i++)
        {
            // Rows 1–10 map to page*10+row; for example, page 2 shows slots 21–30.
            int count = OptionSaveSet.Save.currentUserPage * 10 + i;
            b = _pageButtons[i].GetComponent<SaveloadButtonHandler>();
            if (dataList[count] != null)
            {
                // Only the slot whose number matches newUserNo is flagged as new.
                b.SetData(count, dataList[count], OptionSaveSet.Save.newUserNo == count,_mode);
            }
            else
            {
                b.SetData(count, null, false,_mode);
            }
        }
    }
}
