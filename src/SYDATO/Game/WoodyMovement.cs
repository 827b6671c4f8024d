/*
 * Drives an actor that can be moved directly through a 2D rigidbody as well as by the base
 * movement logic. Input arrives through UpdateDirectMoveVector, which picks Idle, Walk or Run,
 * plays the animation for the facing direction, snaps and clamps the vector and hands it to the
 * LogicController; FixedUpdate then turns the stored vector into rigidbody velocity.
 * IsDirectMoveActive switches between the two modes by toggling the collider and the rigidbody
 * simulation. Three extra directional sets (Start, SneakFast, Stair) are built, cleared and looked
 * up like the base sets.
 */
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game
{
    public class WoodyMovement : ActorMovementBase
    {
        const float ObjectDetectionDistance = 1.5f;
        [Header("Woody Extended AnimSets")]

        [Core.ExpandableSO]
        [SerializeField]
        MovementAnimSet startSet;

        [Core.ExpandableSO]
        [SerializeField]
        MovementAnimSet sneakFastSet;


        [Core.ExpandableSO]
        [SerializeField]
        MovementAnimSet stairSet;

        int raycastLayerMask;

        LogicController logic;

        bool _isDirectMoveActive;
        bool _shouldSneak;

        protected override void Awake()
        {
            base.Awake();

            logic = LogicController.Instance;

            // A rigidbody is added only when none exists and the actor's brain allows direct
            // movement.
            rigidBody = GetComponent<Rigidbody2D>();

            if(_actor != null)
            {
                if(rigidBody == null && _actor.HasBrain && _actor.Brain.AllowDirectMove)
                {
                    rigidBody = AddRigidBody(_actor);
                }

                if (_actor.AnimSet != null)
                    FillAnimSets(_actor.AnimSet, false);
            }

            // Shifts the layer index into a bit mask; for example, layer 8 gives 256.
            raycastLayerMask = 1 << LayerMask.NameToLayer(RegionHandler.HotRegionLayerName);
        }

        protected virtual void FixedUpdate()
        {
            if (_isDirectMoveActive)
            {
                // Speed is applied to the unit direction, and the vector is reset after use, so
                // unless input is refreshed before the next physics step the body stops.
                rigidBody.velocity = moveVector.normalized * _activeMoveSpeed.Normal;
                moveVector = Vector2.zero;
            }
        }

        public override bool IsDirectMoveActive
        {
            get
            {
                return _isDirectMoveActive;
            }
            set
            {
                _isDirectMoveActive = value;

                // Physics only simulates while direct movement is on; when it is off, the body is
                // kinematic and its velocity is zeroed.
                if(moveCollider != null)
                    moveCollider.enabled = _isDirectMoveActive;

                if(rigidBody != null)
                {
                    rigidBody.simulated = _isDirectMoveActive;
                    rigidBody.isKinematic = !_isDirectMoveActive;
                }
    
                if(!_isDirectMoveActive)
                {
                    SetVelocityZero();
                }
            }
        }

        public bool ShouldSneak
        {
            get
            {
                return _shouldSneak;
            }
            set { _shouldSneak = value; }
        }
        
        public void UpdateDirectMoveVector(Vector2 newValue)
        {
            moveVector = newValue;

            if (_isDirectMoveActive)
            {
                // A zero vector means no input: the actor switches to Idle and plays the idle clip
                // only when it is not already the current animation.
                if (moveVector == Vector2.zero)
                {
                    if (_activeMoveType != MoveType.Idle)
                        SetActiveMoveType(MoveType.Idle);

                    EntityAnimation idle = idleSet.GetAnim(_facing);
                    
                    if(_actor.CurrentAnim != idle)
                        _actor.PlayAnim(idle);
                }
                else
                {
                    // Sneaking walks, otherwise the actor runs; facing takes the raw input before
                    // snapping.
                    SetActiveMoveType(_shouldSneak ? MoveType.Walk : MoveType.Run);

                    _facing = moveVector;

                    var moveSet = GetAnimSet(_activeMoveType);

                    _actor.PlayAnim(moveSet.GetAnim(_facing));

                    // The move set snaps the vector, which is then clamped to length 1; a snapped
                    // vector of length 1.4 becomes 1, and shorter ones pass unchanged.
                    moveVector = moveSet.Snap(moveVector);
                    moveVector = Vector2.ClampMagnitude(moveVector, 1);
                }

                logic.LogicMoveVector = moveVector;
            }
            else
            {
                // While direct movement is off, input only updates the facing and the stored
                // vector.
                _facing = moveVector = newValue;
            }
        }

        public override MoveDir GetActiveMoveDir()
        {
            if (_isDirectMoveActive)
                return base.GetActiveMoveDir();

            // Outside direct movement, the direction comes from the last facing vector.
            return Movement8AnimSet.VectorToDirection(_facing);
        }

        public override void ClearAnimSets()
        {
            base.ClearAnimSets();

            // Destroy is only valid in play mode, so edit mode uses DestroyImmediate; the fields
            // are then nulled so that FillAnimSets rebuilds them.
            if (Application.isPlaying)
            {
                Destroy(startSet);
                Destroy(sneakFastSet);
                Destroy(stairSet);
            }
            else
            {
                DestroyImmediate(startSet);
                DestroyImmediate(sneakFastSet);
                DestroyImmediate(stairSet);
            }

            startSet = sneakFastSet = stairSet = null;
        }

        public override void FillAnimSets(EntityAnimSet fullSet, bool keepExisting = true)
        {
            base.FillAnimSets(fullSet, keepExisting);            

            if (startSet == null)
                startSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.Start);

            if (sneakFastSet == null)
                sneakFastSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.SneakFast);
                
            if (stairSet == null)
                stairSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.Stair);
        }

        protected override MovementAnimSet GetAnimSet(MoveType state)
        {
            switch (state)
            {
                case MoveType.Start:
                    return startSet;

                case MoveType.SneakFast:
                    return sneakFastSet;

                case MoveType.Stair:
                    return stairSet;

                case MoveType.Idle:
                case MoveType.Walk:
                case MoveType.Run:
                case MoveType.Nudge_PassiveAggressive:
                    return base.GetAnimSet(state);

                // UpdateDirectMoveVector only asks for Walk or Run; any other unlisted type logs
                // an error and returns null.
                default:
                    UnityEngine.Debug.LogError("WoodyMovement: unhandled movetype " + _activeMoveType);
                    return null;
            }
        }
    }
}
