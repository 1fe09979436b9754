// Stand-in for the Unity engine, written from what the game calls: immediate-mode GUI. Nothing
// is drawn: each OnGUI pass leaves the screen's text in PlayerLoop.screen, a line per item or
// horizontal group, labels as their text and buttons as [caption]. Not Unity's code; see README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class GUI {
        static GUISkin m_Skin;

        public static GUISkin skin {
            get { return m_Skin ?? (m_Skin = new GUISkin()); }
            set { m_Skin = value; }
        }

        public static bool enabled = true;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUILayoutOption {
    }

    public static class GUILayout {
        // One entry per open group: the items of a horizontal group, or null for any other group.
        static readonly Stack<List<string>> groups = new Stack<List<string>>();

        internal static void Reset() { groups.Clear(); }

        static void Put(string text) {
            if (string.IsNullOrEmpty(text))
                return;
            if (groups.Count > 0 && groups.Peek() != null)
                groups.Peek().Add(text);
            else
                PlayerLoop.screen.Add(text);
        }

        public static void BeginArea(Rect screenRect) { groups.Push(null); }
        public static void EndArea() { groups.Pop(); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { groups.Push(new List<string>()); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { BeginHorizontal(); }
        public static void EndHorizontal() { Put(string.Join(" ", groups.Pop())); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { groups.Push(null); }
        public static void EndVertical() { groups.Pop(); }

        /// <summary>
        /// Unity returns the position the user scrolled to; this stub returns its argument
        /// unchanged.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) {
            groups.Push(null);
            return scrollPosition;
        }

        public static void EndScrollView() { groups.Pop(); }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { Put(image ? "(image: " + image.name + ")" : null); }
        public static void Label(string text, params GUILayoutOption[] options) { Put(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Put(text); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Put(text); }

        /// <summary>
        /// Unity returns true when the mouse clicks the button. This stub returns true only when
        /// GUI.enabled is set and the caption equals PlayerLoop.click, and it then clears the
        /// click, so of two buttons with the same caption only the first one drawn fires.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) {
            Put("[" + text + "]");
            if (!GUI.enabled || PlayerLoop.click != text)
                return false;
            PlayerLoop.click = null;
            return true;
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(text); }

        /// <summary>
        /// The size given is ignored here, unlike Unity, where Width and Height fix the element's
        /// size.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }

    public enum TextAnchor { MiddleLeft, MiddleRight }

    public class GUIStyleState {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle {
        public string name;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public TextAnchor alignment;
        public RectOffset margin = new RectOffset();
        public RectOffset padding = new RectOffset();
        public int fontSize;
        public float fixedHeight;
        public float fixedWidth;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other) {
            name = other.name;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            hover = new GUIStyleState { background = other.hover.background, textColor = other.hover.textColor };
            active = new GUIStyleState { background = other.active.background, textColor = other.active.textColor };
            alignment = other.alignment;
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            fontSize = other.fontSize;
            fixedHeight = other.fixedHeight;
            fixedWidth = other.fixedWidth;
        }

        // A style named by a string is looked up in the current skin.
        public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
    }

    public class GUISkin : ScriptableObject {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle[] customStyles = new GUIStyle[0];

        public GUIStyle GetStyle(string styleName) {
            GUIStyle style = new[] { box, button, label }.Concat(customStyles).FirstOrDefault(s => s.name == styleName);
            if (style == null)
                Debug.Log("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return style ?? new GUIStyle();
        }
    }
}
