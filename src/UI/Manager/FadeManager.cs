/*
 * Keeps a fade alpha between 0 and 1 that Update moves toward 1 while fading out and toward 0
 * while fading in. It uses unscaled time, so a timeScale of 0 does not stop a fade. It draws
 * nothing, so other code reads Alpha to cover the screen.
 */
using UnityEngine;

/// <summary>画面全体の暗転。描画はしないが、フェードのアルファを保持する</summary>
public class FadeManager : Singleton<FadeManager>
{
    private float alpha;
    private float speed;

    public bool IsFadingOut { get; private set; }
    public bool IsFadingIn { get; private set; }
    public bool IsFading => IsFadingOut || IsFadingIn;

    public float Alpha => alpha;

    // speed はアルファ(0~1)の毎秒の変化量。FADEING_SPEED(9) で約7フレーム
    public void FadeOut(float speed)
    {
        this.speed = speed;
        IsFadingIn = false;
        IsFadingOut = true;
    }

    public void FadeIn(float speed)
    {
        this.speed = speed;
        IsFadingOut = false;
        IsFadingIn = true;
    }

    /// <summary>指定の色へ暗転する</summary>
    public void Fade(float speed, Color color)
    {
        FadeOut(speed);
    }

    /// <summary>すぐにその色で画面を覆う</summary>
    public void SetColor(Color color)
    {
        // Stops any fade at once and jumps alpha to the color's alpha.
        alpha = color.a;
        IsFadingOut = false;
        IsFadingIn = false;
    }

    private void Update()
    {
        if (IsFadingOut)
        {
            alpha = Mathf.Min(1f, alpha + speed * Time.unscaledDeltaTime);
            // The flag clears only once alpha is clamped at exactly 1, so IsFading stays true
            // until the screen is fully covered.
            IsFadingOut = alpha < 1f;
        }
        else if (IsFadingIn)
        {
            alpha = Mathf.Max(0f, alpha - speed * Time.unscaledDeltaTime);
            IsFadingIn = alpha > 0f;
        }
    }
}
