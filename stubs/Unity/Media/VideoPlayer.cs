// Stand-in for Unity's UnityEngine.Video.VideoPlayer: plays its clip for the clip's length as frames pass.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        bool m_Preparing, m_StartPending;
        List<float> m_Volumes = new List<float>();

        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPrepared { get; private set; }
        public double time { get; set; }
        public Texture texture { get; private set; }

        double length => clip == null ? 0 : clip.length;

        // Preparation finishes on the player's next frame, as in Unity it finishes later.
        public void Prepare() { if (!isPrepared) m_Preparing = true; }

        public void Play()
        {
            // Preparation finishes at once here, so isPrepared and texture are set before Play
            // returns. Unity prepares in the background and starts playback later.
            if (!isPrepared) SetPrepared();
            isPlaying = true;
        }
        public void Stop()
        {
            isPlaying = isPrepared = m_Preparing = false;
            time = 0;
        }

        public void SetDirectAudioVolume(ushort trackIndex, float volume)
        {
            while (m_Volumes.Count <= trackIndex) m_Volumes.Add(1f);
            m_Volumes[trackIndex] = Mathf.Clamp01(volume);
        }
        public float GetDirectAudioVolume(ushort trackIndex) => trackIndex < m_Volumes.Count ? m_Volumes[trackIndex] : 1f;

        void SetPrepared()
        {
            m_Preparing = false;
            isPrepared = true;
            // This texture is an empty RenderTexture that no video frame is ever drawn into,
            // unlike Unity's decoded output.
            texture = new RenderTexture { name = clip == null ? "VideoPlayer" : clip.name };
        }

        // Play on awake waits for the first frame, so a script's Awake can still turn it off.
        void OnEnable() => m_StartPending = true;
        void OnDisable() => Stop();

        void Update()
        {
            if (m_StartPending)
            {
                m_StartPending = false;
                if (playOnAwake) Play();
            }
            if (m_Preparing)
            {
                SetPrepared();
            }
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (time < length) return;
            if (isLooping) time = length > 0 ? time % length : 0;
            else isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}
