/*
 * Base brain bound to a GameEntity, exposing that entity, its current room and a locking entity.
 */
using UnityEngine;

namespace SYDATO.Game.Logic{
	public abstract class EntityBrain : BrainBase{

		[SerializeField]
		protected GameEntity _entity;
		private GameEntity _lockingEntity;

		public override void Awake() {
			base.Awake();
			// When no entity was assigned in the inspector, falls back to a GameEntity on the same
			// GameObject.
			if (_entity == null) {
				_entity = gameObject.GetComponent<GameEntity>();
			}	
		}

		// ===============================================================================
		// ENTITY ACCESSORS
		// ===============================================================================

		public GameEntity Entity {
			get { return (_entity); }
		}

		public LevelRoom CurrentRoom {
			// Gives null when no entity is bound.
			get { return (_entity != null) ? _entity.CurrentRoom : null; }
		}

		public GameEntity LockingEntity {
			get { return _lockingEntity; }
			set { _lockingEntity = value; }
		}
	}
}
