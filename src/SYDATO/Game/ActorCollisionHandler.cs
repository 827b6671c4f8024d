using System;
using UnityEngine;
 
namespace SYDATO.Game
{
    ///
    /// ActorCollisionHandler - Pawn side component that handles collisions with rooms, because hot spots must be provided by the rooms
    /// 
    /// Normally should be attached to an actor's collision child object. Must be a sibling of Actor script component.
    /// 
    /// for other functions in business logic to grab when determining what room a pawn (controlled by player) or an NPC (controller by behavior tree) is in
    ///
    public class ActorCollisionHandler : MonoBehaviour
    {
        /// 
        /// Our targeted Actor
        /// 
        /// 
        /// We keep this as a private variable because it should not ever change or need to be accessed externally outside the context of this script
        /// 
        private Actor _actor;

        /// 
        /// Our targeted region
        /// 
        /// 
        /// Exposed read-only through TriggeredRegion
        /// 
        private RegionHandler _triggeredRegion;

        public event Action<ActorCollisionHandler, RegionHandler> OnHotRegionEnter;
        public event Action<ActorCollisionHandler, RegionHandler> OnHotRegionExit;

        private int roomBoundsLayer;

        ///
        /// Unity entry point: Awake()
        /// 
        ///  Called before Start() during startup of scene
        ///
        private void Awake()
        {
            // poll for our actor
            _actor = GetComponentInParent<Actor>();
            _triggeredRegion = null;
            roomBoundsLayer = LayerMask.NameToLayer("RoomBounds");

            if (_actor == null)
            {
                Debug.LogError("ActorCollisionHandler: not attached to an Actor Entity, disabling...");
                Disable();
                return;
            }
        }


        void OnEnable()
        {
            _actor.OnHiddenStateChanged -= HandleActorSleepingStateChanged;
            _actor.OnHiddenStateChanged += HandleActorSleepingStateChanged;
        }

        void OnDestroy()
        {
            if (_actor != null)
                _actor.OnHiddenStateChanged -= HandleActorSleepingStateChanged;
        }        

        private void OnTriggerEnter2D(Collider2D otherTrig)
        {
            var room = otherTrig.GetComponent<RegionHandler>();

            if (room != null && room.RegionType == RegionHandler.RegionTypeTag.HotRegion)
            {
                _triggeredRegion = room;

                if (OnHotRegionEnter != null)
                {
                    OnHotRegionEnter(this, room);
                }
            }
        }

        private void OnTriggerExit2D(Collider2D otherTrig)
        {
            var room = otherTrig.GetComponent<RegionHandler>();
            if (room != null && room.RegionType == RegionHandler.RegionTypeTag.HotRegion)
            {
                if (_triggeredRegion == room)
                    _triggeredRegion = null;

                if (OnHotRegionExit != null)
                {
                    OnHotRegionExit(this, room);
                }
            }
        }

        ///
        /// Read-only access to our actor
        /// 
        public Actor Actor
        {
            get { return _actor; }
        }

        /// 
        /// Read-only access to our triggered room
        /// 
        public RegionHandler TriggeredRegion
        {
            get { return _triggeredRegion; }
        }

        public bool CollideWithRoomBounds
        {
            get { return !Physics2D.GetIgnoreLayerCollision(gameObject.layer, roomBoundsLayer); }
            set { Physics2D.IgnoreLayerCollision(gameObject.layer, roomBoundsLayer, !value); }
        }

        public void Enable()
        {
            enabled = true;
        }

        public void Disable()
        {
            enabled = false;
        }

        ///
        /// Handle the Actor's hidden state changing
        /// 
        private void HandleActorSleepingStateChanged(GameEntity entity)
        {
            if (entity == _actor)
            {
                if (!entity.IsHidden && entity.IsActiveInWorld)
                {
                    Enable();
                }
                else
                {
                    Disable();
                }
            }
        }
    }
}
