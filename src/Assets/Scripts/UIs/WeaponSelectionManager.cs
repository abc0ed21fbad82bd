/*
 * Drives the sub-weapon picker shown before a stage. Play(stage) hides and resets every UI piece,
 * works out which bottom icons are unlocked, locks input and runs ShowSubWeaponSelection, whose
 * timed tweens end by re-enabling input. Update then moves focus along subWeaponIconsBottom, whose
 * last entry acts as the game-start button, and routes submit to Select and cancel to Cancle. Each
 * Select pushes a sub-weapon into subWeaponContainer, fills a top slot and pushes an undo closure,
 * so cancelFunctionsStack.Count equals both the number of picks and the next top slot. StageStart
 * fades out and deactivates the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectionManager : MonoBehaviour
{
    /// <summary>
    /// subWeaponContainer collects the player's picks and is cleared by Play;
    /// subWeaponContainer_Reimu is written only by SetReimuSubWeapon.
    /// </summary>
    [Header("Subweapon Container")]
    [SerializeField]
    private SubWeaponContainer subWeaponContainer;
    [SerializeField]
    private SubWeaponContainer subWeaponContainer_Reimu;

    /// <summary>
    /// Inserted at the front of subWeaponIconsBottom only for stage index 8 and removed for every
    /// other index, which shifts the other icons' indices by one.
    /// </summary>
    [SerializeField]
    private SubWeaponSelection remiliaIconButton;

    /// <summary>
    /// There is one top slot per pick, filled from left to right; subWeaponIconSelectImageForTop
    /// marks the next empty slot.
    /// </summary>
    [Header("SubWeapon Icons(Top)")]
    [SerializeField]
    private Image[] subWeaponIconImagesTop;
    [SerializeField]
    private Image subWeaponIconSelectImageForTop;

    [Header("Foreground UIs")]
    [SerializeField]
    private RectTransform topLetterBox;
    [SerializeField]
    private RectTransform bottomLetterBox;
    [SerializeField]
    private RectTransform topSelectedUI;
    [SerializeField]
    private RectTransform subWaeponSelectionUI;
    /// <summary>
    /// Element 0 is the hint shown while focus is on a sub-weapon icon, and element 1 is the hint
    /// shown on the game-start button; the two methods below keep only one of them active.
    /// </summary>
    [SerializeField]
    private RectTransform[] guideIcons;

    [Header("Background UIs")]
    [SerializeField]
    private Image castleBackgroundImage;
    [SerializeField]
    private Image stageSpotImage;
    [SerializeField]
    private Image stageThumnailImage;
    [SerializeField]
    private Image stageNameBackgroundImage;
    [SerializeField]
    private Image stageHeaderImage;
    [SerializeField]
    private TextMeshProUGUI stageNameText;
    [SerializeField]
    private Image[] petalImages;

    [Header("Sprites")]
    [SerializeField]
    private Sprite[] stageThumbnailSprites;
    [SerializeField]
    private Sprite[] stageHeaderSprites;
    [SerializeField]
    private string[] stageNameKey;

    [Header("Sounds")]
    [SerializeField]
    private AudioClip focusSound;
    [SerializeField]
    private AudioClip selectSound;
    [SerializeField]
    private AudioClip cancelSound;
    /// <summary>
    /// Set only by Play for stage 50; it skips the stage spot, the thumbnail and the stage name
    /// display.
    /// </summary>
    private bool isBossRush;
    private PlayerControls playerControls;
    /// <summary>
    /// Index of the focused entry in subWeaponIconsBottom; Count - 1 means the game-start button.
    /// </summary>
    private int subWeaponIconIndex = 0;
    /// <summary>
    /// Stage index used for every per-stage array here: stage n maps to n - 1, and boss rush maps
    /// to 8.
    /// </summary>
    private int index;
    /// <summary>
    /// True for stage 9 and for boss rush (stage 50), since both map to index 8.
    /// </summary>
    private bool IsPantasmStage => index == 8;
    /// <summary>
    /// Set by StageStart so that Update ignores input during the fade-out; OnEnable clears it for
    /// the next opening.
    /// </summary>
    private bool isStartingStage = false;

    /// <summary>
    /// Per-stage start anchor for the castle background, which then slides 60 units left over one
    /// second.
    /// </summary>
    private readonly Vector2[] CASTALE_INITIAL_POSITIONS = new Vector2[]
    {
        new Vector2(530, -240.0f), new Vector2(500, -240.0f), new Vector2(470, -240.0f), new Vector2(440, -240.0f),
        new Vector2(350, -240.0f), new Vector2(350, -240.0f), new Vector2(350, -240.0f), new Vector2(350, -240.0f),
        new Vector2(350, -240.0f)
    };


    /// <summary>
    /// Per-stage anchor of the pulsing stage spot; it is not used in boss rush.
    /// </summary>
    private readonly Vector2[] STAGE_SPOT_IMAGE_POSITIONS = new Vector2[]
    {
        new Vector2(150, -280), new Vector2(320, -280), new Vector2(400, -310), new Vector2(420, -260),
        new Vector2(450, -300), new Vector2(515, -190), new Vector2(500, -105), new Vector2(475, -80), 
        new Vector2(130, -280)
    };

    /// <summary>
    /// Start anchors for up to five petals; petalImages must not be longer than this array.
    /// </summary>
    private readonly Vector2[] PETAL_INITIAL_POSITIONS = new Vector2[]
    {
        Vector2.right * 780, Vector2.right * 740, Vector2.right * 700, Vector2.right * 660, Vector2.right * 620
    };

    [Header("SubWeapon Icons(Bottom)")]
    [SerializeField]
    private List<SubWeaponSelection> subWeaponIconsBottom = new List<SubWeaponSelection>();

    /// <summary>
    /// Each entry undoes one Select. Because entries pop in reverse order, an undo frees the most
    /// recently filled top slot.
    /// </summary>
    private Stack<Action> cancelFunctionsStack = new Stack<Action>(3);

    /// <summary>
    /// 서브무기 버튼을 해금해나가기 위한 하드코딩
    /// </summary>
    int[] unlockIndexLimites = new int[] { 1, 2, 2, 2, 4, 5, 6, 6, 7 };

    /// <summary>
    /// The controls are created once here; OnEnable and OnDisable only switch them on and off.
    /// </summary>
    private void Awake()
    {
        playerControls = new PlayerControls();
    }

    private void OnEnable()
    {
        playerControls.Enable();
        isStartingStage = false;
    }

    private void OnDisable()
    {
        playerControls.Disable();
        // This also ends every tween and the endless stage-spot pulse when the window closes.
        StopAllCoroutines();
    }

    private void Update()
    {
        if (isStartingStage)
            return;

        float x = Singleton<InputManager>.Instance.ReadUINavigate(playerControls).x;
        bool isNavigated = Singleton<InputManager>.Instance.WasPressedUINavigate(playerControls);
        // Focus moves only on a press this frame with x beyond ±0.4, so held input or a mostly
        // vertical push does not move it.
        if (x > 0.4f && isNavigated)
        {
            subWeaponIconsBottom[subWeaponIconIndex].IsFocusing = false;

            subWeaponIconIndex++;
            // The check uses the index from before the increment, so moving right from the
            // game-start button wraps to icon 0.
            if (subWeaponIconIndex - 1 == subWeaponIconsBottom.Count - 1)
            {
                subWeaponIconIndex = 0;
                ShowSelectGuideIcon();
            }
            else if (subWeaponIconIndex > unlockIndexLimites[index])
            {
                // Example with unlock limit 1 (stage 1): focus goes 0→1, and 1→2 exceeds the
                // limit, so it jumps to the game-start button at Count - 1.
                subWeaponIconIndex = subWeaponIconsBottom.Count - 1;
                ShowGameStartGuidIcon();
            }
            


            subWeaponIconsBottom[subWeaponIconIndex].IsFocusing = true;
            Singleton<AudioManager>.Instance.PlaySoundEffect(focusSound);
        }
        else if (x < -0.4f && isNavigated)
        {
            subWeaponIconsBottom[subWeaponIconIndex].IsFocusing = false;

            subWeaponIconIndex--;
            
            // Moving left from the game-start button lands on the last unlocked icon, for example
            // index 1 in stage 1; moving left past icon 0 wraps to the start button.
            if (subWeaponIconIndex + 1 == subWeaponIconsBottom.Count - 1)
            {
                subWeaponIconIndex = unlockIndexLimites[index];
                ShowSelectGuideIcon();
            }
            else if (subWeaponIconIndex < 0)
            {
                subWeaponIconIndex = subWeaponIconsBottom.Count - 1;
                ShowGameStartGuidIcon();
            }
            
            subWeaponIconsBottom[subWeaponIconIndex].IsFocusing = true;
            
            Singleton<AudioManager>.Instance.PlaySoundEffect(focusSound);
        }

        if (Singleton<InputManager>.Instance.WasPressedUISubmit(playerControls))
        {
            Select();
        }

        if (Singleton<InputManager>.Instance.WasPressedUICancel(playerControls))
        {
            Cancle();
        }
    }

    public void SetReimuSubWeapon()
    {
        // Refills the Reimu container with a fixed three-weapon set, discarding its previous
        // contents.
        subWeaponContainer_Reimu.Clear();
        subWeaponContainer_Reimu.Push(SubWeaponData.Type.Marisa);
        subWeaponContainer_Reimu.Push(SubWeaponData.Type.Suika);
        subWeaponContainer_Reimu.Push(SubWeaponData.Type.Chirno);
    }

    public void SetTutorialSubWeapon()
    {
        // Replaces the main container's contents with a fixed set, without touching
        // cancelFunctionsStack or the bottom icons' selected state.
        subWeaponContainer.Clear();
        subWeaponContainer.Push(SubWeaponData.Type.Knife);
        subWeaponContainer.Push(SubWeaponData.Type.PrivateSquare);
        subWeaponContainer.Push(SubWeaponData.Type.Meiling);
    }

    public void Play(int stage)
    {
        // Stage 99 returns at once and leaves the window as it was.
        if (stage == 99)
            return;

        // Stage 50 is boss rush on index 8; any other stage n uses index n - 1, so stage 9 reaches
        // index 8 without boss rush.
        if (stage == 50)
        {
            index = 8;
            isBossRush = true;
        }
        else
        {
            index = stage - 1;
            isBossRush = false;
        }

        // Everything is hidden and cleared first so that a repeated Play starts from the same
        // state; ShowSubWeaponSelection reveals the pieces again.
        subWeaponContainer.Clear();
        foreach (var item in subWeaponIconImagesTop)
            item.gameObject.SetActive(false);
        castleBackgroundImage.gameObject.SetActive(false);
        stageSpotImage.gameObject.SetActive(false);
        stageThumnailImage.gameObject.SetActive(false);
        stageNameBackgroundImage.gameObject.SetActive(false);
        stageHeaderImage.gameObject.SetActive(false);
        stageNameText.gameObject.SetActive(false);
        foreach (var item in petalImages)
            item.gameObject.SetActive(false);
        topLetterBox.gameObject.SetActive(false);
        bottomLetterBox.gameObject.SetActive(false);
        subWaeponSelectionUI.gameObject.SetActive(false);
        topSelectedUI.gameObject.SetActive(false);
        foreach (var item in guideIcons)
            item.gameObject.SetActive(false);

        cancelFunctionsStack.Clear();

        subWeaponIconIndex = 0;
        
        // Activating the object runs OnEnable if it was inactive, which enables the controls and
        // clears isStartingStage. The Disable further down keeps input off until the intro ends,
        // and StopAllCoroutines ends tweens left over from a previous Play.
        gameObject.SetActive(true);
        StopAllCoroutines();

        if (IsPantasmStage)
        {
            remiliaIconButton.gameObject.SetActive(true);
            // The Contains checks stop repeated Play calls from inserting the icon twice or
            // removing it when it is absent.
            if (!subWeaponIconsBottom.Contains(remiliaIconButton))
                subWeaponIconsBottom.Insert(0, remiliaIconButton);
        }
        else
        {
            remiliaIconButton.gameObject.SetActive(false);
            if (subWeaponIconsBottom.Contains(remiliaIconButton))
                subWeaponIconsBottom.Remove(remiliaIconButton);
        }
        
        // The last entry, the game-start button, is skipped, and icons at or below the stage's
        // unlock limit are shown. For example, index 4 has limit 4, which shows icons 0-4.
        for (int i = 0; i < subWeaponIconsBottom.Count - 1; i++)
        {
            if (i <= unlockIndexLimites[index])
                subWeaponIconsBottom[i].gameObject.SetActive(true);
            else
                subWeaponIconsBottom[i].gameObject.SetActive(false);
            
            subWeaponIconsBottom[i].IsFocusing = false;
            subWeaponIconsBottom[i].IsSelected = false;
        }

        subWeaponIconsBottom[subWeaponIconsBottom.Count - 1].IsFocusing = false;
        // Focus restarts on icon 0 to match subWeaponIconIndex being reset to 0.
        subWeaponIconsBottom[0].IsFocusing = true;
        
        ShowSelectGuideIcon();

        // The top marker starts on the first empty slot.
        subWeaponIconSelectImageForTop.rectTransform.position = subWeaponIconImagesTop[0].rectTransform.position;

        // Input stays off, both through the controls and through InputManager, until
        // ShowSubWeaponSelection releases it 3.5 seconds into the intro.
        playerControls.Disable();
        Singleton<InputManager>.Instance.InputLock(true);
        Singleton<AudioManager>.Instance.PlayBGM(32);
        Singleton<FadeManager>.Instance.FadeIn(Define.FADEING_SPEED);
        StartCoroutine(ShowSubWeaponSelection());
    }

    public void StageStart()
    {
        // Blocks further navigation while the fade-out runs; the select sound plays immediately.
        isStartingStage = true;
        StartCoroutine(ExitWeaponSelectWindow());
        Singleton<AudioManager>.Instance.PlaySoundEffect(selectSound);
    }

    IEnumerator ExitWeaponSelectWindow()
    {
        Singleton<FadeManager>.Instance.FadeOut(Define.FADEING_SPEED);
        // Deactivation waits until FadeManager reports the fade-out is over, and deactivating then
        // triggers OnDisable.
        yield return new WaitUntil(() => !Singleton<FadeManager>.Instance.IsFadingOut);
        gameObject.SetActive(false);
    }

    private void ShowSelectGuideIcon()
    {
        // Returning when the hint is already shown keeps repeated navigation from restarting its
        // slide.
        if (guideIcons[0].gameObject.activeInHierarchy)
            return;

        guideIcons[1].gameObject.SetActive(false);
        guideIcons[0].gameObject.SetActive(true);
        // Only one guide tween runs at a time, and this handle is shared with
        // ShowGameStartGuidIcon.
        if (guideIconCorutine != null)
            StopCoroutine(guideIconCorutine);

        // Slides the hint from x -30 to x 62 over 0.4 seconds.
        guideIconCorutine = StartCoroutine(ChangePosition(guideIcons[0], new Vector2(-30, 8), new Vector2(62, 8), 0.4f));
    }
    private void ShowGameStartGuidIcon()
    {
        if (guideIcons[1].gameObject.activeInHierarchy)
            return;

        guideIcons[0].gameObject.SetActive(false);
        guideIcons[1].gameObject.SetActive(true);
        if (guideIconCorutine != null)
            StopCoroutine(guideIconCorutine);

        guideIconCorutine = StartCoroutine(ChangePosition(guideIcons[1], new Vector2(0, 8), new Vector2(-62, 8), 0.4f));
    }

    private Coroutine guideIconCorutine;

    private void Select()
    {
        // 게임시작 버튼 선택시
        if (subWeaponIconIndex == subWeaponIconsBottom.Count - 1)
        {
            StageStart();
            return;
        }

        // Once the container is full, further picks are ignored; the comparison relies on the
        // stack and the container growing together.
        if (cancelFunctionsStack.Count == subWeaponContainer.MaxCount)
            return;

        var currentSelection = subWeaponIconsBottom[subWeaponIconIndex];

        // 선택된거 또 누르면
        if (currentSelection.IsSelected)
            return;

        currentSelection.IsSelected = true;

        // The slot index equals the number of picks so far, so the third pick fills slot 2.
        int topUIIndex = cancelFunctionsStack.Count;
        subWeaponContainer.Push(currentSelection.SubweaponType);

        subWeaponIconImagesTop[topUIIndex].gameObject.SetActive(true);

        // 상단 UI 교체
        subWeaponIconImagesTop[topUIIndex].sprite = subWeaponContainer.Current.sprite;
        subWeaponIconImagesTop[topUIIndex].SetNativeSize();

        // 다음 상단 UI 이동
        if (topUIIndex < subWeaponIconImagesTop.Length - 1)
        {
            // Moves the marker to the next slot, or hides it once the last slot is filled.
            if (!subWeaponIconSelectImageForTop.gameObject.activeInHierarchy)
                subWeaponIconSelectImageForTop.gameObject.SetActive(true);
            subWeaponIconSelectImageForTop.rectTransform.position = subWeaponIconImagesTop[topUIIndex + 1].rectTransform.position;
        }
        else
            subWeaponIconSelectImageForTop.gameObject.SetActive(false);

        // The closure captures this pick's icon and slot. Because undos run in reverse order, the
        // slot it frees is the last one filled, so the marker returns there and Pop removes the
        // matching container entry.
        cancelFunctionsStack.Push(() =>
        {
            currentSelection.IsSelected = false;

            subWeaponIconImagesTop[topUIIndex].gameObject.SetActive(false);

            if (!subWeaponIconSelectImageForTop.gameObject.activeInHierarchy)
                subWeaponIconSelectImageForTop.gameObject.SetActive(true);

            subWeaponIconSelectImageForTop.rectTransform.position = subWeaponIconImagesTop[topUIIndex].rectTransform.position;

            subWeaponContainer.Pop();
        });

        // 최대 갯수 도달시 
        if (cancelFunctionsStack.Count == subWeaponContainer.MaxCount)
        {
            // Focus jumps straight to the game-start button, so the next submit starts the stage.
            currentSelection.IsFocusing = false;

            subWeaponIconIndex = subWeaponIconsBottom.Count - 1;
            subWeaponIconsBottom[subWeaponIconIndex].IsFocusing = true;
            ShowGameStartGuidIcon();
        }

        Singleton<AudioManager>.Instance.PlaySoundEffect(selectSound);
    }
    

    private void Cancle()
    {
        // With nothing picked, cancel does nothing and plays no sound; an undo does not move
        // focus.
        if (cancelFunctionsStack.Count > 0)
        {
            cancelFunctionsStack.Pop()?.Invoke();
            Singleton<AudioManager>.Instance.PlaySoundEffect(cancelSound);
        }
    }


    /// <summary>
    /// Timeline: the castle and petals start at 0 s, letterboxes and panels at 1.833 s, the stage
    /// spot at 2.0 s, the thumbnail at 2.5 s, the stage name at 3.0 s, and input returns at 3.5 s.
    /// The panel slides started at 1.833 s are still running until about 3.67 s.
    /// </summary>
    IEnumerator ShowSubWeaponSelection()
    {
        castleBackgroundImage.gameObject.SetActive(true);
        castleBackgroundImage.rectTransform.anchoredPosition = CASTALE_INITIAL_POSITIONS[index];
        StartCoroutine(ChangePosition(castleBackgroundImage.rectTransform, CASTALE_INITIAL_POSITIONS[index], CASTALE_INITIAL_POSITIONS[index] - Vector2.right * 60, 1.0f));
        
        foreach (var item in petalImages)
            item.gameObject.SetActive(true);
        var petalTargetPositions = new Vector2[petalImages.Length];
        for (int i = 0; i < petalTargetPositions.Length; i++)
        {
            // x ranges from -2.0 to 0.9 and y from -1.9 to 1.0 in steps of 0.1, and multiplying by
            // 120 sets each petal's drift. For example, an x roll of -5 gives -0.5, which is 60
            // units left.
            Vector2 normalizedRandomPos = GetTargetPos(new Vector2Int(-20, 10), new Vector2Int(-10, 20));
            petalTargetPositions[i] = PETAL_INITIAL_POSITIONS[i] + normalizedRandomPos * 120;
        }

        // The petals turn from 12 degrees to upright while fading to clear over 2 seconds.
        Quaternion petalInitialRotation = Quaternion.Euler(new Vector3(0, 0, 12));
        Quaternion petalTargertRotation = Quaternion.identity;
        
        for (int i = 0; i < petalImages.Length; i++)
        {
            StartCoroutine(ChangePosition(petalImages[i].rectTransform, PETAL_INITIAL_POSITIONS[i], petalTargetPositions[i], 2.0f));
            StartCoroutine(ChangeRotation(petalImages[i].rectTransform, petalInitialRotation, petalTargertRotation, 2.0f));
            StartCoroutine(ChangeColor(petalImages[i], Color.white, new Color(1, 1, 1, 0), 2.0f));
        }

        yield return new WaitForSeconds(1.833f);
        topSelectedUI.gameObject.SetActive(true);
        StartCoroutine(ChangePosition(topSelectedUI, Vector2.right * -200, Vector2.zero, 1.833f));

        topLetterBox.gameObject.SetActive(true);
        StartCoroutine(ChangePosition(topLetterBox, Vector2.up * 168, Vector2.zero, 1.833f));

        bottomLetterBox.gameObject.SetActive(true);
        StartCoroutine(ChangePosition(bottomLetterBox, Vector2.up * -200, Vector2.zero, 1.833f));
       
        subWaeponSelectionUI.gameObject.SetActive(true);
        StartCoroutine(ChangePosition(subWaeponSelectionUI, Vector2.up * -220, Vector2.up * 20, 1.833f));

        yield return new WaitForSeconds(0.167f);

        // Boss rush shows no map spot; the pulse coroutine started here runs until
        // StopAllCoroutines.
        if (!isBossRush)
        {
            stageSpotImage.gameObject.SetActive(true);
            stageSpotImage.rectTransform.anchoredPosition = STAGE_SPOT_IMAGE_POSITIONS[index];
            StartCoroutine(ShowStageSpotImage());
        }

        yield return new WaitForSeconds(0.5f);

        if (IsPantasmStage || isBossRush)
        {
            stageThumnailImage.gameObject.SetActive(false);
        }
        else
        {
            stageThumnailImage.gameObject.SetActive(true);
            stageThumnailImage.sprite = stageThumbnailSprites[index];
            StartCoroutine(ChangeColor(stageThumnailImage, new Color(1, 1, 1, 0), Color.white, 0.5f));
            // The scale grows from zero to 1.2 × 0.8, not to unit scale.
            StartCoroutine(ChangeScale(stageThumnailImage.rectTransform, Vector3.zero, new Vector3(1.2f, 0.8f), 0.5f));
        }

        yield return new WaitForSeconds(0.5f);

        if (!isBossRush)
        {
            stageNameBackgroundImage.gameObject.SetActive(true);
            StartCoroutine(ChangeColor(stageNameBackgroundImage, new Color(1, 1, 1, 0), new Color(1, 1, 1, 0.5f), 0.5f));

            stageHeaderImage.gameObject.SetActive(true);
            stageHeaderImage.sprite = stageHeaderSprites[index];
            stageHeaderImage.SetNativeSize();
            StartCoroutine(ChangeColor(stageHeaderImage, new Color(1, 1, 1, 0), Color.white, 0.5f));
            Vector2 headerImageFinalPosition = new Vector2(680.0f, -100.0f);
            // The header slides in from 30 units left of its final anchor at (680, -100).
            Vector2 headerImageInitialPosition = headerImageFinalPosition + Vector2.right * -30;
            StartCoroutine(ChangePosition(stageHeaderImage.rectTransform, headerImageInitialPosition, headerImageFinalPosition, 0.5f));

            stageNameText.gameObject.SetActive(true);
            // The text is looked up through TextManager using the stage's name key.
            stageNameText.GetComponent<SetText>().PrintText(TextManager.Category.StageName, stageNameKey[index]);
            StartCoroutine(ChangeColor(stageNameText, new Color(1, 1, 1, 0), Color.white, 0.5f));
        }

        yield return new WaitForSeconds(0.5f);

        // The controls and the InputManager lock are released together.
        playerControls.Enable();
        Singleton<InputManager>.Instance.InputLock(false);
    }

    /// <summary>
    /// Endless loop: each second it restarts a grow-from-zero, fade-to-clear pulse, and only
    /// StopAllCoroutines ends it.
    /// </summary>
    IEnumerator ShowStageSpotImage()
    {
        float pulseDuration = 1.0f;
        while (true)
        {
            StartCoroutine(ChangeScale(stageSpotImage.rectTransform, Vector3.zero, Vector3.one, pulseDuration));
            StartCoroutine(ChangeColor(stageSpotImage, Color.white, new Color(1, 1, 1, 0), pulseDuration));
            yield return new WaitForSeconds(pulseDuration);
        }
    }

    /// <summary>
    /// Both ChangeColor overloads wrap UpdateFunction, so each one finishes when its tween
    /// finishes.
    /// </summary>
    IEnumerator ChangeColor(TextMeshProUGUI target, Color initialColor, Color targetColor, float duration)
    {
        yield return StartCoroutine(UpdateFunction(time =>
        {
            target.color = Color.Lerp(initialColor, targetColor, time);
        }, duration));
    }

    IEnumerator ChangeColor(Image target, Color initialColor, Color targetColor, float duration)
    {
        yield return StartCoroutine(UpdateFunction(time =>
        {
            target.color = Color.Lerp(initialColor, targetColor, time);
        }, duration));
    }

    /// <summary>
    /// Tweens anchoredPosition, so the positions are relative to the RectTransform's anchors.
    /// </summary>
    IEnumerator ChangePosition(RectTransform target, Vector2 initialPosition, Vector2 targetPosition, float duration)
    {
        yield return StartCoroutine(UpdateFunction(time =>
        {
            target.anchoredPosition = Vector2.Lerp(initialPosition, targetPosition, time);
        }, duration));
    }
    
    /// <summary>
    /// Sets the world rotation, not localRotation.
    /// </summary>
    IEnumerator ChangeRotation(RectTransform target, Quaternion initialRotation, Quaternion targetRotation, float duration)
    {
        yield return StartCoroutine(UpdateFunction(time =>
        {
            target.rotation = Quaternion.Lerp(initialRotation, targetRotation, time);
        }, duration));
    }

    IEnumerator ChangeScale(RectTransform target, Vector3 initialScale, Vector3 targetScale, float duration)
    {
        yield return StartCoroutine(UpdateFunction(time =>
        {
            target.localScale = Vector3.Lerp(initialScale, targetScale, time);
        }, duration));
    }

    /// <summary>
    /// t advances by deltaTime / duration each frame and the function is called after each step, so
    /// the first call is above 0 and the last goes past 1. The Lerp calls used here clamp t, so
    /// tweens end exactly on the target. Example: a duration of 0.5 at 0.1 s per frame gives t of
    /// about 0.2, 0.4 and so on until it passes 1.
    /// </summary>
    IEnumerator UpdateFunction(Action<float> function, float duration)
    {
        float time = 0;
        while (time <= 1)
        {
            time += Time.deltaTime / duration;
            function?.Invoke(time);
            yield return null;
        }
    }

    Vector2 GetTargetPos(Vector2Int min, Vector2Int max)
    {
        // Uses the int overload of Random.Range, which excludes the upper bound, and scales the
        // result by 1/10; the y value is negated.
        float rx = UnityEngine.Random.Range(min.x, max.x) * 1.0f / 10;
        float ry = -UnityEngine.Random.Range(min.y, max.y) * 1.0f / 10;
        return new Vector2(rx, ry);
    }
}
