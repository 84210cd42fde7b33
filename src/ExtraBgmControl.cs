/*
 * Runs the music room screen. Awake reads the BGM entries, labels one button per entry, hides the
 * spare buttons and links navigation among the visible ones; a button is enabled when its entry is
 * in the save's BGM log or the first debug switch is on. Selecting a track sets `tracks` and shows
 * its name and thumbnail. BgmPlay, BgmPause and BgmStop drive the sound manager and keep `played`
 * in step with the play and stop buttons. While the screen is shown and music plays, Update copies
 * the playback fraction into the slider and stops the track once it reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

using TMPro;

using CoreSystem;
using CoreSystem.SoundManager;
using CoreSystem.Expander;

using DataSet;

public class ExtraBgmControl : ControlBase
{
    public int sceneMode;
    [SerializeField, SetComponent("Panel")]
    private CanvasGroup _canvs;

    private LDExtraDataSet _datas;
    [SerializeField]
    private GameObject _prefab;

    [SerializeField, SetComponent("Panel/BgmMode/TrackText")]
    private TextMeshProUGUI _TrackText;
    [SerializeField, SetComponent("Panel/BgmMode/PlayTrackText")]
    private TextMeshProUGUI _PlayTrackText;
    [SerializeField, SetComponent("Panel/BgmMode/TrackSlider")]
    private Slider _TrackSlider;
    [SerializeField, SetComponent("Panel/BgmMode/Track")]
    private GameObject _Track;
    [SerializeField, SetComponent("Panel/BgmMode/Images/Image")]
    private Image _Images;
    /// <summary>
    /// The attribute collects 68 buttons, so entries at index 68 and above get no button.
    /// </summary>
    [SerializeField, SetComponent("Panel/BgmMode/Track/Button_{0}", 68)]
    private GameObject[] _Tracks;

    [SerializeField, SetComponent("Front")]
    private Image _Front;

    /// <summary>
    /// Index of the selected entry; -1 means none is selected, and BgmPlay then does nothing.
    /// </summary>
    public int tracks = -1;
    /// <summary>
    /// Index of the entry now playing or paused; -1 after BgmStop.
    /// </summary>
    public int playTracks = -1;

    [SerializeField, SetComponent("Panel/BgmMode/Pages/PlayButton")]
    private ButtonExpander _PlayButton;
    [SerializeField, SetComponent("Panel/BgmMode/Pages/StopButton")]
    private ButtonExpander _StopButton;

    /// <summary>
    /// 0 is stopped, 1 is playing and 2 is paused.
    /// </summary>
    public int played = 0;

    [SerializeField]
    private Selectable _upNavigation;
    [SerializeField]
    private Selectable _downNavigation;

    private void OnDestroy()
    {
    }

    private void Awake()
    {
        var extra = new ExtraSceneDatas();
        _datas = extra.GetData((int)ExtraMainControl.ExtraMode.BGM);

        // The front image starts as an opaque black cover that ShowMotion fades out.
        _Front.rectTransform.anchoredPosition = Vector2.zero;
        _Front.color = Color.black;
        List<GameObject> buttons = new List<GameObject>();

        for (int ix = 0; ix < _Tracks.Length; ix++)
        {
            GameObject item = _Tracks[ix];
            item.name = "track" + ix;

            var exc = item.GetComponent<ButtonExpander>();
            exc.buttonIndex = ix;

            // Only indexes that have a data entry get a number label and a lock state. The rest
            // are hidden below and left out of the navigation list.
            if (ix < _datas.Count)
            {
                exc.MLabelTarget.text = (ix + 1).ToString();

                string st = _datas[ix].ident;
                bool ev = (_systemData.advDataControl.CheckBgmLog(st) || GameDatas.debugSwitch[0]);
                exc.enabledEvent = ev;
                exc.SetLabel(ev);

                buttons.Add(item);
            }

            item.SetActive(ix < _datas.Count);
        }

        NavigationSetters.SetterSelectable(buttons, 17);
        NavigationSetters.SideSetterSelectable(buttons, _upNavigation, PositionSide.Up, 17);
        NavigationSetters.SideSetterSelectable(buttons, _downNavigation, PositionSide.Down, 17);

        // The screen starts stopped, so the play button's check is off and the stop button's check
        // is on.
        played = 0;
        _PlayButton.SetActiveCheck(played == 1);
        _StopButton.SetActiveCheck(played != 1);

        for (int i = 0; i < _Tracks.Length; i++)
        {
            _Tracks[i].GetComponent<ButtonExpander>().SetActiveCheck(false);
        }
    }

    private void Start()
    {
        StartCoroutine(StartProcess());
    }
    
    private IEnumerator StartProcess()
    {
        yield return AssetLoad.GetAssetBundleReceiver("extra");
        CoreModalControl.Instance.activeModal(this.gameObject);
    }

    private void Update()
    {
        if (IsShow && played == 1)
        {
            _TrackSlider.value = SoundManager5.Instance.bgm.PlayPar();
            // A value of exactly 1.0 counts as the end of the track. BgmStop then resets the
            // slider to 0.
            if (_TrackSlider.value == 1.0f)
            {
                BgmStop();
            }
        }
    }

    //アニメ
    private IEnumerator ShowMotion()
    {
        // Input is unlocked only after the 0.3 s wait, so clicks do not land while the cover is
        // still fading.
        DG.Tweening.ShortcutExtensions46.DOFade(_Front, 0f, 0.3f).SetEase(Ease.Linear);

        yield return new WaitForSecondsRealtime(0.3f);

        OnUnlockInputFirst();
    }

    //アニメ
    private IEnumerator CloseMotion()
    {
        // The music fades over 0.5 s while the cover fades back in over 0.2 s.
        SoundManager5.Instance.StopBgm(0.5f);
        DG.Tweening.ShortcutExtensions46.DOFade(_Front, 1f, 0.2f).SetEase(Ease.Linear);

        yield return new WaitForSecondsRealtime(0.2f);
    }

    public void SelectTrack(ButtonEventData e)
    {
        SelectTrack(e.buttonIndex);
    }

    public void SelectTrack(int n)
    {
        // A locked entry clears the name and thumbnail and sets tracks to -1.
        if (SystemDataSet.Save.advDataControl.CheckBgmLog(_datas[n].ident) || GameDatas.debugSwitch[0])
        {
            tracks = n;
            _TrackText.text = _datas[tracks].name;

            // The thumbnail loads from the "extra" bundle; for example, a thum of "t01" becomes
            // "extra@t01".
            var loadfile = string.Format("extra@{0}", _datas[tracks].thum);
            _Images.sprite = AssetLoad.Load<Sprite>(loadfile);
            _Images.enabled = true;
        }
        else
        {
            _TrackText.text = string.Empty;
            _Images.enabled = false;
            tracks = -1;
        }
    }

    public void BgmPlay()
    {
        if (tracks == -1)
        {
            return;
        }

        // Another track selected while paused stops the paused one, so the selected track starts
        // from its beginning.
        if (played == 2 && playTracks != tracks)
        {
            BgmStop();
        }

        // A resume passes the slider value as the position. A fresh start also passes it, and
        // BgmStop has left it at 0, so the track starts from its beginning.
        if (played == 2)
        {
            //休止解除
            SoundManager5.Instance.PlayPauseBgm(_TrackSlider.value);
            played = 1;
        }
        else
        {
            //無音なら再生
            SoundManager5.Instance.PlayBgm("bgm/" + _datas[tracks].file, _TrackSlider.value);
            played = 1;
        }

        _PlayTrackText.text = _datas[tracks].name;
        playTracks = tracks;

        _PlayButton.SetActiveCheck(played == 1);
        _StopButton.SetActiveCheck(played != 1);

        // Only the button of the playing entry gets its check mark.
        for (int i = 0; i < _Tracks.Length; i++)
        {
            _Tracks[i].GetComponent<ButtonExpander>().SetActiveCheck(playTracks == i);
        }
    }

    public void BgmStop()
    {
        // The track buttons keep their check marks here; only BgmPlay changes them.
        SoundManager5.Instance.StopBgm();
        _TrackSlider.value = 0f;
        played = 0;
        playTracks = -1;
        _PlayTrackText.text = string.Empty;

        _PlayButton.SetActiveCheck(played == 1);
        _StopButton.SetActiveCheck(played != 1);
    }

    public void BgmPause()
    {
        // Pausing leaves the buttons as they are. A later BgmPlay with state 2 resumes from the
        // slider position.
        SoundManager5.Instance.bgm.Pause();
        played = 2;
    }

    /// <summary>
    /// A click starts the track if nothing plays, switches if another track is playing or paused,
    /// and stops the track if it is the one clicked. On a locked track, tracks becomes -1, so
    /// anything playing is stopped and BgmPlay returns early.
    /// </summary>
    public void BgmPlayStop(ButtonEventData e)
    {
        SelectTrack(e.buttonIndex);

        if (played == 0)
        {
            BgmPlay();
        }
        else if (playTracks != tracks)
        {
            BgmStop();
            BgmPlay();
        }
        else
        {
            BgmStop();
        }
    }

    public void OnSlider(float f)
    {
    }

    /// <summary>
    /// Wraps at both ends: going back from 0 gives the last index, going past the last gives 0.
    /// Locked tracks are stepped over, and the track reached is selected as a click on it would.
    /// </summary>
    public void BgmTrack(bool nx)
    {
        if (nx)
        {
            tracks++;
        }
        else
        {
            tracks--;
        }

        if (tracks < 0)
        {
            tracks = _datas.Count - 1;
        }
        
        if (tracks >= _datas.Count)
        {
            tracks = 0;
        }

        // The loop runs at most Count-1 times. If every entry is locked, it ends on a locked one
        // and SelectTrack clears the selection. Stepping back adds Count-1 instead of subtracting
        // 1, which stays non-negative; with 5 entries, 0 goes to (0+4)%5 = 4.
        for (int n = 1; n < _datas.Count && !(SystemDataSet.Save.advDataControl.CheckBgmLog(_datas[tracks].ident) || GameDatas.debugSwitch[0]); n++)
        {
            tracks = (tracks + (nx ? 1 : _datas.Count - 1)) % _datas.Count;
        }
        SelectTrack(tracks);
    }

    public override IEnumerator OnOpen()
    {
        IsShow = true;
        OnlockInput();

        // Any leftover music is stopped and the slider reset before the screen shows. Entry 0 is
        // then selected if it is unlocked.
        BgmStop();
        SelectTrack(0);

        yield return StartCoroutine(ShowMotion());
    }

    public override IEnumerator OnClose()
    {
        IsShow = false;

        BgmStop();
        OnlockInput();

        yield return StartCoroutine(CloseMotion());
    }

    public override void OnKeyUpdate()
    {
    }
}
