/*
 * The animation part of HeadPanel: Awake finds or adds the Animancer component that plays the head
 * clips, takes the first animation of the head anim set as the default one and shows it. A clip
 * that is missing falls back to the default animation.
 */
using System;
using UnityEngine;
using Animancer;

namespace SYDATO.Game.UI {
	public partial class HeadPanel {

		protected override void Awake () {
			base.Awake ();

			animancer = GetComponentInChildren<AnimancerComponent> (true);
			if (animancer == null) {
				animancer = (headImage != null ? headImage.gameObject : gameObject).AddComponent<AnimancerComponent> ();
			}

			// The first entry of an anim set holds its fallback animation.
			defaultAnim = (headAnimSet != null && headAnimSet.Count > 0) ? headAnimSet[0] : null;
			if (defaultAnim != null) {
				PlayAnimInternal (defaultAnim.AnimClip, null, !defaultAnim.IsMultiFrame);
			}
		}

		private void PlayAnimInternal (AnimationClip clip, Action onFinished, bool isSingleFrame) {
			if (clip == null && defaultAnim != null) {
				clip = defaultAnim.AnimClip;
			}

			if (clip == null || animancer == null) {
				return;
			}

			AnimancerState state = animancer.Play (clip);
			// A single frame holds its one pose, while an animation starts again from its first frame.
			if (!isSingleFrame) {
				state.Time = 0f;
			}
			state.Events.OnEnd = onFinished;
		}
	}
}
