// Stand-in for Unity (UnityEngine): immediate-mode GUI. Nothing is rendered: what is drawn each frame is
// recorded for the start to print, GUILayout places its items in rows, and a Button is true when clicked.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUIStyle
    {
        public static GUIStyle none { get; } = new GUIStyle();
    }

    /// <summary>One thing the GUI drew this frame, in screen pixels from the top left.</summary>
    public sealed class Drawn
    {
        public Rect rect;
        public string texture;
        public string text;
        public bool button;
    }

    public static class GUI
    {
        internal static readonly List<Drawn> drawn = new List<Drawn>();

        public static int depth;

        internal static void BeginFrame() { drawn.Clear(); }

        internal static void Record(Rect rect, Texture texture, string text, bool button = false)
        {
            drawn.Add(new Drawn { rect = rect, texture = texture == null ? null : texture.name, text = text, button = button });
        }

        public static void DrawTexture(Rect position, Texture image) { Record(position, image, null); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Record(position, image, null); }
        public static void Label(Rect position, string text) { Record(position, null, text); }
    }

    public static class GUILayout
    {
        private const float CharWidth = 7, RowHeight = 21;
        private static Vector2 cursor;
        private static float rowHeight;
        private static bool horizontal;

        internal static void ResetLayout()
        {
            cursor = Vector2.zero;
            horizontal = false;
        }

        private static Rect Place(string text, bool button)
        {
            string[] lines = text.Split('\n');
            float width = 0;
            // Unity measures text with the style's font; this stub counts 7 pixels per character
            // and 21 per line.
            foreach (string line in lines) width = Mathf.Max(width, line.Length * CharWidth);
            Rect rect = new Rect(cursor.x, cursor.y, width + (button ? 10 : 0), lines.Length * RowHeight);
            GUI.Record(rect, null, text, button);
            if (horizontal)
            {
                cursor.x += rect.width;
                rowHeight = Mathf.Max(rowHeight, rect.height);
            }
            else cursor.y += rect.height;
            return rect;
        }

        public static void Label(string text) { Place(text, false); }

        public static bool Button(string text)
        {
            Rect rect = Place(text, true);
            // Unity's GUI button returns true when the mouse is released over it. This stub
            // returns true in the frame the left button goes down inside the rect.
            return Input.GetMouseButtonDown(0) && rect.Contains(new Vector2(Input.mouse.x, Screen.height - Input.mouse.y));
        }

        public static void BeginHorizontal()
        {
            horizontal = true;
            rowHeight = 0;
        }

        public static void EndHorizontal()
        {
            horizontal = false;
            cursor = new Vector2(0, cursor.y + rowHeight);
        }
    }

    public static partial class Engine
    {
        /// <summary>What the GUI drew in the last frame.</summary>
        public static IList<Drawn> Drawn { get { return GUI.drawn.AsReadOnly(); } }
    }
}
