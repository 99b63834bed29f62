// Stand-in for Unity's API: immediate-mode GUI (OnGUI runs once a frame after LateUpdate; nothing is drawn: windows and
// buttons note their titles in GUI.drawn, a button returns true when the Player clicked its label, a text field takes typed text),
// the Android Java bridge (not on Android: calls do nothing and return defaults), Profiler.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// GUI controls here only log into GUI.drawn: a button whose trimmed label equals pendingClick,
    /// or whose label ends in a space plus it ("1 Start" for "Start"), returns true once and clears
    /// pendingClick, while GUI.TextField hands back pendingText once in place of its text.
    /// </summary>
    public class GUIContent
    {
        public string text;
        public Texture image;
        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public static GUIContent none
        {
            get { return new GUIContent(""); }
        }
    }

    public class GUIStyle
    {
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText;
        public Font font;
        public RectOffset padding = new RectOffset();
        public RectOffset margin = new RectOffset();
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle()
        {
        }

        /// <summary>
        /// Only the scalar and font settings are copied; padding, margin and normal stay fresh
        /// defaults, whereas Unity's copy constructor copies the whole style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            font = other.font;
        }

        public static GUIStyle none
        {
            get { return new GUIStyle(); }
        }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public sealed class GUISkin : ScriptableObject
    {
        public Font font;
        public GUIStyle box = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle toggle = new GUIStyle();
        public GUIStyle window = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal float m_Value;

        internal GUILayoutOption(float value)
        {
            m_Value = value;
        }
    }

    public static class GUIUtility
    {
        // the system clipboard: kept in memory, there is no desktop clipboard here
        public static string systemCopyBuffer { get; set; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color = Color.white;
        public static bool enabled = true;
        public static int depth;
        static GUISkin s_Skin;

        public static GUISkin skin
        {
            get
            {
                if (s_Skin == null)
                {
                    s_Skin = ScriptableObject.CreateInstance<GUISkin>();
                }
                return s_Skin;
            }
            set { s_Skin = value; }
        }

        // What the Player does in the next OnGUI pass (a button label to click, text to type), and what the last pass drew.
        public static string pendingClick;
        public static string pendingText;
        public static List<string> drawn = new List<string>();

        internal static bool Press(string label)
        {
            drawn.Add(label);
            if (pendingClick == null || label == null || (label.Trim() != pendingClick && !label.EndsWith(" " + pendingClick)))
            {
                return false;
            }
            pendingClick = null;
            return true;
        }

        internal static string Type(string text)
        {
            drawn.Add("<" + text + ">");
            if (pendingText == null)
            {
                return text;
            }
            string typed = pendingText;
            pendingText = null;
            return typed;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            drawn.Add("[" + text + "]");
            func(id);
            return clientRect;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            return Window(id, clientRect, func, text);
        }

        public static void DragWindow(Rect position)
        {
        }

        public static void DragWindow()
        {
        }

        public static bool Button(Rect position, string text)
        {
            return Press(text);
        }

        public static bool Button(Rect position, GUIContent content)
        {
            return Press(content.text);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Press(text);
        }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return Press(content.text);
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static string TextField(Rect position, string text)
        {
            return Type(text);
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return Type(text);
        }

        public static void SetNextControlName(string name)
        {
        }

        public static void FocusControl(string name)
        {
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption(height);
        }

        public static void Space(float pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.Press(text);
        }

        /// <summary>
        /// Returns the text unchanged and ignores pendingText, unlike GUI.TextField in this stub;
        /// Unity returns the edited text.
        /// </summary>
        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return text;
        }

        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            GUI.drawn.Add(text);
            return text;
        }
    }

    // Not on Android: the bridge reaches no Java; calls return defaults.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T Get<T>(string fieldName)
        {
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// Reports the managed heap from GC.GetTotalMemory, capped at uint.MaxValue, rather than
        /// the memory Unity's native allocator holds.
        /// </summary>
        public static uint GetTotalAllocatedMemory()
        {
            return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue);
        }
    }
}
