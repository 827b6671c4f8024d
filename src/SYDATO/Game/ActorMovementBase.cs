/*
 * Awake finds the actor and its collider, sets the facing to down and selects Idle.
 * SetActiveMoveType is the one place where the move type and its speed are set together, so they
 * match whenever they change through it. CurrentVelocity reads the rigid body in direct move mode
 * and otherwise reads the estimate that LateUpdate measures from transform steps. FillAnimSets
 * builds the per-type anim sets from a full set, and GetAnimSet looks them up, which is also how
 * HasMoveType decides whether a type can be used.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game
{
    // Per-actor movement: holds the active move type, direction and speed and picks a directional
    // anim set per type. In direct move mode (player) a Rigidbody2D drives the actor; otherwise
    // jobs move the transform.
    public class ActorMovementBase : MonoBehaviour
    {
        /// <summary>
        /// Fallback speed used when _moveSpeeds has no entry for the requested type and none for
        /// Walk.
        /// </summary>
        private static readonly MoveSpeed DefaultMoveSpeed = new MoveSpeed(MoveType.Walk, new Vector2(2.5f, 1.5f), 0f, 1);

        [Header("Move Speeds")]
        [SerializeField]
        protected List<MoveSpeed> _moveSpeeds = new List<MoveSpeed>();

        [Header("Base AnimSets")]
        [Core.ExpandableSO]
        [SerializeField]
        protected MovementAnimSet idleSet;

        [Core.ExpandableSO]
        [SerializeField]
        protected MovementAnimSet walkSet;

        [Core.ExpandableSO]
        [SerializeField]
        protected MovementAnimSet runSet;

        [Core.ExpandableSO]
        [SerializeField]
        protected MovementAnimSet nudgeSet;

        [SerializeField]
        protected Collider2D moveCollider;

        protected Actor _actor;
        protected Rigidbody2D rigidBody;
        protected Vector2 moveVector;
        protected Vector2 _facing;
        protected MoveType _activeMoveType = MoveType.Idle;
        /// <summary>
        /// These are field defaults; Awake replaces the speed with GetMoveSpeed(Idle).
        /// </summary>
        protected MoveSpeed _activeMoveSpeed = DefaultMoveSpeed;

        private bool _isDirectMoveActive;
        /// <summary>
        /// LateUpdate keeps the last seen position, the time it last changed and the velocity
        /// measured from that change.
        /// </summary>
        private Vector3 _lastPosition;
        private float _lastMoveTime;
        private Vector2 _transformVelocity;

        protected virtual void Awake()
        {
            _actor = GetComponent<Actor>();
            if (moveCollider == null)
            {
                moveCollider = GetComponent<Collider2D>();
            }
            _facing = Vector2.down;
            _lastPosition = transform.position;
            SetActiveMoveType(MoveType.Idle);
        }

        protected virtual void LateUpdate()
        {
            // Jobs move the transform once a logic tick; the velocity is kept until the actor
            // stands still for longer than a tick.
            Vector3 position = transform.position;
            if (position != _lastPosition)
            {
                // elapsed covers every frame since the last change, so a step made once per tick
                // is spread over the whole tick. Example: a 0.2 unit step 0.1 s after the previous
                // one gives 2 units per second.
                float elapsed = Time.time - _lastMoveTime;
                // The zero guard stops a division by zero when no time has passed since the last
                // recorded change.
                _transformVelocity = elapsed > 0f ? (Vector2)(position - _lastPosition) / elapsed : Vector2.zero;
                _lastPosition = position;
                _lastMoveTime = Time.time;
            }
            else if (Time.time - _lastMoveTime > MaxStandStillSeconds)
            {
                _transformVelocity = Vector2.zero;
                // Restarting the timer means the next move after a long stop is measured from this
                // reset and not from the old move.
                _lastMoveTime = Time.time;
            }
        }

        private static float MaxStandStillSeconds
        {
            // The factor 1.5 gives a gap between two tick moves some slack before it counts as
            // standing still; example: a 0.1 s tick gives 0.15 s. Without a LogicController
            // instance the limit is 0.1 s.
            get { return Logic.LogicController.HasInstance ? Logic.LogicController.Instance.LogicTickLength * 1.5f : 0.1f; }
        }

        public Vector2 CurrentVelocity
        {
            get
            {
                // The physics velocity is used only in direct mode with a body; otherwise,
                // including direct mode before a body exists, the transform estimate is used.
                if (IsDirectMoveActive && rigidBody != null)
                {
                    return rigidBody.velocity;
                }
                return _transformVelocity;
            }
        }

        public Vector2 CurrentMoveVector
        {
            get { return moveVector; }
        }

        public virtual bool IsDirectMoveActive
        {
            get { return _isDirectMoveActive; }
            set
            {
                _isDirectMoveActive = value;
                // Leaving direct mode clears all motion so no stale velocity stays behind; turning
                // it on leaves velocity unchanged.
                if (!value)
                {
                    SetVelocityZero();
                }
            }
        }

        public MoveType GetActiveMoveType()
        {
            return _activeMoveType;
        }

        public void SetActiveMoveType(MoveType moveType)
        {
            _activeMoveType = moveType;
            _activeMoveSpeed = GetMoveSpeed(moveType);
        }

        public bool HasMoveType(MoveType moveType)
        {
            // This relies on enum order: only values below Unknown other than Undefined qualify,
            // and only when GetAnimSet returns a set, which in this class means Idle, Walk, Run or
            // Nudge_PassiveAggressive with a filled set.
            return moveType != MoveType.Undefined && moveType < MoveType.Unknown && GetAnimSet(moveType) != null;
        }

        // The speed set up for the move type, else the one for Walk, else a default.
        public MoveSpeed GetMoveSpeed(MoveType moveType)
        {
            MoveSpeed walkSpeed = null;
            // Null entries are skipped. The first exact match wins, while the last Walk entry seen
            // is kept as the fallback; example: entries Run and Walk asked for Idle return the
            // Walk entry, and an empty list returns the default.
            foreach (var speed in _moveSpeeds)
            {
                if (speed == null)
                {
                    continue;
                }
                if (speed.Type == moveType)
                {
                    return speed;
                }
                if (speed.Type == MoveType.Walk)
                {
                    walkSpeed = speed;
                }
            }
            return walkSpeed != null ? walkSpeed : DefaultMoveSpeed;
        }

        public void SetActiveMoveDir(MoveDir dir)
        {
            // Undefined leaves the facing unchanged, so the last real direction stays in effect.
            if (dir != MoveDir.Undefined)
            {
                _facing = Movement8AnimSet.DirectionToVector(dir);
            }
        }

        public virtual MoveDir GetActiveMoveDir()
        {
            // In this class the direction comes from the stored facing vector, so right after
            // Awake it is down.
            return Movement8AnimSet.VectorToDirection(_facing);
        }

        public void SetVelocityZero()
        {
            moveVector = Vector2.zero;
            _transformVelocity = Vector2.zero;
            if (rigidBody != null)
            {
                rigidBody.velocity = Vector2.zero;
            }
        }

        /// <summary>
        /// The body starts kinematic, not simulated and with no gravity, so physics does not move
        /// the actor. This method does not set rigidBody, so the caller has to store the result.
        /// </summary>
        protected Rigidbody2D AddRigidBody(Actor actor)
        {
            var body = actor.gameObject.AddComponent<Rigidbody2D>();
            body.gravityScale = 0f;
            body.isKinematic = true;
            body.simulated = false;
            return body;
        }

        public virtual void ClearAnimSets()
        {
            // In play mode, Destroy removes the object at the end of the frame; in edit mode that
            // deferred removal does not happen, so DestroyImmediate is used.
            if (Application.isPlaying)
            {
                Destroy(idleSet);
                Destroy(walkSet);
                Destroy(runSet);
                Destroy(nudgeSet);
            }
            else
            {
                DestroyImmediate(idleSet);
                DestroyImmediate(walkSet);
                DestroyImmediate(runSet);
                DestroyImmediate(nudgeSet);
            }
            // The fields are set to null so that a later FillAnimSets call builds every set again,
            // even with keepExisting set.
            idleSet = walkSet = runSet = nudgeSet = null;
        }

        public virtual void FillAnimSets(EntityAnimSet fullSet, bool keepExisting = true)
        {
            // With keepExisting true only missing sets are built; with false all four are rebuilt
            // from fullSet.
            if (idleSet == null || !keepExisting)
                idleSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.Idle);

            if (walkSet == null || !keepExisting)
                walkSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.Walk);

            if (runSet == null || !keepExisting)
                runSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.Run);

            if (nudgeSet == null || !keepExisting)
                nudgeSet = EntityAnimSet.CreateDirectionalAnimSet(fullSet, MoveType.Nudge_PassiveAggressive);
        }

        /// <summary>
        /// Only four move types have sets here; every other type, including Undefined, gets null.
        /// </summary>
        protected virtual MovementAnimSet GetAnimSet(MoveType moveType)
        {
            switch (moveType)
            {
                case MoveType.Idle:
                    return idleSet;
                case MoveType.Walk:
                    return walkSet;
                case MoveType.Run:
                    return runSet;
                case MoveType.Nudge_PassiveAggressive:
                    return nudgeSet;
                default:
                    return null;
            }
        }
    }
}
