/*
 * Runs one play session. Start gives ObjectManager the camera and stage manager, loads the score
 * slot for the current mode, finds or spawns the Player and loads the starting map. After that,
 * work arrives through the event channels subscribed in OnEnable: jump points go to LoadNextStage,
 * death to OnPlayerDied, stage clear to ClearStage, and scenario requests to the scenario
 * handlers. Every map change goes through the LoadMap coroutine. Boss rush, the special mode and
 * the normal mode share this flow, and FPSManager's frame count, switched on and off here,
 * supplies clear times and the time bonus.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Mode flags set in the Inspector. m_isTutorial stops Update from handling pause or the key
    /// combo; m_isBossRush and m_isSpecial choose the score slot, map routing and weapon selection.
    /// </summary>
    public bool m_isTutorial;
    public CameraManager m_Camera;
    /// <summary>
    /// When set, jump points unload the additive scene instead of loading a map, and LoadMap skips
    /// its stage-change branch.
    /// </summary>
    public bool m_isPlayingMovie;
    public bool m_isBossRush;
    public bool m_isSpecial;
    /// <summary>
    /// Running clear time in whole seconds. Each addition is a frame count divided by 60, so 5430
    /// frames adds 90. LoadFirstStageInThisLevel zeroes it only in boss rush.
    /// </summary>
    int m_TotalTime;
    /// <summary>
    /// Latch for the a+j+F5 combo in Update, so holding the keys refills the player once; it clears
    /// only after all three keys are released.
    /// </summary>
    bool getbonus;
    /// <summary>
    /// Set at the first stage change in boss rush, so weapon selection opens once for this manager
    /// in that mode.
    /// </summary>
    bool m_SelectedWeapon;
    [SerializeField]
    private StringVariable currentStageName;

    [Header("Mangers")]
    [SerializeField]
    private StageManager stageManager;

    [SerializeField]
    private ScenarioManager scenarioManager;

    [SerializeField]
    private ResultManager resultManager;

    [SerializeField]
    private WeaponSelectionManager subWeaponManager;

    [SerializeField]
    private InGameInterface inGameInterface;

    [SerializeField]
    private PauseWindow pauseWindow;

    [SerializeField]
    private GameOverManager gameOverManager;

    [Header("Prefabs")]
    [SerializeField]
    private GameObject playerPrefab;

    [Header("Controller")]
    [SerializeField]
    private InputActionReference pauseActionRef;

    [Header("Events")]
    [SerializeField]
    private ScenarioEventChannelSO scenarioEventChannel;
    [SerializeField]
    private JumpPointEventChannelSO jumpMapEventChannel;
    [SerializeField]
    private BoolEventChannelSO playerDieEventChannel;
    [SerializeField]
    private VoidEventChannelSO stageClearEventChannel;

    [Space]
    [SerializeField]
    private ConfigData configData;
    [SerializeField]
    private Achievement achievement;

    /// <summary>
    /// Stage number parsed from the last loaded map name. LoadMap runs its stage-change branch only
    /// when a new number differs, and LoadFirstStageInThisLevel sets -1 to force that branch.
    /// </summary>
    private int currentStage;

    private Player player;

    /// <summary>
    /// Set on game over. Update does nothing while it is true, and the game-over window's close
    /// callback clears it.
    /// </summary>
    private bool isGameOver;

    /// <summary>
    /// Player life recorded at the last normal-mode map change, compared in LoadNextLevelOrEnding's
    /// check for map mp09011.
    /// </summary>
    private int m_StartHP = Define.LIFE_MAX;


    /// <summary>
    /// Enables the pause action and subscribes five handlers. OnDisable removes the same five, so a
    /// disabled manager receives none of these events.
    /// </summary>
    private void OnEnable()
    {
        pauseActionRef.action.Enable();

        scenarioEventChannel.OnLoad += LoadScenarioData;
        scenarioEventChannel.OnPlay += PlayScenario;
        jumpMapEventChannel.OnEventRised += LoadNextStage;
        playerDieEventChannel.OnEventRised += OnPlayerDied;
        stageClearEventChannel.OnEventRised += ClearStage;
    }

    private void OnDisable()
    {
        pauseActionRef.action.Disable();

        scenarioEventChannel.OnLoad -= LoadScenarioData;
        scenarioEventChannel.OnPlay -= PlayScenario;
        jumpMapEventChannel.OnEventRised -= LoadNextStage;
        playerDieEventChannel.OnEventRised -= OnPlayerDied;
        stageClearEventChannel.OnEventRised -= ClearStage;
    }

    private void Start()
    {
        // ObjectManager gets the mode flag, camera and stage manager before any map loads, since
        // LoadMap calls into ObjectManager.
        Singleton<ObjectManager>.Instance.isSpecial = m_isSpecial;
        Singleton<ObjectManager>.Instance.m_Camera = m_Camera;
        Singleton<ObjectManager>.Instance.stageManager = stageManager;
        resultManager.InitailizeImageDigits();
        Singleton<FPSManager>.Instance.InitializeFrameCount();
        achievement.LoadAchievementData();

        // High score slot 1 is for the special mode, 2 for boss rush and 0 otherwise. The score is
        // then reset, and InitStageScore records the baseline that ClearStage and
        // LoadFirstStageInThisLevel use.
        if (m_isSpecial)
        {
            Singleton<ScoreManager>.Instance.LoadHighScore(1);
        }
        else if (m_isBossRush)
        {
            Singleton<ScoreManager>.Instance.LoadHighScore(2);
        }
        else
        {
            Singleton<ScoreManager>.Instance.LoadHighScore(0);
        }
        Singleton<ScoreManager>.Instance.LoadStage();
        Singleton<ScoreManager>.Instance.ResetScore();
        Singleton<ScoreManager>.Instance.InitStageScore();

        // A Player already in the scene is reused; the prefab is instantiated only when none is
        // found. The camera gets the player before the first map loads, so it has a target.
        if (player == null)
        {
            player = FindFirstObjectByType<Player>();
            if (player == null)
            {
                player = Instantiate(playerPrefab).GetComponent<Player>();
            }
        }
        m_Camera.SetPlayer(player);

        if (m_isSpecial)
        {
            subWeaponManager.SetReimuSubWeapon();
        }

        // Loads the map named by the shared stage name, with player initialization, a stock reset
        // and no fade-out (speed 0). The boss rush soul value below is set after the coroutine
        // starts.
        LoadMap(currentStageName.RunTimeValue, true, true, 0f, Define.FADEING_SPEED);
        if (m_isBossRush)
        {
            player.Soul = 100;
        }
    }

    private void Update()
    {
        // Any blocking state (game over, tutorial, weapon selection, a fade, a running scenario)
        // stops frame counting and skips pause handling, so clear time counts only active play.
        if (isGameOver || m_isTutorial || subWeaponManager.gameObject.activeInHierarchy || Singleton<FadeManager>.Instance.IsFadingIn || Singleton<FadeManager>.Instance.IsFadingOut || scenarioManager.gameObject.activeInHierarchy)
        {
            Singleton<FPSManager>.Instance.IsEnabled = false;
            return;
        }
        // The pause action toggles the window; a second press hides it through its cancel path.
        if (Singleton<InputManager>.Instance.WasPressedGamePause(pauseActionRef.action))
        {
            if (pauseWindow.gameObject.activeSelf)
            {
                pauseWindow.HideWindowWhenCancel();
            }
            else
            {
                pauseWindow.ShowWindow();
            }
        }
        // Holding a, j and F5 together fills stock, soul and life to their maxima and plays sound
        // effect 14.
        if (Input.GetKey("a") && Input.GetKey("j") && Input.GetKey(KeyCode.F5))
        {
            if (!getbonus)
            {
                getbonus = true;
                player.Stock = Define.STOCK_MAX;
                player.Soul = Define.SOUL_MAX;
                player.Life = Define.LIFE_MAX;
                Singleton<AudioManager>.Instance.PlaySoundEffect(14, 255);
            }
        }
        else if (!Input.GetKey("a") && !Input.GetKey("j") && !Input.GetKey(KeyCode.F5)) { getbonus = false; }

        // Frame counting follows the pause window: off while it shows and on otherwise, so pausing
        // adds no clear time.
        if (pauseWindow.gameObject.activeSelf)
        {
            Singleton<FPSManager>.Instance.IsEnabled = false;
        }
        else
        {
            Singleton<FPSManager>.Instance.IsEnabled = true;
        }
    }

    /// <summary>
    /// Ends a normal or special-mode stage. The frame counter stops first, so the time read below
    /// is final. The player is frozen, scenario 97 plays behind the results, and the result screen
    /// is filled. Closing it calls LoadNextLevelOrEnding.
    /// </summary>
    public void ClearStage()
    {
        Singleton<FPSManager>.Instance.IsEnabled = false;

        inGameInterface.SetPlayerInterfaceActivation(true);
        inGameInterface.SetBossInterfaceActivation(true);
        player.IsPausing = true;
        player.SetPrivateSquare(false);
        inGameInterface.SetPlayerInterfaceActivation(false);

        scenarioManager.Load(97, false);
        scenarioManager.Play();
        scenarioManager.SetCurtainColor(2f, 0.85f);

        resultManager.SetDifficulty(configData.difficulty);

        int stage = stageManager.GetStage();
        // Result music 21 plays only for stages below 8.
        if (stage < 8)
        {
            Singleton<AudioManager>.Instance.PlayBGM(21, 255f);
        }
        resultManager.SetStageSprite(stage);

        int frameCount = Singleton<FPSManager>.Instance.FrameCount;
        // The time bonus is 72000 minus the frames spent, clamped at zero: 3600 frames gives
        // 68400, and anything over 72000 gives 0.
        int timeScore = 72000 - frameCount;
        timeScore = ((timeScore >= 0) ? timeScore : 0);
        resultManager.SetTimeScroe(timeScore);


        int soulScore = player.Soul * 100;
        resultManager.SetSoulScore(soulScore);

        int lifeScore = player.Life * 100;
        // The life bonus is 100 per life point, except that exactly 10000 (life 100) is raised to
        // 15000; 80 life gives 8000.
        lifeScore = ((lifeScore != 10000) ? lifeScore : 15000);
        resultManager.SetLifeScore(lifeScore);

        int noDeathScore = (player.IsNoDeath ? 30000 : 0);
        resultManager.SetNoDeathScore(noDeathScore);

        int earnedScore = timeScore + soulScore + lifeScore + noDeathScore;
        // The stage score is the points gained since the InitStageScore baseline plus the bonuses.
        // A total of 25000, a baseline of 20000 and bonuses of 40000 show 45000. The bonuses are
        // then added to the total and the baseline moves to the new total, in that order.
        int stageScore = Singleton<ScoreManager>.Instance.GetScore() - Singleton<ScoreManager>.Instance.GetStageScore() + earnedScore;
        resultManager.SetStageScore(stageScore);
        Singleton<ScoreManager>.Instance.ApplyToScore(earnedScore);
        Singleton<ScoreManager>.Instance.InitStageScore();
        resultManager.SetTotalScore(Singleton<ScoreManager>.Instance.GetScore());

        // Clear time is in whole seconds, truncated, so 3659 frames is 60 s. It is also added to
        // the running total shown next to it.
        int clearTime = frameCount / 60;
        m_TotalTime += clearTime;
        resultManager.SetClearTime(clearTime);
        resultManager.SetTotalTime(m_TotalTime);

        // Achievement 13 receives the stage score as its value.
        achievement.SetData(13, stageScore, isVicoryCheck: false);

        resultManager.Open(LoadNextLevelOrEnding);
    }

    /// <summary>
    /// Boss rush version of ClearStage. The bonuses are the same, but the time bonus covers the
    /// whole run, and closing the result screen calls FinishResult, which returns to Title.
    /// </summary>
    public void ClearBossRush()
    {
        Singleton<FPSManager>.Instance.IsEnabled = false;
        inGameInterface.SetPlayerInterfaceActivation(true);
        inGameInterface.SetBossInterfaceActivation(true);
        player.IsPausing = true;
        player.SetPrivateSquare(false);
        inGameInterface.SetPlayerInterfaceActivation(false);

        scenarioManager.Load(97, false);
        scenarioManager.Play();
        scenarioManager.SetCurtainColor(2f, 0.85f);

        resultManager.SetDifficulty(configData.difficulty);

        int bossRushStage = Singleton<ScoreManager>.Instance.bossRushStage;
        Singleton<AudioManager>.Instance.PlayBGM(21, 255f);
        resultManager.SetStageSprite(bossRushStage);

        // Run time in frames is the banked seconds times 60 plus the current count, so 300 s and
        // 1200 frames give 19200 and a time bonus of 52800. When called from LoadNextStage, the
        // count was just reset, so only banked time counts.
        int totalFrames = m_TotalTime * 60 + Singleton<FPSManager>.Instance.FrameCount;
        int timeScore = 72000 - totalFrames;
        timeScore = ((timeScore >= 0) ? timeScore : 0);
        resultManager.SetTimeScroe(timeScore);


        int soulScore = player.Soul * 100;
        resultManager.SetSoulScore(soulScore);

        int lifeScore = player.Life * 100;
        lifeScore = ((lifeScore != 10000) ? lifeScore : 15000);
        resultManager.SetLifeScore(lifeScore);

        int noDeathScore = (player.IsNoDeath ? 30000 : 0);
        resultManager.SetNoDeathScore(noDeathScore);

        int earnedScore = timeScore + soulScore + lifeScore + noDeathScore;
        int stageScore = Singleton<ScoreManager>.Instance.GetScore() - Singleton<ScoreManager>.Instance.GetStageScore() + earnedScore;
        resultManager.SetStageScore(stageScore);
        Singleton<ScoreManager>.Instance.ApplyToScore(earnedScore);
        Singleton<ScoreManager>.Instance.InitStageScore();

        // The current count is banked into m_TotalTime only after the time bonus has used it.
        int frameCount = Singleton<FPSManager>.Instance.FrameCount;
        int clearTime = frameCount / 60;
        m_TotalTime += clearTime;
        resultManager.SetTotalTime(m_TotalTime);

        resultManager.Open(FinishResult);
    }

    public void FinishResult()
    {
        Singleton<ScoreManager>.Instance.SaveHighScore();
        Singleton<AudioManager>.Instance.StopBgm();
        Singleton<ObjectManager>.Instance.DisableAllObjects();
        Singleton<SceneManager>.Instance.LoadScene("Title", true, initializeSoundEnvironment: true);
    }

    /// <summary>
    /// Clears the boss rush stage selection before saving. It hands LoadScene an onUpdating
    /// callback that disables objects and sets the slow magic effect to 0.
    /// </summary>
    public void LoadTitle()
    {
        Singleton<ScoreManager>.Instance.bossRushStage = 0;
        Singleton<ScoreManager>.Instance.SaveHighScore();
        Singleton<SceneManager>.Instance.LoadScene("Title", true, initializeSoundEnvironment: true, onUpdating: delegate
        {
            Singleton<ObjectManager>.Instance.DisableAllObjects();
            Singleton<ObjectManager>.Instance.SetSlowMagicEffect(0);
        });
    }

    /// <summary>
    /// Called when the result screen closes. It saves stage progress and the high score, then
    /// routes by StageManager's stage number.
    /// </summary>
    public void LoadNextLevelOrEnding()
    {
        Singleton<ScoreManager>.Instance.SaveStage(stageManager.GetStage());
        Singleton<ScoreManager>.Instance.SaveHighScore();
        int stage = stageManager.GetStage();
        // Achievement index is stage minus 1 for a clear and stage plus 14 for a clear without
        // dying, so stage 3 sets 2 and 17.
        achievement.SetData(stage - 1, 1, isVicoryCheck: false);

        if (player.IsNoDeath)
        {
            achievement.SetData(stage + 14, 1, isVicoryCheck: false);
        }

        // Stage 8 ends boss rush at Title, returning before the checks below, and otherwise leads
        // to EndingA with achievement 40. Stage 9 leads to EndingB.
        if (stage == 8)
        {
            if (m_isBossRush)
            {
                Singleton<ScoreManager>.Instance.SaveHighScore();
                Singleton<ObjectManager>.Instance.DisableAllObjects();
                Singleton<SceneManager>.Instance.LoadScene("Title", true, initializeSoundEnvironment: true);
                return;
            }
            else
            {
                achievement.SetData(40, 1, isVicoryCheck: false);
                Singleton<AudioManager>.Instance.ChangeBgmVolume(0f);
                Singleton<ObjectManager>.Instance.DisableAllObjects();
                Singleton<SceneManager>.Instance.LoadScene("EndingA", true, initializeSoundEnvironment: true);
            }
        }
        else if (stage == 9)
        {
            Singleton<AudioManager>.Instance.ChangeBgmVolume(0f);
            Singleton<ObjectManager>.Instance.DisableAllObjects();
            Singleton<SceneManager>.Instance.LoadScene("EndingB", true, initializeSoundEnvironment: true);
        }
        else
        {
            // Any other stage starts the next one. The frame counter, no-death flag and soul are
            // reset, and the first map of stage plus 1 is built, so stage 3 gives mp04001. Stock
            // is kept because shouldResetStock is false.
            Singleton<FPSManager>.Instance.InitializeFrameCount();
            player.IsNoDeath = true;
            player.Soul = Define.SOUL_DEFAULT;
            Singleton<AudioManager>.Instance.StopBgm();
            string mapName = $"mp0{stage + 1}001";
            LoadMap(mapName, true, false, 0f, Define.FADEING_SPEED);
        }
        // Achievement 24 needs map mp09011 and at least the life recorded at the last map change,
        // or full life.
        if(currentStageName.RunTimeValue == "mp09011")
        {
            if (player.Life >= m_StartHP || player.Life == Define.LIFE_MAX)
            {
                achievement.SetData(24, 1, isVicoryCheck: false);
            }
        }
        // On difficulty 2, stage 9 sets achievement 26; other stages pass stage minus 1 to
        // achievement 25 with the victory check on.
        if (configData.difficulty == 2)
        {
            if (stage == 9)
            {
                achievement.SetData(26, 1, isVicoryCheck: false);
            }
            else
            {
                achievement.SetData(25, stage - 1, isVicoryCheck: true);
            }
        }
    }

    /// <summary>
    /// Handles jump points. With a movie playing, it only disables objects and unloads the additive
    /// scene; otherwise the branch depends on the mode.
    /// </summary>
    public void LoadNextStage(JumpPoint jumpPoint)
    {
        if (m_isPlayingMovie)
        {
            Singleton<ObjectManager>.Instance.DisableAllObjects();
            Singleton<SceneManager>.Instance.UnloadAdditiveScene();
        }
        else
        {
            if (m_isBossRush)
            {
                // Between boss rush maps the player regains 50 life and 50 soul and loses
                // invincibility. The elapsed seconds are banked before the frame counter restarts.
                player.Life += 50;
                player.Soul += 50;
                player.IsInvincibility = false;
                int clearTime = Singleton<FPSManager>.Instance.FrameCount / 60;
                m_TotalTime += clearTime;
                Singleton<FPSManager>.Instance.InitializeFrameCount();
                // Each bossRushStage value from 1 to 8 is a chain of boss maps. A listed exit
                // loads the next map with a 2-speed fade-out and no player re-initialization; any
                // other name ends the run with ClearBossRush. For stage 5, mp01004c leads to
                // mp02008b, mp02008e to mp03008b, and anything else clears. A value outside 1 to 8
                // matches no case, so no map loads.
                switch (Singleton<ScoreManager>.Instance.bossRushStage)
                {
                    case 1:
                        switch (jumpPoint.mapName)
                        {
                            case "mp01004c":
                                LoadMap("mp04008b", false, false, 2f);
                                break;
                            case "mp04008c":
                            default:
                                ClearBossRush();
                                break;
                        }
                        break;
                    case 2:
                        switch (jumpPoint.mapName)
                        {
                            case "mp04008c":
                                LoadMap("mp05009b", false, false, 2f);
                                break;
                            case "mp05009c":
                            default:
                                ClearBossRush();
                                break;
                        }
                        break;
                    case 3:
                        switch (jumpPoint.mapName)
                        {
                            case "mp04008c":
                                LoadMap("mp06008b", false, false, 2f);
                                break;
                            case "mp06008c":
                            default:
                                ClearBossRush();
                                break;
                        }
                        break;
                    case 4:
                        switch (jumpPoint.mapName)
                        {
                            case "mp03008c":
                                LoadMap("mp07009b", false, false, 2f);
                                break;
                            case "mp07009c":
                            default:
                                ClearBossRush();
                                break;
                        }
                        break;
                    case 5:
                        switch (jumpPoint.mapName)
                        {
                            case "mp01004c":
                                LoadMap("mp02008b", false, false, 2f);
                                break;
                            case "mp02008e":
                                LoadMap("mp03008b", false, false, 2f);
                                break;
                            case "mp03008c":
                            default:
                                ClearBossRush();
                                break;
                        }
                        break;
                    case 6:
                        switch (jumpPoint.mapName)
                        {
                            case "mp02008e":
                                LoadMap("mp06008b", false, false, 2f);
                                break;
                            case "mp06008c":
                                LoadMap("mp08003d", false, false, 2f);
                                break;
                            case "mp08003e":
                            default:
                                ClearBossRush();
                                break;
                        }
                        break;
                    case 7:
                        switch (jumpPoint.mapName)
                        {
                            case "mp07009c":
                                LoadMap("mp08003b", false, false, 2f);
                                break;
                            case "mp08003c":
                                LoadMap("mp08003d", false, false, 2f);
                                break;
                            case "mp08003e":
                                LoadMap("mp08004", false, false, 2f);
                                break;
                            default:
                                ClearBossRush();
                                break;
                        }
                        break;
                    case 8:
                        switch (jumpPoint.mapName)
                        {
                            case "mp01004c":
                                LoadMap("mp02008b", false, false, 2f);
                                break;
                            case "mp02008e":
                                LoadMap("mp03008b", false, false, 2f);
                                break;
                            case "mp03008c":
                                LoadMap("mp04008b", false, false, 2f);
                                break;
                            case "mp04008c":
                                LoadMap("mp05009b", false, false, 2f);
                                break;
                            case "mp05009c":
                                LoadMap("mp06008b", false, false, 2f);
                                break;
                            case "mp06008c":
                                LoadMap("mp07009b", false, false, 2f);
                                break;
                            case "mp07009c":
                                LoadMap("mp08003b", false, false, 2f);
                                break;
                            case "mp08003c":
                                LoadMap("mp08003d", false, false, 2f);
                                break;
                            case "mp08003e":
                                LoadMap("mp08004", false, false, 2f);
                                break;
                            default:
                                ClearBossRush();
                                break;
                        }
                        break;
                }
            }
            else if (m_isSpecial)
            {
                // The special mode uses a fixed table from exit name to next map, each loaded with
                // a 2-speed fade-out.
                switch (jumpPoint.mapName)
                {
                    case "mp01004a":
                        LoadMap("mp01004b", false, false, 2f);
                        break;
                    case "mp01004c":
                        LoadMap("mp01004d", false, false, 2f);
                        break;
                    case "mp02008s":
                        LoadMap("mp02008b", false, false, 2f);
                        break;
                    case "mp02008e":
                        LoadMap("mp02008f", false, false, 2f);
                        break;
                    case "mp03007a":
                        LoadMap("mp03007b", false, false, 2f);
                        break;
                    case "mp03008a":
                        LoadMap("mp03008b", false, false, 2f);
                        break;
                    case "mp03008c":
                        LoadMap("mp03008d", false, false, 2f);
                        break;
                    case "mp04008a":
                        LoadMap("mp04008b", false, false, 2f);
                        break;
                    case "mp04008c":
                        LoadMap("mp04008d", false, false, 2f);
                        break;
                    case "mp05009a":
                        LoadMap("mp05009b", false, false, 2f);
                        break;
                    case "mp05009c":
                        LoadMap("mp05009d", false, false, 2f);
                        break;
                    case "mp06008a":
                        LoadMap("mp06008b", false, false, 2f);
                        break;
                    case "mp06008c":
                        LoadMap("mp06008d", false, false, 2f);
                        break;
                    case "mp07009a":
                        LoadMap("mp07009b", false, false, 2f);
                        break;
                    case "mp07009c":
                        LoadMap("mp07009d", false, false, 2f);
                        break;
                    case "mp08003a":
                        LoadMap("mp08003b", false, false, 2f);
                        break;
                    case "mp08003c":
                        LoadMap("mp08003d", false, false, 2f);
                        break;
                    case "mp08003e":
                        LoadMap("mp08004", false, false, 2f);
                        break;
                    // Leaving mp08004a ends the special mode at Title.
                    case "mp08004a":
                        Singleton<ScoreManager>.Instance.SaveHighScore();
                        Singleton<ObjectManager>.Instance.DisableAllObjects();
                        Singleton<SceneManager>.Instance.LoadScene("Title", true, initializeSoundEnvironment: true);
                        break;
                    // Unlisted exits fall back to the jump point's own map, loaded with default
                    // fades.
                    default:
                        Debug.Log(jumpPoint.mapName);
                        StartCoroutine(LoadMap(jumpPoint));
                        break;
                }
            }
            else
            {
                // The normal mode records the current life for achievement 24, sets achievement 9
                // when leaving mp09002, saves achievement data and loads the jump point's map.
                m_StartHP = player.Life;
                if(currentStageName.RunTimeValue == "mp09002")
                {
                    achievement.SetData(9, 1, false);
                }
                achievement.SaveAchievementData();
                StartCoroutine(LoadMap(jumpPoint));
            }
        }
    }

    /// <summary>
    /// Restarts the current level. The score is reset and the stage baseline added back, so points
    /// earned since InitStageScore are lost.
    /// </summary>
    public void LoadFirstStageInThisLevel()
    {
        Singleton<AudioManager>.Instance.StopBgm();
        Singleton<ScoreManager>.Instance.ResetScore();
        Singleton<ScoreManager>.Instance.ApplyToScore(Singleton<ScoreManager>.Instance.GetStageScore());

        if (m_isBossRush)
        {
            m_TotalTime = 0;
            Singleton<FPSManager>.Instance.InitializeFrameCount();
            player.IsNoDeath = true;
            int bossRushStage = Singleton<ScoreManager>.Instance.bossRushStage;
            // Boss rush restarts at the start map for bossRushStage, counted from 1, so stage 2
            // gives mp04008b. Total time is zeroed and the map loads with a 3-speed fade-out and a
            // full player reset; ResetPrevScenario runs after the load has started.
            string[] bossRushStartMaps = new string[8] { "mp01004b", "mp04008b", "mp04008b", "mp03008b", "mp01004b", "mp02008b", "mp07009b", "mp01004b" };
            currentStageName.RunTimeValue = bossRushStartMaps[bossRushStage - 1];
            LoadMap(currentStageName.RunTimeValue, true, true, 3f);
            scenarioManager.ResetPrevScenario();
        }
        else
        {
            Singleton<FPSManager>.Instance.InitializeFrameCount();
            // Setting -1 makes LoadMap treat the map as a new stage, so weapon selection and the
            // default fade-in run again.
            currentStage = -1;
            player.IsNoDeath = true;
            string firstStageInThisLevel = GetFirstStageInThisLevel();
            LoadMap(firstStageInThisLevel, true, true);
        }
    }

    /// <summary>
    /// Keeps the first five characters and appends 01, so mp04008b becomes mp04001. The tutorial
    /// map mp99999 is returned unchanged, and any other name needs at least five characters.
    /// </summary>
    private string GetFirstStageInThisLevel()
    {
        if (currentStageName.RunTimeValue == "mp99999")
        {
            return "mp99999";
        }
        return currentStageName.RunTimeValue.Substring(0, 5) + "01";
    }

    /// <summary>
    /// Fades out and waits for the fade to end, then plays music 22 and opens the game-over window.
    /// Its close callback clears isGameOver so Update runs again.
    /// </summary>
    private IEnumerator ShowGameOverWindow()
    {
        Singleton<FadeManager>.Instance.FadeOut(Define.FADEING_SPEED);

        yield return new WaitWhile(() => Singleton<FadeManager>.Instance.IsFadingOut);

        Singleton<AudioManager>.Instance.PlayBGM(22, 255f);

        gameOverManager.Open(delegate
        {
            isGameOver = false;
        });
    }

    /// <summary>
    /// Frame counting stops and the shared stage name is set at once, then the optional fade-out is
    /// awaited. After the stage-change check, objects are disabled, and the player is hidden,
    /// locked and paused with input locked while the weapon window may be open. Once the window
    /// closes, these are restored, the player is optionally initialized, the stage is built and the
    /// fade-in starts. Any loaded scenario plays to its end before counting resumes.
    /// </summary>
    private IEnumerator LoadMap(JumpPoint jumpPoint, bool shouldInitializePlayer = false, bool shouldResetStock = false, float fadeOutSpeed = Define.FADEING_SPEED, float fadeInSpeed = Define.FADEING_SPEED)
    {
        Singleton<FPSManager>.Instance.IsEnabled = false;

        currentStageName.RunTimeValue = jumpPoint.mapName;

        // Fade out
        if (fadeOutSpeed > 0f)
        {
            Singleton<FadeManager>.Instance.FadeOut(fadeOutSpeed);
            yield return new WaitUntil(() => !Singleton<FadeManager>.Instance.IsFadingOut);
        }

        // Characters 2 and 3 of the name are the stage number, so mp04008b gives 4 and mp99999
        // gives 99. int.Parse throws if they are not digits.
        int stageIndex = int.Parse(jumpPoint.mapName.Substring(2, 2));

        // Stage 0 and repeats of the current stage skip this branch, so moving between maps of one
        // stage opens no weapon selection.
        if ((stageIndex != 0) && (stageIndex != currentStage) && !m_isPlayingMovie)
        {
            currentStage = stageIndex;

            if (m_isBossRush)
            {
                // Boss rush opens selection 50 once, the normal mode opens the selection for this
                // stage, and the special mode opens none. A new stage always fades in at the
                // default speed, overriding the caller's value.
                if (!m_SelectedWeapon)
                {
                    m_SelectedWeapon = true;
                    subWeaponManager.Play(50);
                }
            }
            else if (!m_isSpecial)
            {
                subWeaponManager.Play(stageIndex);
            }

            fadeInSpeed = Define.FADEING_SPEED;
        }
        // The tutorial map switches the sub weapon to the tutorial one.
        if (currentStageName.RunTimeValue == "mp99999")
        {
            SetTutorial();
        }

        Singleton<ObjectManager>.Instance.SetSlowMagicEffect(0);

        Singleton<ObjectManager>.Instance.DisableAllObjects();

        inGameInterface.SetPlayerInterfaceActivation(true);
        player.SetInvisible(true);
        player.LockControl(true);
        player.IsPausing = true;
        Singleton<InputManager>.Instance.InputLock(true);

        // Wait while the weapon selection window is shown
        yield return new WaitUntil(() => !subWeaponManager.gameObject.activeInHierarchy);

        // Reached once the weapon window is inactive; the player and input locks set above are
        // released before the stage is built.
        inGameInterface.Initialize();
        inGameInterface.SetPlayerInterfaceActivation(false);
        player.SetInvisible(false);
        player.LockControl(false);
        player.IsPausing = false;
        Singleton<InputManager>.Instance.InputLock(false);

        if (shouldInitializePlayer)
        {
            player.Initialize(shouldResetStock, m_isBossRush);
        }
        // Player.Initialize runs only when requested, with the stock-reset and boss rush flags;
        // motion is reset on every load.
        player.ResetMotion();

        stageManager.SetStage(jumpPoint);

        // Fade in
        if (fadeInSpeed > 0f)
        {
            Singleton<FadeManager>.Instance.FadeIn(fadeInSpeed);
        }

        // In boss rush and the special mode, a loaded scenario 114 is marked as ignored before
        // Play.
        if (m_isSpecial || m_isBossRush)
        {
            if (scenarioManager.GetLoadedScenario() == "114")
            {
                scenarioManager.SetIgnoreScenario();
            }
        }

        // When Play reports that a scenario started, frame counting waits until the scenario
        // object is inactive.
        if (scenarioManager.Play())
        {
            yield return new WaitUntil(() => !scenarioManager.gameObject.activeInHierarchy);
        }

        Singleton<FPSManager>.Instance.IsEnabled = true;
    }

    /// <summary>
    /// Wraps a map name in a JumpPoint and starts the coroutine, returning at once.
    /// </summary>
    private void LoadMap(string mapName, bool shouldInitializePlayer = false, bool shouldResetStock = false, float fadeOutSpeed = Define.FADEING_SPEED, float fadeInSpeed = Define.FADEING_SPEED)
    {
        StartCoroutine(LoadMap(new JumpPoint(mapName), shouldInitializePlayer, shouldResetStock, fadeOutSpeed, fadeInSpeed));
    }

    private void LoadScenarioData(int id, bool isReplay)
    {
        scenarioManager.Load(id, isReplay);
    }

    /// <summary>
    /// Scenario 86 ends the special mode at Title and ends boss rush with its result screen; any
    /// other scenario just plays.
    /// </summary>
    private void PlayScenario()
    {
        if (m_isSpecial && scenarioManager.GetLoadedScenario() == "86")
        {
            Singleton<ScoreManager>.Instance.SaveHighScore();
            Singleton<AudioManager>.Instance.StopBgm();
            Singleton<ObjectManager>.Instance.DisableAllObjects();
            Singleton<SceneManager>.Instance.LoadScene("Title", true, initializeSoundEnvironment: true);
            return;
        }
        if (m_isBossRush && scenarioManager.GetLoadedScenario() == "86")
        {
            ClearBossRush();
        }
        else
        {
            scenarioManager.Play();
        }
    }

    /// <summary>
    /// On game over it sets achievement 12, stops music, sets isGameOver and starts the game-over
    /// sequence. Otherwise the current map reloads with player initialization, stock kept and a
    /// 3-speed fade-out.
    /// </summary>
    public void OnPlayerDied(bool isGameOver)
    {
        if (isGameOver)
        {
            achievement.SetData(12, 1, isVicoryCheck: false);
            Singleton<AudioManager>.Instance.StopBgm();
            this.isGameOver = true;
            StartCoroutine(ShowGameOverWindow());
        }
        else
        {
            LoadMap(currentStageName.RunTimeValue, true, false, 3f);
        }
    }

    /// <summary>
    /// Called by LoadMap when the tutorial map loads.
    /// </summary>
    public void SetTutorial()
    {
        subWeaponManager.SetTutorialSubWeapon();
    }
}
