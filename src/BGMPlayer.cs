/*
 * Plays background music by index, loading the clip from Resources and taking its loop points from
 * the matching BGMInfo asset. Volume changes only set targetVolume. Each frame, Update eases the
 * source volume toward that target. For tracks whose loop start and end differ, Update also jumps
 * playback from the loop end back to the loop start.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/Audio/BGM Data Container")]
public class BGMInfo : ScriptableObject
{
    public int loopStartSamplePos;
    public int loopEndSamplePos;

    /// <summary>
    /// When the start and end samples are equal, including both zero, the track plays without
    /// looping.
    /// </summary>
    public bool IsLoop => !(loopStartSamplePos == loopEndSamplePos);
}

public class BGMPlayer : MonoBehaviour
{

    [SerializeField] private BGMInfo[] bgms;
    [SerializeField] private AudioSource audioSource;

    private int playingBgmIndex;
    private float targetVolume;

    #region General
    public void Play(int index, float volume, float configvolume, AudioConfigurationSO settings)
    {
        // Asking for the track that is already playing only retargets the volume; it does not
        // restart the track.
        if(playingBgmIndex == index && audioSource.isPlaying)
        {
            targetVolume = (volume / 255f) * configvolume;
            return;
        }

        playingBgmIndex = index;

        var bgm = bgms[index];

        //Bugfix: 기존 오디오 데이터가 언로드되지 않아 메모리에 남아있던 문제
        if (audioSource.clip != null)
        {
            audioSource.clip.UnloadAudioData();
        }

        // Index 3 loads BGMs/bgm_03. If the clip is missing, the source stops but playingBgmIndex
        // already holds the new index.
        var str = "BGMs/bgm_" + index.ToString("00");
        var ac = Resources.Load<AudioClip>(str);
        if (ac == null)
        {
            audioSource.Stop();
            return;
        }

        settings.ApplyTo(audioSource);
        audioSource.clip = ac;
        audioSource.loop = bgm.IsLoop;

        targetVolume = (volume / 255f) * configvolume;
        audioSource.volume = (volume / 255f) * configvolume;

        audioSource.time = 0f;
        audioSource.Play();
    }

    public void SetBGMLoop(bool value)
    {
        audioSource.loop = value;
    }

    public void Pause()
    {
        audioSource.Pause();
    }

    public void UnPause()
    {
        audioSource.UnPause();
    }

    public void Stop()
    {
        audioSource.Stop();
    }

    public void ChangeVolume(float volume, float configvolume)
    {
        if (audioSource.clip != null)
        {
            targetVolume = (volume / 255f) * configvolume;
        }
    }
    #endregion

    #region Data Method

    public float GetVolume()
    {
        // Returns the current eased volume on the 0-255 scale, with the config multiplier still
        // included.
        return audioSource.volume * 255f;
    }

    public int GetPlayingID()
    {
        if (audioSource.isPlaying == false)
            return -1;
        return playingBgmIndex;
    }

    #endregion

    public void PauseUnPauseBySlowMagic(int value)
    {
        if (value == 0)
        {
            UnPause();
        }
        else
        {
            Pause();
        }
    }

    #region UnityMethods
    private void Update()
    {
        if (audioSource.clip != null)
        {
            if (Mathf.Abs(targetVolume - audioSource.volume) > 0.003f)
            {
                // Each frame the volume moves 2% of the remaining gap and snaps to the target once
                // within 0.003, so fade speed depends on frame rate.
                audioSource.volume += (targetVolume - audioSource.volume) * 0.02f;
            }
            else
            {
                audioSource.volume = targetVolume;
            }

            if (bgms[playingBgmIndex].IsLoop &&
                audioSource.timeSamples >= bgms[playingBgmIndex].loopEndSamplePos)
            {
                // The overshoot past the loop end is carried over. With start 1000, end 50000 and
                // position 50100, playback resumes at 1100.
                audioSource.timeSamples = bgms[playingBgmIndex].loopStartSamplePos + (audioSource.timeSamples - bgms[playingBgmIndex].loopEndSamplePos);
                audioSource.Play();
            }
        }
    }
    #endregion
}
