// Stand-in for Unity's AudioSource (keeps its settings, plays its clip as frames pass) and its curve/rolloff enums.
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioSourceCurveType { CustomRolloff }
    public enum AudioRolloffMode { Logarithmic, Custom }

    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        double m_Time;
        bool m_Playing, m_Paused;
        float m_Volume = 1f;
        AnimationCurve m_CustomRolloff;

        public AudioClip clip
        {
            get => m_Clip;
            set { if (ReferenceEquals(m_Clip, value)) return; Stop(); m_Clip = value; }
        }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get; set; } = 1f;
        /// <summary>
        /// Volume, pan, spatial, Doppler, rolloff and bypass settings are only stored here; unlike
        /// Unity, nothing is mixed, attenuated or routed through outputAudioMixerGroup.
        /// </summary>
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying => m_Playing && !m_Paused;

        public float time
        {
            get => (float)m_Time;
            set => m_Time = m_Clip == null ? 0 : Mathf.Clamp(value, 0f, m_Clip.length);
        }

        public int timeSamples
        {
            get => m_Clip == null ? 0 : (int)(m_Time * m_Clip.frequency);
            set => time = m_Clip == null || m_Clip.frequency <= 0 ? 0f : (float)((double)value / m_Clip.frequency);
        }

        // Plays from the current time (0 after Stop or a new clip; where time/timeSamples was set otherwise).
        public void Play()
        {
            if (m_Clip == null) return;
            m_Playing = true;
            m_Paused = false;
        }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() => m_Paused = false;
        public void Stop()
        {
            m_Playing = m_Paused = false;
            m_Time = 0;
        }

        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
        {
            m_CustomRolloff = curve;
            rolloffMode = AudioRolloffMode.Custom;
        }

        void OnEnable()
        {
            if (playOnAwake && m_Clip != null) { Stop(); Play(); }
        }

        void OnDisable() => Stop();

        // Sound runs on real time, so a stopped game clock (timeScale 0) does not stop it.
        void Update()
        {
            if (!isPlaying) return;
            // Negative pitch still moves time forward in this stub, whereas Unity plays the clip
            // backwards.
            m_Time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
            double length = m_Clip.length;
            if (m_Time < length) return;
            if (loop && length > 0) m_Time %= length;
            else Stop();
        }
    }
}
