/*
 * Groups the two enemy head panels, neighbor and mother, with a rage meter progress bar,
 * forwarding show, hide, animation, bubble and progress calls to the assigned head panel. Each
 * per-head action checks its panel for null and does nothing when it is missing. Showing a head
 * resets its progress to 0 before activating it. Whenever this panel's children change, the
 * neighbor panel is moved back to the first sibling position.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SYDATO.Game.UI {
	public class EnemyHeadsPanel : PanelHandlerBase {

		[SerializeField]
		private HeadPanel _neighborHeadPanel;

		[SerializeField]
		private HeadPanel _motherHeadPanel;


        [SerializeField]
        private ProgressBarHandler rageMeter;

        #region UNITY EVENTS CALLBACKS
        protected override void Awake () {
			base.Awake ();

			if (_neighborHeadPanel == null) {
				Debug.LogError ("HeadsPanelHandler: no neighbor headslot assigned...");
			}

		    if (rageMeter == null) {
		        Debug.LogError("HeadsPanelHandler: no neighbor AngerMeter progressbar assigned...");		        
		    }
		}

		/// <summary>
		/// Unity calls this when the child list changes; moving the neighbor panel first keeps it
		/// at the start of the layout order after other children are added or reordered.
		/// </summary>
		private void OnTransformChildrenChanged () {
			if (_neighborHeadPanel != null) {
				if (_neighborHeadPanel.transform.IsChildOf (transform)) {
					_neighborHeadPanel.transform.SetAsFirstSibling ();
				}
			}
		}
		#endregion



		#region PROPERTIES

		public HeadPanel NeighborHeadPanel {
			get {
				return _neighborHeadPanel;
			}
		}


		public HeadPanel MotherHeadPanel {
			get {
				return _motherHeadPanel;
			}
		}

		public RageValveHandler NeighborRageValve {
			get {
				if (_neighborHeadPanel != null) {
					// Passing true includes inactive children, so the valve is found even while
					// the neighbor head is hidden.
					return _neighborHeadPanel.GetComponentInChildren<RageValveHandler> (true);
				}
				return null;
			}
		}


		public bool IsNeighborHeadVisible {
			get {
				// Returns false when no panel is assigned.
				return _neighborHeadPanel != null && _neighborHeadPanel.IsVisible;
			}
		}


		public bool IsMotherHeadVisible {
			get {
				return _motherHeadPanel != null && _motherHeadPanel.IsVisible;
			}
		}

		#endregion



		#region ACTIONS

		public void ShowNeighborHead () {
			if (_neighborHeadPanel != null) {
				// Progress 0 makes HeadPanel.SetProgress hide its overlay bar, so a newly shown
				// head starts with no visible bar.
				_neighborHeadPanel.SetProgress (0.0f);
				_neighborHeadPanel.gameObject.SetActive (true);
			}
		}

		public void HideNeighborHead () {
			if (_neighborHeadPanel != null) {
				_neighborHeadPanel.gameObject.SetActive (false);
			}
		}


		public void PlayNeighborHeadAnim (string animName, bool loop) {
			if (_neighborHeadPanel != null) {
				_neighborHeadPanel.PlayHeadAnimByName (animName, loop: loop);
			}
		}

		public void PlayMotherHeadAnim (string animName, bool loop) {
			if (_motherHeadPanel != null) {
				_motherHeadPanel.PlayHeadAnimByName (animName, loop: loop);
			}
		}

		public void SetNeighborBubble (Sprite sprite) {
			if (_neighborHeadPanel != null) {
				_neighborHeadPanel.SetBubbleSprite (sprite);
			}
		}

		public void SetNeighborProgress (float progress) {
			if (_neighborHeadPanel != null) {
				_neighborHeadPanel.SetProgress (progress);
			}
		}

	    public void SetRageMeterValue (float newValue)
	    {
	        rageMeter.SetProgress(newValue);
	    }
        public void ShowMotherHead () {
			if (_motherHeadPanel != null) {
				_motherHeadPanel.SetProgress (0.0f);   
				_motherHeadPanel.gameObject.SetActive (true);
			}
		}


		public void HideMotherHead () {
			if (_motherHeadPanel != null) {
				_motherHeadPanel.gameObject.SetActive (false);
			}
		}

		public void SetMotherBubble (Sprite sprite) {
			if (_motherHeadPanel != null) {
				_motherHeadPanel.SetBubbleSprite (sprite);
			}
		}

		public void SetMotherProgress (float progress) {
			if (_motherHeadPanel != null) {
				_motherHeadPanel.SetProgress (progress);
			}
		}
		#endregion
	}
	
	
}
