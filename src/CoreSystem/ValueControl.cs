/*
 * Keeps a label and two counters, and redraws the Text after every setter through UpdateDraw, the
 * one path that writes to the screen. The m_hasValue and m_hasMax flags record whether a number
 * was ever assigned, so the unformatted text leaves out parts that were never set even when their
 * value is zero. Before each write, TextTarget passes _text through SetCheckComponents with the
 * same path as its attribute.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem
{
    /// <summary>
    /// Shows a label and a value/maximum counter in the Text on this object. With _format empty the
    /// parts that were set are joined: "label", "3", "3/10", "label 3/10". _format, when set, is
    /// filled with {0} label, {1} value, {2} maximum (e.g. "{1}%").
    /// </summary>
    public class ValueControl : CoreMonoBehaviour
    {
        [SerializeField, SetComponent("this")]
        private Text _text;

        [SerializeField]
        private string _format = string.Empty;

        private string m_label = string.Empty;
        private int m_value1;
        private int m_max1;
        /// <summary>
        /// Nothing clears these flags, so once a part has been set it is always drawn.
        /// </summary>
        private bool m_hasValue;
        private bool m_hasMax;

        public Text TextTarget
        {
            get
            {
                _text = SetCheckComponents(_text, "this");
                return _text;
            }
        }

        public string text
        {
            get { return m_label; }
            set
            {
                // Null is stored as an empty string, so the Length checks in UpdateDraw never meet
                // null.
                m_label = value ?? string.Empty;
                UpdateDraw();
            }
        }

        public int value1
        {
            get { return m_value1; }
            set
            {
                m_value1 = value;
                m_hasValue = true;
                UpdateDraw();
            }
        }

        public int max1
        {
            get { return m_max1; }
            set
            {
                m_max1 = value;
                m_hasMax = true;
                UpdateDraw();
            }
        }

        public void Set(int value, int max)
        {
            m_value1 = value;
            m_max1 = max;
            m_hasValue = true;
            m_hasMax = true;
            UpdateDraw();
        }

        private void UpdateDraw()
        {
            string s;
            if (!string.IsNullOrEmpty(_format))
            {
                // All three arguments are always passed, in label, value, maximum order; a number
                // that was never set formats as 0.
                s = string.Format(_format, m_label, m_value1, m_max1);
            }
            else
            {
                string count = m_hasValue ? m_value1.ToString() : string.Empty;
                if (m_hasMax)
                {
                    count += "/" + m_max1;
                }
                // The space goes in only when both parts exist: label "HP" with count "3/10" gives
                // "HP 3/10", a label alone gives "HP", and a maximum without a value gives "/10".
                s = m_label.Length > 0 && count.Length > 0 ? m_label + " " + count : m_label + count;
            }
            TextTarget.text = s;
        }
    }
}
