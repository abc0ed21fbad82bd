/*
 * Plays the opening video in an additively loaded scene and lets the player leave it. Start
 * applies the configured volume and plays the video. A UI submit or cancel press in Update, or the
 * end of the video, calls Skip, which fades out the video sound and unloads the Opening scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class OpeningManager : MonoBehaviour
{
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private RawImage screen;
    [SerializeField] private ConfigData configData;

    private PlayerControls playerControls;
    /// <summary>
    /// Set by Skip so that the checks in Update and OnVideoFinished call it at most once.
    /// </summary>
    private bool isSkipping;

    private void Awake()
    {
        playerControls = new PlayerControls();

        videoPlayer.playOnAwake = false;
        videoPlayer.isLooping = false;
    }

    private void OnEnable()
    {
        playerControls.Enable();
        videoPlayer.loopPointReached += OnVideoFinished;
    }

    private void OnDisable()
    {
        playerControls.Disable();
        videoPlayer.loopPointReached -= OnVideoFinished;
    }

    private void OnVideoFinished(VideoPlayer videoPlayer)
    {
        if(!isSkipping)
            Skip();
    }

    private void Start()
    {
        FadeManager.Instance.SetColor(Color.black);

        // bgm is on a 0–100 scale; for example, 50 gives 0.5.
        videoPlayer.SetDirectAudioVolume(0, configData.bgm / 100f);
        StartCoroutine(PlayOpening());
    }

    private void Update()
    {
        if(Singleton<InputManager>.Instance.WasPressedUISubmit(playerControls) || Singleton<InputManager>.Instance.WasPressedUICancel(playerControls))
        {
            if(!isSkipping)
                Skip();
        }
    }

    [ContextMenu("Skip")]
    public void Skip()
    {
        isSkipping = true;
        StartCoroutine(DecreaseVideoVolume());
        SceneManager.Instance.UnloadAdditiveScene("Opening");
    }

    private IEnumerator PlayOpening()
    {
        videoPlayer.Prepare();
        yield return new WaitUntil(() => videoPlayer.isPrepared);

        screen.texture = videoPlayer.texture;
        videoPlayer.Play();

        FadeManager.Instance.FadeIn(Define.FADEING_SPEED);
    }

    private IEnumerator DecreaseVideoVolume(float duration = 0.5f)
    {
        float volume = videoPlayer.GetDirectAudioVolume(0);

        // Volume drops by 2 per second at the default 0.5 s duration, so full volume of 1 falls
        // below zero in about half a second.
        while (volume >= 0)
        {
            volume -= Time.deltaTime * 1 / duration;
            videoPlayer.SetDirectAudioVolume(0, volume);
            yield return null;
        }
    }
}
