/*
 * Drives the message window, which holds the speaker name plate, the body text, the page mark, the
 * window and name-plate sprites and an automatic face sprite. Text, name, colours and sprites are
 * set through separate calls. SetClear empties the text between messages but restores the last
 * name. Window and name-plate sprite indices look up arrays on `_AdvImageObject`. An index past
 * the end of those arrays keeps the current sprite.
 */
using System.Linq.Expressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.AdvSystem
{
    public class WindowHandler : CoreMonoBehaviour
    {
        [SerializeField]
        [SetComponent("windowImage/NameSize/NameImage/Name")]
        private TextMeshProUGUI m_CanvasName;

        public TextMeshProUGUI CanvasName => m_CanvasName;

        [SerializeField] [SetComponent("windowImage/NameSize")]
        private GameObject m_CanvasNameSize;

        [SerializeField]
        [SetComponent("windowImage/Text")]
        private TextMeshProUGUI m_CanvasText;

        public TextMeshProUGUI CanvasText => m_CanvasText;

        [SerializeField]
        [SetComponent("windowImage/MarkImage")]
        private Image m_markImage;

        /// <summary>
        /// Holds the last name given to SetName, so SetClear can restore the name after clearing
        /// the text.
        /// </summary>
        private string m_nameCache = string.Empty;

        [SerializeField]
        [SetComponent("windowImage/FaceImageAuto")]
        private CanvasGroup _CanvasFaceImage;

        [SerializeField]
        [SetComponent("FaceCamera/FaceSprite")]
        private MoveHandler _FaceSprite;

        [SerializeField]
        [SetComponent("windowImage")]
        private Image m_CanvasWindowImage;

        [SerializeField]
        [SetComponent("windowImage/NameSize/NameImage")]
        private Image m_CanvasNameImage;

        [SerializeField] private AdvImageObject _AdvImageObject;

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Resets scale and rotation on both texts as well as the content, undoing any transform
        /// effects applied to them. When an image set is assigned, the window sprite goes back to
        /// entry 0.
        /// </summary>
        public void SetClear()
        {
            m_CanvasText.text = string.Empty;
            m_CanvasText.transform.localScale = Vector3.one;
            m_CanvasText.transform.localEulerAngles = Vector3.zero;
            m_CanvasName.text = m_nameCache;
            m_CanvasName.transform.localScale = Vector3.one;
            m_CanvasName.transform.localEulerAngles = Vector3.zero;
            m_CanvasWindowImage.enabled = true;
            if (_AdvImageObject != null) m_CanvasWindowImage.sprite = _AdvImageObject.windowImage[0];
        }

        public void SetMark(bool b)
        {
            // Comparing with activeSelf first skips the SetActive call when the mark is already in
            // the wanted state.
            if (m_markImage.gameObject.activeSelf != b)
            {
                m_markImage.gameObject.SetActive(b);
            }
        }

        public void SetTexts(ViewTextData obj)
        {
            if (obj != null)
            {
                // Text and name go in first. Size and colours from the same data are applied
                // afterwards, so one call fully restyles the window.
                SetText(obj.name, obj.text);

                m_CanvasText.fontSize = obj.textsize;
                m_CanvasText.color = obj.textcolor.ToColor();
                m_CanvasName.color = obj.namecolor.ToColor();
            }
        }

        public void SetText(string nam, string txt)
        {
            // Semicolons in the script text become line breaks. For example, "Hello;World" shows
            // on two lines.
            m_CanvasText.text = txt.Replace(";", "\n");
            SetName(nam);
        }

        public void SetName(string nam)
        {
            m_nameCache = nam;
            // A null or empty name hides the whole name-plate container instead of showing an
            // empty plate.
            if (!string.IsNullOrEmpty(m_nameCache))
            {
                m_CanvasNameSize.SetActive(true);
            }
            else
            {
                m_CanvasNameSize.SetActive(false);
            }

            m_CanvasName.text = m_nameCache;
        }

        public void SetColor(Color c)
        {
            m_CanvasText.color = c;
            m_CanvasName.color = c;
        }

        public void SetWindowImage(int fn)
        {
            // An index at or past the array length leaves the current window sprite in place.
            if (_AdvImageObject != null && _AdvImageObject.windowImage.Length > 0 && fn < _AdvImageObject.windowImage.Length)
                m_CanvasWindowImage.sprite = _AdvImageObject.windowImage[fn];
        }

        public void SetNamePlateImage(int fn)
        {
            if (_AdvImageObject != null)
            {
                if (_AdvImageObject.namePlate.Length > 0 && fn < _AdvImageObject.namePlate.Length)
                    m_CanvasNameImage.sprite = _AdvImageObject.namePlate[fn];
            }
        }

        public void SetWindowAlpha(float al)
        {
            // The tint stays white, so only transparency changes. Window and name plate always
            // share the same alpha.
            m_CanvasWindowImage.color = new Color(1, 1, 1, al);
            m_CanvasNameImage.color = new Color(1, 1, 1, al);
        }

        public void SetFaceImageEnable(bool en)
        {
            _CanvasFaceImage.gameObject.SetActive(en);
        }

        /// <summary>
        /// Builds a fresh image entry from the face image and its added image, raises its z
        /// position by one and marks it enabled. It then hands the entry to the face sprite's
        /// updateSpriteData with the flags true and false.
        /// </summary>
        public void SetAutoFaceImage(ViewTextData vt)
        {
            ViewImageData face = new ViewImageData();
            face.image = vt.face.image;
            face.addimage = vt.face.addimage;
            face.transform.position.z++;
            face.enable = true;

            _FaceSprite.updateSpriteData(face, true, false);
        }
    }
}
