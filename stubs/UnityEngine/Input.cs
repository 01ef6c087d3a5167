// Stand-in for the engine (UnityEngine): keyboard, mouse and touch input that the host or a test
// sets for the next frame, and the mouse messages sent to the collider under the pointer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static HashSet<KeyCode> next = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly Dictionary<int, Vector2?> nextTouches = new Dictionary<int, Vector2?>();
        static readonly Dictionary<int, Touch> live = new Dictionary<int, Touch>();
        static string nextString = "";
        static Vector3 nextMouse;

        public static Vector3 mousePosition { get; private set; }
        public static string inputString { get; private set; } = "";
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static bool anyKeyDown => held.Except(before).Any();

        /// <summary>Host: hold (true) or release (false) a key or mouse button (Mouse0-2) from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) next.Add(key); else next.Remove(key); }
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 screenPosition) => nextMouse = screenPosition;
        /// <summary>Host: text typed during the next frame.</summary>
        public static void Type(string text) => nextString += text;
        /// <summary>Host: a finger on the screen at a point, or lifted (null), from the next frame on.</summary>
        public static void SetTouch(int fingerId, Vector2? position) => nextTouches[fingerId] = position;

        internal static void Reset()
        {
            next.Clear(); held.Clear(); before.Clear(); nextTouches.Clear(); live.Clear();
            nextString = inputString = ""; nextMouse = mousePosition = Vector3.zero; touches = new Touch[0];
        }

        internal static void BeginFrame()
        {
            before = held;
            held = new HashSet<KeyCode>(next);
            inputString = nextString;
            nextString = "";
            mousePosition = nextMouse;
            foreach (int id in live.Keys.ToList())
            {
                if (live[id].phase == TouchPhase.Ended) live.Remove(id);
            }
            foreach (var t in nextTouches)
            {
                if (t.Value is Vector2 p)
                {
                    // Touches here only reach Began, Moved, Stationary or Ended. Unity can also
                    // report Canceled when the system drops a touch.
                    TouchPhase phase = !live.ContainsKey(t.Key) ? TouchPhase.Began : live[t.Key].position == p ? TouchPhase.Stationary : TouchPhase.Moved;
                    live[t.Key] = new Touch { fingerId = t.Key, position = p, phase = phase };
                }
                else if (live.TryGetValue(t.Key, out Touch old))
                {
                    live[t.Key] = new Touch { fingerId = t.Key, position = old.position, phase = TouchPhase.Ended };
                }
            }
            nextTouches.Clear();
            foreach (var t in live.Where(t => t.Value.phase != TouchPhase.Ended)) nextTouches[t.Key] = t.Value.position;
            touches = live.Values.OrderBy(t => t.fingerId).ToArray();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Touch GetTouch(int index) => touches[index];
    }

    // OnMouseEnter/Exit/Down/Up for the topmost collider under the pointer, through Camera.main.
    static class Mouse
    {
        static Collider2D over, pressed;

        /// <summary>
        /// Unlike Unity, this stub sends only OnMouseEnter, OnMouseExit, OnMouseDown and OnMouseUp.
        /// Unity also sends OnMouseOver and OnMouseDrag every frame, and OnMouseUpAsButton on
        /// release.
        /// </summary>
        internal static void Update()
        {
            Camera cam = Camera.main;
            Collider2D now = cam == null ? null : Physics2D.TopAt(cam.ScreenToWorldPoint(Input.mousePosition));
            if (now != over)
            {
                if (over != null) Send(over, "OnMouseExit");
                if (now != null) Send(now, "OnMouseEnter");
                over = now;
            }
            if (Input.GetMouseButtonDown(0) && now != null) { pressed = now; Send(now, "OnMouseDown"); }
            if (Input.GetMouseButtonUp(0) && pressed != null) { Send(pressed, "OnMouseUp"); pressed = null; }
        }

        static void Send(Collider2D c, string message)
        {
            if (c.gameObject == null || c.destroyed) return;
            foreach (MonoBehaviour b in c.gameObject.components.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList()) EngineHost.Call(b, message);
        }
    }
}
