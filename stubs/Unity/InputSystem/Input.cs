// Stand-in for Unity's legacy UnityEngine.Input and KeyCode: reads the Input System keyboard.
using System;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        UpArrow, DownArrow, LeftArrow, RightArrow, Space, Return, Escape, LeftShift, RightShift,
    }

    public static class Input
    {
        // Legacy key names ("a", "f5", "up", "return", "left shift") as Input System control names.
        public static bool GetKey(string name)
        {
            name = name.Trim().ToLowerInvariant();
            if (name == "up" || name == "down" || name == "left" || name == "right") name += "Arrow";
            else if (name == "return") name = "enter";
            else if (name.Length == 1 && char.IsDigit(name[0])) name = "digit" + name;
            else
            {
                var words = name.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                for (int i = 1; i < words.Length; i++) words[i] = char.ToUpperInvariant(words[i][0]) + words[i].Substring(1);
                name = string.Concat(words);
            }
            return Pressed(name);
        }

        public static bool GetKey(KeyCode key)
        {
            if (key == KeyCode.None) return false;
            var name = key.ToString();
            if (name.StartsWith("Alpha")) name = "digit" + name.Substring(5);
            else if (key == KeyCode.Return) name = "enter";
            else name = char.ToLowerInvariant(name[0]) + name.Substring(1);
            return Pressed(name);
        }

        static bool Pressed(string controlPath)
        {
            var c = Keyboard.current.FindControl(controlPath) as InputSystem.Controls.ButtonControl;
            if (c == null) throw new ArgumentException($"Input Key named: {controlPath} is unknown");
            return c.isPressed;
        }
    }
}
