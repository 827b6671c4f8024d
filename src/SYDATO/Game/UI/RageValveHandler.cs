/*
 * Switches the rage valve between default, cough and explode visuals by watching the current
 * GameScore, and plays sounds named by the valve's animation events. Score changes arrive from the
 * score's OnScoreChanged event once RegisterGameScoreCallbacks has run, and from a poll every 0.25
 * seconds while enabled. Either way HandleScoreChanged compares against the previous rage and
 * bonus values, so repeated calls with unchanged values change nothing. Only one visual set is
 * active at a time.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

using SYDATO.Game.Logic;

using Animancer;

using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using DG.Tweening;

namespace SYDATO.Game.UI
{
    /// <summary>
    /// Custom valve handler that composes and specializes the capabilities of ProgressBarHandler
    /// to fit the look & feel of the Rage Valve.
    /// 
    /// Has awareness of GameScore's RageLevel and BonusCount properties to determine when the special
    /// effects should be played.
    /// </summary>
    public class RageValveHandler : MonoBehaviour
    {
        [SerializeField]
        private ProgressBarHandler rageBar;

        [Space, SerializeField]
        private Transform defaultVisuals;
        [SerializeField]
        private Transform coughVisuals;
        [SerializeField]
        private Transform explodeVisuals;

        [Space, SerializeField]
        private float coughThreshold = 0.7f;
        [SerializeField]
        private float explodeThreshold = 1f;

        [Space, SerializeField]
        private List<GameAudioClip> audioClips;
        /// <summary>
        /// Keyed by each clip's AssetName. ToDictionary throws on duplicate names, and the
        /// dictionary stays null when no clips are assigned.
        /// </summary>
        private Dictionary<string, GameAudioClip> audioClipDict;

        /// <summary>
        /// Last seen values; the visuals change only when the score crosses a threshold relative to
        /// these.
        /// </summary>
        private float prevRage;
        private int prevBonusCount;

        public enum ValveMode
        {
            Default,
            Cough,
            Explode
        }

        #region Private Methods        

        /// <summary>
        /// Must match the method's name exactly, since Invoke and CancelInvoke look it up by
        /// string.
        /// </summary>
        private const string RefreshScoreMethodName = "RefreshScoreInternal";
        private const float RefreshScoreInterval = 0.25f;

		private void Awake()
		{
            if ((rageBar == null) || (defaultVisuals == null) || (coughVisuals == null) || (explodeVisuals == null))
            {
                Debug.LogError("RageValveHandler: some inspector assignements are missing...");
            }

            if ((audioClips != null) && (audioClips.Count > 0))
            {
                audioClipDict = audioClips.ToDictionary(ac => ac.AssetName);
            }
        }

		private void OnEnable()
		{
            SetValveVisuals(ValveMode.Default);

            // prevRage is reset with the visuals but prevBonusCount isn't, so a bonus gained while
            // disabled still triggers Explode on the first poll.
            prevRage = 0f;

            // Visual effects are tied to animation frame-specific functions
            AnimAudioEventHandler[] evtHandlers = GetComponentsInChildren<AnimAudioEventHandler>(true);
            // Inactive children are included so the handlers under the hidden cough and explode
            // visuals are hooked too. Removing first avoids double subscription on re-enable.
            foreach (AnimAudioEventHandler handler in evtHandlers)
            {
                handler.OnAnimationEvent -= HandleAnimEvent;
                handler.OnAnimationEvent += HandleAnimEvent;
            }

            if (rageBar != null)
            {
                InvokeRepeating(RefreshScoreMethodName, 0f, RefreshScoreInterval);
            }
        }

		private void OnDisable()
		{
            CancelInvoke(RefreshScoreMethodName);

            if (LogicController.HasInstance && (LogicController.Instance.TheGameScore != null))
            {
                LogicController.Instance.TheGameScore.OnScoreChanged -= HandleScoreChanged;
            }

            // Visual effects are tied to animation frame-specific functions
            AnimAudioEventHandler[] evtHandlers = GetComponentsInChildren<AnimAudioEventHandler>(true);
            foreach (AnimAudioEventHandler handler in evtHandlers)
            {
                handler.OnAnimationEvent -= HandleAnimEvent;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Called from LaunchController.beginGameCallback, this registers our
        /// rage and bonus observers with the new GameScore (old one is always destroyed
        /// when ending the level - so we've got no choice).
        /// </summary>
        public void RegisterGameScoreCallbacks()
        {
            if (LogicController.HasInstance && (LogicController.Instance.TheGameScore != null))
            {
                // Taking the new score's current bonus count means bonuses already counted don't
                // trigger Explode on the first update.
                prevBonusCount = LogicController.Instance.TheGameScore.BonusCount;
                LogicController.Instance.TheGameScore.OnScoreChanged -= HandleScoreChanged;
                LogicController.Instance.TheGameScore.OnScoreChanged += HandleScoreChanged;
            }
        }

        #endregion

        private void SetValveVisuals(ValveMode mode)
        {
            // Disable all
            defaultVisuals.gameObject.SetActive(false);
            coughVisuals.gameObject.SetActive(false);
            explodeVisuals.gameObject.SetActive(false);

            // Enable the requested one
            Transform target = defaultVisuals;
            switch (mode)
            {
                case ValveMode.Cough:
                    target = coughVisuals;
                    break;
                case ValveMode.Explode:
                    target = explodeVisuals;
                    break;
            }
            target.gameObject.SetActive(true);

            // Play default (first) animation of playable graph if any found

            if (target.TryGetComponent<NamedAnimancerComponent>(out var playable))
            {
                if (!playable.IsPlaying())
                {
                    playable.Stop();
                    // Only a non-playing component is restarted, so reactivating a set whose
                    // animation is still running leaves it alone. Otherwise the first listed
                    // animation plays from a stop.
                    playable.Play(playable.Animations[0]);
                }                
            }
        }

        private void RefreshScoreInternal()
        {
            if (LogicController.HasInstance && (LogicController.Instance.TheGameScore != null))
            {
                HandleScoreChanged(LogicController.Instance.TheGameScore);
            }
        }
        
        private void HandleScoreChanged(GameScore score)
        {
            // A bonus increase wins over rage and shows Explode. prevRage isn't updated on that
            // call, so the next rage comparison uses the value from before the bonus.
            if (score.BonusCount > prevBonusCount)
            {
                SetValveVisuals(ValveMode.Explode);
            }
            else
            {
                float curRage = score.RageLevelNormalized;
                if (curRage != prevRage)
                {
                    if (curRage > prevRage)
                    {
                        // Only threshold crossings switch visuals. With coughThreshold 0.7, rage
                        // going from 0.6 to 0.75 shows Cough, 0.75 to 0.8 changes nothing, and 0.8
                        // to 0.5 returns to Default, which also ends an Explode state.
                        if ((curRage >= coughThreshold) && (prevRage < coughThreshold))
                        {
                            SetValveVisuals(ValveMode.Cough);
                        }
                    }
                    else if ((curRage < coughThreshold) && (prevRage >= coughThreshold))
                    {
                        SetValveVisuals(ValveMode.Default);
                    }
                }

                prevRage = curRage;
            }
            
            prevBonusCount = score.BonusCount;
        }

        private void HandleAnimEvent(AnimationEvent evt)
        {
            if (GameAudioPlayer.HasInstance)
            {
                // The event string may be a path with an extension. Only the bare file name is the
                // key, so 'Sounds/Hiss.ogg' looks up 'Hiss'.
                string clipName = Path.GetFileNameWithoutExtension(evt.stringParameter);
                if (!string.IsNullOrEmpty(clipName)
                    && (audioClipDict != null)
                    && audioClipDict.TryGetValue(clipName, out GameAudioClip clip))
                {
                    GameAudioPlayer.Instance.PlaySound(clip);
                }
            }
        }
    }

}
