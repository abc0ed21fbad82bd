// Stand-in for Unity's Animator, AnimatorClipInfo, AnimationClip and RuntimeAnimatorController (hold state, no playback).
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
    }

    // Set by the setup code: the clips the animator's states play (a state plays the clip of its name).
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip) { this.clip = clip; }
        public AnimationClip clip { get; }
    }

    public class Animator : Behaviour
    {
        string m_State;
        float m_NormalizedTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_NormalizedTime = normalizedTime;
        }

        // The clip of the current state (the first clip before any Play); empty without clips.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clips = runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips;
            if (clips == null || clips.Length == 0) return new AnimatorClipInfo[0];
            var clip = clips.FirstOrDefault(c => c != null && c.name == m_State) ?? clips[0];
            return new[] { new AnimatorClipInfo(clip) };
        }
    }
}
