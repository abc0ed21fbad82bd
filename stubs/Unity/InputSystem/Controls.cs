// Stand-in for the Input System's controls (InputControl, ButtonControl, sticks and d-pad): pressed state per frame.
using System.Text;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Every control here is digital: a button reads 0 or 1, and sticks and the d-pad are four such
    /// buttons clamped to unit length, so there are no analog values, deadzones or pressure as in
    /// Unity.
    /// </summary>
    public class InputControl
    {
        public string name { get; internal set; }
        public string displayName { get; internal set; }
        public InputDevice device { get; internal set; }
        // Path below the device, as written after "<Layout>/" in a binding ("z", "dpad/up").
        internal string controlPath;

        internal InputControl(string name, string controlPath)
        {
            this.name = name;
            this.controlPath = controlPath;
            displayName = DisplayName(controlPath);
        }

        public override string ToString() => device == null || device == this ? name : device.layout + ":/" + device.name + "/" + controlPath;

        // "z" -> "Z", "upArrow" -> "Up Arrow", "digit1" -> "1", "dpad/up" -> "D-Pad Up".
        internal static string DisplayName(string controlPath)
        {
            var sb = new StringBuilder();
            foreach (var part in controlPath.Split('/', System.StringSplitOptions.RemoveEmptyEntries))
            {
                if (sb.Length > 0) sb.Append(' ');
                if (part == "dpad") { sb.Append("D-Pad"); continue; }
                if (part.StartsWith("digit") && part.Length == 6) { sb.Append(part[5]); continue; }
                if (part.Length <= 3 && part[0] == 'f' && part.Length > 1 && char.IsDigit(part[1])) { sb.Append(part.ToUpperInvariant()); continue; }
                for (int i = 0; i < part.Length; i++)
                {
                    char c = part[i];
                    if (i == 0) sb.Append(char.ToUpperInvariant(c));
                    else if (char.IsUpper(c) || char.IsDigit(c) && !char.IsDigit(part[i - 1])) sb.Append(' ').Append(c);
                    else sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl
    {
        internal bool pending, current, previous;

        internal ButtonControl(string name, string controlPath) : base(name, controlPath) { }

        public bool isPressed => current;
        public bool wasPressedThisFrame => current && !previous;
        public bool wasReleasedThisFrame => !current && previous;
        public float ReadValue() => current ? 1f : 0f;

        internal void Commit()
        {
            previous = current;
            current = pending;
        }
    }

    // A Vector2 made of four direction buttons (a stick or the d-pad).
    public class Vector2Control : InputControl
    {
        public ButtonControl up { get; }
        public ButtonControl down { get; }
        public ButtonControl left { get; }
        public ButtonControl right { get; }

        internal Vector2Control(string name) : base(name, name)
        {
            up = new ButtonControl("up", name + "/up");
            down = new ButtonControl("down", name + "/down");
            left = new ButtonControl("left", name + "/left");
            right = new ButtonControl("right", name + "/right");
        }

        public Vector2 ReadValue()
        {
            var v = new Vector2(right.ReadValue() - left.ReadValue(), up.ReadValue() - down.ReadValue());
            return v.magnitude > 1f ? v.normalized : v;
        }
    }

    public class StickControl : Vector2Control
    {
        internal StickControl(string name) : base(name) { }
    }

    public class DpadControl : Vector2Control
    {
        internal DpadControl(string name) : base(name) { }
    }
}
