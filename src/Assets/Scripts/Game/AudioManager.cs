/*
 * Plays sound effects and voices on AudioObject instances taken from a pool, and forwards
 * background music calls to the BGMPlayer on the same GameObject. Awake prewarms the pool,
 * OnEnable connects the BGM event channel to the BGM methods, and Start pushes the saved volume
 * percentages into the mixer. Non-looping effects are tracked by clip, so replaying a clip reuses
 * its object, and finished effects go back to the pool. Voices reuse one stored object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(BGMPlayer))]
public class AudioManager : Singleton<AudioManager>
{
    [SerializeField]
    private int initialSize = 10;

    [Header("Audio Object Pool")]
    [SerializeField]
    private AudioObjectPoolSO pool;

    [Header("Audio Configuration")]
    [SerializeField]
    private AudioConfigurationSO soundEffectConfiguration;
    [SerializeField]
    private AudioConfigurationSO voiceConfiguration;
    [SerializeField]
    private AudioConfigurationSO bgmConfiguration;

    [Header("AudioManager")]
    [SerializeField]
    private AudioMixer audioMixer;

    [SerializeField]
    private ConfigData configData;

    [SerializeField]
    private BackgroundMusicEventChannelSO bgmChannel;

    /// <summary>
    /// Maps each clip to the object now playing it. Only non-looping effects are added, and the
    /// finish handler removes the entry.
    /// </summary>
    private Dictionary<AudioClip, AudioObject> soundEffectsOnPlaying = new Dictionary<AudioClip, AudioObject>();

    [Header("SEs")]
    [SerializeField]
    private AudioClip[] soundEffects;

    private AudioObject voiceAudioObject;
    private BGMPlayer BgmPlayer;
    protected override void Awake()
    {
        base.Awake();

        // Setup runs only when the base Awake keeps this instance, so a duplicate manager does not
        // prewarm or reparent the pool.
        if (!shouldDestroy)
        {
            BgmPlayer = GetComponent<BGMPlayer>();
            pool.Prewarm(initialSize);
            pool.SetParent(transform);
        }
    }

    private void OnEnable()
    {
        bgmChannel.OnPlay += PlayBGM;
        bgmChannel.OnChangeVolume += ChangeBgmVolume;
        bgmChannel.OnPause += PauseBgm;
        bgmChannel.OnUnPause += UnPauseBgm;
        bgmChannel.OnStop += StopBgm;
        bgmChannel.OnGetVolume += GetBgmVolume;
        bgmChannel.OnGetPlayingID += GetPlayingBgmID;
    }

    /// <summary>
    /// Removes every subscription made in OnEnable, so a disabled or destroyed manager stops
    /// answering channel calls.
    /// </summary>
    private void OnDisable()
    {
        bgmChannel.OnPlay -= PlayBGM;
        bgmChannel.OnChangeVolume -= ChangeBgmVolume;
        bgmChannel.OnPause -= PauseBgm;
        bgmChannel.OnUnPause -= UnPauseBgm;
        bgmChannel.OnStop -= StopBgm;
        bgmChannel.OnGetVolume -= GetBgmVolume;
        bgmChannel.OnGetPlayingID -= GetPlayingBgmID;
    }

    private void Start()
    {
        // Turns the stored 0–100 percentage into decibels with 20·log10(p/100): 100 gives 0 dB and
        // 50 gives about −6 dB. 0 is sent as −80 dB because log10(0) is negative infinity.
        audioMixer.SetFloat("BGMVolume", configData.bgm == 0 ? -80f : 20f * Mathf.Log10(configData.bgm * 0.01f));
        audioMixer.SetFloat("SEVolume", configData.se == 0 ? -80f : 20f * Mathf.Log10(configData.se * 0.01f));
        audioMixer.SetFloat("VoiceVolume", configData.voice == 0 ? -80f : 20f * Mathf.Log10(configData.voice * 0.01f));
    }

    public void PlaySoundEffect(int SEName, int volume = 255)
    {
        // Clips are found by a zero-padded three-digit name, so 7 matches a clip named "007". If
        // nothing matches, nothing plays.
        AudioClip clip = soundEffects.Where(SE => SE.name == string.Format("{0,0:D3}", SEName)).FirstOrDefault();
        if (clip != null)
        {
            PlaySoundEffect(clip, volume);
        }
    }

    public void PlaySoundEffect(AudioClip clip, int volume = 255)
    {
        SEInfo info = new SEInfo { clip = clip, volume = volume };

        PlaySoundEffect(info, false);
    }

    public void PlaySoundEffect(SEInfo info, bool isLoop, Transform owner = null)
    {
        // A clip that is already playing is replayed on its existing object instead of being
        // stacked on a new one.
        if (soundEffectsOnPlaying.ContainsKey(info.clip))
        {
            soundEffectsOnPlaying[info.clip].Play(info, configData.se * 0.01f, soundEffectConfiguration, isLoop,owner);
        }
        else
        {
            AudioObject audioObject = pool.Request();
            if (audioObject != null)
            {
                audioObject.gameObject.SetActive(true);
                audioObject.Play(info, configData.se * 0.01f, soundEffectConfiguration, isLoop, owner);
                audioObject.OnSoundFinishedPlaying += OnSoundFinishedPlaying;

                // Looping effects are not recorded, so each looping call takes its own pooled
                // object.
                if (!isLoop)
                {
                    soundEffectsOnPlaying.Add(info.clip, audioObject);
                }
            }
        }
    }

    public void PlayVoice(AudioClip clip, int volume = 255, Transform owner = null, bool overlap = true)
    {
        SEInfo info = new SEInfo { clip = clip, volume = volume };
        PlayVoice(info, false, owner, overlap);
    }

    public void PlayVoice(SEInfo info, bool isLoop, Transform owner, bool overlap = true)
    {
        // A new object is taken only when none exists yet, or when overlap is allowed and the
        // current voice is still sounding. In that case the earlier voice keeps playing on its old
        // object.
        if (voiceAudioObject == null || (overlap && voiceAudioObject.IsPlaying))
        {
            voiceAudioObject = pool.Request();
        }
        voiceAudioObject.gameObject.SetActive(true);
        voiceAudioObject.Stop();
        voiceAudioObject.Play(info, configData.voice * 0.01f, voiceConfiguration, isLoop, owner);
        voiceAudioObject.OnSoundFinishedPlaying += OnVoiceFinishedPlaying;
    }

    public void StopVoice()
    {
        if(voiceAudioObject != null)
        {
            voiceAudioObject.Stop();
        }
    }

    public void PlayBGM(int index, float volume = 255f)
    {
        BgmPlayer.Play(index, volume, configData.bgm * 0.01f, bgmConfiguration);
    }

    /// <summary>
    /// Single-argument form used as the target of the channel's OnPlay, always at volume 255.
    /// </summary>
    private void PlayBGM(int index) => PlayBGM(index, 255f);

    public void SetBGMLoop(bool value)
    {
        BgmPlayer.SetBGMLoop(value);
    }

    public void ChangeBgmVolume(float volume)
    {
        BgmPlayer.ChangeVolume(volume, configData.bgm * 0.01f);
    }

    public float GetBgmVolume()
    {
        return BgmPlayer.GetVolume();
    }

    public int GetPlayingBgmID()
    {
        return BgmPlayer.GetPlayingID();
    }

    public void PauseBgm()
    {
        BgmPlayer.Pause();
    }

    public void UnPauseBgm()
    {
        BgmPlayer.UnPause();
    }

    public void StopBgm()
    {
        BgmPlayer.Stop();
    }

    private void OnSoundFinishedPlaying(AudioObject audioObject)
    {
        audioObject.OnSoundFinishedPlaying -= OnSoundFinishedPlaying;
        audioObject.Stop();

        soundEffectsOnPlaying.Remove(audioObject.Clip);
        pool.Return(audioObject);
    }

    private void OnVoiceFinishedPlaying(AudioObject audioObject)
    {
        audioObject.OnSoundFinishedPlaying -= OnVoiceFinishedPlaying;
        // The voice object is only deactivated and is not returned to the pool, so it stays in
        // voiceAudioObject for the next PlayVoice.
        audioObject.gameObject.SetActive(false); ;
    }
}
