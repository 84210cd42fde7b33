using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Full-screen overlay of the stage (transition wipe or fix image): its Image or RawImage and
    /// the wipe material whose _Range and _MaskTex the story tweens.
    /// </summary>
    public class MaterialHandler : CoreMonoBehaviour
    {
        [SerializeField]
        private Material _material;

        private Image _image;
        private RawImage _rawimage;

        public Image image
        {
            get
            {
                if (_image == null)
                {
                    _image = GetComponent<Image>();
                }
                return _image;
            }
        }

        public RawImage rawimage
        {
            get
            {
                if (_rawimage == null)
                {
                    _rawimage = GetComponent<RawImage>();
                }
                return _rawimage;
            }
        }

        /// <summary>The serialized wipe material, or a new one made on first use.</summary>
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material(Shader.Find("UI/Default"));
                }
                return _material;
            }
        }

        private Graphic target
        {
            get { return image != null ? (Graphic) image : rawimage; }
        }

        /// <summary>Overlay shown (its graphic enabled).</summary>
        public bool targetEnabled
        {
            get { return target != null && target.enabled; }
            set
            {
                if (target != null)
                {
                    target.enabled = value;
                }
            }
        }
    }
}
