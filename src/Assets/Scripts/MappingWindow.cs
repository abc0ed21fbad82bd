/*
 * Lets the player rebind the in-game actions one at a time, with the list driven by UI navigation
 * input rather than by pointer. Open stores the action map and a close callback, then InitKey
 * fills each ConfigKey row from the binding for the current device, gamepad or keyboard as
 * reported by the config manager. Pressing submit sets isConfig, which makes Update ignore input
 * while the StartRebinding coroutine runs an interactive rebind. When the rebind completes,
 * CheckDuplicate swaps away any clash and the row is redrawn. Cancel runs Close, which hands
 * control back through the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class MappingWindow : MonoBehaviour
{
	/// <summary>
	/// Row currently highlighted; it indexes keys and rebindData in parallel, so both arrays must
	/// line up entry by entry.
	/// </summary>
	private int index;
	/// <summary>
	/// True from submit until the rebinding coroutine finishes; while set, Update returns at once,
	/// so the highlighted row cannot change and the completion handler writes to the row that
	/// started the rebind.
	/// </summary>
	private bool isConfig;

	private PlayerControls playerControls;

	private InputActionMap inGameActionMap;
	/// <summary>
	/// Live interactive rebind, if any; the completion handlers dispose it and set it back to null.
	/// </summary>
	private InputActionRebindingExtensions.RebindingOperation rebindingOperation;

	/// <summary>
	/// Entry i names the action shown by keys[i]; InitKey reads one entry per key, so this array
	/// needs at least as many entries as keys.
	/// </summary>
	[SerializeField] private RebindData[] rebindData;
	[SerializeField] private ConfigKey[] keys;
	[SerializeField] private KeyConfigManager configManager;

	private Action functionOnClose;
	private Coroutine coroutine;

    [Header("UI")]
    [SerializeField] private TMPro.TMP_Text description;

    [Header("Sounds")]
    [SerializeField] private AudioClip cursorSound;
    [SerializeField] private AudioClip decideSound;
    [SerializeField] private AudioClip cancelSound;

    public void Open(InputActionMap inGameActionMap, Action functionOnClose, bool isGamePad)
	{
		this.inGameActionMap = inGameActionMap;
		this.functionOnClose = functionOnClose;

		gameObject.SetActive(true);
		description.gameObject.SetActive(false);

		if (playerControls == null)
			playerControls = new PlayerControls();
		playerControls.Enable();

		index = 0;

        InitKey();
    }

    void Update()
	{
		if (isConfig)
		{
			return;
		}

		Vector2 moveInput = InputManager.Instance.ReadUINavigate(playerControls);
		if (InputManager.Instance.WasPressedUINavigate(playerControls))
		{
			// Input counts only past 0.4 on the vertical axis; positive y moves the highlight up
			// one row, and the top and bottom rows do not wrap.
			if (moveInput.y > 0.4f)
			{
				if (index > 0)
				{
					keys[index].UnSelect();
					index--;
					keys[index].Select();
					AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
			}
			else if (moveInput.y < -0.4f)
			{
				if (index < keys.Length - 1)
				{
					keys[index].UnSelect();
					index++;
					keys[index].Select();
					AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
			}
		}

		if (InputManager.Instance.WasPressedUISubmit(playerControls))
		{
			isConfig = true;

			// Any earlier rebinding coroutine is stopped before the new one starts, so only one
			// writes to the shared operation and flags.
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
				coroutine = null;
			}

			coroutine = StartCoroutine(StartRebinding(rebindData[index]));
			AudioManager.Instance.PlaySoundEffect(decideSound);
		}

		if (InputManager.Instance.WasPressedUICancel(playerControls))
		{
            AudioManager.Instance.PlaySoundEffect(cancelSound);
            Close();
		}
	}

	void InitKey()
	{
		for (int i = 0; i < keys.Length; i++)
		{
			// The binding shown is the first one on the action whose path contains the device
			// name; the row shows its override path when one exists, otherwise its default path.
			InputAction action = inGameActionMap.FindAction(rebindData[i].actionName);

			int bindingIndex = 0;
            if (configManager.IsGamePad)
            {
                bindingIndex = GetBindingIndex("Gamepad", action);
            }
            else
            {
                bindingIndex = GetBindingIndex("Keyboard", action);
            }

			string path = action.bindings[bindingIndex].overridePath;
			if (string.IsNullOrEmpty(path))
			{
				path = action.bindings[bindingIndex].path;
			}

			keys[i].Init(configManager.IsGamePad);
			if (configManager.IsGamePad)
			{
				keys[i].ChangeImage(configManager.GetKeyImg(path));
			}
			else
			{
				keys[i].ChangeText(action.bindings[bindingIndex].effectivePath);
			}

		}

		index = 0;
		keys[index].Select();
	}

	IEnumerator StartRebinding(RebindData data)
	{
        description.text = $"Press a button for '{data.actionName}'";
        description.gameObject.SetActive(true);
		bool isComplete = false;
		// The operation starts only at the end of the frame, after the frame in which submit was
		// pressed.
		yield return new WaitForEndOfFrame();

		rebindingOperation?.Cancel();

		InputAction action = inGameActionMap.FindAction(data.actionName);

		if (configManager.IsGamePad)
		{
			int bindingIndex = GetBindingIndex("Gamepad", action);
			// The override in place before the rebind is kept so CheckDuplicate can hand it to
			// whichever action clashes with the new choice.
			string prevPath = action.bindings[bindingIndex].overridePath;
			// Only controls on the matching device can be picked, the new path is written into
			// that device's binding group, and the listed sticks, d-pad and menu buttons cannot be
			// picked; after a match the operation waits 0.1 seconds for a better one.
			rebindingOperation = action.PerformInteractiveRebinding(bindingIndex)
				.WithControlsHavingToMatchPath("<Gamepad>")
				.WithBindingGroup("Gamepad")
				.WithControlsExcluding("<Gamepad>/leftStick")
				.WithControlsExcluding("<Gamepad>/rightStick")
				.WithControlsExcluding("<Gamepad>/dpad")
				.WithControlsExcluding("<Gamepad>/start")
				.WithControlsExcluding("<Gamepad>/select")
				.WithControlsExcluding("<Gamepad>/leftStickPress")
				.WithControlsExcluding("<Gamepad>/rightStickPress")
				.OnMatchWaitForAnother(0.1f)
				.OnComplete(operation =>
				{
					CheckDuplicate(action, bindingIndex, prevPath);
					rebindingOperation.Dispose();
					rebindingOperation = null;

					keys[index].ChangeImage(configManager.GetKeyImg(operation.action.bindings[bindingIndex].overridePath));
					isComplete = true;
				}).Start();
		}
		else
		{
			int bindingIndex = GetBindingIndex("Keyboard", action);
			string prevPath = action.bindings[bindingIndex].overridePath;
			rebindingOperation = action.PerformInteractiveRebinding(bindingIndex)
				.WithControlsHavingToMatchPath("<Keyboard>")
				.WithBindingGroup("Keyboard")
				.WithControlsExcluding("<Keyboard>/upArrow")
				.WithControlsExcluding("<Keyboard>/downArrow")
				.WithControlsExcluding("<Keyboard>/leftArrow")
				.WithControlsExcluding("<Keyboard>/rightArrow")
				.WithControlsExcluding("<Keyboard>/escape")
				.WithControlsExcluding("<Keyboard>/anyKey")
				.OnMatchWaitForAnother(0.1f)
				.OnComplete(operation =>
				{
					CheckDuplicate(action, bindingIndex, prevPath);
					rebindingOperation.Dispose();
					rebindingOperation = null;

					keys[index].ChangeText(operation.action.bindings[bindingIndex].effectivePath);
					isComplete = true;
				}).Start();
		}

		// After the rebind finishes, a further half second passes before navigation input is read
		// again and the prompt is hidden.
		yield return new WaitUntil(() => isComplete);
		yield return new WaitForSeconds(0.5f);

		isConfig = false;
        description.gameObject.SetActive(false);
	}

	/// <summary>
	/// Swaps bindings when the new path is already used by another action, giving that action the
	/// path this one had before. For example, if Jump had no override on Space and is rebound to Z,
	/// which Attack uses, prevPath falls back to Jump's default path Space, Attack is overridden to
	/// Space and its row redrawn. Only the first clash found is handled.
	/// </summary>
	void CheckDuplicate(InputAction action, int bindingIndex, string prevPath)
	{
		InputBinding newBinding = action.bindings[bindingIndex];

		for (int i = 0; i <inGameActionMap.bindings.Count; i++)
		{
			InputBinding binding = inGameActionMap.bindings[i];

			// Bindings of the rebound action itself, matched by action name, are never treated as
			// clashes.
			if (binding.action == newBinding.action)
			{
				continue;
			}

			if (binding.effectivePath == newBinding.effectivePath)
			{
				if (string.IsNullOrEmpty(prevPath))
				{
					prevPath = newBinding.path;
				}

				InputAction duplicateAction = inGameActionMap.FindAction(binding.action);
				duplicateAction.ApplyBindingOverride(GetBindingIndex(configManager.IsGamePad ? "Gamepad" : "Keyboard", duplicateAction), prevPath);

				// The row to redraw is found by action name, so an action with no rebindData entry
				// has its binding changed but no row updated.
				for (int j = 0; j < rebindData.Length; j++)
				{
					if (rebindData[j].actionName == binding.action)
					{
						if (configManager.IsGamePad)
						{
							keys[j].ChangeImage(configManager.GetKeyImg(prevPath));
						}
						else
						{
							keys[j].ChangeText(prevPath);
						}
					}
				}

				break;
			}
		}
	}

    /// <summary>
    /// Returns the index of the first binding whose path contains deviceName as plain text, for
    /// example "&lt;Gamepad&gt;/buttonSouth" for "Gamepad", or -1 when none does; callers index
    /// bindings with the result directly.
    /// </summary>
    int GetBindingIndex(string deviceName, InputAction inputAction)
    {
        int count = inputAction.bindings.Count;

        for (int i = 0; i < count; i++)
        {
            if (inputAction.bindings[i].path.Contains(deviceName))
            {
                return i;
            }
        }

        return -1;
    }

	public void Close()
	{
		// The shared controls are disabled before the callback runs, so the caller can turn its
		// own input back on.
		playerControls.Disable();

        functionOnClose?.Invoke();
		gameObject.SetActive(false);
	}

    /// <summary>
    /// Links an action name in the in-game map to a row in this window.
    /// </summary>
    [Serializable]
    public struct RebindData
    {
        public string actionName;
        public Sprite sprite;
    }
}
