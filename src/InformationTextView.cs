using System.Collections;
using CoreSystem;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Information pop-up that shows one line of text: it fades in, stays for showTime seconds and
/// fades out, then the pop-up is done.
/// </summary>
public class InformationTextView : ViewBase, ITnfoCutView
{
    [SerializeField, SetComponent("Text")]
    private Text _text;

    public float showTime = 1.5f;

    public float fadeTime = 0.2f;

    public IEnumerator OnOpenMotion(string text)
    {
        _text.text = text;
        canvasGroup.alpha = 0f;
        canvasGroup.DOFade(1f, fadeTime);
        yield return new WaitForSeconds(fadeTime + showTime);
        canvasGroup.DOFade(0f, fadeTime);
        yield return new WaitForSeconds(fadeTime);
    }
}
