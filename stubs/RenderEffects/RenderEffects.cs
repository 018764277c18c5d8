// Stand-in for the render-effect plug-ins (BlurOptimized image effect, ProFlare, ProFlareBatch): plain components that keep what is set; nothing is drawn.
using UnityEngine;

public class BlurOptimized : MonoBehaviour
{
    public float blurSize = 1f;
}

public class ProFlare : MonoBehaviour
{
    public float GlobalScale = 100f;
}

public class ProFlareBatch : MonoBehaviour
{
    public void SwitchCamera(Camera newCamera)
    {
    }
}
