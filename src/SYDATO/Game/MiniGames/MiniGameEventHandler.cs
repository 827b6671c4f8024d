/*
 * Receives pointer and move events for a minigame and only logs them. At Awake it switches itself
 * and its own 2D collider off when the LogicController reports no mouse control.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SYDATO.Game.Logic;

namespace SYDATO.Game.MiniGames {
	public class MiniGameEventHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IMoveHandler {

		void Awake() {
			if (!LogicController.Instance.IsMouseControlled) {
				Deactivate();
			}
		}

		public void Deactivate() {
			if (TryGetComponent<Collider2D>(out var trigger)) {
				trigger.enabled = false;
			}
			enabled = false;
		}

		public void OnPointerEnter(PointerEventData evtData) {
			Debug.Log("Minigame: pointer ENTER");
		}

		public void OnPointerExit(PointerEventData evtData) {
			Debug.Log("Minigame: pointer EXIT");
		}

		public void OnPointerClick(PointerEventData evtData) {
			// Every button other than left, including right and middle, logs as the down
			// direction.
			if (evtData.button == PointerEventData.InputButton.Left) {
				Debug.Log("Minigame: Wheel UP");
			}
			else {
				Debug.Log("Minigame: Wheel DOWN");
			}
		}

		public void OnMove(AxisEventData evtData) {
			Debug.Log("Minigame: Wheel MOVE " + evtData.moveVector);
		}
	}
}
