/*
 * Drives one character head: it plays clips from an EntityAnimSet through Animancer, feeds a
 * sprite or text to its main bubble and sets an overlay progress bar. A one-shot or timed
 * animation captures the clip that was playing before it and replays that clip when the new one
 * finishes. When autoToggleMainBubble is on, bubble visibility follows the bubble's content.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Animancer;



namespace SYDATO.Game.UI {
	public partial class HeadPanel : PanelHandlerBase {
		
		[SerializeField]
		protected ProgressBarHandler overlayProgressBar;

		[SerializeField]
		protected bool hideBubblesAtStart = true;

		[SerializeField]
		protected BubbleHandler mainBubble;
		[SerializeField]
		private bool autoToggleMainBubble = true;



		[SerializeField]
		private EntityAnimSet headAnimSet;
		[SerializeField]
		private Image headImage;


		private EntityAnimation defaultAnim;
		private AnimancerComponent animancer;



		protected override void Start () {
			base.Start ();

			if (hideBubblesAtStart) {
				mainBubble.Hide ();
			} else {
				mainBubble.Show ();
			}
		}





		#region ACTIONS

		public void PlayHeadAnim(AnimationClip clip){
			PlayAnimInternal (clip, null, false);
		}

		public void PlayHeadAnimByName (string animName, bool loop = true, float duration = -1f) {
			if (headAnimSet != null) {
				Action onFinished = null;

				// A looping clip with no duration never finishes, so only non-looping or timed
				// requests need a clip to return to.
				if (!loop || duration > 0) {
					AnimancerState stateToRestore = animancer.States != null ? animancer.States.Current : null;

					if (stateToRestore != null) {
						EntityAnimation animToRestore = headAnimSet.GetAnimByAnimationClip (stateToRestore.Clip);

						// Clips found in the set are restored with the third argument taken from
						// their IsMultiFrame flag; unknown clips go through PlayHeadAnim, which
						// passes false.
						if (animToRestore != null) {
							onFinished = () => PlayAnimInternal (stateToRestore.Clip, null, !animToRestore.IsMultiFrame);
						} else {
							onFinished = () => PlayHeadAnim (stateToRestore.Clip);
						}
					}
				}

				EntityAnimation anim = headAnimSet.GetAnimByName (animName);
				PlayAnimInternal (anim.AnimClip, onFinished, !anim.IsMultiFrame);
			}
		}

		public void SetBubbleSprite(Sprite sprite) {	
			if (mainBubble != null) {
				mainBubble.ContentSprite = sprite;

				if (autoToggleMainBubble) {
					mainBubble.IsVisible = sprite != null;
				}
			}
		}

		public void SetBubbleText (string text) {
			if (mainBubble != null) {
				mainBubble.SetCaption (text);

				if (autoToggleMainBubble) {
					if (!string.IsNullOrEmpty (text)) {
						mainBubble.Show ();
					} else {
						mainBubble.Hide ();
					}
				}
			}
		}

		public void SetProgress (float progress, bool autoVisible = true) {
			if (overlayProgressBar != null) {
				if (autoVisible) {
					// The bar shows only strictly between 0 and 1: 0.5 shows it, while 0 and 1.0
					// hide it.
					overlayProgressBar.IsVisible = progress > 0 && progress < 1.0f;
				}

				overlayProgressBar.SetProgress (progress);
			}
		}
		#endregion
	}
	
	
}
