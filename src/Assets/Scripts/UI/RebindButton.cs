/*
 * Lets the player rebind one input action's keyboard or gamepad binding, and shows the current
 * binding as text or as a gamepad icon. Starting a rebind finds the binding by scheme and runs an
 * interactive rebinding operation while an overlay waits for input; on completion or cancel the
 * overlay is hidden and the operation disposed. Only completion refreshes the displayed binding,
 * which is also refreshed each time the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class RebindButton : MonoBehaviour
{
    // Inspector values.
    [SerializeField]
    private InputActionReference inputActionRef = default;
    [SerializeField]
    private InputBinding.DisplayStringOptions displayStringOptions = default;
    [Space]
    [SerializeField]
    private Text displayTextForKeyboard = default;
    [SerializeField]
    private Image displayImageForGamepad = default;
    [SerializeField]
    private GamepadIcons gamepadIcons = default;
    [SerializeField]
    private GameObject overlay = default;
    [SerializeField]
    private Text overlayText = default;

    [Header("Selection")]
    [SerializeField]
    private Color selectColor = default;

    // Non-serialized fields.
    private InputActionRebindingExtensions.RebindingOperation rebindingOperation = default;
    int horizontalIndex = default;
    bool isFocusing = default;

    void OnEnable()
    {
        this.UpdateBindingDisplay();
    }

    void OnDestroy()
    {
        // Disposes any unfinished rebinding operation so it does not outlive the component.
        this.rebindingOperation?.Dispose();
    }

    #region Binding Keyboard

    [ContextMenu("Start Binding Keyboard")]
    public void StartRebindingOfKeyboard()
    {
        // The rebind only starts when the action has a keyboard binding; otherwise nothing
        // happens.
        int keyboardIndex = this.GetBindingIndex("Keyboard");

        if (keyboardIndex != -1)
        {
            this.rebindingOperation?.Dispose();
            // Only keyboard controls count: arrows, Print Screen and the any-key control are
            // excluded, and Escape cancels. After a match the operation waits 0.1 seconds for a
            // better one before completing.
            this.rebindingOperation = inputActionRef.action.PerformInteractiveRebinding(keyboardIndex)
                .WithControlsHavingToMatchPath("<Keyboard>")
                .WithBindingGroup("Keyboard")
                .WithControlsExcluding("<Keyboard>/leftArrow")
                .WithControlsExcluding("<Keyboard>/rightArrow")
                .WithControlsExcluding("<Keyboard>/upArrow")
                .WithControlsExcluding("<Keyboard>/downArrow")
                .WithControlsExcluding("<Keyboard>/printScreen")
                .WithControlsExcluding("<Keyboard>/anyKey")
                .WithCancelingThrough("<Keyboard>/escape")
                .OnMatchWaitForAnother(0.1f)
                .OnCancel(operation => CancelRebind())
                .OnComplete(operation => CompleteRebind())
                .Start();

            // The overlay stays up until CompleteRebind or CancelRebind hides it.
            this.overlay.SetActive(true);
            this.UpdateOverlayText();
        }
    }

    #endregion

    #region Binding Gamepad
    [ContextMenu("Start Binding Gamepad")]
    public void StartRebindingOfGamepad()
    {
        int gamepadIndex = this.GetBindingIndex("Gamepad");

        if (gamepadIndex != -1)
        {
            this.rebindingOperation?.Dispose();
            // Restricted to gamepad controls, excluding both sticks and their directions; the
            // Start button cancels.
            this.rebindingOperation = inputActionRef.action.PerformInteractiveRebinding(gamepadIndex)
                                        .WithControlsHavingToMatchPath("<Gamepad>")
                                        .WithBindingGroup("Gamepad")
                                        .WithControlsExcluding("<Gamepad>/leftStick")
                                        .WithControlsExcluding("<Gamepad>/leftStick/up")
                                        .WithControlsExcluding("<Gamepad>/leftStick/down")
                                        .WithControlsExcluding("<Gamepad>/leftStick/left")
                                        .WithControlsExcluding("<Gamepad>/leftStick/right")
                                        .WithControlsExcluding("<Gamepad>/rightStick")
                                        .WithControlsExcluding("<Gamepad>/rightStick/up")
                                        .WithControlsExcluding("<Gamepad>/rightStick/down")
                                        .WithControlsExcluding("<Gamepad>/rightStick/left")
                                        .WithControlsExcluding("<Gamepad>/rightStick/right")
                                        .WithCancelingThrough("<Gamepad>/start")
                                        .OnMatchWaitForAnother(0.1f)
                                        .OnCancel(operation => CancelRebind())
                                        .OnComplete(operation => CompleteRebind())
                                        .Start();

            this.overlay.SetActive(true);
            this.UpdateOverlayText();
        }
    }
    #endregion

    #region Get Data
    /// <summary>
    /// Returns the first binding whose path contains the scheme text, e.g. "&lt;Keyboard&gt;/space"
    /// matches "Keyboard", or -1 if none does.
    /// </summary>
    private int GetBindingIndex(string scheme)
    {
        int count = inputActionRef.action.bindings.Count;

        for (int i = 0; i < count; i++)
        {
            if (inputActionRef.action.bindings[i].path.Contains(scheme))
                return i;
        }

        return -1;
    }

    private void UpdateBindingDisplay()
    {
        int index = this.GetBindingIndex("Keyboard");

        this.displayTextForKeyboard.text = inputActionRef.action.GetBindingDisplayString(index, displayStringOptions);

        string deviceLayoutName;
        string controlPath;
        int gamepadIndex = this.GetBindingIndex("Gamepad");

        // For the gamepad only the control path is used: it is looked up in gamepadIcons, so a
        // path with no icon leaves the image without a sprite.
        inputActionRef.action.GetBindingDisplayString(gamepadIndex, out deviceLayoutName, out controlPath, displayStringOptions);
        this.displayImageForGamepad.sprite = gamepadIcons.GetSprite(controlPath);
    }

    private void UpdateOverlayText()
    {
        // Names the expected control type when the operation has one, otherwise shows a generic
        // prompt.
        overlayText.text = !string.IsNullOrEmpty(rebindingOperation.expectedControlType)
            ? $"Waiting for {rebindingOperation.expectedControlType} input..."
            : $"Waiting for input...";
    }
    #endregion

    #region Control Action
    private void CompleteRebind()
    {
        this.overlay.SetActive(false);
        // The new binding is already applied when the operation completes, so only the display
        // needs refreshing after disposal.
        this.rebindingOperation.Dispose();

        this.UpdateBindingDisplay();
    }

    private void CancelRebind()
    {
        this.overlay.SetActive(false);
        // A cancel leaves the binding unchanged, so the display is not refreshed.
        this.rebindingOperation.Dispose();
    }
    #endregion

    /// <summary>
    /// Sprites for each gamepad control, looked up by control path.
    /// </summary>
    [System.Serializable]
    public struct GamepadIcons
    {
        public Sprite buttonSouth;
        public Sprite buttonNorth;
        public Sprite buttonEast;
        public Sprite buttonWest;
        public Sprite startButton;
        public Sprite selectButton;
        public Sprite leftTrigger;
        public Sprite rightTrigger;
        public Sprite leftShoulder;
        public Sprite rightShoulder;
        public Sprite dpad;
        public Sprite dpadUp;
        public Sprite dpadDown;
        public Sprite dpadLeft;
        public Sprite dpadRight;
        public Sprite leftStick;
        public Sprite rightStick;
        public Sprite leftStickPress;
        public Sprite rightStickPress;

        /// <summary>
        /// Maps a control path such as "dpad/up" or "buttonSouth" to its sprite, returning null for
        /// any path not listed.
        /// </summary>
        public Sprite GetSprite(string controlPath)
        {
            switch (controlPath)
            {
                case "buttonSouth": return buttonSouth;
                case "buttonNorth": return buttonNorth;
                case "buttonEast": return buttonEast;
                case "buttonWest": return buttonWest;
                case "start": return startButton;
                case "select": return selectButton;
                case "leftTrigger": return leftTrigger;
                case "rightTrigger": return rightTrigger;
                case "leftShoulder": return leftShoulder;
                case "rightShoulder": return rightShoulder;
                case "dpad": return dpad;
                case "dpad/up": return dpadUp;
                case "dpad/down": return dpadDown;
                case "dpad/left": return dpadLeft;
                case "dpad/right": return dpadRight;
                case "leftStick": return leftStick;
                case "rightStick": return rightStick;
                case "leftStickPress": return leftStickPress;
                case "rightStickPress": return rightStickPress;
                default:
                    return null;
            }
        }
    }
}
