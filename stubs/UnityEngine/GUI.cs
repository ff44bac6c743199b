// Stand-in for the engine (UnityEngine): the immediate-mode GUI that FilterUI calls. Nothing is
// drawn; controls answer mouse events as Unity's do. Not Unity's code; see README. Members marked
// Host are not Unity's: they let the host deliver events and read what was drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseDrag = 3,
        Repaint = 7,
        Layout = 8,
        Ignore = 11,
        Used = 12
    }

    public enum FocusType
    {
        Keyboard = 1,
        Passive = 2
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    public enum TextAnchor
    {
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5
    }

    public enum TextClipping
    {
        Overflow,
        Clip
    }

    public enum ImagePosition
    {
        ImageLeft,
        ImageAbove,
        ImageOnly,
        TextOnly
    }

    public sealed class Event
    {
        private Vector2 screenPosition;

        public static Event current { get; set; }

        public EventType type { get; set; }

        public int button { get; set; }

        /// <summary>
        /// Read in the coordinates of the GUI code, mapped through GUI.matrix and any open scroll
        /// view; the host sets it in screen pixels.
        /// </summary>
        public Vector2 mousePosition
        {
            get { return GUI.ToGUI(screenPosition); }
            set { screenPosition = value; }
        }

        /// <summary>
        /// While another control holds the mouse, mouse events read as Ignore for this one.
        /// </summary>
        public EventType GetTypeForControl(int controlID)
        {
            bool mouse = type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag;
            return mouse && GUIUtility.hotControl != 0 && GUIUtility.hotControl != controlID ? EventType.Ignore : type;
        }

        public void Use()
        {
            type = EventType.Used;
        }
    }

    public static class GUIUtility
    {
        internal static int lastControlID;

        public static int hotControl { get; set; }

        /// <summary>
        /// Numbers controls in call order within one OnGUI pass, so a control keeps its id from
        /// one event to the next.
        /// </summary>
        public static int GetControlID(int hint, FocusType focus, Rect position)
        {
            return ++lastControlID;
        }
    }

    public class GUIContent
    {
        public GUIContent(string text) : this(text, "")
        {
        }

        /// <summary>
        /// No tooltip is shown here, so it is not kept.
        /// </summary>
        public GUIContent(string text, string tooltip)
        {
            this.text = text;
        }

        public static GUIContent none
        {
            get { return new GUIContent(""); }
        }

        public string text { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }

        public Texture2D background { get; set; }

        internal GUIStyleState Copy()
        {
            return (GUIStyleState)MemberwiseClone();
        }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            wordWrap = other.wordWrap;
            alignment = other.alignment;
            clipping = other.clipping;
            imagePosition = other.imagePosition;
            normal = other.normal.Copy();
            hover = other.hover.Copy();
            active = other.active.Copy();
        }

        public static GUIStyle none
        {
            get { return new GUIStyle(); }
        }

        public int fontSize { get; set; }

        public FontStyle fontStyle { get; set; }

        public bool wordWrap { get; set; }

        public TextAnchor alignment { get; set; }

        public TextClipping clipping { get; set; }

        public ImagePosition imagePosition { get; set; }

        public GUIStyleState normal { get; set; } = new GUIStyleState();

        public GUIStyleState hover { get; set; } = new GUIStyleState();

        public GUIStyleState active { get; set; } = new GUIStyleState();

        /// <summary>
        /// A plain estimate: each character is 0.6 of the font size wide.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            float size = fontSize > 0 ? fontSize : 13f;
            return new Vector2(content.text.Length * size * 0.6f, size * 1.5f);
        }
    }

    public class GUISkin
    {
        public GUIStyle label { get; } = new GUIStyle();
    }

    public static class GUI
    {
        private static readonly Stack<Vector2> scrollOffsets = new Stack<Vector2>();

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static Color color { get; set; } = Color.white;

        public static bool enabled { get; set; } = true;

        public static GUISkin skin { get; } = new GUISkin();

        /// <summary>
        /// Host: the text and screen rect of each Label and Button of the last Repaint.
        /// </summary>
        public static List<KeyValuePair<string, Rect>> Drawn { get; } = new List<KeyValuePair<string, Rect>>();

        /// <summary>
        /// Host: delivers one event to the OnGUI of the target's components, with the GUI state
        /// fresh as Unity starts each pass.
        /// </summary>
        public static void SendEvent(GameObject target, Event e)
        {
            Event.current = e;
            GUIUtility.lastControlID = 0;
            matrix = Matrix4x4.identity;
            color = Color.white;
            enabled = true;
            scrollOffsets.Clear();
            if (e.type == EventType.Repaint)
            {
                Drawn.Clear();
            }
            target.SendMessage("OnGUI");
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Label(position, new GUIContent(text), style);
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            if (Event.current.type == EventType.Repaint)
            {
                Vector2 min = ToScreen(position.position);
                Vector2 max = ToScreen(new Vector2(position.xMax, position.yMax));
                Drawn.Add(new KeyValuePair<string, Rect>(content.text, new Rect(min.x, min.y, max.x - min.x, max.y - min.y)));
            }
        }

        /// <summary>
        /// True for a left MouseDown inside the button while the GUI is enabled; the event is used.
        /// </summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            Label(position, content, style);
            Event e = Event.current;
            if (!enabled || e.type != EventType.MouseDown || e.button != 0 || !position.Contains(e.mousePosition))
            {
                return false;
            }

            e.Use();
            return true;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
        }

        /// <summary>
        /// Until EndScrollView, the mouse and drawn rects are in the content's coordinates.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            scrollOffsets.Push(ScrollOffset + position.position - scrollPosition);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            scrollOffsets.Pop();
        }

        private static Vector2 ScrollOffset
        {
            get { return scrollOffsets.Count > 0 ? scrollOffsets.Peek() : Vector2.zero; }
        }

        internal static Vector2 ToScreen(Vector2 point)
        {
            Vector2 unscaled = point + ScrollOffset;
            return new Vector2(unscaled.x * matrix.scale.x + matrix.position.x, unscaled.y * matrix.scale.y + matrix.position.y);
        }

        internal static Vector2 ToGUI(Vector2 screen)
        {
            return new Vector2((screen.x - matrix.position.x) / matrix.scale.x, (screen.y - matrix.position.y) / matrix.scale.y) - ScrollOffset;
        }
    }
}
