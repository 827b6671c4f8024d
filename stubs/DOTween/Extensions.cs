// Stand-in for DOTween's settings, control and shortcut extension methods (library not available outside Unity).
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object objectId) where T : Tween { t.id = objectId; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s.duration, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Add(s.duration + interval, null);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => Tween.Kill(t, complete);
        public static bool IsPlaying(this Tween t) => t.active && t.playing;
        public static T Play<T>(this T t) where T : Tween { t.playing = t.active; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.volume, p => target.volume = Mathf.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOSetFloat(this AudioMixer target, string floatName, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => target.GetFloat(floatName, out from), p => target.SetFloat(floatName, Mathf.LerpUnclamped(from, endValue, p)));
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.orthographicSize, p => target.orthographicSize = Mathf.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.alpha, p => target.alpha = Mathf.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.color.a, p =>
            {
                var c = target.color;
                c.a = Mathf.LerpUnclamped(from, endValue, p);
                target.color = c;
            });
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.verticalNormalizedPosition, p =>
            {
                var v = Mathf.LerpUnclamped(from, endValue, p);
                target.verticalNormalizedPosition = snapping ? Mathf.Round(v) : v;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localScale, p => target.localScale = from + (endValue - from) * p);
        }

        // A punch swings vibrato times around the start value with a fading amplitude and ends where it started.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var from = Vector3.zero;
            // The elasticity argument is ignored in this stub, so each swing is sized only by the
            // fading amplitude. In DOTween, elasticity sets how far the value swings back past the
            // start.
            var t = new Tweener(target, duration, () => from = target.localScale,
                p => target.localScale = from + punch * (Mathf.Sin(p * Mathf.PI * Mathf.Max(1, vibrato)) * (1f - p)));
            t.easeType = Ease.Linear;
            return t;
        }
    }
}
