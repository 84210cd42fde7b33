/*
 * Drives a full-screen Image as a black fade cover over the scene. Open and CloseFirst show it
 * fully opaque, and Close and OpenFirst hide it. OpenMotion fades it from opaque to clear with
 * DOTween, waits duration plus delay in real time, then deactivates it. CloseMotion fades it from
 * clear to opaque and leaves it shown. The Start variants run the coroutine on this component, and
 * the MonoBehaviour overloads run it on the given object. The execution order makes this Awake run
 * ahead of default-order scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CoreSystem;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// フロントビュー
/// </summary>
[DefaultExecutionOrder(-50)]
public class FrontView : CoreMonoBehaviour
{
    /// <summary>
    /// フロント
    /// </summary>
    [SerializeField, CoreSystem.SetComponent("Front")]
    Image _Front = null;


    /// <summary>
    /// フロント
    /// </summary>
    public Image front { get { return _Front; } }

    /// <summary>
    /// ゲームスタートで表示にする
    /// </summary>
    [SerializeField]
    bool _StartTrue = false;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // With _StartTrue set, the cover starts centred and opaque black so the scene is hidden
        // until a fade.
        if (_StartTrue)
        {
            _Front.gameObject.SetActive(true);
            _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;


            _Front.color = new Color(0, 0, 0, 1);
        }
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {

    }
    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {


    }


    /// <summary>
    /// オープン
    /// </summary>
    public void Open()
    {
        // Position and colour are reset because an earlier fade may have left alpha at 0.
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        _Front.color = new Color(0, 0, 0, 1);

        _Front.gameObject.SetActive(true);
    }
    /// <summary>
    /// クローズ
    /// </summary>
    public void Close()
    {
        _Front.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only hides the cover, the same as Close.
    /// </summary>
    public void OpenFirst()
    {
        _Front.gameObject.SetActive(false);
    }


    public void CloseFirst()
    {
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;


        _Front.color = new Color(0, 0, 0, 1);

        _Front.gameObject.SetActive(true);
    }

    /// <summary>
    /// オープンモーション
    /// </summary>
    public void OpenMotionStart()
    {
        // Defaults to a 0.5 second fade with no delay.
        StartCoroutine(OpenMotion(0.5f, 0));
    }


    public void OpenMotionStart(float tm)
    {
        StartCoroutine(OpenMotion(tm, 0));
    }

    public void OpenMotionStart(float tm, float dl)
    {
        StartCoroutine(OpenMotion(tm, dl));
    }

    public IEnumerator OpenMotion()
    {
        return OpenMotion(0.5f, 0);
    }

    public IEnumerator OpenMotion(float tm)
    {
        return OpenMotion(tm, 0);
    }

    public IEnumerator OpenMotion(float tm, float dl)
    {
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _Front.color = new Color(0, 0, 0, 1);
        _Front.gameObject.SetActive(true);

        // The tween runs on its own; the coroutine only times its wait to match it.
        _Front.DOFade(0, tm).SetDelay(dl).SetEase(Ease.Linear);

        yield return new WaitForSecondsRealtime(tm + dl);

        // Once fully clear the cover is deactivated rather than left as an invisible object.
        _Front.gameObject.SetActive(false);
        yield break;
    }


    public Coroutine OpenMotion(float tm, MonoBehaviour m)
    {
        return OpenMotion(tm, 0, m);
    }

    public Coroutine OpenMotion(float tm, float dl, MonoBehaviour m)
    {
        // The coroutine belongs to m, so it stops if m is disabled or destroyed, not this
        // component.
        return m.StartCoroutine(OpenMotion(tm, dl));
    }




    /// <summary>
    /// クローズモーション
    /// </summary>
    public void CloseMotionStart()
    {

        StartCoroutine(CloseMotion(0.5f, 0));
    }

    public void CloseMotionStart(float tm)
    {

        StartCoroutine(CloseMotion(tm, 0));
    }


    public void CloseMotionStart(float tm, float dl)
    {

        StartCoroutine(CloseMotion(tm, dl));
    }

    public IEnumerator CloseMotion()
    {
        // This overload defaults to 0.3 seconds, unlike CloseMotionStart, which defaults to 0.5.
        return CloseMotion(0.3f, 0);
    }

    public IEnumerator CloseMotion(float tm)
    {
        return CloseMotion(tm, 0);
    }

    public IEnumerator CloseMotion(float tm, float dl)
    {
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _Front.color = new Color(0, 0, 0, 0);
        _Front.gameObject.SetActive(true);

        _Front.DOFade(1, tm).SetDelay(dl).SetEase(Ease.Linear);

        // Ends with the cover active and opaque; call Close or OpenMotion to remove it.
        yield return new WaitForSecondsRealtime(tm + dl);
        yield break;
    }

    public IEnumerator CloseSoundMotion(float tm ,float dl)
    {
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _Front.color = new Color(0, 0, 0, 0);
        _Front.gameObject.SetActive(true);

        _Front.DOFade(1, tm).SetDelay(dl).SetEase(Ease.Linear);

        var sm = CoreSystem.SoundManager.SoundManager5.Instance;

        // All sounds stop at once, while tm is passed on to StopBgm along with the fade.
        sm.StopSoundAll();
        sm.StopBgm(tm);


        yield return new WaitForSecondsRealtime(tm + dl);
        yield break;
    }

    public Coroutine CloseMotion(float tm, MonoBehaviour m)
    {
        return CloseMotion(tm, 0, m);
    }

    public Coroutine CloseMotion(float tm, float dl, MonoBehaviour m)
    {
        return m.StartCoroutine(CloseMotion(tm, dl));
    }
}
