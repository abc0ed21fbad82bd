/*
 * Wraps Input System queries in a Singleton<InputManager> subclass that is kept across scene
 * loads. UI and scenario actions are read through a given PlayerControls instance, gameplay
 * actions through the InputAction passed in, and each method returns that action's value or its
 * state for this frame. ActiveVibration runs a timed rumble on the current gamepad.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputManager : Singleton<InputManager>
{
    private bool isAvailable = true;
    private bool isPlayMode = true;

    /// <summary>
    /// A public six-entry int array initialised to 0 through 5.
    /// </summary>
    public int[] m_MappingKey = new int[] { 0, 1, 2, 3, 4, 5 };

    protected override void Awake()
    {
        // Keeps this object alive when scenes change.
        DontDestroyOnLoad(this);
    }

    public void PlayLock(bool value)
    {
    }

    public void InputLock(bool value)
    {
    }

    public bool GetInputLock()
    {
        // Returns the inverse of isAvailable.
        return !isAvailable;
    }

    public Vector2 ReadUINavigate(PlayerControls playerControls) 
    {
        return playerControls.UI.Navigate.ReadValue<Vector2>();
    }

    public bool WasPressedUINavigate(PlayerControls playerControls)
    {
        return playerControls.UI.Navigate.WasPressedThisFrame();
    }

    public bool WasReleasedUINavigate(PlayerControls playerControls)
    {
        return playerControls.UI.Navigate.WasReleasedThisFrame();
    }

    public bool WasPressedUISubmit(PlayerControls playerControls)
    {
        return playerControls.UI.Submit.WasPressedThisFrame();
    }

    public bool WasPressedUICancel(PlayerControls playerControls)
    {
        return playerControls.UI.Cancel.WasPressedThisFrame();
    }

    public bool WasPerformedScenarioNext(PlayerControls playerControls)
    {
        return playerControls.Scenario.Next.WasPerformedThisFrame();
    }

    public bool WasPerformedScenarioSkip(PlayerControls playerControls)
    {
        return playerControls.Scenario.Skip.WasPerformedThisFrame();
    }

    public Vector2 ReadMoveNavigate(InputAction inputAction)
    {
        return inputAction.ReadValue<Vector2>();
    }

    public bool WasPerformedMultipleSlash(InputAction inputAction)
    {
        // Performed-this-frame is true only on the frame the action completes, while IsPressed
        // stays true for as long as the control is held.
        return inputAction.WasPerformedThisFrame();
    }

    public bool isPressedMultipleSlash(InputAction inputAction)
    {
        return inputAction.IsPressed();
    }

    public bool WasPerformedBackstep(InputAction inputAction)
    {
        return inputAction.WasPerformedThisFrame();
    }

    public bool WasPerformedAttack(InputAction inputAction)
    {
        return inputAction.WasPerformedThisFrame();
    }

    public bool isPressedAttack(InputAction inputAction)
    {
        return inputAction.IsPressed();
    }

    public bool WasPerformedJump(InputAction inputAction)
    {
        return inputAction.WasPerformedThisFrame();
    }

    public bool isPressedJump(InputAction inputAction)
    {
        return inputAction.IsPressed();
    }

    /// <summary>
    /// WasPressedThisFrame is true on the frame the control crosses its press threshold, regardless
    /// of any interactions.
    /// </summary>
    public bool WasPressedChangeSubWeapon(InputAction inputAction)
    {
        return inputAction.WasPressedThisFrame();
    }

    public bool WasPressedUseSubWeapon(InputAction inputAction)
    {
        return inputAction.WasPressedThisFrame();
    }
    public bool isPressedUseSubWeapon(InputAction inputAction)
    {
        return inputAction.IsPressed();
    }

    public bool WasPressedGamePause(InputAction inputAction) 
    {
        return inputAction.WasPressedThisFrame();
    }

    public void Init()
    {
    }

    public bool ShowControllerSurpport()
    {
        return true;
    }

    public void ActiveVibration(float amplitudeHigh, float amplitudeLow, float duration)
    {
        // Nothing happens when no gamepad is connected.
        if (Gamepad.current != null)
            StartCoroutine(Vibrate(Gamepad.current, amplitudeHigh, amplitudeLow, duration));
    }

    private System.Collections.IEnumerator Vibrate(Gamepad pad, float amplitudeHigh, float amplitudeLow, float duration)
    {
        // The Input System takes the low-frequency motor speed first and the high-frequency speed
        // second, which is why the arguments are swapped here.
        pad.SetMotorSpeeds(amplitudeLow, amplitudeHigh);
        yield return new WaitForSeconds(duration);
        // WaitForSeconds counts scaled time, so the motors keep running while timeScale is 0. An
        // earlier rumble's reset also stops any rumble started after it.
        pad.ResetHaptics();
    }
}
