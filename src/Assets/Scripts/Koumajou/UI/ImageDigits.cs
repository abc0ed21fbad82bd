/*
 * Draws a non-negative number with one sprite per digit image, filling from the rightmost image as
 * the ones place. Setting Number redraws at once, and a negative value draws as 0.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>数字画像で整数を表示する。digitImages は左から並べ、右端が一の位</summary>
public class ImageDigits : MonoBehaviour
{
    [SerializeField] private Sprite[] digitSprites;     // 0~9
    [SerializeField] private Image[] digitImages;
    [SerializeField] private bool fillZero;             // 上の桁の0も表示する(時間など)

    private int number;

    public int Number
    {
        get => number;
        set
        {
            number = value;
            UpdateImages();
        }
    }

    public void InitializedOnce()
    {
        UpdateImages();
    }

    private void UpdateImages()
    {
        if (digitImages == null)
            return;
        int rest = Mathf.Max(0, number);
        for (int i = digitImages.Length - 1; i >= 0; i--)
        {
            // Leading images are hidden unless fillZero is set, but the ones place always shows:
            // 305 on five images shows 305 with two images hidden, 0 shows a single 0, and 12345
            // on three images shows only 345.
            bool isShown = fillZero || rest > 0 || i == digitImages.Length - 1;
            digitImages[i].gameObject.SetActive(isShown);
            digitImages[i].sprite = digitSprites[rest % 10];
            rest /= 10;
        }
    }
}
