// Stand-in for the maker's framework (PestelLib.Utils.CameraSizedPlane): scales its plane to cover a camera's view at the plane's distance.
using UnityEngine;

namespace PestelLib.Utils
{
    public class CameraSizedPlane : MonoBehaviour
    {
        public void SetCamera(Camera camera)
        {
            if (camera == null)
            {
                return;
            }
            Transform cam = camera.transform;
            float height;
            if (camera.orthographic)
            {
                height = 2f * camera.orthographicSize;
            }
            else
            {
                float distance = Vector3.Dot(transform.position - cam.position, cam.forward);
                height = 2f * distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            }
            transform.localScale = new Vector3(height * camera.aspect, height, 1f);
        }
    }
}
