// Stand-in for the Input System's InputSystem class: the device list and the per-frame input update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static readonly List<InputActionRebindingExtensions.RebindingOperation> rebinds = new List<InputActionRebindingExtensions.RebindingOperation>();
        internal static readonly Keyboard keyboard = AddDevice<Keyboard>();

        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static TDevice AddDevice<TDevice>() where TDevice : InputDevice, new()
        {
            var device = new TDevice();
            int same = s_Devices.Count(d => d.layout == device.layout);
            device.name = same == 0 ? device.layout : device.layout + same;
            s_Devices.Add(device);
            if (device is Gamepad pad) { Gamepad.list.Add(pad); Gamepad.current = pad; }
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
            return device;
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (!s_Devices.Remove(device)) return;
            if (device is Gamepad pad)
            {
                Gamepad.list.Remove(pad);
                if (Gamepad.current == pad) Gamepad.current = Gamepad.list.LastOrDefault();
            }
            onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
        }

        // Stand-in only (Engine.Reset): every key and button up, no gamepad, no rebind waiting.
        internal static void Reset()
        {
            foreach (var pad in Gamepad.list.ToArray()) RemoveDevice(pad);
            foreach (var b in keyboard.buttons) b.pending = b.current = b.previous = false;
            rebinds.Clear();
        }

        // Called by the Engine at the start of every frame, before any script runs: commits what the host pressed
        // and released, then runs interactive rebinds and brings every enabled action up to date.
        internal static void Update()
        {
            foreach (var d in s_Devices) d.Commit();
            foreach (var op in rebinds.ToArray()) op.Update();
            foreach (var a in enabledActions.ToArray()) a.Update();
        }

        // Controls that a binding path ("<Keyboard>/z", "<Gamepad>/leftStick") names, on every device of that layout.
        internal static IEnumerable<InputControl> Resolve(string path)
        {
            if (!Split(path, out var layout, out var controlPath) || controlPath.Length == 0) yield break;
            foreach (var d in s_Devices)
            {
                if (!string.Equals(d.layout, layout, StringComparison.OrdinalIgnoreCase)) continue;
                var c = d.FindControl(controlPath);
                if (c != null) yield return c;
            }
        }

        // Whether a control lies at or under a path ("<Gamepad>" matches every pad control, "<Gamepad>/dpad" its d-pad).
        internal static bool Matches(string path, InputControl control)
        {
            if (!Split(path, out var layout, out var controlPath)) return false;
            if (!string.Equals(control.device.layout, layout, StringComparison.OrdinalIgnoreCase)) return false;
            return controlPath.Length == 0
                || string.Equals(control.controlPath, controlPath, StringComparison.OrdinalIgnoreCase)
                || control.controlPath.StartsWith(controlPath + "/", StringComparison.OrdinalIgnoreCase);
        }

        internal static bool Split(string path, out string layout, out string controlPath)
        {
            layout = controlPath = null;
            if (string.IsNullOrEmpty(path) || path[0] != '<') return false;
            int close = path.IndexOf('>');
            if (close < 0) return false;
            layout = path.Substring(1, close - 1);
            controlPath = close + 1 < path.Length ? path.Substring(close + 1).TrimStart('/') : "";
            return true;
        }

        // Buttons that went down this frame (rebind candidates); anyKey is left out.
        internal static IEnumerable<ButtonControl> ButtonsPressedThisFrame()
        {
            foreach (var d in s_Devices)
                foreach (var b in d.buttons)
                    if (b.wasPressedThisFrame && !(d is Keyboard k && b == k.anyKey)) yield return b;
        }
    }
}
