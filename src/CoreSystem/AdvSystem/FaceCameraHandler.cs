using UnityEngine;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Camera of the face window: shakes this object around its place in the scene.
    /// </summary>
    public class FaceCameraHandler : CoreMonoBehaviour
    {
        private ViewCameraEfxData _efx;
        private bool _homeSet;
        private Vector3 _home;

        public bool IsShake
        {
            get { return _efx != null; }
        }

        void LateUpdate()
        {
            if (_efx != null)
            {
                transform.localPosition = _home + MainCameraHandler.ShakeOffset(_efx.power);
            }
        }

        /// <summary>Shakes while e is enabled; null (or disabled) puts the camera back.</summary>
        public void SetCameraEfx(ViewCameraEfxData e)
        {
            if (!_homeSet)
            {
                _homeSet = true;
                _home = transform.localPosition;
            }

            if (e != null && e.enable)
            {
                _efx = e;
            }
            else
            {
                _efx = null;
                transform.localPosition = _home;
            }
        }
    }
}
