/*
 * Wraps Unity scene loading in fades. Each public call starts a coroutine that fades out, waits
 * for the fade to end, runs callbacks, loads or unloads asynchronously and then fades in. Additive
 * loads hide the title manager and store the scene name. The parameterless UnloadAdditiveScene
 * unloads that stored scene and shows the title again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneManager : Singleton<SceneManager>
{
    private string m_SceneName;
    public bool m_InputGuard = true;
    public bool m_isActiveTitle = true;
    public TitleManager m_TitleManager;

    public void LoadScene(string scene, bool shouldFadeOut = true, bool shouldFadeIn = true, System.Action beforeSceneLoad = null,
        bool initializeSoundEnvironment = false, System.Action onUpdating = null, bool isBgmFadeOut = false, bool isSceneFadeOut = true)
    {
        // BGM volume drops to zero at once, before the scene fade starts.
        if (isBgmFadeOut)
            AudioManager.Instance.ChangeBgmVolume(0f);
        if (initializeSoundEnvironment)
            beforeSceneLoad += () => { AudioManager.Instance.StopBgm(); AudioManager.Instance.StopVoice(); };
        // The scene fades out only when both flags are true; onUpdating joins the same delegate
        // and runs once before loading.
        StartCoroutine(Fading(scene, shouldFadeOut && isSceneFadeOut, shouldFadeIn, beforeSceneLoad + onUpdating));
    }

    public void LoadSceneAdditive(string scene, bool shouldFadeOut = true, bool shouldFadeIn = true, System.Action beforeSceneLoad = null)
    {
        // Stored for FadingUnload to use later.
        m_SceneName = scene;

        if (m_TitleManager != null)
            m_TitleManager.gameObject.SetActive(false);

        StartCoroutine(FadingAdditive(scene, shouldFadeOut, shouldFadeIn, beforeSceneLoad));
    }

    IEnumerator Fading(string scene, bool shouldFadeOut = true, bool shouldFadeIn = true, System.Action beforeSceneLoad = null)
    {
        if (shouldFadeOut)
        {
            FadeManager.Instance.FadeOut(Define.FADEING_SPEED);
            yield return new WaitWhile(() => FadeManager.Instance.IsFadingOut);
        }

        beforeSceneLoad?.Invoke();

        var startTime = Time.realtimeSinceStartup;

        var ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene);
        // Fade-in starts only after the new scene finishes loading.
        yield return new WaitUntil(() => ao.isDone);

        if (shouldFadeIn)
        {
            FadeManager.Instance.FadeIn(Define.FADEING_SPEED);
        }
    }

    IEnumerator FadingAdditive(string scene, bool shouldFadeOut = true, bool shouldFadeIn = true, System.Action beforeSceneLoad = null)
    {
        if (shouldFadeOut)
        {
            FadeManager.Instance.FadeOut(Define.FADEING_SPEED);
            yield return new WaitWhile(() => FadeManager.Instance.IsFadingOut);
        }

        beforeSceneLoad?.Invoke();

        var startTime = Time.realtimeSinceStartup;

        var ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        yield return new WaitUntil(() => ao.isDone);

        if (shouldFadeIn)
        {
            FadeManager.Instance.FadeIn(Define.FADEING_SPEED);
        }
    }

    public void UnloadAdditiveScene()
    {
        StartCoroutine(FadingUnload());
    }

    public void UnloadAdditiveScene(string scene)
    {
        m_SceneName = scene;
        StartCoroutine(FadingUnload());
    }

    IEnumerator FadingUnload()
    {
        // Unloading always fades out and back in, then stops the BGM.
        FadeManager.Instance.FadeOut(Define.FADEING_SPEED);
        yield return new WaitWhile(() => FadeManager.Instance.IsFadingOut);

        var startTime = Time.realtimeSinceStartup;

        // Unloads the name last stored by LoadSceneAdditive or UnloadAdditiveScene(string).
        var ao = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(m_SceneName);
        yield return new WaitUntil(() => ao.isDone);

        FadeManager.Instance.FadeIn(Define.FADEING_SPEED);
        AudioManager.Instance.StopBgm();

        if (m_TitleManager != null)
            m_TitleManager.gameObject.SetActive(true);
    }
}
