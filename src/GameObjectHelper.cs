/*
 * Gives a GameObject lazy, cached access to its common components, plus pass-through access to the
 * event system, sound manager and modal controller singletons. Each component getter calls
 * GetComponent only while its field is still null. A missing component therefore leaves the field
 * null, and the lookup repeats on every access until the component exists.
 */
using UnityEngine;
using CoreSystem;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameObjectHelper : MonoBehaviour
{


    /// <summary>
    /// 保管
    /// </summary>
    public Vector2 storPosition { get; set; }


    /// <summary>
    /// イベントシステム
    /// </summary>
    public UnityEngine.EventSystems.EventSystem eventSystem { get { return EventSystem.current; } }

    private CanvasGroup m_canvasGroup = null;

    /// <summary>
    /// キャンバスグループ
    /// </summary>
    public CanvasGroup canvasGroup
    {
        get
        {
            // After the first successful lookup the cached component is returned without another
            // GetComponent call.
            m_canvasGroup = m_canvasGroup ?? GetComponent<CanvasGroup>();
            return m_canvasGroup;
        }
    }


    private RectTransform m_rectTransform = null;

    public RectTransform rectTransform
    {
        get
        {
            m_rectTransform = m_rectTransform ?? GetComponent<RectTransform>();
            return m_rectTransform;
        }
    }

    /// <summary>
    /// サウンドマネージャー
    /// </summary>
    public CoreSystem.SoundManager.SoundManager5 soundManager { get { return CoreSystem.SoundManager.SoundManager5.Instance; } }


    private GraphicRaycaster m_raphicRaycaster = null;

    public UnityEngine.UI.GraphicRaycaster graphicRaycaster
    {
        get
        {
            m_raphicRaycaster = m_raphicRaycaster ?? GetComponent<GraphicRaycaster>();
            return m_raphicRaycaster;
        }
    }

    private SpriteRenderer m_spriteRenderer = null;

    public SpriteRenderer spriteRenderer
    {
        get
        {
            m_spriteRenderer = m_spriteRenderer ?? GetComponent<SpriteRenderer>();
            return m_spriteRenderer;
        }
    }

    private Text m_text = null;

    public Text text
    {
        get
        {

            m_text = m_text ?? GetComponent<Text>();
            return m_text;
        }
    }

    private Image m_image = null;

    public Image image
    {
        get
        {
            m_image = m_image ?? GetComponent<Image>();
            return m_image;
        }
    }

    /// <summary>
    /// Returns the singleton on every access; nothing is cached here.
    /// </summary>
    public CoreModalControl modalControl
    {
        get
        {
            return CoreModalControl.Instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
