// Engine stand-in: Unity's Input for a headless device: no keys, no mouse buttons, no touches.
// (The player program drives the UI by name, not through Input.) Also KeyCode and TouchPhase.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return 0; } }
    }
}
