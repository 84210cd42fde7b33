// Stand-in for TextMesh Pro (TMPro): text components that hold their text, size and visible-character count.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string m_text = "";
        float m_fontSize = 36f;
        int m_maxVisibleCharacters = 99999;

        public virtual string text { get { return m_text; } set { m_text = value; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
