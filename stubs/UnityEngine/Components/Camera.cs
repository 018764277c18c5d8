// Stand-in for the Unity engine (UnityEngine.Camera): keeps its settings and maps screen, viewport and world points with plain projection math; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        // The enabled camera tagged MainCamera, if the scene has one.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public float aspect
        {
            get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
        }

        public void Render()
        {
        }

        // Half the view's height at distance z in front of the camera.
        private float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfH * aspect, (position.y - 0.5f) * 2f * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeight(local.z);
            if (halfH == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (2f * halfH * aspect) + 0.5f, local.y / (2f * halfH) + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic)
            {
                return new Ray(origin, transform.rotation * Vector3.forward);
            }
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(origin, (far - origin).normalized);
        }
    }
}
