/*
 * Plays the game-over sequence. Open stores a completion callback, shows this object and starts a
 * coroutine that fades in, holds for waitDuration and fades out. It then saves the high score,
 * disables tracked objects, loads the Title scene and calls the callback.
 */
using System.Collections;
using UnityEngine;

public class GameOverManager : MonoBehaviour
{
    [SerializeField] private float waitDuration = 3f;
    [SerializeField] private AudioClip bgmClip;

    private System.Action functionWhenComplete;

    public void Open(System.Action functionWhenComplete)
    {
        this.functionWhenComplete = functionWhenComplete;
        gameObject.SetActive(true);

        StartCoroutine(BackToTitleScene());
    }

    private IEnumerator BackToTitleScene()
    {
        FadeManager.Instance.FadeIn(3f);
        yield return new WaitWhile(() => FadeManager.Instance.IsFadingIn);
        yield return new WaitForSeconds(waitDuration);

        FadeManager.Instance.FadeOut(3f);
        yield return new WaitWhile(() => FadeManager.Instance.IsFadingOut);

        ScoreManager.Instance.SaveHighScore();
        ObjectManager.Instance.DisableAllObjects();
        SceneManager.Instance.LoadScene("Title", false, true);
        functionWhenComplete?.Invoke();
    }
}
