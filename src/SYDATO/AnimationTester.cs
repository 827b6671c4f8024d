/*
 * Plays a component's serialized clips one after another in an endless loop through Animancer and
 * passes the clips' animation events on to subscribers. Start registers one named state per clip,
 * and the sequencer coroutine started by StartSequence looks those states up by the same name, so
 * a clip plays only once Start has run. The two public receivers forward to OnAnimationEvent
 * unless blockAnimEvents is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Animancer;

namespace SYDATO
{
	public class AnimationTester : MonoBehaviour
	{
		public enum AnimEventType
		{
			None,
			Begin,
			Complete,
			AudioTrigger
		}

		public event Action<AnimEventType, AnimationEvent> OnAnimationEvent;

		[SerializeField] private bool blockAnimEvents = false;

		[SerializeField] private AnimationClip[] clips;

		private NamedAnimancerComponent namedAnimancer;

		private Coroutine sequencerCoroutine;

		void Start()
		{
			namedAnimancer = GetComponent<NamedAnimancerComponent>();

			foreach (var clip in clips)
			{
				namedAnimancer.States.Create(GetInstanceName(clip), clip);
			}
		}

		public void OnAnimComplete(AnimationEvent evt)
		{
			if (blockAnimEvents)
				return;

			if (OnAnimationEvent != null)
				OnAnimationEvent(AnimEventType.Complete, evt);
		}

		public void OnAnimAudioTrigger(AnimationEvent evt)
		{
			if (blockAnimEvents)
				return;

			if (OnAnimationEvent != null)
				OnAnimationEvent(AnimEventType.AudioTrigger, evt);
		}

		public void StartSequence()
		{
			sequencerCoroutine = StartCoroutine(ClipSequencer());
		}

		public void StopSequence()
		{
			if (sequencerCoroutine != null)
				StopCoroutine(sequencerCoroutine);
			sequencerCoroutine = null;

			namedAnimancer.Stop();
		}

		IEnumerator ClipSequencer()
		{
			// With no clips the coroutine ends at once; otherwise it cycles until StopSequence. A
			// clip without a registered state still takes one second, so the cycle keeps its pace.
			while (clips.Length > 0)
			{
				for (int ii = 0; ii < clips.Length; ++ii)
				{
					var clip = clips[ii];

					AnimancerState state;
					if (namedAnimancer.States.TryGet(GetInstanceName(clip), out state))
					{
						state.Time = 0;
						state.Layer.Weight = 1;
						state.Play();

						yield return state;

						yield return new WaitForSeconds(1.0f);

						state.Stop();
					}
					else
					{
						yield return new WaitForSeconds(1.0f);
					}
				}
			}
		}

		static string GetInstanceName(UnityEngine.Object o)
		{
			// A clip named Run with ID 1234 becomes Run_1234, so two clips sharing a name get
			// separate states.
			return o.name + "_" + o.GetInstanceID();
		}
	}
}
