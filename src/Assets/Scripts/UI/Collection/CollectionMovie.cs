/*
 * Presents movie buttons that navigation treats as two rows of 15, scrolling a paged view to the
 * selected button. OnEnable gives m_DisabledSprite to each button whose required stage is above
 * ScoreManager's stage. That sprite then serves as the lock marker: submitting a button that shows
 * it plays the cancel sound instead of invoking onClick. PlayMovie loads a dedicated scene for
 * three names; any other name is stored in nextMapNameContainer before the shared Movie scene
 * loads. Cancel fades out, hides the window and runs the close callback from Open.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class CollectionMovie : WindowUI
{
    [SerializeField] private GameObject backgroundObject;
    [Header("Buttons")]
    [SerializeField] private Selectable[] buttons;
    private InputActionMap inGameActionMap;
    [Header("Sounds")]
    [SerializeField] private AudioClip cursorSound;
    [SerializeField] private AudioClip decideSound;
    [SerializeField] private AudioClip cancelSound;

    /// <summary>
    /// Paged scroller: Open calls Init, every move calls ScrollContents, and submit is ignored
    /// while isScrolling is true.
    /// </summary>
    public UIPageScrolling m_Scroll;
    [SerializeField] private ScenarioManager scenarioManager;
    [SerializeField] private StringVariable nextMapNameContainer;
    int buttonIndex;
    PlayerControls playerControls;
    System.Action functionOnClose;

    bool isInitialized = false;
    
    /// <summary>
    /// Doubles as the lock flag, because Update compares a button's current sprite against it.
    /// </summary>
    public Sprite m_DisabledSprite;

    private void Awake()
    {
        InitializeOnce();
    }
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
        playerControls.Enable();

        // Button i is locked while requireStage[i] is greater than GetStage(). Example: entry 3
        // needs stage 3, so at stage 2 it gets the disabled sprite.
        for (int i = 0; i < buttons.Length; i++)
        {
            int numStage = ScoreManager.Instance.GetStage();
            int[] requireStage = { 0, 1, 1, 3, 3, 3, 5, 5, 6, 8, 8, 8, 9, 9, 9, 1, 2, 2, 4, 4, 4, 6, 7, 7, 8, 8, 9, 9, 9, 9 };

            if (requireStage[i] > numStage)
            {
                buttons[i].GetComponent<Image>().sprite = m_DisabledSprite;
            }
        }
    }
    private void OnDisable()
    {
        playerControls.Disable();
    }

    void Update()
    {
        Vector2 v2 = InputManager.Instance.ReadUINavigate(playerControls);
        if (InputManager.Instance.WasPressedUINavigate(playerControls) == true)
        {
            if (v2.y > 0.4f)
            {
                // An index above 14 is in the lower row. Up subtracts 15 to keep the same column
                // in the upper row, so 17 becomes 2.
                if (buttonIndex > 14)
                {
                    buttonIndex -= 15;
                    buttons[buttonIndex].Select();
                    m_Scroll.ScrollContents(buttons[buttonIndex].transform);

                    AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
            }
            else if (v2.y < -0.4f)
            {
                // Indices 0 to 14 are the upper row, and down adds 15, so 2 becomes 17.
                if (buttonIndex < 15)
                {
                    buttonIndex += 15;
                    buttons[buttonIndex].Select();
                    m_Scroll.ScrollContents(buttons[buttonIndex].transform);

                    AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
            }
            if (v2.x > 0.4f)
            {
                // The column is index % 15. Right stops at column 14 and left at column 0, so the
                // cursor never wraps between rows.
                if (buttonIndex % 15 != 14)
                {
                    buttonIndex++;
                    buttons[buttonIndex].Select();
                    m_Scroll.ScrollContents(buttons[buttonIndex].transform);

                    AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
            }
            else if (v2.x < -0.4f)
            {
                if (buttonIndex % 15 != 0)
                {
                    buttonIndex--;
                    buttons[buttonIndex].Select();
                    m_Scroll.ScrollContents(buttons[buttonIndex].transform);

                    AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
            }
        }
        if (InputManager.Instance.WasPressedUISubmit(playerControls) == true)
        {
            // Submit is ignored while the page is scrolling, and it acts on the EventSystem
            // selection rather than on buttonIndex.
            if(m_Scroll.isScrolling == false && EventSystem.current.currentSelectedGameObject != null)
            {
                var btn = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
                if (btn != null)
                {
                    // The sprite check is the only lock test, so it depends on OnEnable having set
                    // the sprites.
                    if (btn.GetComponent<Image>().sprite == m_DisabledSprite)
                    {
                        AudioManager.Instance.PlaySoundEffect(cancelSound);
                    }
                    else
                    {
                        btn.onClick.Invoke();
                        AudioManager.Instance.PlaySoundEffect(decideSound);
                    }
                }
            }
        }
        if (InputManager.Instance.WasPressedUICancel(playerControls) == true)
        {
            enabled = false;
            playerControls.Disable();
            CloseWindow();
            AudioManager.Instance.PlaySoundEffect(cancelSound);
        }
    }

    public override void Open(System.Action functionOnClose)
    {
        this.functionOnClose = functionOnClose;
        backgroundObject.SetActive(true);
        gameObject.SetActive(true);

        buttonIndex = 0;
        // Unlike CollectionBGM, there is no length check here, so buttons needs at least one
        // entry.
        buttons[buttonIndex].Select();
        m_Scroll.Init();
    }
    public void CloseWindow()
    {
        StartCoroutine(FadeOutIn());
    }
    /// <summary>
    /// The window is hidden and the callback run only after the fade-out has finished, while the
    /// screen is dark. FadeIn is requested before the object deactivates.
    /// </summary>
    IEnumerator FadeOutIn()
    {
        FadeManager.Instance.FadeOut(Define.FADEING_SPEED);
        yield return new WaitUntil(() => !FadeManager.Instance.IsFadingOut);

        backgroundObject.SetActive(false);
        functionOnClose?.Invoke();
        FadeManager.Instance.FadeIn(Define.FADEING_SPEED);
        gameObject.SetActive(false);
    }

    public void PlayMovie(string stage)
    {
        // Three names load their own scene. Any other value is written into nextMapNameContainer
        // before the shared Movie scene is loaded additively.
        switch(stage)
        {
            case "Opening":
                SceneManager.Instance.LoadSceneAdditive("Opening", true, true, null);
                break;
            case "EndingA":
                SceneManager.Instance.LoadSceneAdditive("EndingA", true, true, null);
                break;
            case "EndingB":
                SceneManager.Instance.LoadSceneAdditive("EndingB", true, true, null);
                break;
            default:
                nextMapNameContainer.RunTimeValue = stage;
                Debug.Log("<color=yellow>Play Start = " + stage + "</color>");
                SceneManager.Instance.LoadSceneAdditive("Movie", true, true, null);
                break;
        }
    }
}
