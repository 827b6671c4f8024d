// Stand-in for DOTween's Tween, Tweener, Sequence and the DOTween class (library not available outside Unity; tweens run over their duration in the host's frame loop).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these three eases exist in this stub, while DOTween's Ease enum defines many more
    /// curves.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad }

    public abstract class Tween
    {
        public float timeScale = 1f;

        internal object id;
        internal object target;
        internal float duration;
        internal Ease easeType = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool playing = true;
        internal bool isComplete;
        internal float position;

        // Applies the values for the time t within [0, duration].
        internal abstract void Goto(float t);

        internal void Advance(float dt)
        {
            GotoAndNotify(Mathf.Min(position + dt, duration));
            if (position >= duration)
            {
                if (autoKill) Kill(this, false);
                else playing = false;
            }
        }

        internal void GotoAndNotify(float t)
        {
            if (isComplete) return;
            Goto(t);
            position = t;
            if (position >= duration)
            {
                isComplete = true;
                onComplete?.Invoke();
            }
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (!t.active) return;
            if (complete) t.GotoAndNotify(t.duration);
            t.active = false;
            t.playing = false;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _apply;
        private bool _started;

        // startup captures the start values when the tween first runs; apply sets the value for an eased progress in [0, 1].
        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = Mathf.Max(0f, duration);
            _startup = startup;
            _apply = apply;
            TweenManager.Add(this);
        }

        internal override void Goto(float t)
        {
            if (!_started)
            {
                _started = true;
                _startup();
            }
            float p = duration > 0f ? t / duration : 1f;
            _apply(easeType == Ease.Linear ? p : -p * (p - 2f));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> _items = new List<(float, Tween)>();

        internal Sequence()
        {
            easeType = Ease.Linear;
            TweenManager.Add(this);
        }

        // A null tween marks an interval that only lengthens the sequence.
        internal void Add(float at, Tween tween)
        {
            duration = Mathf.Max(duration, at + (tween != null ? tween.duration : 0f));
            if (tween == null) return;
            TweenManager.Remove(tween);
            _items.Add((at, tween));
        }

        /// <summary>
        /// The sequence's own ease is never applied here, so its children always see linear time.
        /// DOTween eases a sequence's timeline by its ease, which defaults to linear.
        /// </summary>
        internal override void Goto(float t)
        {
            foreach (var item in _items)
                if (t >= item.at) item.tween.GotoAndNotify(Mathf.Min(t - item.at, item.tween.duration));
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> s_Active = new List<Tween>();

        internal static void Add(Tween t)
        {
            Host.FrameUpdate -= Update;
            Host.FrameUpdate += Update;
            s_Active.Add(t);
        }

        internal static void Remove(Tween t) => s_Active.Remove(t);

        internal static List<Tween> Find(object targetOrId)
        {
            var found = new List<Tween>();
            foreach (var t in s_Active)
                if (t.active && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId))) found.Add(t);
            return found;
        }

        private static void Update()
        {
            foreach (var t in s_Active.ToArray())
            {
                if (!t.active) continue;
                // A tween whose target was destroyed is dropped, as DOTween's safe mode does.
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.active = false;
                    continue;
                }
                if (!t.playing) continue;
                try { t.Advance(Time.deltaTime * t.timeScale); }
                catch (Exception e) { Debug.LogException(e); }
            }
            s_Active.RemoveAll(t => !t.active);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = TweenManager.Find(targetOrId);
            foreach (var t in found) Tween.Kill(t, complete);
            return found.Count;
        }

        public static bool IsTweening(object targetOrId) => TweenManager.Find(targetOrId).Count > 0;
    }
}
