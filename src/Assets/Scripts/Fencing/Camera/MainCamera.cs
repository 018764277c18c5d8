using UnityEngine;

namespace Fencing
{
    // The menu scene's main camera: its floating animation and what layers it renders.
    public class MainCamera : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private CamAnim _camAnim;

        public CamAnim CamAnim
        {
            get { return _camAnim; }
        }

        public void SetCullingMask(LayerMask mask)
        {
            _camera.cullingMask = mask;
        }
    }
}
