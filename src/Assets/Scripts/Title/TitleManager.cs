/*
 * Drives the title screen: on load it restores saved settings and progress, decides which menu
 * buttons appear, then moves keyboard or gamepad focus over them through a small grid in Update.
 * Pressing submit fires the focused button's onClick, whose handlers either set a map name and
 * load a scene or fade into a sub-window through OpenWindowUI. While a sub-window is open this
 * component is disabled, which pauses its input and the idle timer; the window's close callback
 * re-enables it and resets focus. If no navigation happens for movieDelay seconds, an opening
 * scene is loaded additively.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
    [Header("Title Buttons")]
    [SerializeField]
    private GameObject titleButtonHolder;
    [SerializeField]
    private Button[] titleButtons;
    /// <summary>
    /// Laid out two per row: indices 0 and 1 are the left and right buttons of row 2, indices 2 and
    /// 3 those of row 3.
    /// </summary>
    [SerializeField]
    private Button[] newGamePlusButtons;

    [Header("Other UIs")]
    [SerializeField]
    private WindowUI stageSelectUI;
    [SerializeField]
    private OptionWindow optionWindow;
    [SerializeField]
    private WindowUI ChallengeWindow;
    [SerializeField]
    private WindowUI omakeWindow;
    [SerializeField]
    private WindowUI collectionSelectUI;
    [SerializeField]
    private WindowUI bossRushWindow;

    [Header("Map")]
    [SerializeField]
    private StringVariable nextMapNameContainer;
    [SerializeField]
    private string newGameMapName = "mp00000a";
    [SerializeField]
    private string phatasmMapName = "mp09001";
    [SerializeField]
    private string SpecialMapName = "mp01001";
    private float movieDelayTimer;

    [Header("Movie")]
    [SerializeField]
    private float movieDelay = 60f;

    [Header("Sound")]
    [SerializeField]
    private AudioClip focusButtonSound;
    [SerializeField]
    private AudioClip pressButtonSound;
    [SerializeField]
    private AudioClip cancelButtonSound;

    [Header("ConfigData")]
    [SerializeField]
    private ConfigData configData;
    [SerializeField]
    private Achievement achievement;

    [Header("Controls")]
    [SerializeField]
    private PlayerControls playerControls;

    #region Non-Serialized Fields
    /// <summary>
    /// Set from ScoreManager.IsUnlocked in Awake; it enables the two extra rows of side buttons.
    /// </summary>
    bool isNewGamePlus = false;
    List<Button> activatedButtons;
    /// <summary>
    /// Position in the focus grid: colIndex is -1, 0 or 1, and rowIndex is a list index in column 0
    /// but 1, 2 or 3 in the side columns, where 2 and 3 are the new-game-plus rows.
    /// </summary>
    int rowIndex = 0;
    int colIndex = 0;

    #endregion

    private void Awake()
    {
        optionWindow.InitializeOnce();
        optionWindow.LoadRebindData();

        movieDelayTimer = movieDelay;
        playerControls = new PlayerControls();
        configData.LoadConfigData();
        achievement.LoadAchievementData();

        Singleton<ScoreManager>.Instance.LoadStage();
        isNewGamePlus = Singleton<ScoreManager>.Instance.IsUnlocked;

        for (int i = 0; i < newGamePlusButtons.Length; i++)
        {
            newGamePlusButtons[i].gameObject.SetActive(isNewGamePlus);
        }

        // With no stage reached yet the second title button is hidden, which also keeps it out of
        // activatedButtons.
        if (Singleton<ScoreManager>.Instance.GetStage() < 1)
        {
            titleButtons[1].gameObject.SetActive(false);
        }


        activatedButtons = new List<Button>();

        // Must run after the visibility changes above, since only buttons active in the hierarchy
        // enter the navigation list, in array order; the last two become the left and right side
        // buttons.
        for (int i = 0; i < titleButtons.Length; i++)
        {
            if (titleButtons[i].gameObject.activeInHierarchy)
            {
                activatedButtons.Add(titleButtons[i]);
            }
        }

        // The title object starts inactive when SceneManager's flag is false, and the flag is then
        // set so later loads show it; the manager registers itself either way.
        gameObject.SetActive(Singleton<SceneManager>.Instance.m_isActiveTitle);
        Singleton<SceneManager>.Instance.m_isActiveTitle = true;
        Singleton<SceneManager>.Instance.m_TitleManager = this;

        // Boss Rush 탈출 기록
        if (Singleton<ScoreManager>.Instance.bossRushStage != 0)
        {
            // A nonzero bossRushStage opens the boss-rush window straight away, with title input
            // off until that window closes and its callback restores the buttons and focus.
            this.enabled = false;
            bossRushWindow.Open(
                () =>
                {
                    this.enabled = true;

                    this.titleButtonHolder.SetActive(true);
                    this.InitialzieTitle();
                }
            );

            this.titleButtonHolder.SetActive(false);
            this.bossRushWindow.enabled = true;
        }
    }

    private void Start()
    {
        InitialzieTitle();
    }

    private void OnEnable()
    {
        playerControls.Enable();
    }

    private void OnDisable()
    {
        playerControls.Disable();
    }

    /// <summary>
    /// Resets focus to the first visible button in column 0 and stops the background music; it
    /// needs at least one visible button.
    /// </summary>
    private void InitialzieTitle()
    {
        Singleton<AudioManager>.Instance.StopBgm();

        colIndex = 0;

        rowIndex = 0;
        activatedButtons[rowIndex].Select();
    }

    private void Update()
    {
        Vector2 navigate = Singleton<InputManager>.Instance.ReadUINavigate(playerControls);

        if (Singleton<InputManager>.Instance.WasPressedUINavigate(playerControls))
        {
            // Change Row
            if (colIndex == 0)
            {
                // Increase
                if (navigate.y > 0.4f)
                {
                    // Moving up from row 0 wraps to the last list row, Count - 3; e.g. with 7
                    // visible buttons the list rows run 0 to 4, so up from 0 lands on 4.
                    rowIndex--;

                    if (rowIndex == -1)
                        rowIndex = activatedButtons.Count - 3;

                    activatedButtons[rowIndex].Select();
                    Singleton<AudioManager>.Instance.PlaySoundEffect(focusButtonSound, 255);
                }
                // Deacrease
                else if (navigate.y < -0.4f)
                {
                    rowIndex++;

                    // One step past the last list row would reach the side buttons at Count - 2,
                    // so focus wraps back to 0.
                    if (rowIndex == activatedButtons.Count - 2)
                        rowIndex = 0;

                    activatedButtons[rowIndex].Select();
                    Singleton<AudioManager>.Instance.PlaySoundEffect(focusButtonSound, 255);
                }
            }
            else if (isNewGamePlus)
            {
                // Increase
                if (navigate.y > 0.4f)
                {
                    // In the side columns, rows cycle 1, 3, 2 going up and 1, 2, 3 going down.
                    // (colIndex + 1) / 2 turns -1 into 0 and 1 into 1 to pick the left or right
                    // button, so row 1 selects activatedButtons index 4 or 5.
                    if (rowIndex == 1)
                    {
                        rowIndex = 3;
                        newGamePlusButtons[2 + (colIndex + 1) / 2].Select();
                        Singleton<AudioManager>.Instance.PlaySoundEffect(focusButtonSound, 255);
                    }
                    else if (rowIndex == 2)
                    {
                        rowIndex = 1;
                        activatedButtons[4 + (colIndex + 1) / 2].Select();
                        Singleton<AudioManager>.Instance.PlaySoundEffect(focusButtonSound, 255);
                    }
                    else if (rowIndex == 3)
                    {
                        rowIndex = 2;
                        newGamePlusButtons[(colIndex + 1) / 2].Select();
                        Singleton<AudioManager>.Instance.PlaySoundEffect(focusButtonSound, 255);
                    }
                }
                // Deacrease
                else if (navigate.y < -0.4f)
                {
                    if (rowIndex == 1)
                    {
                        rowIndex = 2;
                        newGamePlusButtons[(colIndex + 1) / 2].Select();
                        Singleton<AudioManager>.Instance.PlaySoundEffect(focusButtonSound, 255);
                    }
                    else if (rowIndex == 2)
                    {
                        rowIndex = 3;
                        newGamePlusButtons[2 + (colIndex + 1) / 2].Select();
                        Singleton<AudioManager>.Instance.PlaySoundEffect(focusButtonSound, 255);
                    }
                    else if (rowIndex == 3)
                    {
                        rowIndex = 1;
                        activatedButtons[4 + (colIndex + 1) / 2].Select();
                        Singleton<AudioManager>.Instance.PlaySoundEffect(focusButtonSound, 255);
                    }
                }
            }

            // Change Colomn
            if (navigate.x > 0.4f)
            {
                // colIndex is capped at 1; moving right from -1 returns to column 0 and reselects
                // the list button at rowIndex.
                if (colIndex < 1)
                {
                    colIndex++;

                    if (colIndex == 0)
                    {
                        activatedButtons[rowIndex].Select();
                    }
                    else if (colIndex == 1)
                    {
                        // From a rowIndex below 2, or without new game plus, focus goes to side
                        // row 1 and its right button, Count - 1; otherwise it stays on row 2 or 3
                        // of the new-game-plus buttons. E.g. column 0, rowIndex 2 with new game
                        // plus: pressing right selects newGamePlusButtons[1].
                        if (rowIndex < 2 || !isNewGamePlus)
                        {
                            rowIndex = 1;
                            activatedButtons[activatedButtons.Count - 1].Select();
                        }
                        else if (rowIndex == 2)
                        {
                            rowIndex = 2;
                            newGamePlusButtons[1].Select();
                        }
                        else
                        {
                            rowIndex = 3;
                            newGamePlusButtons[3].Select();
                        }
                    }

                    Singleton<AudioManager>.Instance.PlaySoundEffect(focusButtonSound, 255);
                }
            }
            else if (navigate.x < -0.4f)
            {
                if (colIndex > -1)
                {
                    colIndex--;

                    if (colIndex == 0)
                    {
                        activatedButtons[rowIndex].Select();
                    }
                    else if (colIndex == -1)
                    {
                        // Mirrors the move to the right: row 1 takes the left side button at Count
                        // - 2, and rows 2 and 3 take newGamePlusButtons 0 and 2.
                        if (rowIndex < 2 || !isNewGamePlus)
                        {
                            rowIndex = 1;
                            activatedButtons[activatedButtons.Count - 2].Select();
                        }
                        else if (rowIndex == 2)
                        {
                            rowIndex = 2;
                            newGamePlusButtons[0].Select();
                        }
                        else
                        {
                            rowIndex = 3;
                            newGamePlusButtons[2].Select();
                        }
                    }

                    Singleton<AudioManager>.Instance.PlaySoundEffect(focusButtonSound, 255);
                }
            }

            // Any navigation press restarts the idle countdown to the opening movie.
            movieDelayTimer = movieDelay;
        }

        // When You Pressed Enter Button on Keyboard
        if (Singleton<InputManager>.Instance.WasPressedUISubmit(playerControls) && EventSystem.current.currentSelectedGameObject != null)
        {
            // Invoking onClick lets submit trigger the focused button directly; the controls are
            // then disabled, and enabling this component again turns them back on through
            // OnEnable.
            EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
            playerControls.Disable();
        }

        // The countdown only advances while this component is enabled, so it pauses while a
        // sub-window or scene load has disabled it.
        movieDelayTimer -= Time.deltaTime;

        if (movieDelayTimer <= 0)
        {
            this.PlayMovie();
        }
    }

    public void PlaySpecial()
    {
        // Each handler below disables this component first so Update stops acting on input during
        // the transition.
        this.enabled = false;
        Singleton<AudioManager>.Instance.PlaySoundEffect(pressButtonSound, 255);


        nextMapNameContainer.RunTimeValue = this.SpecialMapName;
        Singleton<SceneManager>.Instance.LoadScene("Special");
    }

    public void PlayBossRush()
    {
        this.enabled = false;
        Singleton<AudioManager>.Instance.PlaySoundEffect(pressButtonSound, 255);
        StartCoroutine(OpenWindowUI(bossRushWindow));
    }

    public void PlayPhantasm()
    {
        this.enabled = false;
        Singleton<AudioManager>.Instance.PlaySoundEffect(pressButtonSound, 255);

        nextMapNameContainer.RunTimeValue = this.phatasmMapName;
        Singleton<SceneManager>.Instance.LoadScene("InGame");
    }

    public void PlayNewGame()
    {
        this.enabled = false;
        Singleton<AudioManager>.Instance.PlaySoundEffect(pressButtonSound, 255);

        nextMapNameContainer.RunTimeValue = this.newGameMapName;
        Singleton<SceneManager>.Instance.LoadScene("InGame");
    }

    public void OpenOptionWindow()
    {
        this.enabled = false;
        Singleton<AudioManager>.Instance.PlaySoundEffect(pressButtonSound, 255);
        StartCoroutine(OpenWindowUI(optionWindow));
    }

    public void OpenOmakeWindow()
    {
        this.enabled = false;
        Singleton<AudioManager>.Instance.PlaySoundEffect(pressButtonSound, 255);
        StartCoroutine(OpenWindowUI(omakeWindow));
    }

    public void Tutorial()
    {
        this.enabled = false;
        Singleton<AudioManager>.Instance.PlaySoundEffect(pressButtonSound, 255);
        nextMapNameContainer.RunTimeValue = "mp99999";
        Singleton<SceneManager>.Instance.LoadScene("InGame");
    }

    public void OpenChallengeWindow()
    {
        this.enabled = false;
        Singleton<AudioManager>.Instance.PlaySoundEffect(pressButtonSound, 255);
        StartCoroutine(OpenWindowUI(ChallengeWindow));
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void OpenCollectionSelectUI()
    {
        this.enabled = false;
        Singleton<AudioManager>.Instance.PlaySoundEffect(pressButtonSound, 255);
        StartCoroutine(OpenWindowUI(collectionSelectUI));
    }

    public void OpenStageSelectUI()
    {
        this.enabled = false;
        Singleton<AudioManager>.Instance.PlaySoundEffect(pressButtonSound, 255);
        StartCoroutine(OpenWindowUI(stageSelectUI));
    }

    /// <summary>
    /// Fades out, opens target once the screen is dark, then fades back in. The close callback
    /// re-enables this component, shows the title buttons, resets focus and then runs the optional
    /// extra action.
    /// </summary>
    private IEnumerator OpenWindowUI(WindowUI target, System.Action additionalFunctionOnTargetClose = null)
    {
        Singleton<FadeManager>.Instance.FadeOut(Define.FADEING_SPEED);

        yield return new WaitUntil(() => !Singleton<FadeManager>.Instance.IsFadingOut);

        target.Open(() =>
        {
            this.enabled = true;
            this.titleButtonHolder.SetActive(true);
            this.InitialzieTitle();
            additionalFunctionOnTargetClose?.Invoke();
        });

        this.titleButtonHolder.SetActive(false);
        // Enabling the window's component lets its Update start reading input only after Open has
        // set the window up.
        target.enabled = true;

        Singleton<FadeManager>.Instance.FadeIn(Define.FADEING_SPEED);
    }

    private void PlayMovie()
    {
        // Resetting the timer first keeps the movie from being requested again on the next frame.
        this.movieDelayTimer = this.movieDelay;
        Singleton<SceneManager>.Instance.LoadSceneAdditive("Opening", true);
    }
}
