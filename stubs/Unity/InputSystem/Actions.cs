// Stand-in for the Input System's actions: InputBinding, InputAction, InputActionMap, InputActionAsset, InputActionReference.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Actions are only polled: each enabled action re-reads its bound controls once per frame and
    /// keeps the strongest one, and none of Unity's started, performed or canceled callbacks,
    /// interactions or processors exist.
    /// </summary>
    public struct InputBinding
    {
        // The game passes no option (default).
        public enum DisplayStringOptions { }

        public string name { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string action { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
        public string effectivePath => string.IsNullOrEmpty(overridePath) ? path : overridePath;
    }

    public sealed class InputAction
    {
        const float PressPoint = 0.5f;

        internal InputActionMap map;
        internal readonly List<int> bindingIndices = new List<int>(); // into map.bindingArray
        internal bool isButton;
        internal string expectedControlType;
        bool m_Enabled, m_Pressed, m_Released, m_Performed;
        float m_Magnitude;
        Vector2 m_Value;

        internal InputAction(string name) { this.name = name; }

        public string name { get; }
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(bindingIndices.Select(i => map.bindingArray[i]).ToArray());
        public override string ToString() => map == null ? name : map.name + "/" + name;

        public void Enable()
        {
            if (m_Enabled) return;
            m_Enabled = true;
            Evaluate(out m_Value, out m_Magnitude);
            m_Pressed = m_Released = m_Performed = false;
            InputSystem.enabledActions.Add(this);
        }

        public void Disable()
        {
            if (!m_Enabled) return;
            m_Enabled = false;
            m_Value = Vector2.zero;
            m_Magnitude = 0f;
            m_Pressed = m_Released = m_Performed = false;
            InputSystem.enabledActions.Remove(this);
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            // Any action gives a float (its magnitude) or a Vector2 whatever its controls are,
            // while Unity throws when the requested type doesn't match the bound control's value
            // type.
            if (typeof(TValue) == typeof(Vector2)) return (TValue)(object)m_Value;
            if (typeof(TValue) == typeof(float)) return (TValue)(object)m_Magnitude;
            throw new InvalidOperationException($"Cannot read {typeof(TValue).Name} from action '{this}'");
        }

        public bool IsPressed() => m_Enabled && m_Magnitude >= PressPoint;
        public bool WasPressedThisFrame() => m_Enabled && m_Pressed;
        public bool WasReleasedThisFrame() => m_Enabled && m_Released;
        public bool WasPerformedThisFrame() => m_Enabled && m_Performed;

        // Runs once per frame in the input update while enabled.
        internal void Update()
        {
            float before = m_Magnitude;
            var beforeValue = m_Value;
            Evaluate(out m_Value, out m_Magnitude);
            m_Pressed = before < PressPoint && m_Magnitude >= PressPoint;
            m_Released = before >= PressPoint && m_Magnitude < PressPoint;
            m_Performed = isButton ? m_Pressed : m_Magnitude > 0f && m_Value != beforeValue;
        }

        // The strongest of the bound controls (a 2D-vector composite counts as one control made of its parts).
        void Evaluate(out Vector2 value, out float magnitude)
        {
            value = Vector2.zero;
            magnitude = 0f;
            var all = map.bindingArray;
            for (int k = 0; k < bindingIndices.Count; k++)
            {
                var b = all[bindingIndices[k]];
                if (b.isPartOfComposite) continue;
                if (b.isComposite)
                {
                    var v = Vector2.zero;
                    for (int p = k + 1; p < bindingIndices.Count && all[bindingIndices[p]].isPartOfComposite; p++)
                    {
                        var part = all[bindingIndices[p]];
                        float f = ReadButtons(part.effectivePath);
                        // Only these four part names count, so a 1D axis composite's negative and
                        // positive parts give zero, where Unity evaluates them.
                        switch (part.name?.ToLowerInvariant())
                        {
                            case "up": v.y += f; break;
                            case "down": v.y -= f; break;
                            case "left": v.x -= f; break;
                            case "right": v.x += f; break;
                        }
                    }
                    if (v.magnitude > 1f) v = v.normalized;
                    Take(v, v.magnitude, ref value, ref magnitude);
                    continue;
                }
                foreach (var c in InputSystem.Resolve(b.effectivePath))
                {
                    if (c is ButtonControl button) Take(new Vector2(button.ReadValue(), 0f), button.ReadValue(), ref value, ref magnitude);
                    else if (c is Vector2Control v2) { var v = v2.ReadValue(); Take(v, v.magnitude, ref value, ref magnitude); }
                }
            }
        }

        static void Take(Vector2 v, float m, ref Vector2 value, ref float magnitude)
        {
            if (m > magnitude) { value = v; magnitude = m; }
        }

        static float ReadButtons(string path)
        {
            float f = 0f;
            foreach (var c in InputSystem.Resolve(path))
                if (c is ButtonControl b) f = Math.Max(f, b.ReadValue());
            return f;
        }
    }

    public sealed class InputActionMap
    {
        internal readonly List<InputAction> actionList = new List<InputAction>();
        internal InputBinding[] bindingArray = new InputBinding[0];

        internal InputActionMap(string name) { this.name = name; }

        public string name { get; }
        public InputActionAsset asset { get; internal set; }
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>((InputBinding[])bindingArray.Clone());

        public InputAction FindAction(string actionName) =>
            actionList.FirstOrDefault(a => string.Equals(a.name, actionName, StringComparison.OrdinalIgnoreCase));

        public void Enable() { foreach (var a in actionList) a.Enable(); }
        public void Disable() { foreach (var a in actionList) a.Disable(); }

        public void RemoveAllBindingOverrides()
        {
            for (int i = 0; i < bindingArray.Length; i++) bindingArray[i].overridePath = null;
        }

        // {"bindings":[{"action":"Jump","index":0,"path":"<Keyboard>/x"}]}: index is the binding's index in its action.
        public string SaveBindingOverridesAsJson()
        {
            // This output differs from Unity's, which identifies each binding by its id and also
            // writes interactions and processors, so the two formats don't match.
            var list = new List<object>();
            foreach (var a in actionList)
                for (int i = 0; i < a.bindingIndices.Count; i++)
                {
                    var b = bindingArray[a.bindingIndices[i]];
                    if (!string.IsNullOrEmpty(b.overridePath)) list.Add(new { action = a.name, index = i, path = b.overridePath });
                }
            return JsonSerializer.Serialize(new { bindings = list }, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public void LoadBindingOverridesFromJson(string json)
        {
            RemoveAllBindingOverrides();
            using var doc = JsonDocument.Parse(json);
            if (!doc.RootElement.TryGetProperty("bindings", out var entries)) return;
            foreach (var e in entries.EnumerateArray())
            {
                var a = FindAction(e.GetProperty("action").GetString());
                int index = e.GetProperty("index").GetInt32();
                if (a != null && index >= 0 && index < a.bindingIndices.Count)
                    a.ApplyBindingOverride(index, e.GetProperty("path").GetString());
            }
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputActionMap> m_Maps = new List<InputActionMap>();


        public InputActionMap FindActionMap(string mapName) =>
            m_Maps.FirstOrDefault(m => string.Equals(m.name, mapName, StringComparison.OrdinalIgnoreCase));

        // "Map/Action", or an action name searched in every map.
        public InputAction FindAction(string actionName)
        {
            int slash = actionName.IndexOf('/');
            if (slash >= 0) return FindActionMap(actionName.Substring(0, slash))?.FindAction(actionName.Substring(slash + 1));
            return m_Maps.Select(m => m.FindAction(actionName)).FirstOrDefault(a => a != null);
        }

        public void Enable() { foreach (var m in m_Maps) m.Enable(); }
        public void Disable() { foreach (var m in m_Maps) m.Disable(); }

        // Reads the .inputactions JSON: {name, maps:[{name, actions:[{name,type,expectedControlType}],
        // bindings:[{name,path,action,isComposite,isPartOfComposite}]}]}.
        public static InputActionAsset FromJson(string json)
        {
            // Ids, interactions, processors, groups and control schemes in the JSON are ignored
            // here, while Unity reads them.
            var asset = CreateInstance<InputActionAsset>();
            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;
            asset.name = Str(root, "name") ?? "";
            if (!root.TryGetProperty("maps", out var maps)) return asset;
            foreach (var m in maps.EnumerateArray())
            {
                var map = new InputActionMap(Str(m, "name")) { asset = asset };
                if (m.TryGetProperty("actions", out var actions))
                    foreach (var a in actions.EnumerateArray())
                        map.actionList.Add(new InputAction(Str(a, "name"))
                        {
                            map = map,
                            isButton = Str(a, "type") == "Button",
                            expectedControlType = Str(a, "expectedControlType"),
                        });
                var bindings = new List<InputBinding>();
                if (m.TryGetProperty("bindings", out var bs))
                    foreach (var b in bs.EnumerateArray())
                    {
                        var binding = new InputBinding
                        {
                            name = Str(b, "name") ?? "",
                            path = Str(b, "path") ?? "",
                            action = Str(b, "action") ?? "",
                            isComposite = Bool(b, "isComposite"),
                            isPartOfComposite = Bool(b, "isPartOfComposite"),
                        };
                        map.FindAction(binding.action)?.bindingIndices.Add(bindings.Count);
                        bindings.Add(binding);
                    }
                map.bindingArray = bindings.ToArray();
                asset.m_Maps.Add(map);
            }
            return asset;
        }

        static string Str(JsonElement e, string key) =>
            e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        static bool Bool(JsonElement e, string key) =>
            e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.True;
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.action = action;
            reference.name = action?.ToString() ?? "";
            return reference;
        }
    }
}
