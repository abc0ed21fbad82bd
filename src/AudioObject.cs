/*
 * Plays one sound effect on a required AudioSource and raises OnSoundFinishedPlaying, passing
 * itself, when the sound ends. Play sets the clip, the mixer settings, the 2D or custom-rolloff
 * mode, the volume and the position. It then starts a coroutine that raises the event after the
 * clip length for one-shots, or when the owner goes inactive for loops. Disabling a looping object
 * also raises the event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(AudioSource))]
public class AudioObject : MonoBehaviour
{
    /// <summary>[0]오브젝트</summary>
    public event UnityAction<AudioObject> OnSoundFinishedPlaying;

    private AudioSource audioSource;
    private Coroutine finishPlayingCorutine;

    /// <summary>재생중인가?</summary>
    public bool IsPlaying => audioSource.isPlaying;
    public bool isLoop => audioSource.loop;
    public AudioClip Clip => audioSource.clip;

    #region UnityMethod
    private void Awake()
    {
        this.audioSource = GetComponent<AudioSource>();
        this.audioSource.playOnAwake = false;
    }

    private void OnDisable()
    {
        // Only looping sounds report here. A one-shot disabled before its timer ends never raises
        // the event, because its coroutine is stopped below.
        if (audioSource != null && audioSource.clip != null && audioSource.loop)
            OnSoundFinishedPlaying?.Invoke(this);

        StopAllCoroutines();
    }
    #endregion

    public void Play(SEInfo info, float volume, AudioConfigurationSO settings, bool isLoop, Transform owner = null)
    {
        audioSource.clip = info.clip;
        settings.ApplyTo(audioSource);

        // When range and atten are both zero, the sound is flat 2D. Any nonzero value switches to
        // the custom rolloff curve.
        if (info.range == 0 && info.atten == 0)
        {
            //if both are zero, set 2d sound
            audioSource.spatialBlend = 0f;
        }
        else
        {
            SetAudioCurveTo(audioSource, info.range, info.atten);
        }

        // info.volume uses a 0-255 scale. A value of 255 with volume 0.5 gives 0.5, and 128 with
        // volume 1 gives about 0.502.
        audioSource.volume = (info.volume / 255f) * volume;

        audioSource.transform.position = owner == null ? Vector3.zero : owner.position;

        audioSource.loop = isLoop;
        audioSource.Play();

        if (!isLoop)
        {
            // Only the latest one-shot timer is kept, so a replayed object cannot fire early from
            // the previous clip's timer.
            if (finishPlayingCorutine != null)
                StopCoroutine(finishPlayingCorutine);
            finishPlayingCorutine = StartCoroutine(FinishPlaying(info.clip.length));
        }
        else if (owner != null)
        {
            StartCoroutine(FinishPlayingWhenOwnerDisable(owner.gameObject));
        }

        if (info.isFollowingTarget && owner != null)
        {
            StartCoroutine(FollowTarget(owner, Vector3.zero));
        }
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

    private void SetAudioCurveTo(AudioSource audioSource, float range, float atten)
    {
        audioSource.minDistance = 0;
        // With range 5 and atten 10, volume stays full out to distance 5 and then falls to zero at
        // 15, which is also maxDistance. Range 0 gives a straight fall from distance 0 to atten.
        audioSource.maxDistance = range + atten;
        var audioCurve = new AnimationCurve();

        if (range != 0)
        {
            audioCurve.AddKey(new Keyframe(0, 1, 0, 0));
            audioCurve.AddKey(new Keyframe(range, 1));
            audioCurve.AddKey(new Keyframe(range + atten, 0));
        }
        else
        {
            audioCurve.AddKey(new Keyframe(0, 1));
            audioCurve.AddKey(new Keyframe(atten, 0));
        }

        audioSource.SetCustomCurve(AudioSourceCurveType.CustomRolloff, audioCurve);
    }

    private IEnumerator FinishPlaying(float duration)
    {
        yield return new WaitForSeconds(duration);
        OnSoundFinishedPlaying?.Invoke(this);
        StopAllCoroutines();
    }

    private IEnumerator FinishPlayingWhenOwnerDisable(GameObject ownerObject)
    {
        yield return new WaitUntil(() => ownerObject.activeInHierarchy == false);
        OnSoundFinishedPlaying?.Invoke(this);
        StopAllCoroutines();
    }

    private IEnumerator FollowTarget(Transform target, Vector3 offset)
    {
        while (transform.gameObject.activeInHierarchy)
        {
            transform.position = target.position + offset;
            yield return new WaitForFixedUpdate();
        }
    }
}
