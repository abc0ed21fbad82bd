/*
 * Lets the player browse stages up to the one ScoreManager reports, showing one sprite per stage,
 * then stores a map name and loads the InGame scene. Open must run before input is read, because
 * it sets the starting and highest index from the saved stage; the opener then enables this
 * component so Update reads navigation, submit and cancel. Cancel plays a sound and starts
 * CloseWindow, which fades out, hides the contents, calls the stored callback, fades back in and
 * deactivates the window.
 */
using System;
using System.Collections;
using UnityEngine;

public class StageSelectUI : WindowUI
{
    [SerializeField]
    private GameObject contentsHolder;
    [SerializeField]
    private UnityEngine.UI.Image stageTextImage;
    [SerializeField]
    private Sprite[] stageSprites;
    [SerializeField]
    private UnityEngine.UI.Image leftArrowImage;
    [SerializeField]
    private UnityEngine.UI.Image rightArrowImage;

    [Header("Next Stage Name Container")]
    [SerializeField]
    private StringVariable nextStageName;

    [Header("Sounds")]
    [SerializeField]
    private AudioClip cursorSound;
    [SerializeField]
    private AudioClip decideSound;
    [SerializeField]
    private AudioClip cancelSound;

    #region Non-Serialized Fields
    PlayerControls playerControls = default;
    private Action functionOnClose = default;
    /// <summary>
    /// Currently shown stage; Update only moves it within 0..maxIndex.
    /// </summary>
    private int index = default;
    private int maxIndex = 7;
    /// <summary>
    /// Set while CloseWindow runs so that a second cancel press cannot start another close.
    /// </summary>
    private bool isClosing = default;
    bool isInitialized;
    #endregion

    private void Awake()
    {
        InitializeOnceInputMapping();

        this.playerControls = new PlayerControls();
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
        if (isInitialized)
            return;

        this.isInitialized = true;
    }

    public override void Open(Action functionOnClose)
    {
        this.InitializeOnceInputMapping();

        this.functionOnClose = functionOnClose;
        gameObject.SetActive(true);
        contentsHolder.SetActive(true);

        index = Singleton<ScoreManager>.Instance.GetStage();

        // Clamps the saved stage to the last sprite, e.g. a saved stage of 9 with 8 sprites gives
        // index 7.
        if (index > stageSprites.Length - 1)
            index = stageSprites.Length - 1;

        stageTextImage.sprite = stageSprites[index];

        // The saved stage is also the furthest stage the player may browse to, and lower stages
        // stay reachable by moving left.
        maxIndex = index;
        UpdateArrowImage();
    }

    private void Update()
    {
        // Change Current Map
        Vector2 navigate = Singleton<InputManager>.Instance.ReadUINavigate(this.playerControls);

        if (Singleton<InputManager>.Instance.WasPressedUINavigate(playerControls))
        {
            if (navigate.x > 0.4f)
            {
                if (index + 1 <= maxIndex)
                {
                    index++;
                    stageTextImage.sprite = stageSprites[index];

                    Singleton<AudioManager>.Instance.PlaySoundEffect(cursorSound, 255);
                }
            }
            else if (navigate.x < -0.4f)
            {
                if (index - 1 >= 0)
                {
                    index--;
                    stageTextImage.sprite = stageSprites[index];

                    Singleton<AudioManager>.Instance.PlaySoundEffect(cursorSound, 255);
                }
            }

            UpdateArrowImage();
        }

        // Play Audio
        if (Singleton<InputManager>.Instance.WasPressedUISubmit(playerControls))
        {
            // Disabling the component stops further input in Update and, through OnDisable, turns
            // off the controls while the scene loads.
            this.enabled = false;
            Singleton<AudioManager>.Instance.PlaySoundEffect(decideSound, 255);

            // Map names are built from the one-based stage number, e.g. index 0 gives mp01001.
            nextStageName.RunTimeValue = String.Format("mp0{0}001", index + 1);
            Singleton<SceneManager>.Instance.LoadScene("InGame");
        }

        if (Singleton<InputManager>.Instance.WasPressedUICancel(playerControls) && !isClosing)
        {
            this.enabled = false;

            this.Close();
        }
    }

    private void Close()
    {
        Singleton<AudioManager>.Instance.PlaySoundEffect(cancelSound, 255);
        isClosing = true;
        StartCoroutine(CloseWindow());
    }

    private IEnumerator CloseWindow()
    {
        Singleton<FadeManager>.Instance.FadeOut(Define.FADEING_SPEED);

        // Waits until the screen is fully faded out before swapping the UI, so the change is
        // hidden.
        yield return new WaitUntil(() => !Singleton<FadeManager>.Instance.IsFadingOut);

        contentsHolder.SetActive(false);
        functionOnClose?.Invoke();

        Singleton<FadeManager>.Instance.FadeIn(Define.FADEING_SPEED);
        gameObject.SetActive(false);
        isClosing = false;
    }

    private void UpdateArrowImage()
    {
        rightArrowImage.gameObject.SetActive(index != maxIndex);
        leftArrowImage.gameObject.SetActive(index != 0);
    }
}
