/*
 * Runs a vertical list of BGM buttons from the game's input wrapper instead of the EventSystem's
 * own navigation. Update moves an index up and down, selects and scrolls to that button and plays
 * a cursor sound. Submit toggles playback through the BGMButton on the selected button, and
 * currButton remembers the last one started. Open must run first to store the close callback and
 * make the first selection. Cancel disables input and starts a fade coroutine that stops any
 * playing track, hides the window and runs the callback while the screen is dark.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CollectionBGM : WindowUI
{
    /// <summary>
    /// Separate backdrop shown in Open and hidden only after the fade-out has finished.
    /// </summary>
    [SerializeField] private GameObject backgroundObject;
    [Header("Buttons")]
    [SerializeField] private Selectable[] buttons;
    private InputActionMap inGameActionMap;
    [Header("Sounds")]
    [SerializeField] private AudioClip cursorSound;
    [SerializeField] private AudioClip decideSound;
    [SerializeField] private AudioClip cancelSound;

    public UIScrolling m_Scroll;
    /// <summary>
    /// Index into buttons of the current selection; Open resets it to 0 and the bounds checks in
    /// Update keep it in range.
    /// </summary>
    int buttonIndex;
    PlayerControls playerControls;
    System.Action functionOnClose;

    bool isInitialized = false;
    /// <summary>
    /// Button whose BGM was last started by submit, or null when nothing started here is playing;
    /// it is used to stop the old track before another starts.
    /// </summary>
    Button currButton;
    
    private void Awake()
    {
        InitializeOnce();
    }
    /// <summary>
    /// Guarded by isInitialized, so calling it from Awake and from elsewhere creates the
    /// PlayerControls only once.
    /// </summary>
    public void InitializeOnce()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            playerControls = new PlayerControls();
        }
    }

    private void OnEnable()
    {
        // Needs playerControls to exist already; Awake runs before the first OnEnable, so it does.
        playerControls.Enable();
    }
    private void OnDisable()
    {
        playerControls.Disable();
    }

    void Update()
    {
        Vector2 v2 = InputManager.Instance.ReadUINavigate(playerControls);
        // Only a fresh press moves the cursor, so a held stick steps once, and the 0.4 threshold
        // ignores small drift. Example: with three buttons at index 2, down does nothing because 2
        // is not below Length - 1.
        if (InputManager.Instance.WasPressedUINavigate(playerControls) == true)
        {
            if (v2.y > 0.4f)
            {
                if (buttonIndex > 0)
                {
                    buttonIndex--;
                    // Select also moves the EventSystem selection, which the submit branch below
                    // reads.
                    buttons[buttonIndex].Select();
                    m_Scroll.ScrollContents(buttons[buttonIndex].transform);

                    AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
            }
            else if (v2.y < -0.4f)
            {
                if (buttonIndex < buttons.Length - 1)
                {
                    buttonIndex++;
                    buttons[buttonIndex].Select();
                    m_Scroll.ScrollContents(buttons[buttonIndex].transform);

                    AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
            }
        }
        // Submit acts on the EventSystem's current selection rather than on buttonIndex; the two
        // normally match because every move calls Select.
        if (InputManager.Instance.WasPressedUISubmit(playerControls) == true && EventSystem.current.currentSelectedGameObject != null)
        {
            var btn = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
            if (btn != null)
            {
                // Submitting the button that is already playing stops it and clears currButton, so
                // a second submit toggles playback off.
                if (btn == currButton)
                {
                    currButton = null;
                    btn.GetComponent<BGMButton>().StopBGM();
                }
                else
                {
                    // The previous track is stopped before the new button's onClick runs, so
                    // starting a second track ends the first.
                    if(currButton != null)
                    {
                        currButton.GetComponent<BGMButton>().StopBGM();
                    }
                    currButton = btn;
                    btn.onClick.Invoke();
                }
            }
        }
        if (InputManager.Instance.WasPressedUICancel(playerControls) == true)
        {
            // Disabling the component stops further Update calls, so cancel cannot start the fade
            // twice; disabling the component does not stop the coroutine started below.
            enabled = false;
            playerControls.Disable();
            CloseWindow();
            AudioManager.Instance.PlaySoundEffect(cancelSound);
        }
    }

    public override void Open(Action functionOnClose)
    {
        this.functionOnClose = functionOnClose;
        backgroundObject.SetActive(true);
        gameObject.SetActive(true);

        buttonIndex = 0;
        if (buttons.Length > 0)
            buttons[buttonIndex].Select();
    }
    public void CloseWindow()
    {
        StartCoroutine(FadeOutIn());
    }
    /// <summary>
    /// The track is stopped and the window hidden only after FadeOut reports it is done, so the
    /// change is not visible. FadeIn is requested before this object deactivates, because
    /// deactivation ends the coroutine.
    /// </summary>
    IEnumerator FadeOutIn()
    {
        FadeManager.Instance.FadeOut(Define.FADEING_SPEED);
        yield return new WaitUntil(() => !FadeManager.Instance.IsFadingOut);

        if(currButton != null)
        {
            currButton.GetComponent<BGMButton>().StopBGM();
            currButton = null;
        }

        backgroundObject.SetActive(false);
        // The callback runs while the screen is still dark, before FadeIn starts.
        functionOnClose?.Invoke();
        FadeManager.Instance.FadeIn(Define.FADEING_SPEED);
        gameObject.SetActive(false);
    }
}
