/*
 * Shows a grid of character entries in which each button has a portrait and a description at the
 * same index. Update moves an index across the grid, where up and down step by
 * grid.constraintCount and left and right step by one. ChangeItem then shows only the chosen
 * portrait and description. An entry is locked when its required stage is above ScoreManager's
 * stage: OnEnable toggles its SetText components, and every frame locked entries get black
 * buttons, black portraits and masked text. The selected portrait's alpha rises each frame after
 * ChangeItem zeroes it, and cancel fades out and calls the close callback from Open.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class CollectionCharacter : WindowUI
{
    [SerializeField] private GameObject backgroundObject;
    [Header("Buttons")]
    [SerializeField] private Selectable[] buttons;

    [Header("Sounds")]
    [SerializeField] private AudioClip cursorSound;
    [SerializeField] private AudioClip decideSound;
    [SerializeField] private AudioClip cancelSound;

    /// <summary>
    /// constraintCount is used as the column count, so a vertical move jumps that many indices.
    /// </summary>
    public GridLayoutGroup grid;
    /// <summary>
    /// m_Portrait, m_Description and buttons are indexed together, so one index picks one of each.
    /// </summary>
    public Image[] m_Portrait;
    public GameObject[] m_Description;

    int buttonIndex;
    PlayerControls playerControls;
    System.Action functionOnClose;

    bool isInitialized = false;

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

        for (int i = 0; i < m_Portrait.Length; i++)
        {
            // Entry i unlocks once GetStage() is at least requireStage[i]. Example: entry 3 needs
            // stage 2, so at stage 1 both of its SetText components are switched off.
            int numStage = ScoreManager.Instance.GetStage();
            int[] requireStage = { 0, 1, 1, 2, 3, 3, 4, 4, 5, 6, 6, 7, 8, 8 };

            if (requireStage[i] > numStage)
            {
                m_Description[i].GetComponentsInChildren<SetText>(true)[0].enabled = false;
                m_Description[i].GetComponentsInChildren<SetText>(true)[1].enabled = false;
            }
            else
            {
                m_Description[i].GetComponentsInChildren<SetText>(true)[0].enabled = true;
                m_Description[i].GetComponentsInChildren<SetText>(true)[1].enabled = true;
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
                // Example with constraintCount 4: up from index 5 goes to 1, while from index 2
                // nothing happens because 2 - 4 is negative.
                if (buttonIndex - grid.constraintCount >= 0)
                {
                    buttonIndex -= grid.constraintCount;
                    ChangeItem(buttonIndex);
                }
            }
            else if (v2.y < -0.4f)
            {
                // Down moves only if the index one full row below exists, so a column that is
                // empty in a short last row is never entered.
                if (buttonIndex + grid.constraintCount <= buttons.Length - 1)
                {
                    buttonIndex += grid.constraintCount;
                    ChangeItem(buttonIndex);
                }
            }
            // Horizontal input is checked separately from vertical, so a diagonal press can move a
            // row and a column in one frame. Left and right cross row ends because only the array
            // bounds are checked: right from the last column goes to the next row's first entry.
            if (v2.x > 0.4f)
            {
                if (buttonIndex + 1 <= buttons.Length - 1)
                {
                    buttonIndex++;
                    ChangeItem(buttonIndex);
                }
            }
            else if (v2.x < -0.4f)
            {
                if (buttonIndex - 1 >= 0)
                {
                    buttonIndex--;
                    ChangeItem(buttonIndex);
                }
            }
        }

        if (InputManager.Instance.WasPressedUICancel(playerControls) == true)
        {
            // Disabling the component stops Update, so cancel cannot start the fade twice.
            enabled = false;
            playerControls.Disable();
            StartCoroutine(FadeOutIn());
            AudioManager.Instance.PlaySoundEffect(cancelSound);
        }

        // Each frame adds 0.05 to the selected portrait's alpha. After ChangeItem zeroes it, a
        // full fade-in takes 20 frames.
        float a = Mathf.Clamp(m_Portrait[buttonIndex].color.a + 0.05f, 0, 1f);
        m_Portrait[buttonIndex].color = new Color(1f, 1f, 1f, a);

        // This loop runs after the fade line, so for locked entries it overrides the portrait with
        // opaque black and replaces both text fields with a mask every frame.
        for (int i = 0; i < m_Portrait.Length; i++)
        {
            int numStage = ScoreManager.Instance.GetStage();
            int[] requireStage = { 0, 1, 1, 2, 3, 3, 4, 4, 5, 6, 6, 7, 8, 8 };

            if (requireStage[i] > numStage)
            {
                // A selected locked button is white and non-interactable; other locked buttons are
                // black and stay interactable. Unlocked buttons are not touched in this loop.
                if (buttonIndex == i)
                {
                    buttons[i].image.color = Color.white;
                    buttons[i].interactable = false;
                }
                else
                {
                    buttons[i].image.color = Color.black;
                    buttons[i].interactable = true;
                }

                m_Portrait[i].color = Color.black;
                m_Description[i].GetComponentsInChildren<TextMeshProUGUI>(true)[0].text = "?????";
                m_Description[i].GetComponentsInChildren<TextMeshProUGUI>(true)[1].text = "?????";
            }
        }
    }

    /// <summary>
    /// Every portrait and description is hidden and its alpha zeroed before the one at index is
    /// shown, so the fade in Update restarts from transparent. Open passes sound as false, so the
    /// first item appears silently.
    /// </summary>
    public void ChangeItem(int index, bool sound = true)
    {
        for (int i = 0; i < m_Portrait.Length; i++)
        {
            m_Portrait[i].color = new Color(1f, 1f, 1f, 0f);
            m_Portrait[i].gameObject.SetActive(false);
            m_Description[i].SetActive(false);
        }

        m_Portrait[index].gameObject.SetActive(true);
        m_Description[index].SetActive(true);
        buttons[index].Select();

        if(sound == true)
        {
            AudioManager.Instance.PlaySoundEffect(cursorSound);
        }
    }

    public override void Open(System.Action functionOnClose)
    {
        this.functionOnClose = functionOnClose;
        backgroundObject.SetActive(true);
        gameObject.SetActive(true);

        buttonIndex = 0;
        ChangeItem(buttonIndex, false);
    }
    public void CloseWindow()
    {
        StartCoroutine(FadeOutIn()); ;
        // This path plays the decide sound, whereas cancel in Update plays the cancel sound.
        AudioManager.Instance.PlaySoundEffect(decideSound);
    }
    /// <summary>
    /// The window is hidden only once the fade-out is complete. The close callback runs while the
    /// screen is dark, and FadeIn is requested before this object deactivates.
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
}
