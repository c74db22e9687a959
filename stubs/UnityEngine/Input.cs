// Stand-in for UnityEngine's Input, KeyCode and Touch (Unity engine): nothing is read from a device;
// the host sets keys, touches and mouse clicks for the next frame and the game reads them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Ended }

    /// <summary>One finger on the screen.</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input as the game reads it; set by the host one frame at a time.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(),
            up = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
        private static Touch[] currentTouches = new Touch[0];
        private static readonly bool[] mouseDown = new bool[3], mouseHeld = new bool[3], mouseUp = new bool[3];

        #region Host-facing

        /// <summary>The key is down for the next frame: GetKeyDown and GetKey are true during that one Step (GetKeyUp in the one after).</summary>
        public static void PressKey(KeyCode key)
        {
            down.Add(key);
            held.Add(key);
            releaseNext.Add(key);
        }

        /// <summary>These touches are seen during the next Step only.</summary>
        public static void SetTouches(Touch[] touches) => currentTouches = touches ?? new Touch[0];

        /// <summary>A mouse button goes down at that position for the next Step (and up in the one after).</summary>
        public static void SetMouseButtonDown(int button, Vector3 position)
        {
            mousePosition = position;
            mouseDown[button] = mouseHeld[button] = true;
            releaseNext.Add(KeyCode.Mouse0 + button);
        }

        /// <summary>Holds a mouse button (true) from the next Step until it is let go (false): GetMouseButton in every
        /// Step between, GetMouseButtonDown/GetMouseButtonUp in the first Step after each change.</summary>
        public static void SetMouseButtonHeld(int button, bool held)
        {
            mouseDown[button] = held && !mouseHeld[button];
            mouseUp[button] = !held && mouseHeld[button];
            mouseHeld[button] = held;
        }

        /// <summary>Where the pointer is (screen pixels).</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Called by EngineLoop at the end of each frame: one-frame state ends.</summary>
        internal static void EndFrame()
        {
            up.Clear();
            down.Clear();
            Array.Clear(mouseUp, 0, 3);
            Array.Clear(mouseDown, 0, 3);
            foreach (KeyCode k in releaseNext)
            {
                int b = k - KeyCode.Mouse0;
                if (b >= 0 && b < 3) { mouseDown[b] = mouseHeld[b] = false; mouseUp[b] = true; }
                else { held.Remove(k); up.Add(k); }
            }
            releaseNext.Clear();
            currentTouches = new Touch[0];
        }

        internal static void ResetAll()
        {
            down.Clear(); held.Clear(); up.Clear(); releaseNext.Clear();
            currentTouches = new Touch[0];
            Array.Clear(mouseDown, 0, 3); Array.Clear(mouseHeld, 0, 3); Array.Clear(mouseUp, 0, 3);
        }

        #endregion

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetMouseButton(int button) => mouseHeld[button];

        /// <summary>"Fire1" is the left mouse button; "Cancel" is Escape; "Submit" is Return.</summary>
        public static bool GetButtonDown(string buttonName) => buttonName switch
        {
            "Fire1" => mouseDown[0],
            "Cancel" => GetKeyDown(KeyCode.Escape),
            "Submit" => GetKeyDown(KeyCode.Return),
            _ => false
        };

        public static int touchCount => currentTouches.Length;
        public static Touch[] touches => (Touch[])currentTouches.Clone();
        public static Touch GetTouch(int index) => currentTouches[index];
    }

    /// <summary>Keys and mouse buttons, with Unity's values.</summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40,
        RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
