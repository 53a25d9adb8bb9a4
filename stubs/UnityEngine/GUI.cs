// Stand-in for the Unity engine: immediate-mode GUI (nothing drawn), GUIText and UnityEngine.UI.Text as holders.
using System;

namespace UnityEngine
{
    public sealed class GUIContent
    {
        public string text { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public string name { get; set; } = "";
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public TextClipping clipping { get; set; }
        /// <summary>
        /// Estimates the size from the character count alone: 0.6 of the font size per character
        /// wide and 1.3 of it high, with 13 when fontSize is 0. For example, fontSize 10 and "abc"
        /// give 18 by 13. Unity instead measures the glyphs of the style's font and adds the
        /// style's padding.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            float px = fontSize > 0 ? fontSize : 13f;
            return new Vector2((content?.text ?? "").Length * px * 0.6f, px * 1.3f);
        }
        public static implicit operator GUIStyle(string styleName) => new GUIStyle { name = styleName };
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    // The driver sets GUI.pressedButton to the text of a button; the next Button call with that text returns true once.
    // Focus: SetNextControlName names the next control drawn. The driver's click on a text field (GUI.clickedField = its
    // control name, "" for an unnamed one) gives it the keyboard focus with its text selected, as Unity's TextEditor.OnFocus
    // does, so the first typed text replaces it; only the focused field takes Input.inputString.
    public static class GUI
    {
        static string _nextControlName = "";
        static string _focusedControl;
        static bool _focusedSelected;
        static int _focusedDrawnFrame = -1;
        public static string pressedButton;
        public static string clickedField;
        public static GUISkin skin { get; set; } = new GUISkin();
        // The focused field's control name while it is drawn, else null (for the driver).
        public static string focusedField => _focusedDrawnFrame == Time.frameCount ? _focusedControl : null;
        static string TakeControlName()
        {
            string name = _nextControlName;
            _nextControlName = "";
            return name;
        }
        internal static bool Press(string text)
        {
            TakeControlName();
            if (pressedButton == null || pressedButton != text) return false;
            pressedButton = null;
            return true;
        }
        internal static string TextField(string text)
        {
            string name = TakeControlName();
            if (clickedField == name) { clickedField = null; _focusedControl = name; _focusedSelected = true; }
            if (_focusedControl != name) return text;
            _focusedDrawnFrame = Time.frameCount;
            if (Input.inputString.Length == 0) return text;
            text = _focusedSelected ? Input.inputString : text + Input.inputString;
            _focusedSelected = false;
            return text;
        }
        internal static void Reset()
        {
            _nextControlName = "";
            _focusedControl = pressedButton = clickedField = null;
            _focusedDrawnFrame = -1;
        }
        public static bool Button(Rect position, string text) => Press(text);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void SetNextControlName(string name) { _nextControlName = name ?? ""; }
        public static string GetNameOfFocusedControl() => _focusedControl ?? "";
    }

    public static class GUILayout
    {
        /// <summary>
        /// The expand argument is ignored in this stub, whereas Unity's option records it for
        /// layout.
        /// </summary>
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        /// <summary>
        /// Always returns the scroll position it was given, whereas Unity's returns a position
        /// moved by the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Press(text);
        public static string TextField(string text, params GUILayoutOption[] options) => GUI.TextField(text);
        public static void Space(float pixels) { }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Vector2 pixelOffset { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public virtual string text { get; set; } = "";
    }
}
