// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects.ImageEffectBase (legacy image effects base).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    [AddComponentMenu("")]
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        private Material m_Material;

        protected virtual void Start()
        {
            // Unlike Standard Assets' Start, this stub skips the SystemInfo.supportsImageEffects
            // check.
            if (!shader || !shader.isSupported) enabled = false;
        }

        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                    m_Material.hideFlags = HideFlags.HideAndDontSave;
                }
                return m_Material;
            }
        }

        protected virtual void OnDisable()
        {
            if (m_Material) DestroyImmediate(m_Material);
        }
    }
}
