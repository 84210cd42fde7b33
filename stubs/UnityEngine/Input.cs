// Stand-in for Unity's Input: keys and mouse buttons set by the host each frame (Host.PressKey/HoldKey/MouseButton); no touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
        Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();      // held by the host (HoldKey / MouseButton)
        static readonly HashSet<KeyCode> pressQueue = new HashSet<KeyCode>(); // one-frame presses for the next frame
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
        static HashSet<KeyCode> last = new HashSet<KeyCode>();
        static Vector2 scrollQueue, scroll;
        static bool resetThisFrame;

        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Touch support is fixed at false and the touch count at zero here, whereas Unity reports
        /// what the device supports and the current touches.
        /// </summary>
        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta => resetThisFrame ? Vector2.zero : scroll;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

        public static bool GetKey(KeyCode key) => !resetThisFrame && now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => !resetThisFrame && down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !resetThisFrame && up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool anyKeyDown => !resetThisFrame && down.Count > 0;

        // Unity's default axes; "Horizontal2"/"Vertical2" are taken as defined in the project's input settings (no device drives them).
        public static float GetAxis(string axisName)
        {
            if (resetThisFrame) return 0f;
            switch (axisName)
            {
                // Horizontal and Vertical jump straight to -1, 0 or 1 from the keys here, whereas
                // Unity's default axes ramp smoothly toward those values over several frames.
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                case "Mouse ScrollWheel": return scroll.y;
                // Mouse X and Mouse Y always give 0 here, whereas in Unity they give the mouse
                // movement since the last frame.
                case "Horizontal2": case "Vertical2": case "Mouse X": case "Mouse Y": return 0f;
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        public static void ResetInputAxes() { resetThisFrame = true; }

        internal static void Press(KeyCode k) => pressQueue.Add(k);
        internal static void Hold(KeyCode k, bool isHeld) { if (isHeld) held.Add(k); else held.Remove(k); }

        internal static void BeginFrame()
        {
            now.Clear();
            now.UnionWith(held);
            now.UnionWith(pressQueue);
            down.Clear();
            down.UnionWith(now.Where(k => !last.Contains(k) || pressQueue.Contains(k)));
            pressQueue.Clear();
            up.Clear();
            up.UnionWith(last.Where(k => !now.Contains(k)));
            last = new HashSet<KeyCode>(now);
            scroll = scrollQueue;
            scrollQueue = Vector2.zero;
        }

        internal static void EndFrame() { resetThisFrame = false; }

        internal static void Reset()
        {
            held.Clear(); pressQueue.Clear(); down.Clear(); up.Clear(); now.Clear(); last.Clear();
            scroll = scrollQueue = Vector2.zero;
            resetThisFrame = false;
            mousePosition = Vector3.zero;
        }
    }
}
