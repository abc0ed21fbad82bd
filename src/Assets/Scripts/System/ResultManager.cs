/*
 * Shows the stage result screen. Callers fill the ImageDigits displays and the difficulty image
 * through the setters. Open then activates the window at alpha 0 and runs a coroutine that fades
 * the canvas in while counting down a fixed display time. When the countdown ends, it fades the
 * screen to black, invokes the callback and hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultManager : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;

    [Header("Score Objects")]
    [SerializeField] private ImageDigits timeScore;
    [SerializeField] private ImageDigits soulScore;
    [SerializeField] private ImageDigits lifeScore;
    [SerializeField] private ImageDigits noDeathBonusScore;
    [SerializeField] private ImageDigits stageScroe;
    [SerializeField] private ImageDigits totalScroe;
    [SerializeField] private ImageDigits stageImage;
    [SerializeField] private ImageDigits timeResult0h;
    [SerializeField] private ImageDigits timeResult0m;
    [SerializeField] private ImageDigits timeResult0s;
    [SerializeField] private ImageDigits timeResult1h;
    [SerializeField] private ImageDigits timeResult1m;
    [SerializeField] private ImageDigits timeResult1s;
    [SerializeField] private Image difficultyImage;

    [Header("Sprites")]
    [SerializeField] private Sprite[] difficultySprites;

    [SerializeField]
    private float fadeInDuration = 4.25f;

    public void Open(System.Action callbackOnClosed)
    {
        gameObject.SetActive(true);
        canvasGroup.alpha = 0;

        // About 9.17 seconds (11000 / 1200).
        float showDuration = 11000 / 1200f;

        StartCoroutine(ShowReusltWindow(showDuration, callbackOnClosed));
    }

    private IEnumerator ShowReusltWindow(float duration, System.Action callbackOnClosesd)
    {
        while (true)
        {
            // The countdown and the fade-in share one loop. When duration crosses zero, the screen
            // fade is started and awaited, and the loop then exits without further alpha changes.
            if (duration > 0)
            {
                duration -= Time.deltaTime;
                if (duration <= 0)
                {
                    FadeManager.Instance.Fade(2, Color.black);
                    yield return new WaitUntil(() => !FadeManager.Instance.IsFading);
                    break;
                }
            }

            if (canvasGroup.alpha < 1)
            {
                // Rises by deltaTime/fadeInDuration per frame, so with 4.25 s the canvas is fully
                // shown well before the roughly 9.17 s countdown ends.
                canvasGroup.alpha += Time.deltaTime / fadeInDuration;
            }

            yield return null;
        }

        callbackOnClosesd?.Invoke();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Calls InitializedOnce on all thirteen ImageDigits fields, including the six time displays.
    /// </summary>
    public void InitailizeImageDigits()
    {
        timeScore.InitializedOnce();
        soulScore.InitializedOnce();
        lifeScore.InitializedOnce();
        noDeathBonusScore.InitializedOnce();
        stageScroe.InitializedOnce();
        totalScroe.InitializedOnce();
        stageImage.InitializedOnce();
        timeResult0h.InitializedOnce();
        timeResult0m.InitializedOnce();
        timeResult0s.InitializedOnce();
        timeResult1h.InitializedOnce();
        timeResult1m.InitializedOnce();
        timeResult1s.InitializedOnce();
    }

    public void SetStageSprite(int index)
    {
        if (index == 9)//엑스트라
        {
            // Index 9 is shown as digit value 10; other indices pass through unchanged.
            stageImage.Number = 10;
            return;
        }


        stageImage.Number = index;
    }

    public void SetDifficulty(int difficulty)
    {
        // difficulty must be a valid index into difficultySprites; SetNativeSize resizes the image
        // to match the new sprite.
        difficultyImage.sprite = difficultySprites[difficulty];
        difficultyImage.SetNativeSize();
    }

    public void SetTimeScroe(int value)
    {
        timeScore.Number = value;
    }

    public void SetSoulScore(int value)
    {
        soulScore.Number = value;
    }

    public void SetLifeScore(int value)
    {
        lifeScore.Number = value;
    }

    public void SetNoDeathScore(int value)
    {
        noDeathBonusScore.Number = value;
    }

    public void SetStageScore(int value)
    {
        stageScroe.Number = value;
    }

    public void SetTotalScore(int value) 
    {
        totalScroe.Number = value;
    }

    // 시간 value는 초 단위로 환산된 값
    public void SetClearTime(int value)
    {
        // Splits seconds into hours, minutes and seconds; for example, 3725 gives 1, 2 and 5.
        // Hours are not capped, so 90000 shows 25.
        timeResult0h.Number = value / 3600;
        timeResult0m.Number = (value % 3600) / 60;
        timeResult0s.Number = value % 60;
    }

    public void SetTotalTime(int value)
    {
        // Uses the same split as SetClearTime, written to the second row of time displays.
        timeResult1h.Number = value / 3600;
        timeResult1m.Number = (value % 3600) / 60;
        timeResult1s.Number = value % 60;
    }
}
