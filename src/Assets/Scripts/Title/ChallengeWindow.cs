/*
 * Shows which achievements are unlocked. Open reads the unlock string from AchievementManager and
 * sets each mark's sprite. A Cancel press in Update fades out, calls the close callback, fades
 * back in and hides the window.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>実績の一覧: 解除済みかどうかを印で表示する。Cancel で閉じる</summary>
public class ChallengeWindow : WindowUI
{
    [Header("Marks (AchivementName 順)")]
    [SerializeField] private Image[] marks;
    [SerializeField] private Sprite unlockedSprite;
    [SerializeField] private Sprite lockedSprite;

    [Header("Sounds")]
    [SerializeField] private AudioClip cancelSound;

    private PlayerControls playerControls;
    private Action functionOnClose;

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

        // Newlines are removed so that character i is the flag for mark i: '1' is unlocked and any
        // other character is locked.
        string bits = AchievementManager.GetAchivementsBits().Replace("\n", "");
        for (int i = 0; i < marks.Length; i++)
        {
            marks[i].sprite = bits[i] == '1' ? unlockedSprite : lockedSprite;
        }
    }

    private void Update()
    {
        if (InputManager.Instance.WasPressedUICancel(playerControls))
        {
            // Disabled before the coroutine so that Cancel cannot start a second close during the
            // fade; the coroutine still runs because the object stays active.
            enabled = false;
            AudioManager.Instance.PlaySoundEffect(cancelSound);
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
