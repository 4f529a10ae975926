// Engine stand-in: Unity's immediate-mode GUI bits the project calls (GUI.Box/Label draw nothing here),
// GUISkin, GUIStyle, Event (the current GUI event; nothing calls OnGUI here, so none is sent),
// GUIUtility.systemCopyBuffer (a clipboard kept in memory) and Gizmos (no-ops).
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) fontSize = other.fontSize; }

        public int fontSize { get; set; }
    }

    public class GUISkin
    {
        private GUIStyle m_Label = new GUIStyle();

        public GUIStyle label { get { return m_Label; } set { m_Label = value ?? new GUIStyle(); } }
    }

    public static class GUI
    {
        private static GUISkin s_Skin = new GUISkin();

        public static GUISkin skin { get { return s_Skin; } set { s_Skin = value ?? new GUISkin(); } }

        public static void Box(Rect position, Texture image) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public enum EventType { Repaint }

    public class Event
    {
        public static Event current { get; internal set; }

        public EventType type { get; set; }
    }

    public static class GUIUtility
    {
        private static string s_CopyBuffer = "";

        public static string systemCopyBuffer { get { return s_CopyBuffer; } set { s_CopyBuffer = value ?? ""; } }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
