using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace CoreSystem.Expander
{
    /// <summary>
    /// Adds ButtonEventData events, labels, an icon and a check state to a Selectable. Clicks,
    /// pointer enters and selections raise their event while enabledEvent and interactable are
    /// set, carrying buttonIndex.
    /// </summary>
    public class ExpanderBase<T> : ExpanderEventBase, IPointerClickHandler, IPointerEnterHandler, ISelectHandler
        where T : Selectable
    {
        [SerializeField]
        protected T m_ButtonTarget;

        [SerializeField]
        protected Text m_LabelTarget;

        [SerializeField]
        protected TextMeshProUGUI m_MLabelTarget;

        [SerializeField]
        protected Image m_IconTarget;

        /// <summary>
        /// Shown while the check state is on.
        /// </summary>
        [SerializeField]
        protected GameObject m_CheckTarget;

        [SerializeField]
        protected ExpanderButtonEvent m_OnClick = new ExpanderButtonEvent();

        [SerializeField]
        protected ExpanderButtonEvent m_OnEnter = new ExpanderButtonEvent();

        [SerializeField]
        protected ExpanderButtonEvent m_OnSelect = new ExpanderButtonEvent();

        public int buttonIndex;

        /// <summary>
        /// When false, clicks raise no events.
        /// </summary>
        public bool enabledEvent = true;

        public T ButtonTarget
        {
            get
            {
                if (m_ButtonTarget == null)
                {
                    m_ButtonTarget = GetComponent<T>();
                }
                return m_ButtonTarget;
            }
        }

        public TextMeshProUGUI MLabelTarget
        {
            get { return m_MLabelTarget; }
        }

        public ExpanderButtonEvent onClick
        {
            get { return m_OnClick; }
        }

        public ExpanderButtonEvent onEnter
        {
            get { return m_OnEnter; }
        }

        public ExpanderButtonEvent onSelect
        {
            get { return m_OnSelect; }
        }

        public bool interactable
        {
            get { return ButtonTarget.interactable; }
            set { ButtonTarget.interactable = value; }
        }

        /// <summary>
        /// Editor message: finds the targets that are not set yet (label Text and TextMeshProUGUI
        /// among the children, "Icon" and "Check" children).
        /// </summary>
        protected virtual void Reset()
        {
            m_ButtonTarget = m_ButtonTarget ?? GetComponent<T>();
            m_LabelTarget = m_LabelTarget ?? GetComponentInChildren<Text>(true);
            m_MLabelTarget = m_MLabelTarget ?? GetComponentInChildren<TextMeshProUGUI>(true);
            if (m_IconTarget == null)
            {
                Transform icon = transform.Find("Icon");
                m_IconTarget = icon != null ? icon.GetComponent<Image>() : null;
            }
            if (m_CheckTarget == null)
            {
                Transform check = transform.Find("Check");
                m_CheckTarget = check != null ? check.gameObject : null;
            }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (enabledEvent && interactable)
            {
                backupSelectTarget = gameObject;
                m_OnClick.Invoke(new ButtonEventData(gameObject, gameObject, eventData, buttonIndex));
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (enabledEvent && interactable)
            {
                m_OnEnter.Invoke(new ButtonEventData(gameObject, gameObject, eventData, buttonIndex));
            }
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            if (enabledEvent && interactable)
            {
                m_OnSelect.Invoke(new ButtonEventData(gameObject, gameObject, eventData as PointerEventData, buttonIndex));
            }
        }

        /// <summary>
        /// Checked / highlighted state, shown by the check object when there is one.
        /// </summary>
        public void SetActiveCheck(bool b)
        {
            if (m_CheckTarget != null)
            {
                m_CheckTarget.SetActive(b);
            }
        }

        /// <summary>
        /// Shows or hides the labels.
        /// </summary>
        public void SetLabel(bool b)
        {
            if (m_LabelTarget != null)
            {
                m_LabelTarget.enabled = b;
            }
            if (m_MLabelTarget != null)
            {
                m_MLabelTarget.enabled = b;
            }
        }
    }
}
