/*
 * Decouples music requests from the player: senders call the methods, which forward to whatever
 * delegates a listener has assigned, and do nothing when none is set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "NewBGMEventChannel", menuName = "Scriptable Objects/Audio/Background Music Channel")]
public class BackgroundMusicEventChannelSO : ScriptableObject
{
    public UnityAction<int> OnPlay;
    public UnityAction<float> OnChangeVolume;
    public UnityAction OnPause;
    public UnityAction OnUnPause;
    public UnityAction OnStop;
    public Func<float> OnGetVolume;
    public Func<int> OnGetPlayingID;

    public void Play(int index)
        => OnPlay?.Invoke(index);

    public void ChangeVolume(float volume)
        => OnChangeVolume?.Invoke(volume);

    public void Pause()
        => OnPause?.Invoke();

    public void UnPause()
        => OnUnPause?.Invoke();

    public void Stop()
        => OnStop?.Invoke();

    /// <summary>
    /// With no listener the getters return fallbacks: volume 0 here and playing ID -1 below.
    /// </summary>
    public float GetVolume()
        => OnGetVolume == null ? 0 : OnGetVolume();

    public int GetPlayingID()
        => OnGetPlayingID == null ? -1 : OnGetPlayingID();
}
