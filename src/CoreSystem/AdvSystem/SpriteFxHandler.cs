/*
 * Writes four shader parameters into the sprite renderer's MaterialPropertyBlock, at Start and
 * again whenever SetControlComponents is called. Reading the current block first keeps any other
 * per-renderer properties already set.
 */
using UnityEngine;

namespace CoreSystem.AdvSystem
{
    public class SpriteFxHandler : CoreMonoBehaviour
    {
        [SerializeField] private bool _grayEnabled;
        [SerializeField] private bool _sepiaEnabled;
        [SerializeField] private bool _negaEnabled;
        [SerializeField] private float _blurEnabled;


        void Awake()
        {
        }

        void Start()
        {
            SetEffects(spriteRenderer);
        }

        void Update()
        {
        }

        public override void SetControlComponents()
        {
            SetEffects(spriteRenderer);
        }


        public void SetEffects(SpriteRenderer sp)
        {
            if (sp != null) {
                var mpp = new MaterialPropertyBlock();
                sp.GetPropertyBlock(mpp);

                // The booleans become 1 or 0 floats for the shader, while the blur float goes to
                // `_TexelSize` unchanged.
                mpp.SetFloat("_GrayEnabled", _grayEnabled ? 1 : 0);
                mpp.SetFloat("_SepiaEnabled", _sepiaEnabled ? 1 : 0);
                mpp.SetFloat("_NegaEnabled", _negaEnabled ? 1 : 0);
                mpp.SetFloat("_TexelSize", _blurEnabled);
                sp.SetPropertyBlock(mpp);
            }
        }
    }
}
