// Stand-in for the Unity engine (immediate-mode GUI, gizmos, text layout): nothing is drawn; GUI calls return the values given, gizmos do nothing, text layout is a plain estimate.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        KeyDown = 4,
        Layout = 8,
        Used = 12
    }

    public class Event
    {
        private static Event _current = new Event();

        public EventType type = EventType.Layout;
        public KeyCode keyCode;

        public static Event current
        {
            get { return _current; }
            set { _current = value ?? new Event(); }
        }

        public void Use()
        {
            type = EventType.Used;
        }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }

    public static class GUI
    {
        public static void SetNextControlName(string name)
        {
        }

        // No control ever takes focus here.
        public static string GetNameOfFocusedControl()
        {
            return "";
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public struct TextGenerationSettings
    {
        public Vector2 generationExtents;
        public int fontSize;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public float scaleFactor;
    }

    // Text layout estimate: a character is half the font size wide, a line 1.2 times its height.
    public class TextGenerator
    {
        public int fontSizeUsedForBestFit;

        public bool Populate(string str, TextGenerationSettings settings)
        {
            string text = str ?? "";
            if (!settings.resizeTextForBestFit)
            {
                fontSizeUsedForBestFit = settings.fontSize;
                return true;
            }
            int longest = 1;
            string[] lines = text.Split('\n');
            foreach (string line in lines)
            {
                longest = Mathf.Max(longest, line.Length);
            }
            float scale = settings.scaleFactor > 0f ? settings.scaleFactor : 1f;
            float byWidth = settings.generationExtents.x * scale / (longest * 0.5f);
            float byHeight = settings.generationExtents.y * scale / (lines.Length * 1.2f);
            int size = (int)Mathf.Min(byWidth, byHeight);
            fontSizeUsedForBestFit = Mathf.Clamp(size, settings.resizeTextMinSize, Mathf.Max(settings.resizeTextMinSize, settings.resizeTextMaxSize));
            return true;
        }
    }
}
