/*
 * Edits the game options held in configData, applies volume changes to an audio mixer at once, and
 * keeps the in-game input overrides on disk as JSON. Each HorizontalButtonDigits row reports a
 * number to one of the Change methods, and UpdateButtons writes the stored values back into the
 * rows, with difficulty converted in both directions. Rebinding is handed to the MappingWindow
 * while this component is disabled, and any disable also saves the binding overrides. CloseWindow
 * saves the config, loads the title scene and applies a pending screen change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.IO;
using Random = System.Random;

public class OptionWindow : WindowUI
{
    [SerializeField] private GameObject backgroundObject = default;

    [Header("Buttons")]
    [SerializeField] private Selectable[] buttons = default;
    [SerializeField] private HorizontalButtonDigits languageButton = default;
    [SerializeField] private HorizontalButtonDigits playerStockButton = default;
    [SerializeField] private HorizontalButtonDigits difficultyButton = default;
    [SerializeField] private HorizontalButtonDigits bgmButton = default;
    [SerializeField] private HorizontalButtonDigits seButton = default;
    [SerializeField] private HorizontalButtonDigits voiceButton = default;
    [SerializeField] private HorizontalButtonDigits modeButton = default;
    [SerializeField] private HorizontalButtonDigits resolutionButton = default;
    [SerializeField] private Button controllerButton;
    [SerializeField] private Button keyconfigButton;

    [Header("Key Mapping")]
    [SerializeField] private InputActionAsset inputActionAsset = default;
    [SerializeField] private MappingWindow mappingWindow = default;

    private InputActionMap inGameActionMap;

    [Header("Sounds")]
    [SerializeField] private AudioClip cursorSound;
    [SerializeField] private AudioClip decideSound;
    [SerializeField] private AudioClip cancelSound;

    [Header("Data")]
    [SerializeField] private ConfigData configData = default;
    [SerializeField] private UnityEngine.Audio.AudioMixer audioMixer;

    private int buttonIndex;

    private PlayerControls playerControls;
    private System.Action functionOnClose = null;

    /// <summary>
    /// Guards InitializeOnce so the controls and action map are created only once, however many
    /// times it is called.
    /// </summary>
    private bool isInitialized = false;
    private bool isResolution = false;

    [SerializeField] public SpriteSelector_s m_LanguageSelector;

    private void Awake()
    {
        InitializeOnce();
    }

    /// <summary>
    /// Public so the controls and the "InGame" map can be set up before Awake has run; later calls
    /// do nothing.
    /// </summary>
    public void InitializeOnce()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            playerControls = new PlayerControls();
            inGameActionMap = inputActionAsset.FindActionMap("InGame");
        }
    }

    void OnEnable()
    {
        playerControls.Enable();
    }

    /// <summary>
    /// Every disable, including the one OpenMappingWindow causes, writes the current binding
    /// overrides to disk.
    /// </summary>
    void OnDisable()
    {
        playerControls.Disable();
        SaveRebindData();
    }

    private void Update()
    {
        Vector2 moveInput = InputManager.Instance.ReadUINavigate(playerControls);
        if (InputManager.Instance.WasPressedUINavigate(playerControls))
        {
            if (moveInput.y > 0.4f)
            {
                if (buttonIndex > 0)
                {
                    buttonIndex--;
                    // One inactive button is stepped over, so when the resolution row is hidden,
                    // moving up from the row below it lands on the row above it. Only a single
                    // inactive button is skipped per move.
                    if (!buttons[buttonIndex].gameObject.activeSelf)
                    {
                        buttonIndex--;
                    }
                    buttons[buttonIndex].Select();
                    AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
            }
            else if (moveInput.y < -0.4f)
            {
                if (buttonIndex < buttons.Length - 1)
                {
                    buttonIndex++;
                    if (!buttons[buttonIndex].gameObject.activeSelf)
                    {
                        buttonIndex++;
                    }
                    buttons[buttonIndex].Select();
                    AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
            }
        }

        // Only a selected object with a Button component reacts to submit; other selectables are
        // ignored here.
        if (InputManager.Instance.WasPressedUISubmit(playerControls) && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
        {
            var button = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
            if (button != null)
            {
                button.onClick.Invoke();
            }
        }

        if (InputManager.Instance.WasPressedUICancel(playerControls))
        {
            // Cancel does not close the window; it moves the highlight to the last button.
            buttonIndex = buttons.Length - 1;
            buttons[buttonIndex].Select();
            AudioManager.Instance.PlaySoundEffect(cancelSound);
        }
    }

    public override void Open(System.Action functionOnClose)
    {
        this.functionOnClose = functionOnClose;

        backgroundObject.SetActive(true);
        gameObject.SetActive(true);
        UpdateButtons();

        buttonIndex = 0;
        buttons[buttonIndex].Select();

        // The resolution row only appears in windowed mode.
        resolutionButton.gameObject.SetActive(!configData.isFullScreen);
    }

    /// <summary>
    /// The resolution is applied after the scene load has been requested, and only if screen mode
    /// or resolution changed since the last apply.
    /// </summary>
    public void CloseWindow()
    {
        enabled = false;

        AudioManager.Instance.PlaySoundEffect(decideSound);
        configData.SaveConfigData();
        SceneManager.Instance.LoadScene("Title");
        if (isResolution)
        {
            ScreenResolution.SetResolution(configData.isFullScreen, configData.resolution);
            isResolution = false;
        }
    }

    /// <summary>
    /// Covers the screen, hides the background and runs the close callback, then starts the fade-in
    /// and deactivates the object without waiting for it to finish.
    /// </summary>
    private IEnumerator FadeOutIn()
    {
        FadeManager.Instance.FadeOut(Define.FADEING_SPEED);
        yield return new WaitUntil(() => !FadeManager.Instance.IsFadingOut);

        backgroundObject.SetActive(false);
        functionOnClose?.Invoke();

        FadeManager.Instance.FadeIn(Define.FADEING_SPEED);

        gameObject.SetActive(false);
    }
	
	public void ChangeLanguage(int language) {
        configData.language = language;
    }

    public void ChangePlayerStock(int stock)
    {
        configData.stock = stock;
    }

    public void ChangeDifficulty(int difficulty)
    {
        // Stored difficulty is shifted one step from the button number: button 0 stores 3, button
        // 1 stores 0 and button 3 stores 2. UpdateButtons reverses this with (difficulty + 1) % 4.
        configData.difficulty = (difficulty + 3) % 4;
    }

    public void ChangeBGM(int value)
    {
        configData.bgm = value;
        // Maps a 0 to 100 percentage to decibels. A value of 0 is set to -80 dB because log10 of 0
        // is undefined; 100 gives 0 dB, 50 about -6 dB and 10 gives -20 dB.
        audioMixer.SetFloat("BGMVolume", value == 0 ? -80 : 20f * Mathf.Log10((float)value * 0.01f));
    }

    public void ChangeSE(int value)
    {
        configData.se = value;
        audioMixer.SetFloat("SEVolume", value == 0 ? -80 : 20f * Mathf.Log10((float)value * 0.01f));
    }

    public void ChangeVoice(int value)
    {
        configData.voice = value;
        audioMixer.SetFloat("VoiceVolume", value == 0 ? -80 : 20f * Mathf.Log10((float)value * 0.01f));
    }

    public void ChangeOptionValuesToDefault()
    {
        // Defaults are pushed back through the Change methods so the mixer and screen flags follow
        // them; the difficulty is first converted to its button number so ChangeDifficulty stores
        // the same value again.
        configData.SetDeafult();
        languageButton.UpdateNumber(GetLanguageIndex(configData.language));
        ChangePlayerStock(configData.stock);
        ChangeDifficulty((configData.difficulty + 1) % 4);
        ChangeBGM(configData.bgm);
        ChangeSE(configData.se);
        ChangeVoice(configData.voice);
        ChangeScreenMode(configData.isFullScreen ? 1 : 0);
        ChangeResolution(configData.resolution);
        UpdateButtons();

        // Overrides are cleared in memory and the saved file is removed.
        ResetRebindingData();
        AudioManager.Instance.PlaySoundEffect(decideSound);
    }

    public void ChangeScreenMode(int mode)
    {
        // Mode 1 means full screen; the cursor is hidden in full screen and shown in windowed
        // mode.
        configData.isFullScreen = (mode == 1) ? true : false;
        Cursor.visible = !configData.isFullScreen;
        resolutionButton.gameObject.SetActive(!configData.isFullScreen);
        // Marks a pending screen change for CloseWindow to apply.
        isResolution = true;
    }

    public void ChangeResolution(int resolution)
    {
        configData.resolution = resolution;
        isResolution = true;
    }

    public void ResetRebindingData()
    {
        inGameActionMap.RemoveAllBindingOverrides();

        string path = Path.Combine(Define.SAVE_FILE_DIRECTORY_PATH, Define.REBIND_FILE_NAME);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public void LoadRebindData()
    {
        string path = Path.Combine(Define.SAVE_FILE_DIRECTORY_PATH, Define.REBIND_FILE_NAME);
        if (!File.Exists(path))
        {
            return;
        }

        using (StreamReader sr = new StreamReader(path))
        {
            string json = sr.ReadToEnd();
            // A missing or blank file leaves the current bindings untouched.
            if (string.IsNullOrEmpty(json) || string.IsNullOrWhiteSpace(json))
            {
                return;
            }

            inGameActionMap.LoadBindingOverridesFromJson(json);
        }
    }

    public void SaveRebindData()
    {
        string saveData = inGameActionMap.SaveBindingOverridesAsJson();
        // Blank JSON writes nothing, so an existing file keeps its contents.
        if (string.IsNullOrEmpty(saveData) || string.IsNullOrWhiteSpace(saveData))
        {
            return;
        }

        if (!Directory.Exists(Define.SAVE_FILE_DIRECTORY_PATH))
        {
            Directory.CreateDirectory(Define.SAVE_FILE_DIRECTORY_PATH);
        }
        
        // The file is overwritten, not appended to.
        using (StreamWriter sw = new StreamWriter(Path.Combine(Define.SAVE_FILE_DIRECTORY_PATH, Define.REBIND_FILE_NAME)))
        {
            sw.Write(saveData);
        }
    }

    public void OpenMappingWindow()
    {
        bool isGamePad = false;
        // A connected gamepad selects the gamepad mode that is passed on.
        if (Gamepad.current == null)
        {
            isGamePad = false;
        }
        else
        {
            isGamePad = true;
        }

        // Disabling this window stops its Update from reading the same presses as the mapping
        // window and, through OnDisable, saves the overrides; the close callback turns it back on.
        enabled = false;

        mappingWindow.Open(inGameActionMap, () =>
        {
            enabled = true;
        }, isGamePad);
    }

    private void UpdateButtons()
    {
        languageButton.UpdateNumber(GetLanguageIndex(configData.language));
        playerStockButton.UpdateNumber(configData.stock);
        difficultyButton.UpdateNumber((configData.difficulty + 1) % 4);
        bgmButton.UpdateNumber(configData.bgm);
        seButton.UpdateNumber(configData.se);
        voiceButton.UpdateNumber(configData.voice);
        modeButton.UpdateNumber(configData.isFullScreen ? 1 : 0);
        resolutionButton.UpdateNumber(configData.resolution);
        // Exactly one of these two buttons shows: the key config button without a gamepad, the
        // controller button with one.
        keyconfigButton.gameObject.SetActive(Gamepad.current == null);
        controllerButton.gameObject.SetActive(Gamepad.current != null);
    }

    /// <summary>
    /// Language values are used as row numbers unchanged.
    /// </summary>
    public int GetLanguageIndex(int language)
    {
        return language;
    }
}
