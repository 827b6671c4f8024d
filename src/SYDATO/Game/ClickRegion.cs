/*
 * Passes pointer events on a hit area to the game logic. Entering sets the hovered entity, leaving
 * clears it, and clicks and drops are forwarded. The region deactivates itself at start unless the
 * game is mouse-controlled. When no entity is attached, it finds and caches the enclosing room.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace SYDATO.Game {
	public class ClickRegion : RegionHandler, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerClickHandler, IDropHandler {
		private LevelRoom _parentRoom;

		public RegionTypeTag RegionType {
			get { return RegionTypeTag.ClickRegion; }
		}

		protected override void Awake() {
			_regionType = RegionTypeTag.ClickRegion;
			base.Awake();
		}

		protected override void OnEnable() {
			base.OnEnable();
			// The cache is reset on every enable, so a region moved under another room finds the
			// new one.
			_parentRoom = null;
			if (_entity == null) {
				_parentRoom = GetComponentInParent<LevelRoom>();
			}
		}

		protected override void Start() {
			if (!logic.IsMouseControlled) {
				gameObject.SetActive(false);
			}
		}

		public LevelRoom ParentRoom {
			get {
				// Looks the room up lazily if it is not cached. It stays null while an entity is
				// set.
				if (_parentRoom == null && Entity == null) {
					_parentRoom = GetComponentInParent<LevelRoom>();
				}
				return _parentRoom;
			}
		}

		public void OnPointerEnter(PointerEventData evtData) {
			logic.SetHoveredEntity(Entity);
		}

		public void OnPointerExit(PointerEventData evtData) {
			// Clears the hover unconditionally, whichever region is hovered at that moment.
			logic.SetHoveredEntity(null);
		}

		public void OnPointerClick(PointerEventData evtData) {
			logic.HandleMouseClick(evtData, null);
		}

		public void OnDrop(PointerEventData evtData) {
			// Only drops that carry a dragged object reach the logic.
			if (evtData.pointerDrag) {
				logic.HandleMouseDrop(evtData);
			}
		}

	}
}
