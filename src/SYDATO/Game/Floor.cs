/*
 * Unless disabled in the inspector, renames the floor's world object on Awake after its current
 * room, e.g. room "kitchen" gives "kitchen/floor".
 */
using UnityEngine;

namespace SYDATO.Game {
	public class Floor : Item {
		public const string GenericFloorName = "floor";

		[SerializeField]
		[Header("Floor specific")]
		private bool adjustWorldObjectName = true;

		protected override void Awake() {
			base.Awake();
			if (adjustWorldObjectName) {
				FixWorldObjectName();
			}
		}

		private void FixWorldObjectName() {
			LevelRoom levelRoom = CurrentRoom;
			// Without a current room, the existing name is kept.
			if (levelRoom != null) {
				_worldObjectName = levelRoom.GetLogicName() + "/" + "floor";
			}
		}

	}
}
