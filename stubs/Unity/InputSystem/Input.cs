// Stand-in for Unity's legacy UnityEngine.Input and KeyCode: reads the Input System keyboard.
using System;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public enum KeyCode
    {
        F5,
    }

    public static class Input
    {
        // Legacy key names the game passes ("a", "j") are Input System control names as they are.
        public static bool GetKey(string name) => Pressed(name);

        // KeyCode.F5 is the control "f5".
        public static bool GetKey(KeyCode key) => Pressed(key.ToString().ToLowerInvariant());

        static bool Pressed(string controlPath)
        {
            var c = Keyboard.current.FindControl(controlPath) as InputSystem.Controls.ButtonControl;
            if (c == null) throw new ArgumentException($"Input Key named: {controlPath} is unknown");
            return c.isPressed;
        }
    }
}
