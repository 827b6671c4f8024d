// Stand-in for Animancer's AnimancerComponent (the Animancer asset is not available outside Unity).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Animancer
{
    public class AnimancerComponent : MonoBehaviour
    {
        private StateDictionary states;
        private AnimancerLayer layer;

        public StateDictionary States => states ??= new StateDictionary(this);

        internal AnimancerLayer Layer => layer ??= new AnimancerLayer();

        // Plays the clip from its current time and stops the others; like the library, this clears the state's events
        // (an end handler set afterwards on a state already past its end runs on the next frame).
        public AnimancerState Play(AnimationClip clip)
        {
            if (clip == null)
                throw new ArgumentNullException(nameof(clip));
            AnimancerState state = States.GetOrCreate(clip);
            foreach (AnimancerState other in States.All)
            {
                if (other != state)
                    other.Stop();
            }
            state.ClearEvents();
            state.Play();
            States.Current = state;
            return state;
        }

        public void Stop()
        {
            foreach (AnimancerState state in States.All)
                state.Stop();
        }

        public bool IsPlaying()
        {
            foreach (AnimancerState state in States.All)
            {
                if (state.IsPlaying)
                    return true;
            }
            return false;
        }

        protected internal virtual object GetKey(AnimationClip clip) => clip;

        protected internal virtual AnimationClip FindClip(object key) => key as AnimationClip;

        protected virtual void OnEnable()
        {
            Host.FrameUpdate -= Advance;
            Host.FrameUpdate += Advance;
        }

        protected virtual void OnDisable()
        {
            Host.FrameUpdate -= Advance;
        }

        /// <summary>
        /// Only the states' times move on here; unlike Animancer, which drives the object's
        /// Animator through a playable graph, no pose is ever sampled or applied.
        /// </summary>
        private void Advance()
        {
            if (this == null)
            {
                Host.FrameUpdate -= Advance;
                return;
            }
            List<AnimancerState> all = States.All;
            for (int i = 0; i < all.Count; i++)
                all[i].Advance(Time.deltaTime);
        }
    }

    public sealed class StateDictionary
    {
        private readonly AnimancerComponent owner;
        private readonly Dictionary<object, AnimancerState> byKey = new Dictionary<object, AnimancerState>();
        internal readonly List<AnimancerState> All = new List<AnimancerState>();

        internal StateDictionary(AnimancerComponent owner)
        {
            this.owner = owner;
        }

        public AnimancerState Current { get; internal set; }

        public bool TryGet(object key, out AnimancerState state)
        {
            if (key != null && byKey.TryGetValue(key, out state))
                return true;
            AnimationClip clip = key == null ? null : owner.FindClip(key);
            state = clip != null ? GetOrCreate(clip) : null;
            return state != null;
        }

        internal AnimancerState GetOrCreate(AnimationClip clip)
        {
            object key = owner.GetKey(clip);
            return byKey.TryGetValue(key, out AnimancerState state) ? state : Create(key, clip);
        }

        // A new state for the clip under the given key (a key already in use throws, as in the library).
        public AnimancerState Create(object key, AnimationClip clip)
        {
            var state = new AnimancerState(owner, clip);
            byKey.Add(key, state);
            All.Add(state);
            return state;
        }
    }

    public sealed class AnimancerLayer
    {
        /// <summary>
        /// The weight is only stored in this stub and changes nothing; in Animancer a layer's
        /// weight scales how much its animations affect the output.
        /// </summary>
        public float Weight { get; set; } = 1f;
    }
}
