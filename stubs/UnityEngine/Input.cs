// Stand-in for the Unity engine (UnityEngine): Input (mouse and keys, set by the host) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static Vector3 mouse;
        static readonly bool[] buttons = new bool[3];
        static readonly bool[] buttonsDown = new bool[3];
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        // Pixels, y up from the bottom of the screen.
        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetMouseButton(int button) { return buttons[button]; }

        // True during the frame the button went down only.
        public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        // Host side.
        public static void SetMousePosition(Vector3 position) { mouse = position; }

        public static void SetMouseButton(int button, bool down)
        {
            if (buttons[button] == down) return;
            buttons[button] = down;
            buttonsDown[button] = down;
        }

        // GetKeyUp(key) is true during the next frame only.
        public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }

        internal static void EndFrame()
        {
            keysUp.Clear();
            for (int i = 0; i < 3; i++) buttonsDown[i] = false;
        }

        internal static void Clear()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) buttons[i] = false;
            mouse = Vector3.zero;
        }
    }
}
