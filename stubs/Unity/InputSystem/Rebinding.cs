// Stand-in for the Input System's InputActionRebindingExtensions: binding overrides, display strings, interactive rebinding.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            action.map.bindingArray[action.bindingIndices[bindingIndex]].overridePath = path;
        }

        public static string GetBindingDisplayString(this InputAction action, int bindingIndex,
            InputBinding.DisplayStringOptions options = default)
        {
            return action.GetBindingDisplayString(bindingIndex, out _, out _, options);
        }

        // "<Keyboard>/upArrow" gives "Up Arrow" with layout "Keyboard" and control path "upArrow"; a composite joins its parts.
        public static string GetBindingDisplayString(this InputAction action, int bindingIndex, out string deviceLayoutName,
            out string controlPath, InputBinding.DisplayStringOptions options = default)
        {
            var bindings = action.bindings;
            var binding = bindings[bindingIndex];
            if (binding.isComposite)
            {
                deviceLayoutName = controlPath = null;
                var parts = new List<string>();
                for (int i = bindingIndex + 1; i < bindings.Count && bindings[i].isPartOfComposite; i++)
                    parts.Add(action.GetBindingDisplayString(i, options));
                return string.Join("/", parts);
            }
            // The override path is used whatever the options say, so IgnoreBindingOverrides has no
            // effect in this stub, whereas Unity then shows the binding's original path.
            var path = binding.effectivePath;
            if (!InputSystem.Split(path, out deviceLayoutName, out controlPath) || controlPath.Length == 0)
                return path ?? "";
            return InputControl.DisplayName(controlPath);
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex)
        {
            return new RebindingOperation(action, bindingIndex);
        }

        // Once started, takes the next button pressed that passes the filters as the binding's override path.
        public sealed class RebindingOperation : IDisposable
        {
            readonly int m_BindingIndex;
            readonly List<string> m_MatchPaths = new List<string>();
            readonly List<string> m_ExcludePaths = new List<string>();
            readonly List<string> m_CancelPaths = new List<string>();
            float m_WaitSeconds;
            Action<RebindingOperation> m_OnComplete, m_OnCancel;
            ButtonControl m_Candidate;
            int m_FramesLeft;
            bool m_Started;

            internal RebindingOperation(InputAction action, int bindingIndex)
            {
                this.action = action;
                m_BindingIndex = bindingIndex;
                expectedControlType = action.expectedControlType;
            }

            public InputAction action { get; }
            public string expectedControlType { get; }

            public RebindingOperation WithControlsHavingToMatchPath(string path) { m_MatchPaths.Add(path); return this; }
            public RebindingOperation WithControlsExcluding(string path) { m_ExcludePaths.Add(path); return this; }
            public RebindingOperation WithCancelingThrough(string path) { m_CancelPaths.Add(path); return this; }
            // The binding index is always given here, so the group picks nothing more.
            public RebindingOperation WithBindingGroup(string group) => this;
            public RebindingOperation OnMatchWaitForAnother(float seconds) { m_WaitSeconds = seconds; return this; }
            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { m_OnComplete = callback; return this; }
            public RebindingOperation OnCancel(Action<RebindingOperation> callback) { m_OnCancel = callback; return this; }

            public RebindingOperation Start()
            {
                if (m_Started) return this;
                m_Started = true;
                m_Candidate = null;
                InputSystem.rebinds.Add(this);
                return this;
            }

            public void Cancel()
            {
                if (!m_Started) return;
                Stop();
                m_OnCancel?.Invoke(this);
            }

            public void Dispose() => Stop();

            void Stop()
            {
                m_Started = false;
                InputSystem.rebinds.Remove(this);
            }

            // Runs in the input update after the devices took this frame's presses.
            internal void Update()
            {
                // Only buttons are candidates here, and expectedControlType filters nothing.
                // Unity's rebinding also takes axes and sticks, and it considers only controls of
                // the expected type.
                foreach (var button in InputSystem.ButtonsPressedThisFrame())
                {
                    if (m_CancelPaths.Any(p => InputSystem.Matches(p, button))) { Cancel(); return; }
                    if (m_MatchPaths.Count > 0 && !m_MatchPaths.Any(p => InputSystem.Matches(p, button))) continue;
                    if (m_ExcludePaths.Any(p => InputSystem.Matches(p, button))) continue;
                    if (m_Candidate == null)
                    {
                        m_Candidate = button;
                        // The first passing button is kept, and the wait is counted in frames at
                        // 60 per second. For example, 0.1 s gives Ceiling(6 - 0.001) = 6, so the
                        // rebind completes 6 frames after the press, and 0 s completes in the same
                        // frame. Unity waits in real time and may switch to a stronger candidate
                        // meanwhile.
                        m_FramesLeft = (int)Math.Ceiling(m_WaitSeconds * 60f - 0.001f);
                    }
                    break;
                }
                if (m_Candidate != null && m_FramesLeft-- <= 0) Complete();
            }

            void Complete()
            {
                var path = "<" + m_Candidate.device.layout + ">/" + m_Candidate.controlPath;
                action.ApplyBindingOverride(m_BindingIndex, path);
                Stop();
                m_OnComplete?.Invoke(this);
            }
        }
    }
}
