// Stand-in for the Input System's devices (InputDevice, Keyboard, Gamepad) whose buttons the host presses and releases.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputDevice : InputControl
    {
        internal readonly List<InputControl> controls = new List<InputControl>();
        internal readonly List<ButtonControl> buttons = new List<ButtonControl>();
        public string layout { get; }
        public ReadOnlyArray<InputControl> allControls => new ReadOnlyArray<InputControl>(controls.ToArray());

        internal InputDevice(string layout) : base(layout, "")
        {
            this.layout = layout;
            displayName = layout;
            device = this;
        }

        public override string ToString() => layout + ":/" + name;

        internal ButtonControl AddButton(string name)
        {
            var b = new ButtonControl(name, name);
            Add(b);
            return b;
        }

        internal T AddVector2<T>(T control) where T : Vector2Control
        {
            Add(control);
            Add(control.up); Add(control.down); Add(control.left); Add(control.right);
            return control;
        }

        void Add(InputControl c)
        {
            c.device = this;
            controls.Add(c);
            if (c is ButtonControl b) buttons.Add(b);
        }

        internal InputControl FindControl(string controlPath)
        {
            foreach (var c in controls)
                if (string.Equals(c.controlPath, controlPath, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }

        public TControl GetChildControl<TControl>(string path) where TControl : InputControl
        {
            if (FindControl(path) is TControl c) return c;
            throw new ArgumentException($"No {typeof(TControl).Name} '{path}' on {this}");
        }

        // Host and tests: the button is down (or up) from the next input update on.
        public void Press(string controlPath) => GetChildControl<ButtonControl>(controlPath).pending = true;
        public void Release(string controlPath) => GetChildControl<ButtonControl>(controlPath).pending = false;

        internal virtual void Commit()
        {
            foreach (var b in buttons) b.Commit();
        }
    }

    public class Keyboard : InputDevice
    {
        /// <summary>
        /// This stub has only these keys, the letters, the digits, the numpad digits, F1 to F12 and
        /// anyKey. The Input System's Keyboard also has keys such as contextMenu, leftMeta and the
        /// OEM keys, and asking for those here makes GetChildControl throw.
        /// </summary>
        static readonly string[] KeyNames =
        {
            "space", "enter", "tab", "backquote", "quote", "semicolon", "comma", "period", "slash", "backslash",
            "leftBracket", "rightBracket", "minus", "equals", "leftShift", "rightShift", "leftAlt", "rightAlt",
            "leftCtrl", "rightCtrl", "escape", "leftArrow", "rightArrow", "upArrow", "downArrow", "backspace",
            "pageDown", "pageUp", "home", "end", "insert", "delete", "capsLock", "numLock", "printScreen",
            "scrollLock", "pause", "numpadEnter", "numpadDivide", "numpadMultiply", "numpadPlus", "numpadMinus",
            "numpadPeriod", "numpadEquals",
        };

        public static Keyboard current => InputSystem.keyboard;

        public Keyboard() : base("Keyboard")
        {
            foreach (var n in KeyNames) AddButton(n);
            for (char c = 'a'; c <= 'z'; c++) AddButton(c.ToString());
            for (int i = 0; i <= 9; i++) { AddButton("digit" + i); AddButton("numpad" + i); }
            for (int i = 1; i <= 12; i++) AddButton("f" + i);
            anyKey = AddButton("anyKey");
        }

        public ButtonControl anyKey { get; }
        ButtonControl this[string key] => GetChildControl<ButtonControl>(key);
        public ButtonControl upArrowKey => this["upArrow"];
        public ButtonControl downArrowKey => this["downArrow"];
        public ButtonControl leftArrowKey => this["leftArrow"];
        public ButtonControl rightArrowKey => this["rightArrow"];
        public ButtonControl pageUpKey => this["pageUp"];
        public ButtonControl pageDownKey => this["pageDown"];
        public ButtonControl homeKey => this["home"];
        public ButtonControl endKey => this["end"];
        public ButtonControl numpad2Key => this["numpad2"];
        public ButtonControl numpad4Key => this["numpad4"];
        public ButtonControl numpad6Key => this["numpad6"];
        public ButtonControl numpad8Key => this["numpad8"];
        public ButtonControl digit1Key => this["digit1"];
        public ButtonControl digit2Key => this["digit2"];
        public ButtonControl digit3Key => this["digit3"];
        public ButtonControl digit4Key => this["digit4"];
        public ButtonControl aKey => this["a"];
        public ButtonControl eKey => this["e"];
        public ButtonControl qKey => this["q"];
        public ButtonControl rKey => this["r"];
        public ButtonControl sKey => this["s"];
        public ButtonControl wKey => this["w"];
        public ButtonControl xKey => this["x"];
        public ButtonControl zKey => this["z"];

        internal override void Commit()
        {
            bool any = false;
            foreach (var b in buttons) if (b != anyKey) any |= b.pending;
            anyKey.pending = any;
            base.Commit();
        }
    }

    public class Gamepad : InputDevice
    {
        internal static readonly List<Gamepad> list = new List<Gamepad>();
        public static Gamepad current { get; internal set; }
        public static ReadOnlyArray<Gamepad> all => new ReadOnlyArray<Gamepad>(list.ToArray());

        public Gamepad() : base("Gamepad")
        {
            buttonSouth = AddButton("buttonSouth");
            buttonEast = AddButton("buttonEast");
            buttonWest = AddButton("buttonWest");
            buttonNorth = AddButton("buttonNorth");
            leftShoulder = AddButton("leftShoulder");
            rightShoulder = AddButton("rightShoulder");
            leftTrigger = AddButton("leftTrigger");
            rightTrigger = AddButton("rightTrigger");
            startButton = AddButton("start");
            selectButton = AddButton("select");
            leftStickButton = AddButton("leftStickPress");
            rightStickButton = AddButton("rightStickPress");
            dpad = AddVector2(new DpadControl("dpad"));
            leftStick = AddVector2(new StickControl("leftStick"));
            rightStick = AddVector2(new StickControl("rightStick"));
        }

        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl aButton => buttonSouth;
        public ButtonControl bButton => buttonEast;
        public ButtonControl xButton => buttonWest;
        public ButtonControl yButton => buttonNorth;
        public ButtonControl leftShoulder { get; }
        public ButtonControl rightShoulder { get; }
        public ButtonControl leftTrigger { get; }
        public ButtonControl rightTrigger { get; }
        public ButtonControl startButton { get; }
        public ButtonControl selectButton { get; }
        public ButtonControl leftStickButton { get; }
        public ButtonControl rightStickButton { get; }
        public DpadControl dpad { get; }
        public StickControl leftStick { get; }
        public StickControl rightStick { get; }

        // Rumble: the motor speeds last set (beyond Unity: readable, for the host's screen)
        public float lowFrequencyMotorSpeed { get; private set; }
        public float highFrequencyMotorSpeed { get; private set; }
        /// <summary>
        /// Only stores the speeds, unlike the Input System's Gamepad, which sends them to the
        /// device as a rumble command.
        /// </summary>
        public void SetMotorSpeeds(float lowFrequency, float highFrequency) => (lowFrequencyMotorSpeed, highFrequencyMotorSpeed) = (lowFrequency, highFrequency);
        public void ResetHaptics() => SetMotorSpeeds(0f, 0f);
    }

    /// <summary>
    /// Only two members here; the Input System's enum has more, such as Disconnected, Reconnected,
    /// Enabled and Disabled.
    /// </summary>
    public enum InputDeviceChange
    {
        Added,
        Removed,
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    // Stand-in for the Input System's ReadOnlyArray<T>: a read-only view with Count, indexer and foreach.
    public readonly struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] m_Array;
        internal ReadOnlyArray(TValue[] array) { m_Array = array ?? new TValue[0]; }
        public int Count => m_Array?.Length ?? 0;
        public TValue this[int index] => m_Array[index];
        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(m_Array ?? new TValue[0])).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
