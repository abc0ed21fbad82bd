/*
 * Holds one set of AudioSource settings, and ApplyTo copies every field onto a given source.
 * AudioManager keeps one such asset each for effects, voice and music.
 */
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(menuName = "Scriptable Objects/Audio/Audio Configuration")]
public class AudioConfigurationSO : ScriptableObject
{
    [Header("Sound properties")]
    public bool Mute = false;
    [Range(0f, 1f)] public float Volume = 1f;
    [Range(-3f, 3f)] public float Pitch = 1f;
    [Range(0f, 1.1f)] public float ReverbZoneMix = 1f;
    [Range(-1f, 1f)] public float PanStereo = 0f;
    [Header("Spatialisation")]
    [Range(0f, 1f)] public float SpatialBlend = 1f;

    /// <summary>
    /// The two sliders meet only at 5, so values set in the inspector keep MinDistance no greater
    /// than MaxDistance.
    /// </summary>
    [Range(0.1f, 5f)] public float MinDistance = 0.1f;
    [Range(5f, 100f)] public float MaxDistance = 50f;
    [Range(0f, 5f)] public float DopplerLevel = 1f;
    /// <summary>
    /// Spread is measured in degrees.
    /// </summary>
    [Range(0f, 360f)] public int Spread = 0;
    public AudioRolloffMode RolloffMode = AudioRolloffMode.Logarithmic;

    [Header("Ignores")]
    public bool BypassEffects = false;
    public bool BypassListenerEffects = false;
    public bool BypassReverbZones = false;
    public bool IgnoreListenerVolume = false;
    public bool IgnoreListenerPause = false;

    public AudioMixerGroup OutputAudioMixerGroup;

    /// <summary>
    /// Virtual, so a derived configuration can set extra properties. It overwrites every listed
    /// AudioSource property, so a source reused for another category fully takes on the new
    /// settings.
    /// </summary>
    public virtual void ApplyTo(AudioSource audioSource)
    {
        audioSource.outputAudioMixerGroup = OutputAudioMixerGroup;

        audioSource.mute = Mute;
        audioSource.bypassEffects = BypassEffects;
        audioSource.bypassListenerEffects = BypassListenerEffects;
        audioSource.bypassReverbZones = BypassReverbZones;

        audioSource.volume = Volume;
        audioSource.pitch = Pitch;
        audioSource.panStereo = PanStereo;

        audioSource.spatialBlend = SpatialBlend;
        audioSource.reverbZoneMix = ReverbZoneMix;

        audioSource.dopplerLevel = DopplerLevel;
        audioSource.spread = Spread;
        audioSource.rolloffMode = RolloffMode;

        audioSource.minDistance = MinDistance;
        audioSource.maxDistance = MaxDistance;

        audioSource.ignoreListenerVolume = IgnoreListenerVolume;
        audioSource.ignoreListenerPause = IgnoreListenerPause;
    }
}
