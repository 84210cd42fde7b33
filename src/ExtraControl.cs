/*
 * Gallery screen that registers with the modal controller on Start. The first open loads the
 * "extraimage" bundle, fills the event handler for the current Extramode, fades the front view in
 * and then unlocks input. A later open while the screen is shown only unlocks input. Closing locks
 * input, fades the music over 0.5 s and fades the front view out. Destroying the screen unloads
 * "extraimage".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

using CoreSystem;
using CoreSystem.SoundManager;
using CoreSystem.Expander;
using DataSet;

//回想モード画面

public class ExtraControl : ControlBase, IModalStartDelay
{
    public static int Page = 0;

    private LDExtraDataSet _datas;

    [SerializeField, SetComponent("this")]
    private ExtraEventHandler _ExtraEventHandler;

    public List<object> itemList = new List<object>();

    private void OnDestroy()
    {
        AssetLoad.UnloadDB("extraimage");
    }

    private void Awake()
    {
    }

    private void Start()
    {
        CoreModalControl.Instance.activeModal(this.gameObject);
    }

    private void Update()
    {
    }

    public override IEnumerator OnOpen()
    {
        if (IsShow)
        {
            OnUnlockInput();
        }
        else
        {
            // The bundle is loaded before SetData so the page is built only once loading has
            // finished.
            yield return AssetLoad.AssetLoaderDB(new AssetBundleReceiver("extraimage"));

            IsShow = true;
            // The mode goes in as an int, which is also its index into ExtraMainControl.Pages.
            _ExtraEventHandler.SetData((int)ExtraMainControl.Extramode);

            yield return StartCoroutine(ShowMotion());

            OnUnlockInputFirst();
        }
    }

    public override IEnumerator OnClose()
    {
        IsShow = false;

        OnlockInput();

        yield return StartCoroutine(CloseMotion());
    }

    public override void OnKeyUpdate()
    {
    }

    //アニメ
    private IEnumerator ShowMotion()
    {
        _FrontView.OpenMotion(0.3f);
        yield return new WaitForSecondsRealtime(0.3f);
    }

    //アニメ
    private IEnumerator CloseMotion()
    {
        SoundManager5.Instance.StopBgm(0.5f);
        _FrontView.CloseMotion(0.2f);

        yield return new WaitForSecondsRealtime(0.2f);
    }
}
