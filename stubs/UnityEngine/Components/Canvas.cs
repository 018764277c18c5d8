// Stand-in for the Unity engine (UI canvas): Canvas, CanvasGroup and RectOffset keep what is set on them.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class RectOffset
    {
        public int left;
        public int right;

        public RectOffset()
        {
        }
    }
}
