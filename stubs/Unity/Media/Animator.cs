// Stand-in for Unity's Animator, AnimatorClipInfo and AnimationClip (no controller, no playback).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        public void Play(string stateName, int layer, float normalizedTime) { }

        // No controller is set, so no state has a clip.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
    }
}
