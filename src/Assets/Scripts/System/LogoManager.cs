/*
 * Runs the startup logo screen. Start waits for Steam to initialize, loads the config, applies the
 * resolution and video volume, then prepares and plays the logo video. When the video ends, Skip
 * fades out the video sound and screen and fades in a second logo. After eight seconds it shows
 * the controller notice and loading image, then loads Title with Opening added on top.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class LogoManager : MonoBehaviour
{
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private RawImage screen;
    [SerializeField] private ConfigData configData;

    public UnityEngine.UI.Image m_Logo2;
    public UnityEngine.UI.Image m_Loading;


    private bool isSkipping;

    private void Awake()
    {
        // Initialized in Awake so it is ready before Start runs and before Skip uses it.
        Singleton<InputManager>.Instance.Init();

        videoPlayer.playOnAwake = false;
        videoPlayer.isLooping = false;
    }

    private void OnEnable()
    {
        videoPlayer.loopPointReached += OnVideoFinished;
    }

    private void OnDisable()
    {
        videoPlayer.loopPointReached -= OnVideoFinished;
    }

    private void OnVideoFinished(VideoPlayer videoPlayer)
    {
        StartCoroutine(Skip());
    }

    private IEnumerator Start()
    {
        FadeManager.Instance.SetColor(Color.black);

        yield return new WaitUntil(() => SteamManager.Initialized);

        AchievementManager.Init();
        configData.LoadConfigData();
        ScreenResolution.SetResolution(configData.isFullScreen, configData.resolution);

        yield return null;

        // Config volume is on a 0–100 scale; for example, bgm 80 sets track 0 to 0.8.
        videoPlayer.SetDirectAudioVolume(0, configData.bgm / 100f);
        StartCoroutine(PlayOpening());
    }

    [ContextMenu("Skip")]
    private IEnumerator Skip()
    {
        isSkipping = true;
        StartCoroutine(DecreaseVideoVolume());
        StartCoroutine(DecreaseScreenA());
        StartCoroutine(IncreaseImageA());


        yield return new WaitForSeconds(8);
        Singleton<InputManager>.Instance.ShowControllerSurpport();
        m_Loading.gameObject.SetActive(true);
        SceneManager.Instance.m_isActiveTitle = false;
        SceneManager.Instance.LoadScene("Title", true, true);
        SceneManager.Instance.LoadSceneAdditive("Opening", true, true);
    }

    private IEnumerator PlayOpening()
    {
        // Prepare is asynchronous, so the texture is assigned only once isPrepared is true.
        videoPlayer.Prepare();
        yield return new WaitUntil(() => videoPlayer.isPrepared);

        screen.texture = videoPlayer.texture;
        videoPlayer.Play();

        FadeManager.Instance.FadeIn(Define.FADEING_SPEED);
    }

    private IEnumerator IncreaseImageA(float duration = 0.75f)
    {
       

        yield return new WaitForSeconds(1.5f);

        // Alpha rises by deltaTime/duration each frame, so full opacity takes about 0.75 s after
        // the 1.5 s delay; the loop stops once alpha exceeds 1.
        while (m_Logo2.color.a <= 1)
        {
            m_Logo2.color = new Color(m_Logo2.color.r, m_Logo2.color.g, m_Logo2.color.b,
                                       m_Logo2.color.a + Time.deltaTime * 1 / duration);
            yield return null;
        }
    }
    private IEnumerator DecreaseScreenA(float duration = 0.75f)
    {

        // Alpha falls at the same rate, so from 1 the screen reaches 0 in about 0.75 s; the loop
        // ends once alpha goes below 0.
        while (screen.color.a >= 0)
        {
            screen.color = new Color(screen.color.r, screen.color.g, screen.color.b,
                                       screen.color.a - Time.deltaTime * 1 / duration);
            yield return null;
        }
    }

    private IEnumerator DecreaseVideoVolume(float duration = 0.75f)
    {
        // Starts from the current volume, so a track at 0.8 falls below zero in about 0.6 s at the
        // default rate of 1/0.75 per second.
        float volume = videoPlayer.GetDirectAudioVolume(0);

        while (volume >= 0)
        {
            volume -= Time.deltaTime * 1 / duration;
            videoPlayer.SetDirectAudioVolume(0, volume);
            yield return null;
        }
    }
}
