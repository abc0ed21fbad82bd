/*
 * Menu of four entries moved with up and down. The highlight is drawn by swapping sprites, not by
 * UI selection. Submitting entry 0, 1 or 2 fades out, opens the BGM, character or movie WindowUI
 * with a callback that reactivates this menu, then hides this menu and fades back in. Entry 3 and
 * cancel close the menu through a fade that runs functionOnClose. isClosing marks a running
 * transition, so cancel cannot start Close again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class CollectionSelectUI : WindowUI
{
	[SerializeField] private GameObject contentsHolder;
	/// <summary>
	/// stageTextImage[i] shows stageSprites[i * 2] when idle and stageSprites[i * 2 + 1] when
	/// highlighted, so stageSprites needs twice as many entries as stageTextImage.
	/// </summary>
	[SerializeField] private Image[] stageTextImage;
	[SerializeField] private Sprite[] stageSprites;

	[Header("Collection UIs")]
	[SerializeField] private WindowUI bgmUI;
	[SerializeField] private WindowUI characterUI;
    [SerializeField] private WindowUI movieUI;

	[Header("Sounds")]
	[SerializeField] private AudioClip cursorSound;
	[SerializeField] private AudioClip decideSound;
	[SerializeField] private AudioClip cancelSound;

	private PlayerControls playerControls;

	private System.Action functionOnClose;
    private int index;
    /// <summary>
    /// Last valid index, which matches the four cases of the submit switch.
    /// </summary>
    private int maxIndex = 3;

	/// <summary>
	/// Set when a transition starts and cleared when its coroutine finishes.
	/// </summary>
	private bool isClosing = false;
    private bool isInitialized = false;

	private void Awake()
	{
		InitializeOnceInputMapping();
	}

    private void OnEnable()
    {
		playerControls.Enable();
    }
    private void OnDisable()
    {
        playerControls.Disable();
    }

	private void InitializeOnceInputMapping()
	{
		if (!isInitialized)
		{
			isInitialized = true;
            playerControls = new PlayerControls();
		}
	}
	public override void Open(System.Action functionOnClose) 
	{
		// Creating the controls here covers an object whose Awake has not yet run, because
		// SetActive(true) below triggers OnEnable, which enables them.
		InitializeOnceInputMapping();

		this.functionOnClose = functionOnClose;
        gameObject.SetActive(true);
		contentsHolder.SetActive(true);

        // Resets to the first entry: image 0 gets its highlighted sprite 1, and images 1 to 3 get
        // their idle sprites 2, 4 and 6.
        index = 0;
        stageTextImage[0].sprite = stageSprites[1];
        stageTextImage[1].sprite = stageSprites[2];
        stageTextImage[2].sprite = stageSprites[4];
        stageTextImage[3].sprite = stageSprites[6];
    }

    void Update()
    {
        Vector2 v2 = InputManager.Instance.ReadUINavigate(playerControls);
        if (InputManager.Instance.WasPressedUINavigate(playerControls) == true)
        {
            // Any negative y counts as down here, with no 0.4 threshold as in the collection
            // windows.
            if (v2.y < 0)
            {
                if (index + 1 <= maxIndex)
                {
                    // Example moving down from index 1: image 1 returns to sprite 2, the index
                    // becomes 2, and image 2 takes sprite 5.
                    stageTextImage[index].sprite = stageSprites[index * 2];
                    index++;
                    stageTextImage[index].sprite = stageSprites[index * 2+1];

                    AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
            }
            else if (v2.y > 0)
            {
                if (index - 1 >= 0)
                {
                    stageTextImage[index].sprite = stageSprites[index * 2];
                    index--;
                    stageTextImage[index].sprite = stageSprites[index * 2+1];

                    AudioManager.Instance.PlaySoundEffect(cursorSound);
                }
            }
        }
        if (InputManager.Instance.WasPressedUISubmit(playerControls) == true)
        {
            switch(index)
            {
                case 0:
                    // Disabling before opening stops Update during the fade, so a second submit
                    // cannot start another transition.
                    enabled = false;
                    OpenBGMUI();
                    break;
                case 1:
                    enabled = false;
                    OpenCharacterUI();
                    break;
                case 2:
                    enabled = false;
                    OpenMovieUI();
                    break;
                case 3:
                    Close();
                    break;
            }
        }

        if (InputManager.Instance.WasPressedUICancel(playerControls) == true)
        {
            if (isClosing == false)
            {
                Close();
            }
        }
    }

	public void OpenBGMUI()
	{
		AudioManager.Instance.PlaySoundEffect(decideSound);

        isClosing = true;
        StartCoroutine(OpenWindowUI(bgmUI));
	}
    public void OpenCharacterUI()
    {
        AudioManager.Instance.PlaySoundEffect(decideSound);

        isClosing = true;
        StartCoroutine(OpenWindowUI(characterUI));
    }
    public void OpenMovieUI()
    {
        AudioManager.Instance.PlaySoundEffect(decideSound);

        isClosing = true;
        StartCoroutine(OpenWindowUI(movieUI));
    }

    /// <summary>
    /// Order: fade out, open the target with a callback, hide this menu's contents, fade in, then
    /// deactivate this object. The callback later reverses the hiding;
    /// additionalFunctionOnTargetClose runs last and is null from all three callers.
    /// </summary>
    private IEnumerator OpenWindowUI(WindowUI target, System.Action additionalFunctionOnTargetClose = null)
	{
		FadeManager.Instance.FadeOut(Define.FADEING_SPEED);
		yield return new WaitUntil(() => !FadeManager.Instance.IsFadingOut);

		// This callback re-enables this component and reactivates this object. It is the way
		// control returns to this menu when the target window closes.
		target.Open(() => { 
							enabled = true;
							gameObject.SetActive(true);
							contentsHolder.SetActive(true);
							InitializeOnceInputMapping();
							
							additionalFunctionOnTargetClose?.Invoke();
						});
		contentsHolder.SetActive(false);

		FadeManager.Instance.FadeIn(Define.FADEING_SPEED);
		gameObject.SetActive(false);
		// Cleared here because this menu is now hidden, and the callback reactivates it later.
		isClosing = false;
		// The collection windows set enabled = false when cancelled, so the target is re-enabled
		// each time it opens.
		target.enabled = true;
	}

	/// <summary>
	/// enabled is set to false and isClosing to true before the coroutine starts, so neither submit
	/// nor cancel can call Close again during the fade.
	/// </summary>
	private void Close()
	{
		AudioManager.Instance.PlaySoundEffect(cancelSound);

		enabled = false;
		isClosing = true;
		StartCoroutine(CloseWindow());
	}

	/// <summary>
	/// The contents are hidden and functionOnClose runs while the screen is dark; FadeIn is then
	/// requested before this object deactivates.
	/// </summary>
	private IEnumerator CloseWindow()
	{
        FadeManager.Instance.FadeOut(Define.FADEING_SPEED);
        yield return new WaitUntil(() => !FadeManager.Instance.IsFadingOut);

        contentsHolder.SetActive(false);
        functionOnClose?.Invoke();
        FadeManager.Instance.FadeIn(Define.FADEING_SPEED);
        gameObject.SetActive(false);
        isClosing = false;
    }
}
