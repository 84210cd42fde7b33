/*
 * Draws one gallery button from an ExtraEventHandler.ButtonDatas: the thumbnail, whether the image
 * shows, and a seen/total counter whose text appears only when the seen count is above 0. Null
 * data leaves the button unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using CoreSystem;
using CoreSystem.Expander;

public class ExtraCgButtonHandler : CoreMonoBehaviour
{
    [SerializeField, SetComponent("this")]
    private ButtonExpander _buttons;
    [SerializeField]
    [SetComponent("Image")]
    private Image _image;
    [SerializeField]
    [SetComponent("Count")]
    private ValueControl _value;
    
    private string _file = string.Empty;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnDrawData(object dat)
    {
        if (dat != null)
        {
            var da = (ExtraEventHandler.ButtonDatas)dat;

            if (!string.IsNullOrEmpty(da.file))
            {
                // A path with a folder loads from the bundle of that name; a bare name loads from
                // "extra", e.g. "ab" becomes "extra@ab.png".
                string[] ss = da.file.Split('/');
                string fi = ss.Length > 1 ? string.Format("{0}@{1}.png", ss[0], ss[1]) : string.Format("extra@{0}.png", ss[0]);

                // The last path is cached, so redrawing the same page does not reload the sprite.
                if (_file != fi)
                {
                    _file = fi;
                    _image.overrideSprite = AssetLoad.Load<Sprite>(_file);
                }
            }
            else
            {
                _file = string.Empty;
                _image.overrideSprite = null;
            }

            _image.enabled = da.view;
            _value.Set(da.now, da.max);
            // Slots outside mode 0 and empty slots carry now = -1, which hides the counter text.
            _value.TextTarget.enabled = da.now > 0;
        }
    }
}
