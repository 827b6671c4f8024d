/*
 * Displays a speech-bubble panel with one content image that can hide itself after a timeout and
 * be pinned to a world position. Setting IsVisible cancels any pending delayed Hide and, when
 * showing with a positive autoHideTimeout, schedules a new one through InitiateAutoHide.
 * PinToWorldSpace and UnPinFromWorldSpace share a cached AttachToWorldPosition component, which is
 * added on the first pin if the object lacks one.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SYDATO.Game.UI {	
	public class BubbleHandler : PanelHandlerBase {
		[SerializeField]
		private Image contentImage;
		[Space]
		[SerializeField]
		private float autoHideTimeout;

		private AttachToWorldPosition worldAttacher;


		/// <summary>
		/// Name passed to Invoke, IsInvoking and CancelInvoke, so it must match the hiding method's
		/// name exactly.
		/// </summary>
		private string AutoHideMethodName = "Hide";



		#region UNITY EVENTS CALLBACKS

		protected override void Awake(){
			base.Awake ();

			if (contentImage == null) {
				contentImage = GetComponentInChildren<Image>();
			}
		}

		#endregion




		#region PROPERTIES

		public override bool IsVisible {
			get {
				return base.IsVisible;
			}
			set {
				base.IsVisible = value;

				// Every set restarts the timer: with a 3 second timeout, showing at t=0 and again
				// at t=2 hides the bubble at t=5.
				if (IsInvoking (AutoHideMethodName) ) {
					CancelInvoke (AutoHideMethodName);
				}

				if (value && autoHideTimeout > 0) {					
					InitiateAutoHide ();
				}
			}
		}

		public Sprite ContentSprite {
			get {
				return contentImage.sprite;
			}
			set {
				// Disabling the image for a null sprite keeps an empty bubble from drawing a blank
				// image.
				contentImage.enabled = value != null;
				contentImage.sprite = value;
			}
		}

		#endregion





		#region ACTIONS

		public void PinToWorldSpace(Anchor anchor, Vector3 position){
			if (worldAttacher == null) {
				worldAttacher = base.GetComponent<AttachToWorldPosition> ();
			}

			if (worldAttacher == null) {
				worldAttacher = gameObject.AddComponent<AttachToWorldPosition> ();
			}

			worldAttacher.enabled = true;

			worldAttacher.SetAnchoredPosition (position);
			worldAttacher.SetAnchor (anchor);
		}


		public void UnPinFromWorldSpace(){
			if (worldAttacher == null) {
				worldAttacher = base.GetComponent<AttachToWorldPosition> ();
			}

			if (worldAttacher != null) {
				worldAttacher.enabled = false;
			}
		}


		private void InitiateAutoHide() {
			if (IsInvoking (AutoHideMethodName) ) { // if panel has been animated to hide itself, but you decide to show it again - cancel the auto-hide invoke physically!
				CancelInvoke (AutoHideMethodName);
			}
						
			Invoke (AutoHideMethodName, autoHideTimeout);
		}

		#endregion
		
	}
	
	
}
