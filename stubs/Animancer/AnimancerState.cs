// Stand-in for Animancer's AnimancerState (the Animancer asset is not available outside Unity).
using System;
using System.Collections;
using UnityEngine;

namespace Animancer
{
    // Yielding a state in a coroutine waits until it stops or reaches its end.
    public class AnimancerState : IEnumerator
    {
        private readonly AnimancerComponent owner;
        private float time;
        private bool endFired;

        internal AnimancerState(AnimancerComponent owner, AnimationClip clip)
        {
            this.owner = owner;
            Clip = clip;
        }

        public AnimationClip Clip { get; }

        public AnimancerLayer Layer => owner.Layer;

        public EventSequence Events { get; } = new EventSequence();

        public bool IsPlaying { get; private set; }

        public bool IsStopped => !IsPlaying;

        public float Speed { get; set; } = 1f;

        public float Length => Clip.length;

        public float Time
        {
            get => time;
            set
            {
                time = value;
                if (value < Length)
                    endFired = false;
            }
        }

        public void Play()
        {
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
            time = 0f;
            endFired = false;
        }

        internal void ClearEvents()
        {
            Events.OnEnd = null;
            endFired = false;
        }

        // Moves the time on, sends the clip's events passed on the way, then raises OnEnd once when the end is reached.
        internal void Advance(float deltaTime)
        {
            if (!IsPlaying)
                return;
            float from = time;
            time += deltaTime * Speed;
            SendClipEvents(from, time);
            if (IsPlaying && !endFired && time >= Length)
            {
                endFired = true;
                Events.OnEnd?.Invoke();
            }
        }

        private void SendClipEvents(float from, float to)
        {
            AnimationEvent[] events = Clip.events;
            float length = Length;
            if (events == null || events.Length == 0 || length <= 0f || to <= from)
                return;
            int firstLoop = Clip.isLooping ? Mathf.FloorToInt(from / length) : 0;
            int lastLoop = Clip.isLooping ? Mathf.FloorToInt(to / length) : 0;
            for (int loop = firstLoop; loop <= lastLoop; loop++)
            {
                foreach (AnimationEvent evt in events)
                {
                    float at = loop * length + evt.time;
                    if (at >= from && at < to && IsPlaying && owner != null)
                    {
                        // The clip info always gets a fixed weight of 1 in this stub, whereas in
                        // Unity it carries the clip's current blend weight.
                        evt.animatorClipInfo = new AnimatorClipInfo(Clip, 1f);
                        owner.gameObject.SendMessage(evt.functionName, evt, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext() => IsPlaying && time < Length;

        void IEnumerator.Reset() { }
    }

    public sealed class EventSequence
    {
        public Action OnEnd { get; set; }
    }
}
