// Stand-in for the Unity engine (UnityEngine.UI graphics): Graphic, Image, RawImage, Text and effects; nothing is drawn, each keeps what is set.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;
        private Material _material;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual Material material
        {
            get { return _material; }
            set { _material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public int fontSize = 14;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            TextGenerationSettings settings = new TextGenerationSettings();
            settings.generationExtents = extents;
            settings.fontSize = fontSize;
            settings.resizeTextForBestFit = resizeTextForBestFit;
            settings.resizeTextMinSize = resizeTextMinSize;
            settings.resizeTextMaxSize = resizeTextMaxSize;
            settings.scaleFactor = 1f;
            return settings;
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
    }

    public class Outline : Shadow
    {
    }
}
