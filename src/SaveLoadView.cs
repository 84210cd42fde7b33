/*
 * Draws a save/load panel as a view. It keeps its own mode set by SetInit, fills the eleven row
 * buttons from GameDatas.savedataList for the current page, and shows the running play time while
 * the panel is active. The panel is shown and hidden with a scale-and-fade motion. snapScreen
 * keeps a 320×180 thumbnail in m_shot, which is exposed through shot. SetInit must be called
 * before OnShowMotion, because the title text and every row's SetData depend on the mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using CoreSystem.Expander;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SaveLoadView : ViewBase
{
    [SerializeField] [SetComponent("this")]
    private SaveLoadControl _saveLoadControl;

    private bool _snapEnable;

    [SerializeField] [SetComponent("Panel/InfoBack/Info")] private SaveloadInfoHandler _saveloadInfoHandler;

    [SerializeField] [SetComponent("Panel/ListPanel/saveload_{0}", 11)]
    private GameObject[] _pageButtons;

    [SerializeField] [SetComponent("Panel")]
    private GameObject Panel;

    [SerializeField] [SetComponent("Panel/InfoBack/NowPlayTimes")]
    private TMPro.TextMeshProUGUI _playTimeText;

    [SerializeField] [SetComponent("Panel/InfoBack/TitleText")]
    private TMPro.TextMeshProUGUI _titleText;

    [SerializeField] [SetComponent("Panel/ListPanel/Tab/ButtonP{0}", 11)]
    private ButtonExpander[] ButtonP;

    Texture2D m_shot;
    /// <summary>
    /// Stays at the default (Save) until SetInit is called.
    /// </summary>
    private SaveLoadControl.ModeType m_mode;

    GameDatas.SaveLoadAttach[] dataList
    {
        get { return CoreSystem.GameDatas.Instance.savedataList; }
    }

    public GameObject[] pageButtons
    {
        get { return _pageButtons; }
    }

    public  Texture2D   shot  { get { return m_shot; } }
    // 視覚効果の更新
    public override void ResetControlComponents()
    {
        SetControlComponents();
    }

    // 各コンポーネントの取得
    public override void SetControlComponents()
    {
    }

    // Awakeメソッド
    void Awake()
    {
        // 表示遷移
        IsShow = false;
        // The panel starts inactive and is activated only by ShowMotion.
        Panel.SetActive(false);
    }

    // Start メソッド.
    void Start()
    {
    }

    void Update()
    {
        // Play time is updated only while the panel is visible.
        if (Panel.gameObject.activeSelf == false)
        {
            return;
        }

        long ticks = System.DateTime.Now.Ticks - GameDatas.startPlayTimes.Ticks + GameDatas.gamePlayTimes;
        System.TimeSpan realDate = new System.TimeSpan(ticks);
        // Whole days are folded into the hours, so 30 hours is shown as 30:mm:ss.
        _playTimeText.text = "プレイ時間 {0}:{1:00}:{2:00}".Params(realDate.Days*24 + realDate.Hours , realDate.Minutes, realDate.Seconds);
    }

    public void SetExecButtom(int i, int n)
    {
        bool load = false;
        bool delete = false;
        if (i == 0)
        {
            if (m_mode == SaveLoadControl.ModeType.Load && dataList[n] != null)
            {
                load = true;
            }
        }
        else
        {
            if (m_mode == SaveLoadControl.ModeType.Load && dataList[n] != null)
            {
                load = true;
            }
            else if (m_mode == SaveLoadControl.ModeType.Save)
            {
                load = true;
            }
        }

        if (dataList[n] != null)
        {
            delete = true;
        }
    }

    /// <summary>
    /// -1 clears the info panel instead of indexing dataList.
    /// </summary>
    public void SetInfoPanel(int n)
    {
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
        Panel.SetActive(b);
    }

    public void SetSnapEnable(bool b)
    {
        _snapEnable = b;
    }

    /// <summary>
    /// Starts the snapshot without waiting for it; a caller that needs the texture ready should
    /// yield on snapScreen instead.
    /// </summary>
    public void SnapScreenCall()
    {
        StartCoroutine(snapScreen());
    }

    public IEnumerator OnShowMotion()
    {
        DrawUpdate();
        _saveloadInfoHandler.SetData(0, null,false);

        switch (m_mode)
        {
            case SaveLoadControl.ModeType.Save:
                _titleText.text = "セーブ";
                break;
            case SaveLoadControl.ModeType.HandSave:
                _titleText.text = "引継ぎ用セーブ";
                break;
            case SaveLoadControl.ModeType.Load:
                _titleText.text = "ロード";
                break;
        }

        // 表示遷移
        yield return StartCoroutine(ShowMotion());
    }

    IEnumerator ShowMotion()
    {
        IsShow = true;
        if (_snapEnable)
        {
            // The snapshot is taken before Panel is activated below.
            yield return StartCoroutine(snapScreen());
        }


        Panel.SetActive(true);
        RectTransform rectTransform = Panel.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = Vector2.zero;
        // The panel starts at 105% scale and fully transparent, then shrinks to 100% over 0.4 s
        // while fading in over 0.2 s.
        rectTransform.localScale = new Vector2(1.05f, 1.05f);
        canvasGroup.alpha = 0.0f;
        rectTransform.DOScale(1.0f, 0.4f).SetEase(Ease.OutCubic);
        canvasGroup.DOFade(1.0f, 0.2f).SetEase(Ease.Linear);
        yield return new WaitForSecondsRealtime(0.4f);
        // Only the current page's tab is disabled.
        for (int i = 0; i < 11; i++)
        {
            ButtonP[i].interactable = OptionSaveSet.Save.currentUserPage != i;
        }
        DrawUpdate();
    }

    public IEnumerator OnHideMotion()
    {
        yield return StartCoroutine(HideMotion());
    }

    IEnumerator HideMotion()
    {
        IsShow = false;

        RectTransform rectTransform = Panel.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);
        rectTransform.localScale = Vector3.one;
        // The reverse motion grows the panel to 105% and fades it out over 0.2 s; the 0.3 s wait
        // lets both finish before the panel is moved off-screen and deactivated.
        rectTransform.DOScale(new Vector2(1.05f, 1.05f), 0.2f).SetEase(Ease.InCubic);
        canvasGroup.DOFade(0.0f, 0.2f).SetEase(Ease.Linear);
        yield return new WaitForSecondsRealtime(0.3f);
        rectTransform.anchoredPosition = new Vector2(-1280.0f, 0.0f);
        Panel.SetActive(false);
    }

    private IEnumerator SaveSystemDatas()
    {
        CoreSystem.GameDatas.Instance.SaveSystemDatas();
        yield break;
    }

    public void OnPageMove(int n)
    {
        // No wrap or range check is done; n is compared with the ButtonP indices, so it must be in
        // 0–10.
        OptionSaveSet.Save.currentUserPage = n;
        for (int i = 0; i < 11; i++)
        {
            ButtonP[i].interactable = n != i;
        }
        DrawUpdate();
    }

    public IEnumerator snapScreen()
    {
        // この場所でスクリーンショットを読み込むようにします。
        yield return new WaitForEndOfFrame();
        // スクリーンショットの高さ/幅を設定
        Debug.Log("Screen= {0}x{1}".Params(Screen.width, Screen.height));
        // The capture waited for the end of the frame so that ReadPixels reads the rendered image.
        // The old texture is destroyed here, and the new one is scaled to 320×180.
        if (m_shot != null) Destroy(m_shot);
        m_shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // スクリーンショットを保存
        m_shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        TextureScale.Bilinear(m_shot, 320, 180);
        Debug.Log("m_shot= {0}x{1}".Params(m_shot.width, m_shot.height));
        Debug.Log("set snapImage=" + m_shot);
    }

    public void SetInit(SaveLoadControl.ModeType t)
    {
        m_mode = t;
    }

    // セットアップ
    public override void SetInitialize(object obj)
    {
    }

    // 表示の更新
    public override void DrawUpdate()
    {
        // Row 0 always shows slot 0 without the new flag. Rows 1–10 show page*10+row, so page 1
        // gives slots 11–20, and newUserNo marks the new slot.
        SaveloadButtonHandler b = _pageButtons[0].GetComponent<SaveloadButtonHandler>();
        if (dataList[0] != null)
        {
            b.SetData(0, dataList[0], false, m_mode);
        } else
        {
            b.SetData(0, null,false,m_mode);
        }

        for (int i = 1; i < 11; i++)
        {
            int count = OptionSaveSet.Save.currentUserPage * 10 + i;
            b = _pageButtons[i].GetComponent<SaveloadButtonHandler>();
            if (dataList[count] != null)
            {
                b.SetData(count, dataList[count], OptionSaveSet.Save.newUserNo == count, m_mode);
            }
            else
            {
                b.SetData(count,null,false, m_mode);
            }
        }
    }
}
