/*
 * Plays the level intro animation with Animancer and decides when the game itself starts. Show
 * starts the clip and uses Invoke to schedule HandleGameStartTrigger after a delay. The delay is
 * the clip length, or, when a start jingle exists, the jingle length minus a preroll for the level
 * type. The trigger skips the clip ahead to its fade-out point and passes the elapsed time to
 * OnStartGameTrigger. Hide stops playback and fires any start trigger that is still pending, so
 * skipping the intro still starts the game. It then raises OnLevelIntroFinished.
 */
using Animancer;
using SYDATO.Game.Logic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SYDATO.Game.UI
{
    public class LevelIntroScreen : ScreenHandler
    {
        /// <summary>
        /// This is raised from HandleIntroFinished when the clip ends, and also unconditionally in
        /// Hide.
        /// </summary>
        public Action OnLevelIntroFinished;

        /// <summary>
        /// The argument is the number of seconds from the start of playback in Show to the moment
        /// the trigger fires.
        /// </summary>
        public Action<float> OnStartGameTrigger;

        [Space]
        [SerializeField]
        private AnimationClip introAnimation = default;

        /// <summary>
        /// This is the point in the clip, in seconds, that the start trigger jumps to when playback
        /// has not reached it yet.
        /// </summary>
        [SerializeField]
        private float introAnimFadeOutStartTime = 12f;

        [Space]
        [SerializeField]
        private float _defaultLevelStartPreroll = 1f;
        /// <summary>
        /// The preroll is subtracted from the jingle length. For example, with a 10 s jingle the
        /// trigger fires after 10 − 6.04 = 3.96 s on a house level and after 10 − 1 = 9 s on any
        /// other level.
        /// </summary>
        [SerializeField]
        private float _houseLevelStartPreroll = 6.04f;

        [Space]
        [SerializeField]
        private bool cancelOnButtonPress = true;

        private AnimancerState animState;
        private float introStartTime;

        private Coroutine startAnimCoroutine;

        /// <summary>
        /// Invoke, IsInvoking and CancelInvoke find the method by this string, so it must match the
        /// method name exactly.
        /// </summary>
        private const string HandleGameStartTriggerMethodName = "HandleGameStartTrigger";

        protected override void Awake()
        {
            base.Awake();
            AnimancerComponent animator;
            // Play creates the clip's state and Stop leaves it stopped right away, so the
            // IsStopped check in Show passes on the first showing.
            if (introAnimation != null && TryGetComponent(out animator))
            {
                animState = animator.Play(introAnimation);
                animState.Stop();
            }
        }

        public override void Show()
        {
            base.Show();

            // retrieve the duration the intro animation ....
            var introAnimDuration = introAnimation.length;

            // .. if there is a start jingle we use its length as duration ...
            if (GameAudioPlayer.HasInstance)
            {
                AudioClip jingleClip = GameAudioPlayer.Instance.GetJingleClip(JingleType.Start);
                if (jingleClip != null)
                {
                    // The jingle length replaces the animation length as the base delay. The
                    // preroll is only subtracted when the current level is already initialized.
                    introAnimDuration = jingleClip.length;
                    var logicController = LogicController.Instance;
                    if (logicController != null && logicController.IsCurrentLevelInitialized)
                    {
                        introAnimDuration -= logicController.CurrentLevel.IsHouseLevel ? _houseLevelStartPreroll : _defaultLevelStartPreroll;
                    }


                    // ... and play the start jingle
                    GameAudioPlayer.Instance.PlayStartJingle();
                }
            }

            // start the intro playback
            if (animState != null && animState.IsStopped)
            {
                // This only runs when the state is stopped, so a second Show during playback does
                // not add another end handler or schedule a second trigger.
                animState.Play();
                animState.Events.OnEnd += HandleIntroFinished;

                // invoke the start trigger after the respective amount of time has passed
                Invoke(HandleGameStartTriggerMethodName, introAnimDuration);
                // This time is the baseline for the elapsed time that HandleGameStartTrigger
                // reports.
                introStartTime = Time.time;
            }
        }

        public override void Hide()
        {
            if (startAnimCoroutine != null)
            {
                StopCoroutine(startAnimCoroutine);
                startAnimCoroutine = null;
            }
            if (animState != null)
            {
                animState.Stop();
            }
            if (IsInvoking(HandleGameStartTriggerMethodName))
            {
                // just in case the hide-action is trigger before the intro animation ended
                CancelInvoke(HandleGameStartTriggerMethodName);
                // The pending delayed call is cancelled and run at once, so hiding early still
                // starts the game exactly once.
                HandleGameStartTrigger();
            }
            base.Hide();
            if (OnLevelIntroFinished != null)
            {
                OnLevelIntroFinished();
            }
        }

        /// <summary>
        /// This is a parameterless entry point that can be wired to UI events. It builds event data
        /// for the current EventSystem and runs the normal submit handling.
        /// </summary>
        public void HandleSubmitEvent()
        {
            OnSubmit(new BaseEventData(EventSystem.current));
        }

        public override void OnSubmit(BaseEventData evt)
        {
            base.OnSubmit(evt);
            if (!evt.used && cancelOnButtonPress)
            {
                // Hiding goes through GameUI, which presumably ends in Hide and so fires any
                // pending start trigger.
                GameUI.Instance.HideLevelIntroScreen();
            }
        }

        public override void OnCancel(BaseEventData evt)
        {
            base.OnCancel(evt);
            if (!evt.used && cancelOnButtonPress)
            {
                GameUI.Instance.HideLevelIntroScreen();
            }
        }

        private void HandleGameStartTrigger()
        {
            if (OnStartGameTrigger != null)
            {
                // When the clip is already past the fade-out time, it simply keeps playing.
                // Otherwise it jumps forward: for example, a trigger at 4 s with a fade-out time
                // of 12 sets the time to 12.
                if (animState != null && animState.Time < introAnimFadeOutStartTime)
                {
                    // fast forward to the fadeout-Time and finish this animation
                    animState.Time = introAnimFadeOutStartTime;
                    animState.Play();
                    animState.Events.OnEnd += HandleIntroFinished;
                }

                // Invoke the start trigger and forward the actual animation runtime to that function                
                OnStartGameTrigger(Time.time - introStartTime);
            }
        }

        /// <summary>
        /// The handler unsubscribes itself so that a later replay does not call it again through an
        /// old subscription.
        /// </summary>
        private void HandleIntroFinished()
        {
            if (animState != null)
            {
                animState.Events.OnEnd -= HandleIntroFinished;
                animState.Stop();
            }
            if (OnLevelIntroFinished != null)
            {
                OnLevelIntroFinished();
            }
        }
    }
}
