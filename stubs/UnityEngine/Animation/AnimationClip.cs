// Stand-in for UnityEngine's AnimationClip, AnimationEvent, AnimatorClipInfo and IAnimationClipSource (engine not available outside Unity; clips hold their data, players advance them).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationClip : Object
    {
        private List<AnimationEvent> _events = new List<AnimationEvent>();

        // Stand-in only: settable, as no curves define the length.
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;

        public AnimationEvent[] events
        {
            get { return _events.ToArray(); }
            set
            {
                _events = new List<AnimationEvent>(value ?? new AnimationEvent[0]);
                _events.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }
    }

    public struct AnimatorClipInfo
    {
        // Stand-in only: players fill it in when they fire an event.
        public AnimatorClipInfo(AnimationClip clip, float weight)
        {
            this.clip = clip;
            this.weight = weight;
        }

        public AnimationClip clip { get; }
        public float weight { get; }
    }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; } = string.Empty;
        public string functionName { get; set; } = string.Empty;
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        // Stand-in only: settable, so that a player can say which clip fired the event.
        public AnimatorClipInfo animatorClipInfo { get; set; }
    }

    public interface IAnimationClipSource
    {
        void GetAnimationClips(List<AnimationClip> results);
    }
}
