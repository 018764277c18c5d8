// Stand-in for the Unity engine (UnityEngine.UI layout and canvas helpers): layout components keep their settings; no layout pass is run.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset _padding = new RectOffset();

        public RectOffset padding
        {
            get { return _padding; }
            set { _padding = value; }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio = 1f;
    }

    public class BaseRaycaster : UIBehaviour
    {
    }

    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
