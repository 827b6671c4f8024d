/*
 * Shows a coin count as a row of Toggle slots under this panel, switching on the first CoinCount
 * slots in child order. SetSlotCount instantiates or destroys slot prefabs at the end of the row.
 * Every change to the count or the slots goes through RefreshSlots, which also reapplies
 * MarkerSlotIndex so the marker keeps its place by sibling index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.UI {
	public class CoinPanel : PanelHandlerBase {
		[SerializeField]
		private GameObject coinSlotPrefab;

		[SerializeField]
		private RectTransform markerTransform;

		private int _coinCount;
		private int _markerSlotIndex;





		#region UNITY EVENTS CALLBACKS

		protected override void Awake () {
			base.Awake ();

			if (coinSlotPrefab == null) {
				Debug.LogError ("CoinPanelHandler: missing coinSlot prefab assignment ....");
			}

			_coinCount = 0;

			if (markerTransform == null) {
				Debug.LogError ("CoinPanelHandler: missing markerTransform assignment ....");
			} 
		}


		protected override void Start () {
			float spacing = GetComponent<HorizontalLayoutGroup> ().spacing;
			// A negative layout spacing makes the slots overlap, so the marker takes that overlap
			// as its width: spacing -12 gives width 12, and any other spacing gives width 0.
			if (spacing < 0) {
				markerTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, Mathf.Abs(spacing));
			} else {
				markerTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, 0.0f);
			}

			base.Start ();
			RefreshSlots ();
		}

		#endregion



		#region PROPERTIES

		public int CoinCount {
			get {
				return _coinCount;
			}
			set {
				_coinCount = value;
				RefreshSlots ();
			}

		}

		public int SlotCount {
			get {
				return GetSlots ().Length;
			}
		}


		public int MarkerSlotIndex {
			get {
				return _markerSlotIndex;
			}
			set {
				_markerSlotIndex = value;
				if (markerTransform != null) {
					// Index 0 hides the marker; an index at or past SlotCount leaves it active at
					// its current position.
					markerTransform.gameObject.SetActive (_markerSlotIndex != 0);

                    if (_markerSlotIndex < SlotCount) {
                        markerTransform.transform.SetSiblingIndex(_markerSlotIndex);
                    }
				}
			}
		}

		#endregion





		#region ACTIONS

		public void SetSlotCount (int requested) {
			int delta = requested - SlotCount;

			// Removes from the end of the child order: with 5 slots and requested 3, delta is -2
			// and the last two slots are destroyed.
			if (delta < 0) { //trim
				delta = Mathf.Abs (delta);
				Toggle[] allSlots = GetSlots ();

				for (int i = 0; i < delta; i++) {
					GameObject.Destroy (allSlots[allSlots.Length - i - 1].gameObject);
					allSlots [allSlots.Length - i - 1] = null;
				}
				 
			} else { //extend!
				for (int i = 0; i < delta; i++) {
					Instantiate (coinSlotPrefab, transform);
				}
			}

			RefreshSlots ();
		}


		public void Reset() {
			CoinCount = 0;
		}


		private Toggle[] GetSlots () {
			return GetComponentsInChildren<Toggle> ();
		}

		private void RefreshSlots () {
			Toggle[] slots = GetSlots ();

			int i = 0;
			foreach (Toggle slot in slots) {
				// Slots are lit by position, so a count of 2 turns on the first two toggles and
				// turns off the rest.
				slot.isOn = i < _coinCount;
				i++;
			}

			MarkerSlotIndex = _markerSlotIndex;
		}

		#endregion
	}
}
