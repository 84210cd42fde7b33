/*
 * Shows help images inside their own scene. The static SetData stores a comma-separated list of
 * image names, and OnShow loads HelpScene only when that list is not empty. On open, the scene's
 * control shows the first image from the "helpimage" bundle with a page counter. Next and previous
 * step within the list without wrapping. F1 clicks the cancel button, whose close handler unloads
 * the scene through OnHide.
 */
using System;
using System.Collections;
using CoreSystem;
using CoreSystem.Expander;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class HelpControl : ControlBase, IHelpControl
{
    [SerializeField, SetComponent("Stage")]
    private RawImage _Panel;
    [SerializeField, SetComponent("Stage")]
    private GameObject _Target;
    [SerializeField, SetComponent("Stage/panel/HelpCancelButton/Text")]
    private ValueControl _Text;
    
    public static HelpControl Instance = null;
    private int _counts;
    /// <summary>
    /// The list is static, so it can be set before HelpScene loads and it persists across scene
    /// loads.
    /// </summary>
    private static List<string> _files = new List<string>();

    private void Awake()
    {
        _Target.SetActive(false);
    }

    private void Start()
    {	
		CoreModalControl.Instance.activeModal(this.gameObject);
    }

    public override IEnumerator OnLoadAsset()
    {
        yield break;
    }

    public static void OnShow()
    {
        if(_files.Count > 0)
        {
            CoreModalControl.Instance.LoadScene("HelpScene");
        }
    }

    public static void OnHide(GameObject o)
    {
        CoreModalControl.Instance.RestorModalUnloadScene(o, "HelpScene");
    }

    public void OnCloseDone(ButtonEventData b)
    {
        OnHide(this.gameObject);
    }

    public void OnNextDone(ButtonEventData b)
    {
        // This stops at the last page instead of wrapping.
        if(_counts < _files.Count - 1)
        {
            _counts++;
            UpdateDraw();
        }
    }
    
    public void OnRevDone(ButtonEventData b)
    {
        if (_counts > 0)
        {
            _counts--;
            UpdateDraw();
        }
    }

    private void UpdateDraw()
    {
        if (_files.Count > 0 && _counts < _files.Count)
        {
            // For the third of five pages, the file is "helpimage@" plus the third name and the
            // counter shows 3 of 5.
            string fs = string.Format("helpimage@{0}", _files[_counts]);
            _Panel.texture = AssetLoad.Load<Texture2D>(fs);
            _Text.value1 = _counts + 1;
            _Text.max1 = _files.Count;
        }
    }

    private void Update()
    {
    }

    public override System.Collections.IEnumerator OnOpen()
    {
        IsShow = true;
        _counts = 0;
        UpdateDraw();
        _Target.SetActive(true);

        // The stage is moved to the origin while shown, and its stored position is restored on
        // close.
        StorPositions(_Target);
        SetPositions(_Target, Vector2.zero);

        OnUnlockInputFirst();
        yield break;
    }

    public override System.Collections.IEnumerator OnClose()
    {
        OnlockInput();
        IsShow = false;
        _Target.SetActive(false);

        RestorPositions(_Target);
        yield break;
    }

    public override void OnKeyUpdate()
    {
        if(Input.GetKeyDown(KeyCode.F1))
        {
            CoreModalControl.ExecuteEventClick("HelpCancelButton");
        }
    }

    public static void SetData(string s)
    {
        // The trailing comma is trimmed so "a,b," gives two names, not a third empty one.
        _files = new List<string>(s.TrimEnd(',').Split(','));
    }
}
