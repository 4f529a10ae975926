// Engine stand-in: Unity's Input for a headless device: no keys, and no mouse or touch but the taps
// the start makes (Tap: the first finger down and up at a screen point within one frame, reported as
// the left mouse button and as one touch, as Unity reports a touch). Also KeyCode and TouchPhase.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Player")]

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
        static Vector3 s_Position;
        static int s_TapFrame = -1;

        // A tap at that screen point during the next frame (the start's `tap X Y`).
        internal static void Tap(Vector3 position)
        {
            s_Position = position;
            s_TapFrame = EngineLoop.frame;
        }

        static bool Tapping { get { return s_TapFrame == EngineLoop.frame; } }

        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Tapping; }
        public static bool GetMouseButton(int button) { return button == 0 && Tapping; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Tapping; }
        public static Vector3 mousePosition { get { return s_Position; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return Tapping ? 1 : 0; } }
    }
}
