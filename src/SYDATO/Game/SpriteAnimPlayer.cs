/*
 * Play time is kept as a start time against Time.time, or as a frozen _pausedAt while paused. Each
 * Update derives the anim time and fires the clip events crossed since the last update. At the
 * loop end it either wraps back to the loop start or holds the last frame. PlayCustomLooped
 * replaces the anim's own loop span with given frames and a counter until the count runs out.
 * Playing a null anim stops and shows the default sprite.
 */
using System;
using UnityEngine;

namespace SYDATO.Game
{
    // Plays EntityAnimations on a SpriteRenderer: keeps the current anim and its time, loops it
    // (from its LoopStartFrame), fires the clip's events and calls the end callback at each loop
    // end; without an anim it falls back to the default anim or sprite.
    public class SpriteAnimPlayer : MonoBehaviour
    {
        /// <summary>
        /// Frame numbers become seconds at 24 per second, so frame 12 is 0.5 s.
        /// </summary>
        private const float FrameRate = 24f;

        [SerializeField] private Sprite _defaultSprite;
        [SerializeField] private EntityAnimation _defaultAnim;

        private SpriteRenderer _spriteRenderer;
        private EntityAnimation _currentAnim;
        private Action _onEnd;
        private float _startTime;
        private float _pausedAt;
        private float _lastAnimTime;
        private bool _isPaused;

        /// <summary>
        /// A _customLoopEndFrame of -1 means no custom loop is active; the anim's Length and
        /// LoopStartFrame apply then.
        /// </summary>
        private int _customLoopStartFrame = -1;
        private int _customLoopEndFrame = -1;
        private int _customLoopsLeft;

        private void Awake()
        {
            CacheRenderer();
        }

        private void Update()
        {
            if (_currentAnim == null)
            {
                if (_defaultAnim != null)
                {
                    Play(_defaultAnim, false);
                }
                return;
            }
            if (_isPaused)
            {
                return;
            }

            float time = Time.time - _startTime;
            bool customLoop = _customLoopEndFrame >= 0;
            float loopEnd = customLoop ? _customLoopEndFrame / FrameRate : _currentAnim.Length;
            // Events are fired up to just past the loop end, so an event placed exactly at the end
            // still fires before the wrap.
            FireClipEvents(_lastAnimTime, Mathf.Min(time, loopEnd + 0.0001f));
            _lastAnimTime = time;
            if (time < loopEnd)
            {
                return;
            }

            // With no loops left the custom loop ends, and later updates play on past loopEndFrame
            // toward the anim's own end.
            if (customLoop && _customLoopsLeft == 0)
            {
                _customLoopEndFrame = -1;
                return;
            }
            if (customLoop && _customLoopsLeft > 0)
            {
                _customLoopsLeft--;
            }

            float loopStart = (customLoop ? _customLoopStartFrame : _currentAnim.LoopStartFrame) / FrameRate;
            if (loopEnd <= loopStart)
            {
                // Nothing to loop: hold the last frame.
                _pausedAt = _lastAnimTime = loopEnd;
                _isPaused = true;
            }
            else
            {
                // The overshoot is wrapped into the loop span. With end 2 s, start 0.5 s and time
                // 2.2 s, this gives 0.5 + 0.2 = 0.7 s. _startTime is moved back so that later
                // updates continue from there.
                _lastAnimTime = loopStart + (time - loopEnd) % (loopEnd - loopStart);
                _startTime = Time.time - _lastAnimTime;
            }

            // The end callback fires on each wrap or hold of the anim's own loop, not on custom
            // loops. A held anim calls it once, since Update returns early while paused.
            if (!customLoop && _onEnd != null)
            {
                _onEnd();
            }
        }

        public EntityAnimation CurrentAnim
        {
            get { return _currentAnim; }
        }

        public float CurrentAnimTime
        {
            get { return _currentAnim == null ? 0f : _isPaused ? _pausedAt : Time.time - _startTime; }
        }

        public float CurrentAnimStartTime
        {
            get { return _isPaused ? Time.time - _pausedAt : _startTime; }
        }

        public SpriteRenderer SpriteRenderer
        {
            get { return CacheRenderer(); }
        }

        public Material SpriteMaterial
        {
            get { return CacheRenderer().material; }
        }

        public int SpriteOrderLayer
        {
            get { return CacheRenderer().sortingOrder; }
            set { CacheRenderer().sortingOrder = value; }
        }

        public Sprite DefaultSprite
        {
            get { return _defaultSprite; }
        }

        public void SetDefaultSprite(Sprite sprite)
        {
            _defaultSprite = sprite;
            if (_currentAnim == null)
            {
                CacheRenderer().sprite = sprite;
            }
        }

        public void SetDefaultAnim(EntityAnimation anim)
        {
            _defaultAnim = anim;
        }

        // The anim already playing goes on; any other anim starts from its beginning.
        public void Play(EntityAnimation anim, Action onEnd)
        {
            // For the same anim still running, only the callback is swapped and its time is kept;
            // a paused one is restarted from 0.
            if (anim != null && anim == _currentAnim && !_isPaused)
            {
                _onEnd = onEnd;
                return;
            }
            StartAnim(anim, 0f, false, onEnd);
        }

        public void Play(EntityAnimation anim, int startFrame, Action onLoop, Action onEnd)
        {
            // For example, startFrame 48 starts the anim 2 s in.
            StartAnim(anim, startFrame / FrameRate, false, onEnd);
        }

        public void Play(EntityAnimation anim, float startTime, Action onLoop, Action onEnd)
        {
            StartAnim(anim, startTime, false, onEnd);
        }

        public void Play(EntityAnimation anim, bool paused)
        {
            StartAnim(anim, 0f, paused, null);
        }

        // Resumes a paused anim.
        public void Play()
        {
            if (_isPaused)
            {
                _startTime = Time.time - _pausedAt;
                _isPaused = false;
            }
        }

        // Plays the anim from its start to loopEndFrame, then loops back to loopStartFrame
        // loopCount times (-1: endlessly) before it plays on to its end.
        public void PlayCustomLooped(EntityAnimation anim, int loopStartFrame, int loopCount, int loopEndFrame)
        {
            // StartAnim clears any custom loop, so the custom fields must be set after it.
            StartAnim(anim, 0f, false, null);
            _customLoopStartFrame = loopStartFrame;
            _customLoopEndFrame = loopEndFrame;
            // A count of 0 plays to loopEndFrame once, then on to the end without looping back.
            _customLoopsLeft = loopCount;
        }

        public void AdvanceFrames(int frameCount)
        {
            // Skipping frames moves the time forward: while running, _startTime moves earlier,
            // e.g. 12 frames move it 0.5 s.
            float delta = frameCount / FrameRate;
            if (_isPaused)
            {
                _pausedAt += delta;
            }
            else
            {
                _startTime -= delta;
            }
        }

        public void Rewind()
        {
            _startTime = Time.time;
            _pausedAt = 0f;
            _lastAnimTime = 0f;
        }

        public void Pause()
        {
            if (!_isPaused)
            {
                // The time is read before the flag is set, because CurrentAnimTime returns
                // _pausedAt once paused.
                _pausedAt = CurrentAnimTime;
                _isPaused = true;
            }
        }

        // Drops the anim; the next update falls back on the default anim or sprite.
        public void Stop()
        {
            _currentAnim = null;
            _onEnd = null;
            _isPaused = false;
            _customLoopEndFrame = -1;
            CacheRenderer().sprite = _defaultSprite;
        }

        public void ClearOnEndCallback()
        {
            _onEnd = null;
        }

        private void StartAnim(EntityAnimation anim, float startTime, bool paused, Action onEnd)
        {
            if (anim == null)
            {
                Stop();
                return;
            }
            _currentAnim = anim;
            _onEnd = onEnd;
            // Both clocks are set so the anim can start running or paused at startTime. Setting
            // _lastAnimTime keeps events before startTime from firing.
            _startTime = Time.time - startTime;
            _pausedAt = startTime;
            _lastAnimTime = startTime;
            _isPaused = paused;
            _customLoopEndFrame = -1;
        }

        private void FireClipEvents(float fromTime, float toTime)
        {
            AnimationClip clip = _currentAnim.AnimClip;
            if (clip == null || toTime <= fromTime)
            {
                return;
            }
            foreach (AnimationEvent evt in clip.events)
            {
                // The window includes its start and excludes its end, so an event on a boundary
                // fires once across successive updates.
                if (evt.time >= fromTime && evt.time < toTime)
                {
                    evt.animatorClipInfo = new AnimatorClipInfo(clip, 1f);
                    gameObject.SendMessage(evt.functionName, evt, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private SpriteRenderer CacheRenderer()
        {
            // The renderer is looked up on first use, so the properties work before Awake, and one
            // is added if the object has none.
            if (_spriteRenderer == null)
            {
                _spriteRenderer = GetComponent<SpriteRenderer>();
                if (_spriteRenderer == null)
                {
                    _spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
                }
            }
            return _spriteRenderer;
        }
    }
}
