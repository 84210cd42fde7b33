using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Back-log, opened as a modal over the story: the lines shown so far with their speakers,
    /// newest at the bottom. Scroll up / Up goes back, scroll down / Down goes forward and closes
    /// past the newest line; F4, Return, right click or the close button close it.
    /// </summary>
    public class CanvasLogControl3 : ControlBase
    {
        public class LogData
        {
            public string name;
            public string text;
            public string voice;
            public int channel;
        }

        [SerializeField, SetComponent("Panel")]
        private GameObject _Panel;

        [SerializeField, SetComponent("Panel/Line{0}/Name", 5)]
        private TextMeshProUGUI[] _names;

        [SerializeField, SetComponent("Panel/Line{0}/Text", 5)]
        private TextMeshProUGUI[] _texts;

        [SerializeField, SetComponent("Panel/CloseButton")]
        private Button _closeButton;

        /// <summary>Oldest lines are dropped past this count.</summary>
        [SerializeField]
        private int _maxLog = 200;

        private readonly List<LogData> _logs = new List<LogData>();
        private int _top;
        private bool _closing;

        public List<LogData> Logs
        {
            get { return _logs; }
        }

        void Awake()
        {
            _closeButton.onClick.AddListener(Close);
            _Panel.SetActive(false);
            IsShow = false;
        }

        /// <summary>
        /// Adds a line (voice file and 1-based channel, or "" and -1). The same line twice in a
        /// row, as when a cut is shown again, is kept once.
        /// </summary>
        public void SetLog(string name, string text, string voice, int channel)
        {
            if (_logs.Count > 0)
            {
                var last = _logs[_logs.Count - 1];
                if (last.name == name && last.text == text)
                {
                    return;
                }
            }
            _logs.Add(new LogData { name = name, text = text, voice = voice, channel = channel });
            if (_logs.Count > _maxLog)
            {
                _logs.RemoveAt(0);
            }
            if (IsShow)
            {
                Draw();
            }
        }

        public void ClearLog()
        {
            _logs.Clear();
            _top = 0;
        }

        private int LastTop
        {
            get { return Mathf.Max(0, _logs.Count - _names.Length); }
        }

        private void Draw()
        {
            _top = Mathf.Clamp(_top, 0, LastTop);
            for (var i = 0; i < _names.Length; i++)
            {
                var n = _top + i;
                if (n < _logs.Count)
                {
                    _names[i].text = _logs[n].name ?? string.Empty;
                    _texts[i].text = (_logs[n].text ?? string.Empty).Replace(";", "\n");
                }
                else
                {
                    _names[i].text = string.Empty;
                    _texts[i].text = string.Empty;
                }
            }
        }

        /// <summary>Moves the page by d lines (negative = older).</summary>
        public void Scroll(int d)
        {
            _top += d;
            Draw();
        }

        public void Close()
        {
            if (IsShow && !_closing)
            {
                _closing = true;
                CoreModalControl.Instance.restorModal(gameObject);
            }
        }

        #region override method
        public override IEnumerator OnOpen()
        {
            IsShow = true;
            _closing = false;
            _top = LastTop;
            Draw();
            _Panel.SetActive(true);
            CoreModalControl.Instance.SetLock(true);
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
            if (Input.mouseScrollDelta.y > 0f || Input.GetKeyDown(KeyCode.UpArrow))
            {
                Scroll(-1);
            }
            else if (Input.mouseScrollDelta.y < 0f || Input.GetKeyDown(KeyCode.DownArrow))
            {
                if (_top >= LastTop)
                {
                    Close();
                }
                else
                {
                    Scroll(1);
                }
            }
            else if (Input.GetKeyDown(KeyCode.F4) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                Close();
            }
        }

        public override void OnRightClick()
        {
            Close();
        }
        #endregion
    }
}
