using UnityEngine;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// The stage camera: moveControl places and moves it from the cut's camrrapos, the camera
    /// shake of the cut's effect is added on top.
    /// </summary>
    public class MainCameraHandler : CoreMonoBehaviour
    {
        [SerializeField, SetComponent("Camera")]
        public Camera targetCamera;

        [SerializeField, SetComponent("Camera")]
        public MoveHandler moveControl;

        /// <summary>Effect switched on while a cut asks for fix distance (optional).</summary>
        [SerializeField]
        private Behaviour _fixDistanceEffect;

        private ViewCameraEfxData _shake;

        public bool IsShake
        {
            get { return _shake != null; }
        }

        public bool IsFixDistance { get; private set; }

        void Update()
        {
            if (_shake != null)
            {
                moveControl.offset = ShakeOffset(_shake.power);
            }
        }

        /// <summary>Shake offset of this frame: two sines of different speed, power high.</summary>
        public static Vector3 ShakeOffset(float power)
        {
            var t = Time.time;
            return new Vector3(Mathf.Sin(t * 47f) * power, Mathf.Sin(t * 31f + 1f) * power, 0f);
        }

        public void SetClear()
        {
            moveControl.Clear();
            SetCameraEfx(null);
            SetEfx(null);
        }

        /// <summary>Shakes as e.cam_efx says; null (or a disabled effect) stops.</summary>
        public void SetCameraEfx(ViewEffectData e)
        {
            _shake = (e != null && e.cam_efx != null && e.cam_efx.enable) ? e.cam_efx : null;
            if (_shake == null)
            {
                moveControl.offset = new Vector3(0f, 0f, 0f);
            }
        }

        /// <summary>Fix distance on when e asks for it; null switches it off.</summary>
        public void SetEfx(ViewEffectData e)
        {
            IsFixDistance = e != null && e.fixdis_enabled;
            if (_fixDistanceEffect != null)
            {
                _fixDistanceEffect.enabled = IsFixDistance;
            }
        }
    }
}
