// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI that records what each pass draws, skins and styles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // One thing a GUI pass drew: the rect is in screen pixels (y down) after group offsets; Alpha is GUI.color.a.
    // For a texture, Text is the texture's name.
    public class GUIRecord
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public string StyleName;
        public float Alpha;

        public override string ToString()
        {
            return Kind + " " + Rect + " \"" + Text + "\" style=" + StyleName + " alpha=" + Alpha.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static class GUI
    {
        static List<GUIRecord> current = new List<GUIRecord>();
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static Vector2? queuedClick;
        static Vector2? passClick;
        static GUISkin currentSkin;

        // What the last finished pass drew, in order.
        public static List<GUIRecord> LastPass = new List<GUIRecord>();

        public static Color color = Color.white;
        /// <summary>
        /// Kept but never read in this stub, where Unity uses it to order the GUI drawn by
        /// different behaviours.
        /// </summary>
        public static int depth;

        public static GUISkin skin
        {
            get { return currentSkin ?? (currentSkin = GUISkin.CreateDefault()); }
            set { currentSkin = value; }
        }

        // The first Button of the next pass whose rect holds the point (pixels, y down) is pressed, once.
        public static void QueueClick(Vector2 point) { queuedClick = point; }

        internal static void BeginPass()
        {
            current = new List<GUIRecord>();
            groups.Clear();
            color = Color.white;
            passClick = queuedClick;
            queuedClick = null;
        }

        internal static void EndPass()
        {
            LastPass = current;
            passClick = null;
            groups.Clear();
        }

        internal static void Clear()
        {
            current = new List<GUIRecord>();
            LastPass = new List<GUIRecord>();
            groups.Clear();
            queuedClick = null;
            passClick = null;
            currentSkin = null;
            color = Color.white;
            depth = 0;
        }

        static Vector2 Offset { get { return groups.Count == 0 ? Vector2.zero : groups.Peek(); } }

        static Rect Record(string kind, Rect position, string text, GUIStyle style)
        {
            Vector2 o = Offset;
            Rect r = new Rect(position.x + o.x, position.y + o.y, position.width, position.height);
            current.Add(new GUIRecord { Kind = kind, Rect = r, Text = text, StyleName = style == null ? null : style.name, Alpha = color.a });
            return r;
        }

        static string TextOf(GUIContent content)
        {
            if (content == null) return "";
            if (!string.IsNullOrEmpty(content.text) || content.image == null) return content.text;
            return content.image.name;
        }

        public static void BeginGroup(Rect position)
        {
            Vector2 o = Offset;
            groups.Push(new Vector2(o.x + position.x, o.y + position.y));
        }
        public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }

        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
        /// <summary>
        /// Returns true when a point queued by the host lies in the recorded rect during the pass
        /// after QueueClick, where Unity returns true when the mouse button is released over the
        /// button.
        /// </summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            Rect r = Record("Button", position, TextOf(content), style);
            if (passClick.HasValue && r.Contains(passClick.Value))
            {
                passClick = null;
                return true;
            }
            return false;
        }

        public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, TextOf(content), style); }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            Record("DrawTexture", position, image == null ? null : image.name, null);
        }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIContent
    {
        public string text = "";
        public Texture image;

        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public string name = "";
        public TextAnchor alignment;
        public bool wordWrap;

        // A style name stands for that style of the current skin.
        public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

        public override string ToString() { return name; }
    }

    // A skin: the standard styles and custom ones by name. A missing name gives a blank style of that name,
    // kept in the skin (missing art).
    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle[] customStyles = new GUIStyle[0];

        internal static GUISkin CreateDefault()
        {
            GUISkin s = CreateInstance<GUISkin>();
            s.name = "GameSkin";
            return s;
        }

        public GUIStyle GetStyle(string styleName) { return FindStyle(styleName); }

        /// <summary>
        /// A missing name gives a new blank style that is appended to customStyles, where Unity's
        /// FindStyle returns null and its GetStyle logs a message and returns an empty style.
        /// </summary>
        public GUIStyle FindStyle(string styleName)
        {
            foreach (GUIStyle s in new[] { box, button, label }) if (Same(s.name, styleName)) return s;
            foreach (GUIStyle s in customStyles) if (s != null && Same(s.name, styleName)) return s;
            GUIStyle blank = new GUIStyle { name = styleName };
            GUIStyle[] more = new GUIStyle[customStyles.Length + 1];
            customStyles.CopyTo(more, 0);
            more[customStyles.Length] = blank;
            customStyles = more;
            return blank;
        }

        static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
    }
}
