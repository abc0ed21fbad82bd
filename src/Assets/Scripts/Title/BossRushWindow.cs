/*
 * Runs the boss-rush course picker. Open shows the window at the last chosen course, and Update
 * steps the course left or right and handles submit or cancel. Submit stores the 1-based course in
 * ScoreManager, puts that course's first map name in the shared StringVariable and loads the
 * boss-rush scene. Cancel clears the stored course, fades out, calls the close callback, fades
 * back in and hides the window. Both disable the component first, so no further input is read.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボスラッシュ: コース 1~8 を左右で選び、決定でそのコースの最初のマップからボスラッシュのシーンを始める。
/// Cancel で閉じる (記録のコースも消え、タイトルはもう開き直さない)
/// </summary>
public class BossRushWindow : WindowUI
{
    [SerializeField] private Image courseImage;
    [SerializeField] private Sprite[] courseSprites;

    [Header("Map")]
    [SerializeField] private StringVariable nextMapName;
    [SerializeField] private string sceneName = "BossRush";
    // コースごとの最初のマップ (GameManager.LoadFirstStageInThisLevel と同じ)
    [SerializeField] private string[] firstMapNames = { "mp01004b", "mp04008b", "mp04008b", "mp03008b", "mp01004b", "mp02008b", "mp07009b", "mp01004b" };

    [Header("Sounds")]
    [SerializeField] private AudioClip cursorSound;
    [SerializeField] private AudioClip decideSound;
    [SerializeField] private AudioClip cancelSound;

    private PlayerControls playerControls;
    private Action functionOnClose;
    private int courseIndex;

    private void Awake()
    {
        playerControls = new PlayerControls();
    }

    private void OnEnable()
    {
        playerControls.Enable();
    }

    private void OnDisable()
    {
        playerControls.Disable();
    }

    public override void Open(Action functionOnClose)
    {
        this.functionOnClose = functionOnClose;
        gameObject.SetActive(true);

        // 前回のコースから
        courseIndex = Mathf.Max(Singleton<ScoreManager>.Instance.bossRushStage - 1, 0);
        courseImage.sprite = courseSprites[courseIndex];
    }

    private void Update()
    {
        float x = InputManager.Instance.ReadUINavigate(playerControls).x;
        if (InputManager.Instance.WasPressedUINavigate(playerControls) && Mathf.Abs(x) > 0.4f)
        {
            // Clamped at both ends rather than wrapping: at the last course, pressing right stays
            // put but still plays the cursor sound.
            courseIndex = Mathf.Clamp(courseIndex + (x > 0 ? 1 : -1), 0, courseSprites.Length - 1);
            courseImage.sprite = courseSprites[courseIndex];
            AudioManager.Instance.PlaySoundEffect(cursorSound);
        }

        if (InputManager.Instance.WasPressedUISubmit(playerControls))
        {
            enabled = false;
            AudioManager.Instance.PlaySoundEffect(decideSound);
            Singleton<ScoreManager>.Instance.bossRushStage = courseIndex + 1;
            nextMapName.RunTimeValue = firstMapNames[courseIndex];
            SceneManager.Instance.LoadScene(sceneName);
        }
        else if (InputManager.Instance.WasPressedUICancel(playerControls))
        {
            enabled = false;
            AudioManager.Instance.PlaySoundEffect(cancelSound);
            Singleton<ScoreManager>.Instance.bossRushStage = 0;
            StartCoroutine(CloseWindow());
        }
    }

    private IEnumerator CloseWindow()
    {
        FadeManager.Instance.FadeOut(Define.FADEING_SPEED);
        yield return new WaitUntil(() => !FadeManager.Instance.IsFadingOut);

        functionOnClose?.Invoke();
        FadeManager.Instance.FadeIn(Define.FADEING_SPEED);
        gameObject.SetActive(false);
    }
}
