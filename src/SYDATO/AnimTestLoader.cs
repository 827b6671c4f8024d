/*
 * Runs an animation test scene by collecting the AnimationTester components under this object,
 * subscribing to their animation events and starting each one's clip sequence. Audio-trigger
 * events become jingle playback and completions are logged. Start makes the first subscriptions,
 * and OnEnable and OnDisable then mirror them so a disabled loader handles no events.
 */
using System.Collections.Generic;
using UnityEngine;
using Animancer;
using SYDATO.Game;

namespace SYDATO
{
	public class AnimTestLoader : MonoBehaviour
	{
		const string LegacyTileSetRoot = "Assets/SYDATO/_Legacy/TileSets/_HD";
		const string RemakeTileSetRoot = "Assets/SYDATO/_Legacy/TileSets/_MIG";

		private AnimationClip[] legacyClips;

		private List<AnimationTester> remakeTesters;
		private List<AnimationTester> legacyTesters;

		void Awake()
		{
			remakeTesters = new List<AnimationTester>(GetComponentsInChildren<AnimationTester>());
			legacyTesters = new List<AnimationTester>();
		}

		void Start()
		{
			// OnEnable ran before this and saw only the empty list from Awake, so each tester is
			// hooked once here; later re-enables resubscribe through OnEnable.
			legacyTesters = new List<AnimationTester>();
			foreach (var tester in GetComponentsInChildren<AnimationTester>())
			{
				tester.OnAnimationEvent += HandleAnimEvent;
				legacyTesters.Add(tester);
				tester.StartSequence();
			}
		}

		void OnEnable()
		{
			if (legacyTesters != null)
			{
				foreach (var tester in legacyTesters)
				{
					tester.OnAnimationEvent += HandleAnimEvent;
				}
			}
		}

		void OnDisable()
		{
			if (legacyTesters != null)
			{
				foreach (var tester in legacyTesters)
				{
					tester.OnAnimationEvent -= HandleAnimEvent;
				}
			}
		}

		public void HandleAnimEvent(AnimationTester.AnimEventType type, AnimationEvent evt)
		{
			// Drops events from clips blended at under half weight (for example 0.3 during a
			// crossfade), and drops both cases, logging included, when no audio player instance
			// exists.
			if (evt == null ||
				evt.animatorClipInfo.weight < 0.5f ||
				!GameAudioPlayer.HasInstance)
				return;

			switch (type)
			{
				case AnimationTester.AnimEventType.Complete:
					Debug.LogFormat("Anim Completed: {0} ({1})", evt.animatorClipInfo.clip.name, evt.time);
					break;

				case AnimationTester.AnimEventType.AudioTrigger:
					Debug.LogFormat("Anim AudioTriggered: {0} ({1}) - [{2}]", evt.animatorClipInfo.clip.name, evt.time, evt.stringParameter);
					GameAudioPlayer.Instance.PlayJingleByName(evt.stringParameter);
					break;
			}
		}
	}
}
