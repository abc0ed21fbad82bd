/*
 * Runs a two-step menu: a warning window whose buttons lead to an episode list, and an episode
 * list whose buttons load and play a scenario. Every step change goes through FadeOutAndFadeIn,
 * with the component disabled meanwhile. Because OnEnable and OnDisable switch the PlayerControls
 * on and off, setting enabled also restores and stops menu input. When a played scenario closes,
 * ReturnControl shuts the whole window and the caller's callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OmakeManager : WindowUI
{
    [SerializeField] private GameObject backgroundObject = default;

    [Space]
    [Header("Warning Window")]
    [SerializeField] private GameObject warningWindow = default;
    [SerializeField] private Selectable[] warningButtons = default;

    [Header("Episode Window")]
    [SerializeField] private GameObject episodeWindow = default;
    [SerializeField] private Selectable[] episodeButtons = default;

    [Header("ScenarioManager")]
    [SerializeField] private ScenarioManager scenarioManager = default;

    [Header("Sound")]
    [SerializeField] private AudioClip cursorSound;
    [SerializeField] private AudioClip decideSound;
    [SerializeField] private AudioClip cancelSound;

    private PlayerControls playerControls;
    private System.Action functionOnClose = null;

    /// <summary>
    /// These flags decide which button row Update navigates; with both false, horizontal input
    /// moves nothing.
    /// </summary>
    private bool isShowingWarning;
    private bool isShowingEpisode;
    private int warningIndex;
    private int episodeIndex;

    void Awake()
    {
        playerControls = new PlayerControls();
    }

    void OnEnable()
    {
        playerControls.Enable();
    }

    void OnDisable()
    {
        playerControls.Disable();
    }

    public override void Open(System.Action functionOnClose)
    {
        this.functionOnClose = functionOnClose;

        // With the component enabled and the object active, OnEnable turns the controls on.
        enabled = true;
        backgroundObject.SetActive(true);
        gameObject.SetActive(true);
        warningWindow.SetActive(true);

        warningIndex = 0;
        warningButtons[warningIndex].Select();
        isShowingWarning = true;
    }

    public void OpenEpisodeWindow()
    {
        // Disabling stops Update, and with it input, during the fade, while the fade coroutine
        // keeps running because the game object stays active.
        enabled = false;
        isShowingWarning = false;

        StartCoroutine(FadeOutAndFadeIn(() =>
        {
            enabled = true;
            warningWindow.SetActive(false);
            episodeWindow.SetActive(true);

            episodeIndex = 0;
            episodeButtons[episodeIndex].Select();
            isShowingEpisode = true;
        }));
        AudioManager.Instance.PlaySoundEffect(decideSound);
    }

    /// <summary>
    /// Starts a fade-out, waits until it ends and runs the first callback while the screen is
    /// covered. It then starts the fade-in and runs the second callback in the same frame, not
    /// after the fade-in has finished.
    /// </summary>
    IEnumerator FadeOutAndFadeIn(System.Action functionOnFadeOutEnded, System.Action functionOnFadeInEnded = null)
    {
        FadeManager.Instance.FadeOut(Define.FADEING_SPEED);
        yield return new WaitUntil(() => !FadeManager.Instance.IsFadingOut);

        functionOnFadeOutEnded?.Invoke();

        FadeManager.Instance.FadeIn(Define.FADEING_SPEED);

        functionOnFadeInEnded?.Invoke();
    }

    private void CloseOmakeWindow()
    {
        enabled = false;
        isShowingWarning = false;
        isShowingEpisode = false;

        StartCoroutine(FadeOutAndFadeIn(() =>
        {
            warningWindow.SetActive(false);
            episodeWindow.SetActive(false);
        },
        () =>
        {
            // Deactivating the object comes last, after the fade-in has been started.
            gameObject.SetActive(false);
            functionOnClose?.Invoke();
        }));
        // Music stops right away, before the fade-out has finished.
        AudioManager.Instance.StopBgm();
    }

    public void CloseWindowUsingButton()
    {
        CloseOmakeWindow();
        AudioManager.Instance.PlaySoundEffect(decideSound);
    }

    public void LoadEpisode(int index)
    {
        // Episodes map onto scenario ids from 10001 up: index 0 loads 10001, index 2 loads 10003.
        scenarioManager.Load(10001 + index);
        scenarioManager.OnClose += ReturnControl;

        enabled = false;

        StartCoroutine(FadeOutAndFadeIn(() =>
        {
            episodeWindow.SetActive(false);
            scenarioManager.Play();
            scenarioManager.SetCurtainColor(10f, 1f);
        }));
        AudioManager.Instance.PlaySoundEffect(decideSound);
    }

    private void ReturnControl()
    {
        // Unsubscribing first keeps a later episode from running this handler more than once.
        scenarioManager.OnClose -= ReturnControl;
        enabled = true;
        CloseOmakeWindow();
    }

    private void Update()
    {
        Vector2 moveInput = InputManager.Instance.ReadUINavigate(playerControls);
        if (InputManager.Instance.WasPressedUINavigate(playerControls))
        {
            if (isShowingWarning)
            {
                // Navigation is horizontal here: x beyond 0.4 moves one button right or left,
                // stopping at both ends without wrapping.
                if (moveInput.x > 0.4f)
                {
                    if (warningIndex < warningButtons.Length - 1)
                    {
                        warningIndex++;
                        warningButtons[warningIndex].Select();
                        AudioManager.Instance.PlaySoundEffect(cursorSound);
                    }
                }
                else if (moveInput.x < -0.4f)
                {
                    if (warningIndex > 0)
                    {
                        warningIndex--;
                        warningButtons[warningIndex].Select();
                        AudioManager.Instance.PlaySoundEffect(cursorSound);
                    }
                }
            }

            if (isShowingEpisode)
            {
                if (moveInput.x > 0.4f)
                {
                    if (episodeIndex < episodeButtons.Length - 1)
                    {
                        episodeIndex++;
                        episodeButtons[episodeIndex].Select();
                        AudioManager.Instance.PlaySoundEffect(cursorSound);
                    }
                }
                else if (moveInput.x < -0.4f)
                {
                    if (episodeIndex > 0)
                    {
                        episodeIndex--;
                        episodeButtons[episodeIndex].Select();
                        AudioManager.Instance.PlaySoundEffect(cursorSound);
                    }
                }
            }
        }

        // Submit triggers the event system's selected button, so the action taken is whatever that
        // button's onClick holds.
        if (InputManager.Instance.WasPressedUISubmit(playerControls) && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
        {
            UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
        }

        // Cancel closes the whole window from either step, not just the current one.
        if (InputManager.Instance.WasPressedUICancel(playerControls))
        {
            CloseOmakeWindow();
            AudioManager.Instance.PlaySoundEffect(cancelSound);
        }
    }
}
