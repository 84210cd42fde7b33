using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Choice panel, opened as a modal over the story. Button i shows the i-th enabled answer;
    /// clicking it hands i to AdventureDataModel.onSelected, which closes the panel again through
    /// SelectShow(false).
    /// </summary>
    public class CanvasSelectHandler : ControlBase
    {
        [SerializeField, SetComponent("Panel")]
        private GameObject _Panel;

        [SerializeField, SetComponent("Panel/Select{0}", 6)]
        private Button[] _buttons;

        [SerializeField, SetComponent("Panel/Select{0}/Text", 6)]
        private TextMeshProUGUI[] _texts;

        [SerializeField, SetComponent("./AdvMain/AdvPlayer")]
        private AdventureDataModel _model;

        private int _count;
        private bool _selected;

        /// <summary>Number of answers set since the last SelectReset.</summary>
        public int Count
        {
            get { return _count; }
        }

        void Awake()
        {
            for (var i = 0; i < _buttons.Length; i++)
            {
                var n = i;
                _buttons[i].onClick.AddListener(() => OnSelect(n));
            }
            _Panel.SetActive(false);
            IsShow = false;
        }

        public void SelectReset()
        {
            _count = 0;
            _selected = false;
            firstSelected = null;
            for (var i = 0; i < _buttons.Length; i++)
            {
                _texts[i].text = string.Empty;
                _buttons[i].gameObject.SetActive(false);
            }
        }

        /// <summary>Answer i: its text and colour (the colour of a choice taken before, or white).</summary>
        public void SetSelect(int i, string text, Color color)
        {
            if (i < 0 || i >= _buttons.Length)
            {
                Debug.LogWarning("CanvasSelectHandler: no button for answer " + i);
                return;
            }
            _texts[i].text = text;
            _texts[i].color = color;
            _buttons[i].gameObject.SetActive(true);
            if (i >= _count)
            {
                _count = i + 1;
            }
            if (i == 0)
            {
                firstSelected = _buttons[0].gameObject;
            }
        }

        /// <summary>
        /// Shows the answers again, or with false hides them and closes the modal back to the
        /// story.
        /// </summary>
        public void SelectShow(bool b)
        {
            _Panel.SetActive(b);
            if (!b && IsShow)
            {
                CoreModalControl.Instance.restorModal(gameObject);
            }
        }

        /// <summary>Button i was clicked; only the first click of an open panel counts.</summary>
        public void OnSelect(int i)
        {
            if (!IsShow || _selected || i < 0 || i >= _count)
            {
                return;
            }
            _selected = true;
            _model.onSelected(i);
        }

        #region override method
        public override IEnumerator OnOpen()
        {
            IsShow = true;
            _selected = false;
            _Panel.SetActive(true);
            CoreModalControl.Instance.SetLock(true, firstSelected);
            yield break;
        }

        public override IEnumerator OnClose()
        {
            IsShow = false;
            _Panel.SetActive(false);
            yield break;
        }

        public override void OnKeyUpdate()
        {
        }
        #endregion
    }
}
