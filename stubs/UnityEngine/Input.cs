// Stand-in for Unity (UnityEngine): input. The start sets the mouse, keys, wheel and touches before each frame
// through the Engine entry points below; Input answers the game as Unity's does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        A, C, D, S, V, W, X, UpArrow, DownArrow, RightArrow, LeftArrow, LeftBracket, RightBracket, RightControl, LeftControl, Escape
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Vector2 mouse;
        internal static bool button, buttonBefore;
        internal static float wheel;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        internal static readonly Dictionary<int, Touch> fingers = new Dictionary<int, Touch>();
        private static Touch[] frameTouches = new Touch[0];

        public static Vector3 mousePosition { get { return mouse; } }
        public static Touch[] touches { get { return frameTouches; } }

        /// <summary>
        /// Only button 0 is tracked here and any other index gives false, whereas Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int index) { return index == 0 && button; }
        public static bool GetMouseButtonDown(int index) { return index == 0 && button && !buttonBefore; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }

        public static float GetAxisRaw(string axis)
        {
            switch (axis)
            {
                case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
                case "Mouse ScrollWheel": return wheel;
            }
            // An axis name not handled gives 0 here, whereas Unity throws an ArgumentException for
            // an axis that is not set up.
            return 0;
        }

        /// <summary>
        /// Returns the raw value with no smoothing, whereas Unity's GetAxis eases keyboard axes in
        /// and out over several frames.
        /// </summary>
        public static float GetAxis(string axis) { return GetAxisRaw(axis); }

        private static float Axis(KeyCode key, KeyCode other) { return GetKey(key) || GetKey(other) ? 1 : 0; }

        internal static void BeginFrame()
        {
            frameTouches = fingers.Values.ToArray();
        }

        internal static void EndFrame()
        {
            buttonBefore = button;
            keysBefore.Clear();
            keysBefore.UnionWith(keys);
            wheel = 0;
            foreach (Touch touch in fingers.Values.ToArray())
            {
                Touch next = touch;
                next.phase = TouchPhase.Stationary;
                next.deltaTime = Time.deltaTime;
                if (touch.phase == TouchPhase.Ended) fingers.Remove(touch.fingerId);
                else fingers[touch.fingerId] = next;
            }
        }
    }

    public static partial class Engine
    {
        /// <summary>Mouse position in screen pixels, Unity's way: from the bottom left.</summary>
        public static void SetMouse(float x, float y) { Input.mouse = new Vector2(x, y); }

        public static void SetMouseButton(bool down) { Input.button = down; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Input.keys.Add(key);
            else Input.keys.Remove(key);
        }

        /// <summary>Mouse wheel movement for the next frame.</summary>
        public static void Scroll(float delta) { Input.wheel += delta; }

        /// <summary>Puts a finger down or moves it (screen pixels from the bottom left).</summary>
        public static void SetTouch(int fingerId, float x, float y)
        {
            Touch touch;
            bool known = Input.fingers.TryGetValue(fingerId, out touch) && touch.phase != TouchPhase.Ended;
            touch.fingerId = fingerId;
            touch.phase = !known ? TouchPhase.Began : touch.position == new Vector2(x, y) ? touch.phase : TouchPhase.Moved;
            touch.position = new Vector2(x, y);
            Input.fingers[fingerId] = touch;
        }

        public static void EndTouch(int fingerId)
        {
            Touch touch;
            if (!Input.fingers.TryGetValue(fingerId, out touch)) return;
            touch.phase = TouchPhase.Ended;
            Input.fingers[fingerId] = touch;
        }
    }
}
