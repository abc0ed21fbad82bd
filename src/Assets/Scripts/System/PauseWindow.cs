/*
 * Drives a pause menu navigated with UI input. ShowWindow activates the window, which rebuilds the
 * list of active buttons in OnEnable, and raises the pause event. After two fixed-update waits it
 * selects the first button and enables input handling. Update moves the selection up or down
 * through the active buttons and invokes the selected button's click on submit. Both hide methods
 * deactivate the window, whose OnDisable clears the selection and the ready flag, and then raise
 * the unpause event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PauseWindow : MonoBehaviour
{
    [Header("Contents")]
    [SerializeField] private Button[] buttons;
    [SerializeField] private GameObject contentsHolder;

    [Header("Sound")]
    [SerializeField] private AudioClip decideSound;
    [SerializeField] private AudioClip cancelSound;
    [SerializeField] private AudioClip cursorSound;

    [Header("Events")]
    [SerializeField] private BoolEventChannelSO pauseEvent;

    private List<Button> activatedButtons;
    /// <summary>
    /// Indexes activatedButtons, not buttons; ShowWindow resets it to 0.
    /// </summary>
    private int buttonIndex;

    /// <summary>
    /// Stays false until DelayUntilButtonSelected has selected a button, so Update ignores input
    /// until then.
    /// </summary>
    private bool isReadyToControl;

    private PlayerControls playerControls;

    private void Awake()
    {
        playerControls = new PlayerControls();

    }
    private void OnEnable()
    {
        playerControls.Enable();
        activatedButtons = new List<Button>();

        for (int i = 0; i < buttons.Length; i++)
        {
            // Only buttons active when the window is enabled can be navigated; a button activated
            // later requires the window to be re-enabled.
            if (buttons[i].gameObject.activeSelf)
                activatedButtons.Add(buttons[i]);
        }
    }

    private void OnDisable()
    {
        playerControls.Disable();
        isReadyToControl = false;

        EventSystem.current.SetSelectedGameObject(null);
    }

    private void Update()
    {
        if (!isReadyToControl) return;

        Vector2 inputAxis = Singleton<InputManager>.Instance.ReadUINavigate(playerControls);
        if(Singleton<InputManager>.Instance.WasPressedUINavigate(playerControls))
        {
            // The vertical axis must pass ±0.4. The index stops at either end with no wrap-around,
            // and the cursor sound plays only when the index moves.
            if (inputAxis.y > 0.4f)
            {
                if (buttonIndex > 0)
                {
                    buttonIndex--;
                    activatedButtons[buttonIndex].Select();
                    Singleton<AudioManager>.Instance.PlaySoundEffect(cursorSound);
                }
            }
            else if (inputAxis.y < -0.4f)
            {
                if (buttonIndex < activatedButtons.Count - 1)
                {
                    buttonIndex++;
                    activatedButtons[buttonIndex].Select();
                    Singleton<AudioManager>.Instance.PlaySoundEffect(cursorSound);
                }
            }
        }

        if(Singleton<InputManager>.Instance.WasPressedUISubmit(playerControls) && EventSystem.current.currentSelectedGameObject != null)
        {
            // Uses the EventSystem's current selection rather than buttonIndex, so that object
            // must carry a Button component.
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
        }
    }

    public void HideWindow()
    {
        gameObject.SetActive(false);
        contentsHolder.SetActive(false);
        Singleton<AudioManager>.Instance.PlaySoundEffect(decideSound);

        pauseEvent.RiseEvent(false);
    }

    public void HideWindowWhenCancel()
    {
        gameObject.SetActive(false);
        contentsHolder.SetActive(false);
        Singleton<AudioManager>.Instance.PlaySoundEffect(cancelSound);

        pauseEvent.RiseEvent(false);
    }

    public void ShowWindow()
    {
        // Activated first because OnEnable builds activatedButtons and StartCoroutine needs an
        // active object.
        gameObject.SetActive(true);
        contentsHolder.SetActive(true);

        buttonIndex = 0;
        StartCoroutine(DelayUntilButtonSelected(buttons[buttonIndex]));


        Singleton<AudioManager>.Instance.PlaySoundEffect(decideSound);

        pauseEvent.RiseEvent(true);
    }


    public void Pause(bool value)
    {
        pauseEvent.RiseEvent(value);
    }

    private IEnumerator DelayUntilButtonSelected(Button target)
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        target.Select();
        isReadyToControl = true;
    }
}
