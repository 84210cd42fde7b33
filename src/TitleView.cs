using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Title screen motions: fades of the title's CanvasGroup. Each motion starts its fade when called
/// and returns a wait for its end, so calling it without yielding still plays it.
/// </summary>
public class TitleView : ViewBase
{
    [SerializeField]
    float _openTime = 0.5f;

    [SerializeField]
    float _closeTime = 0.5f;

    [SerializeField]
    float _settingTime = 0.3f;

    Tween _tween;

    public override void SetInitialize(object obj)
    {
        Group.alpha = 0.0f;
    }

    public IEnumerator OnOpenMotion(object o)
    {
        Group.alpha = 0.0f;
        return Fade(1.0f, _openTime);
    }

    public IEnumerator OnCloseMotion(object o)
    {
        return Fade(0.0f, _closeTime);
    }

    /// <summary>
    /// The title fades out while the setting screen opens over it.
    /// </summary>
    public IEnumerator OnStartSettingMotion(object o)
    {
        return Fade(0.0f, _settingTime);
    }

    public IEnumerator OnStartSettingBackMotion(object o)
    {
        return Fade(1.0f, _settingTime);
    }

    public IEnumerator OnDirectStartMotion(object o)
    {
        return Fade(0.0f, _closeTime);
    }

    CanvasGroup Group
    {
        get { return canvasGroup != null ? canvasGroup : gameObject.AddComponent<CanvasGroup>(); }
    }

    /// <summary>
    /// A new fade replaces one still running.
    /// </summary>
    IEnumerator Fade(float alpha, float time)
    {
        if (_tween != null)
        {
            _tween.Kill();
        }
        _tween = Group.DOFade(alpha, time).SetEase(Ease.Linear);
        return Wait(time);
    }

    IEnumerator Wait(float time)
    {
        yield return new WaitForSecondsRealtime(time);
    }
}
