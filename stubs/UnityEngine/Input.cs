// Part of the engine stand-in: Input (keys, named buttons and axes) and KeyCode. No devices here:
// the host feeds it (PressKey, SetButton, SetAxis) and the frame loop rolls it with BeginFrame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>(); // fed, seen next frame
        static readonly HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();
        static readonly HashSet<string> wanted = new HashSet<string>();        // buttons the host holds
        static readonly HashSet<string> held = new HashSet<string>();          // held this frame
        static readonly HashSet<string> heldBefore = new HashSet<string>();    // held the frame before
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // A key pressed and released: GetKeyDown, GetKey and GetKeyUp are true during the next frame only.
        public static void PressKey(KeyCode key) { pressedKeys.Add(key); }
        public static void SetButton(string name, bool isHeld) { if (isHeld) wanted.Add(name); else wanted.Remove(name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static bool GetKey(KeyCode key) => keysThisFrame.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysThisFrame.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysThisFrame.Contains(key);

        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => held.Contains(name) && !heldBefore.Contains(name);
        public static bool GetButtonUp(string name) => !held.Contains(name) && heldBefore.Contains(name);

        // Called by the frame loop at the start of each frame.
        internal static void BeginFrame()
        {
            keysThisFrame.Clear();
            keysThisFrame.UnionWith(pressedKeys);
            pressedKeys.Clear();
            heldBefore.Clear();
            heldBefore.UnionWith(held);
            held.Clear();
            held.UnionWith(wanted);
        }

        internal static void Clear()
        {
            pressedKeys.Clear(); keysThisFrame.Clear(); wanted.Clear(); held.Clear(); heldBefore.Clear(); axes.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
    }
}
