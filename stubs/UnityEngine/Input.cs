// Stand-in for Unity's engine (UnityEngine.Input): the mouse, as the host sets it with EngineHost.SetMouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // one queued mouse state is taken each frame, so a press and a release set between frames are both seen
        static readonly Queue<KeyValuePair<Vector3, bool>> s_queue = new Queue<KeyValuePair<Vector3, bool>>();
        static Vector3 s_mousePosition;
        static bool s_held, s_down, s_up;

        public static Vector3 mousePosition { get { return s_mousePosition; } }

        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }

        internal static void Enqueue(Vector3 position, bool held)
        {
            s_queue.Enqueue(new KeyValuePair<Vector3, bool>(position, held));
        }

        internal static void NextFrame()
        {
            bool was = s_held;
            if (s_queue.Count > 0)
            {
                KeyValuePair<Vector3, bool> next = s_queue.Dequeue();
                s_mousePosition = next.Key;
                s_held = next.Value;
            }
            s_down = s_held && !was;
            s_up = !s_held && was;
        }

        internal static void Reset()
        {
            s_queue.Clear();
            s_mousePosition = Vector3.zero;
            s_held = s_down = s_up = false;
        }
    }
}
