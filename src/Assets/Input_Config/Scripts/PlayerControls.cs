// The game's actions asset and its C# wrapper, in the style of the Input System's generated class.
// Maps UI, Scenario and InGame; every button action has binding 0 on the keyboard and binding 1 on the gamepad.
using UnityEngine.InputSystem;

/// <summary>
/// Builds one InputActionAsset from the Json text and exposes the UI and Scenario maps through
/// small wrappers that hold their actions. The InGame map has no wrapper and is reached only
/// through asset.
/// </summary>
public class PlayerControls
{
    /// <summary>
    /// The asset owns all three maps, so enabling or disabling it applies to every one of them.
    /// </summary>
    public InputActionAsset asset { get; }
    public UIActions UI { get; }
    public ScenarioActions Scenario { get; }

    public PlayerControls()
    {
        // Each construction parses Json anew, so two PlayerControls instances hold separate assets
        // whose enabled states do not affect each other.
        asset = InputActionAsset.FromJson(Json);
        // Maps and actions are found by the names written in Json. Renaming one there means
        // changing the matching string here as well, or the lookup finds nothing.
        UI = new UIActions(asset.FindActionMap("UI"));
        Scenario = new ScenarioActions(asset.FindActionMap("Scenario"));
    }

    /// <summary>
    /// Enable turns on every map at once, so a key bound in several maps reaches all of them: z
    /// drives Submit, Next and Jump, and escape drives both Skip and Pause.
    /// </summary>
    public void Enable() => asset.Enable();
    public void Disable() => asset.Disable();

    public class UIActions
    {
        /// <summary>
        /// All three names must exist in the UI map. Navigate reads a Vector2 from the arrow-key
        /// composite, the d-pad or the left stick, while Submit and Cancel are buttons.
        /// </summary>
        public UIActions(InputActionMap map)
        {
            Navigate = map.FindAction("Navigate");
            Submit = map.FindAction("Submit");
            Cancel = map.FindAction("Cancel");
        }

        public InputAction Navigate { get; }
        public InputAction Submit { get; }
        public InputAction Cancel { get; }
    }

    public class ScenarioActions
    {
        /// <summary>
        /// Skip uses escape on the keyboard and start on the gamepad, the same controls as Pause in
        /// the InGame map.
        /// </summary>
        public ScenarioActions(InputActionMap map)
        {
            Next = map.FindAction("Next");
            Skip = map.FindAction("Skip");
        }

        public InputAction Next { get; }
        public InputAction Skip { get; }
    }

    /// <summary>
    /// Each action's bindings are indexed in the order they are written, composites and their parts
    /// included. For Navigate and Move, index 0 is the Arrows composite, 1 to 4 are its up, down,
    /// left and right parts, 5 is the d-pad and 6 is the left stick. For Submit and Next, z is
    /// index 0, buttonSouth is 1 and enter is 2. Inserting or moving an entry shifts every index
    /// after it. The composite itself has an empty group, and only its parts are tagged Keyboard.
    /// </summary>
    const string Json = @"{
    ""name"": ""PlayerControls"",
    ""maps"": [
        {
            ""name"": ""UI"",
            ""actions"": [
                { ""name"": ""Navigate"", ""type"": ""Value"", ""expectedControlType"": ""Vector2"" },
                { ""name"": ""Submit"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""Cancel"", ""type"": ""Button"", ""expectedControlType"": ""Button"" }
            ],
            ""bindings"": [
                { ""name"": ""Arrows"", ""path"": ""2DVector"", ""action"": ""Navigate"", ""groups"": """", ""isComposite"": true },
                { ""name"": ""up"", ""path"": ""<Keyboard>/upArrow"", ""action"": ""Navigate"", ""groups"": ""Keyboard"", ""isPartOfComposite"": true },
                { ""name"": ""down"", ""path"": ""<Keyboard>/downArrow"", ""action"": ""Navigate"", ""groups"": ""Keyboard"", ""isPartOfComposite"": true },
                { ""name"": ""left"", ""path"": ""<Keyboard>/leftArrow"", ""action"": ""Navigate"", ""groups"": ""Keyboard"", ""isPartOfComposite"": true },
                { ""name"": ""right"", ""path"": ""<Keyboard>/rightArrow"", ""action"": ""Navigate"", ""groups"": ""Keyboard"", ""isPartOfComposite"": true },
                { ""name"": """", ""path"": ""<Gamepad>/dpad"", ""action"": ""Navigate"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Gamepad>/leftStick"", ""action"": ""Navigate"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Keyboard>/z"", ""action"": ""Submit"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/buttonSouth"", ""action"": ""Submit"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Keyboard>/enter"", ""action"": ""Submit"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Keyboard>/x"", ""action"": ""Cancel"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/buttonEast"", ""action"": ""Cancel"", ""groups"": ""Gamepad"" }
            ]
        },
        {
            ""name"": ""Scenario"",
            ""actions"": [
                { ""name"": ""Next"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""Skip"", ""type"": ""Button"", ""expectedControlType"": ""Button"" }
            ],
            ""bindings"": [
                { ""name"": """", ""path"": ""<Keyboard>/z"", ""action"": ""Next"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/buttonSouth"", ""action"": ""Next"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Keyboard>/enter"", ""action"": ""Next"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Keyboard>/escape"", ""action"": ""Skip"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/start"", ""action"": ""Skip"", ""groups"": ""Gamepad"" }
            ]
        },
        {
            ""name"": ""InGame"",
            ""actions"": [
                { ""name"": ""Move"", ""type"": ""Value"", ""expectedControlType"": ""Vector2"" },
                { ""name"": ""Jump"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""Attack"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""Slash"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""Backstep"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""UseSubWeapon"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""ChangeSubWeapon"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""Pause"", ""type"": ""Button"", ""expectedControlType"": ""Button"" }
            ],
            ""bindings"": [
                { ""name"": ""Arrows"", ""path"": ""2DVector"", ""action"": ""Move"", ""groups"": """", ""isComposite"": true },
                { ""name"": ""up"", ""path"": ""<Keyboard>/upArrow"", ""action"": ""Move"", ""groups"": ""Keyboard"", ""isPartOfComposite"": true },
                { ""name"": ""down"", ""path"": ""<Keyboard>/downArrow"", ""action"": ""Move"", ""groups"": ""Keyboard"", ""isPartOfComposite"": true },
                { ""name"": ""left"", ""path"": ""<Keyboard>/leftArrow"", ""action"": ""Move"", ""groups"": ""Keyboard"", ""isPartOfComposite"": true },
                { ""name"": ""right"", ""path"": ""<Keyboard>/rightArrow"", ""action"": ""Move"", ""groups"": ""Keyboard"", ""isPartOfComposite"": true },
                { ""name"": """", ""path"": ""<Gamepad>/dpad"", ""action"": ""Move"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Gamepad>/leftStick"", ""action"": ""Move"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Keyboard>/z"", ""action"": ""Jump"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/buttonSouth"", ""action"": ""Jump"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Keyboard>/x"", ""action"": ""Attack"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/buttonWest"", ""action"": ""Attack"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Keyboard>/c"", ""action"": ""Slash"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/buttonNorth"", ""action"": ""Slash"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Keyboard>/a"", ""action"": ""Backstep"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/buttonEast"", ""action"": ""Backstep"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Keyboard>/s"", ""action"": ""UseSubWeapon"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/rightShoulder"", ""action"": ""UseSubWeapon"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Keyboard>/d"", ""action"": ""ChangeSubWeapon"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/leftShoulder"", ""action"": ""ChangeSubWeapon"", ""groups"": ""Gamepad"" },
                { ""name"": """", ""path"": ""<Keyboard>/escape"", ""action"": ""Pause"", ""groups"": ""Keyboard"" },
                { ""name"": """", ""path"": ""<Gamepad>/start"", ""action"": ""Pause"", ""groups"": ""Gamepad"" }
            ]
        }
    ]
}";
}
