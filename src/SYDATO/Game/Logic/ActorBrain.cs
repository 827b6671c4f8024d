/*
 * Drives one Actor from a stack of jobs. After Start, each Tick runs the top job, pops it when its
 * Run reports completion and keeps going in the same tick until a job is unfinished. The optional
 * brain script is pushed as the first job, so jobs added later sit above it. The brain also wraps
 * the optional ActorMovementBase and ActorCollisionHandler with null-tolerant move helpers. It
 * handles pausing, routes trigger commands to the first job that accepts them, keeps per-behavior
 * triggers, and runs a timed respawn period with a blinking sprite.
 */
using SYDATO.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public sealed class ActorBrain : EntityBrain
    {
        #region Inspector

        [SerializeField, ExpandableSO]
        private BrainScriptBase brainScript;
        [SerializeField]
        private List<TriggerBase> _triggers;
        [SerializeField]
        private bool _resetBrainScriptOnDisable = true;

        #endregion


        #region Private

        /// <summary>
        /// Created lazily by Awake or AddJob. Push puts a job on top, and RunJobs and
        /// HandleTriggerCommand work downward from Peek.
        /// </summary>
        private JobStack jobStack;
        private Actor _actor;
        private bool _isPaused;
        private ActorMovementBase moveCtrl;
        private ActorCollisionHandler _collisionHandler;
        /// <summary>
        /// Move type saved on pause and restored on unpause. It starts as Idle in Start.
        /// </summary>
        private MoveType prePauseMoveType;
        /// <summary>
        /// Set only by Start. Until then Tick, RunJobs and AddAndRunJob do not run any job.
        /// </summary>
        private bool _hasStartRun;
        private bool _allowDirectMove;

        #region Respawn

        /// <summary>
        /// Time.time at which the respawn period ends. -1 means no period, which keeps IsRespawning
        /// false.
        /// </summary>
        private float respawnEndTime = -1.0f;
        private Coroutine respawnBlinker;
        private int FlashColorID;
        private int FlashAmountID;

        #endregion

        #endregion


        #region Events

        /// <summary>
        /// Raised from RunJobs on every tick in which the stack is empty and the brain is not
        /// paused, not only once.
        /// </summary>
        public event Action<ActorBrain> OnJobStackEmpty;

        #endregion


        #region Unity Callbacks

        /// <summary>
        /// If the entity is not an Actor, this logs and returns early. The job stack, move
        /// controller, collision handler and shader IDs are then left unset.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            _actor = _entity as Actor;
            if (_actor == null)
            {
                Debug.LogErrorFormat("ActorBrain: requires an GameEntity of type Actor to work on");
                return;
            }

            if (jobStack == null)
            {
                jobStack = new JobStack();
            }

            if (moveCtrl == null)
            {
                moveCtrl = GetComponent<ActorMovementBase>();
            }

            if (_collisionHandler == null)
            {
                _collisionHandler = GetComponent<ActorCollisionHandler>();
            }

            FlashColorID = Shader.PropertyToID(FlashColorProp);
            FlashAmountID = Shader.PropertyToID(FlashAmountProp);
        }

        /// <summary>
        /// Runs after Awake and OnEnable in Unity's order. Pushing the brain script here places it
        /// at the bottom of any jobs already added, before ticking is enabled.
        /// </summary>
        private void Start()
        {
            if (brainScript != null)
            {
                AddJob(brainScript);
            }
            prePauseMoveType = MoveType.Idle;
            _hasStartRun = true;
        }

        private void OnEnable()
        {
            if (brainScript != null)
            {
                brainScript.Initialize();
                if (debugOutput == true)
                {
                    Debug.Log("Brainscript Init: " + _actor.WorldObjectName);
                }
            }
        }

        private void OnDisable()
        {
            if (_resetBrainScriptOnDisable == true && brainScript != null)
            {
                brainScript.Reset();
                if (debugOutput == true)
                {
                    Debug.Log("Brainscript Reset: " + _actor.WorldObjectName);
                }
            }
        }

        /// <summary>
        /// Ticks that arrive before Start do nothing.
        /// </summary>
        public override void Tick()
        {
            if (_hasStartRun == false)
            {
                return;
            }

            RunJobs();
        }

        #endregion


        #region Public interface

        public List<TriggerBase> Triggers { get { return _triggers; } }
        public LevelRoom RoomChangeDestination { get; set; }
        public LevelRoom RoomChangeSource { get; set; }

        #region Actor

        /// <summary>
        /// Identity is decided by a case-insensitive match on the entity's WorldObjectName, so
        /// IsPlayer is true only for "woody".
        /// </summary>
        public bool IsPlayer { get { return IsWoody; } }
        public bool IsWoody { get { return _entity.WorldObjectName.EqualsIgnoreCase("woody"); } }
        public bool IsNeighbor { get { return _entity.WorldObjectName.EqualsIgnoreCase("neighbor"); } }
        public bool IsOlga { get { return _entity.WorldObjectName.EqualsIgnoreCase("olga"); } }
        public bool IsMother { get { return _entity.WorldObjectName.EqualsIgnoreCase("mother"); } }

        public bool HasAnyJob { get { return jobStack != null && jobStack.Count > 0; } }
        public bool HasBrainScript { get { return GetBrainScript() != null; } }
        public bool ResetBrainOnDisable
        {
            get { return _resetBrainScriptOnDisable; }
            set { _resetBrainScriptOnDisable = value; }
        }
        public bool IsFighting { get; set; }
        public bool IsInactive { get; set; }
        public bool IsPaused
        {
            get
            {
                return _isPaused;
            }
            // Setting the current value again is ignored, so the saved move type is not
            // overwritten by a second pause.
            set
            {
                if (value == _isPaused)
                {
                    return;
                }

                if (value == true)
                {
                    // The move type and direction are read before StopMovement forces Idle. The
                    // stand animation uses the earlier direction, and unpausing restores the
                    // earlier type.
                    prePauseMoveType = GetMoveType();
                    DeactivateDirectMove();
                    _entity.PauseCurrentAnim();
                    MoveDir oldMoveDir = GetMoveDir();
                    StopMovement();
                    if (_entity.ParentEntity == null && _entity.IsHidden == false && _entity.IsPlayingInvisibleAnim == false)
                    {
                        _entity.PlayStandAnim(oldMoveDir);
                    }
                }
                else
                {
                    // Only a top-level, visible actor gets its stand animation, direct move and
                    // saved move type back. In other cases unpausing just clears the flag.
                    if (_entity.ParentEntity == null && _entity.IsHidden == false && _entity.IsPlayingInvisibleAnim == false)
                    {
                        _entity.PlayStandAnim(GetMoveDir());
                        if (_logic.IsDirectControlled == true)
                        {
                            ActivateDirectMove();
                        }
                        SetMoveType(prePauseMoveType);
                    }

                }
                _isPaused = value;
            }
        }
        public bool IsAvoiding { get; set; }

        /// <summary>
        /// IsRespawning: true during the respawn period started by BeginRespawnPeriod.
        /// </summary>
        public bool IsRespawning { get { return respawnEndTime > Time.time; } }

        #region Move Attributes

        public bool IsStanding { get { return moveCtrl == null ? false : moveCtrl.GetActiveMoveType() == MoveType.Idle ? true : false; } }
        /// <summary>
        /// With direct move active, this relies on enum order: a type counts as moving only if it
        /// lies strictly between Idle and StandUp. Otherwise any non-zero velocity counts. A
        /// missing or disabled controller gives false.
        /// </summary>
        public bool IsMoving
        {
            get
            {
                if (moveCtrl != null && moveCtrl.enabled == true)
                {
                    if (moveCtrl.IsDirectMoveActive == true)
                    {
                        MoveType mt = moveCtrl.GetActiveMoveType();
                        return mt > MoveType.Idle && mt < MoveType.StandUp ? true : false;
                    }
                    else
                    {
                        return moveCtrl.CurrentVelocity != Vector2.zero ? true : false;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Clearing the flag turns direct move off immediately. Setting it does not turn it on,
        /// which still needs ActivateDirectMove.
        /// </summary>
        public bool AllowDirectMove
        {
            get
            {
                return _allowDirectMove;
            }
            set
            {
                _allowDirectMove = value;
                if (_allowDirectMove == false)
                {
                    DeactivateDirectMove();
                }
            }
        }
        /// <summary>
        /// Does nothing while AllowDirectMove is false. Otherwise it also enables room-bound
        /// collision, which DeactivateDirectMove disables again.
        /// </summary>
        public void ActivateDirectMove()
        {
            if (AllowDirectMove == true)
            {
                if (moveCtrl != null)
                {
                    moveCtrl.IsDirectMoveActive = true;
                }

                if (_collisionHandler != null)
                {
                    _collisionHandler.CollideWithRoomBounds = true;
                }
            }
        }
        public void DeactivateDirectMove()
        {
            if (moveCtrl != null)
            {
                moveCtrl.IsDirectMoveActive = false;
            }

            if (_collisionHandler != null)
            {
                _collisionHandler.CollideWithRoomBounds = false;
            }
        }

        public ActorCollisionHandler CollisionHandler
        {
            get { return _collisionHandler; }
        }
        /// <summary>
        /// Adds a component only if the GameObject has none. _collisionHandler is assigned only in
        /// that case.
        /// </summary>
        public void AddCollisionHandler()
        {
            var collisionHandler = GetComponent<ActorCollisionHandler>();
            if (collisionHandler == null)
            {
                _collisionHandler = gameObject.AddComponent<ActorCollisionHandler>();
            }
        }

        public bool ShouldSneak
        {
            // True only when the controller is a WoodyMovement that reports sneaking.
            get { return moveCtrl != null && moveCtrl is WoodyMovement && (moveCtrl as WoodyMovement).ShouldSneak; }
        }

        #endregion

        #region Move and Dir

        /// <summary>
        /// These move helpers tolerate a missing controller. Queries return false, Undefined or
        /// null, and setters do nothing.
        /// </summary>
        public bool HasMoveType(MoveType moveType)
        {
            return moveCtrl != null ? moveCtrl.HasMoveType(moveType) : false;
        }

        public MoveType GetMoveType()
        {
            return moveCtrl != null ? moveCtrl.GetActiveMoveType() : MoveType.Undefined;
        }

        public void SetMoveType(MoveType moveType)
        {
            if (moveCtrl != null)
            {
                moveCtrl.SetActiveMoveType(moveType);
            }
        }

        public MoveDir GetMoveDir()
        {
            return moveCtrl != null ? moveCtrl.GetActiveMoveDir() : MoveDir.Undefined;
        }

        public void SetMoveDir(MoveDir dir)
        {
            if (moveCtrl != null)
            {
                moveCtrl.SetActiveMoveDir(dir);
            }
        }

        public MoveSpeed GetMoveSpeed(MoveType moveType)
        {
            return moveCtrl != null ? moveCtrl.GetMoveSpeed(moveType) : null;
        }

        /// <summary>
        /// Without a controller this leaves the move type untouched as well.
        /// </summary>
        public void StopMovement()
        {
            if (moveCtrl != null)
            {
                moveCtrl.SetVelocityZero();
                SetMoveType(MoveType.Idle);
            }
        }

        #endregion

        #endregion


        #region BrainScript

        public BrainScriptBase GetBrainScript()
        {
            return brainScript;
        }

        /// <summary>
        /// Only clears the field. A brain script pushed as a job in Start stays on the job stack.
        /// </summary>
        public void RemoveBrainScript(bool stopBeforeRemove)
        {
            if (brainScript != null)
            {
                if (stopBeforeRemove == true)
                {
                    brainScript.Stop(this);
                }

                brainScript = null;
            }
        }

        public void StopBrainScript()
        {
            if (brainScript != null)
            {
                brainScript.Stop(this);
            }
        }
        public void StartBrainScript()
        {
            if (brainScript != null)
            {
                brainScript.EnterInitState();
            }
        }
        public void EnterIdleState()
        {
            if (brainScript != null)
            {
                brainScript.EnterIdleState();
            }
        }

        #endregion

        #region Respawn

        private const float RespawnBlinkStartDelay = 0.07f;
        private const string FlashColorProp = "_FlashColor";
        private const string FlashAmountProp = "_FlashAmount";
        private const string EndRespawnPeriodMethodName = "EndRespawnPeriod";

        /// <summary>
        /// For example, duration 2 at Time.time 10 gives an end time of 12. The end is also
        /// scheduled by Invoke, and any running blinker is replaced by a new one.
        /// </summary>
        public void BeginRespawnPeriod(float duration)
        {
            respawnEndTime = Time.time + duration;

            // Invoke looks the method up by name, so the constant must match EndRespawnPeriod
            // exactly.
            Invoke(EndRespawnPeriodMethodName, duration);
            if (respawnBlinker != null)
            {
                StopCoroutine(respawnBlinker);
            }
            respawnBlinker = StartCoroutine(RespawnBlinkingCoroutine());
        }

        /// <summary>
        /// Restores normal drawing: the flash amount goes back to 0 where the material has that
        /// property, the renderer is enabled and the end time returns to -1.
        /// </summary>
        public void EndRespawnPeriod()
        {
            if (respawnBlinker != null)
            {
                StopCoroutine(respawnBlinker);
            }
            respawnBlinker = null;
            if (_entity.SpriteAnimPlayer.SpriteMaterial.HasProperty(FlashAmountProp))
            {
                _entity.SpriteAnimPlayer.SpriteMaterial.SetFloat(FlashAmountID, 0.0f);
            }
            _entity.SpriteAnimPlayer.SpriteRenderer.enabled = true;
            respawnEndTime = -1.0f;
        }

        private IEnumerator RespawnBlinkingCoroutine()
        {
            float delay = RespawnBlinkStartDelay;
            // The remaining time equals the full duration when the coroutine starts. With duration
            // 0, IsRespawning is already false and the loops are skipped.
            float duration = respawnEndTime - Time.time;
            SpriteRenderer renderer = _entity.SpriteAnimPlayer.SpriteRenderer;
            // Uses the shader's flash amount when the material has it, alternating 1.0 and 0.5.
            // Otherwise it toggles the renderer on and off.
            if (renderer.material.HasProperty(FlashAmountProp))
            {
                Material mat = _entity.SpriteAnimPlayer.SpriteRenderer.material;
                while (IsRespawning)
                {
                    mat.SetFloat(FlashAmountID, 1.0f);
                    yield return new WaitForSeconds(delay);
                    mat.SetFloat(FlashAmountID, 0.5f);
                    // The pause shrinks from 0.07 toward 0.02 as the period elapses. For example,
                    // with duration 2 and 1 second remaining, t = 0.5 and the delay is 0.045.
                    delay = Mathf.Lerp(RespawnBlinkStartDelay, 0.02f, 1.0f - (respawnEndTime - Time.time) / duration);
                    yield return new WaitForSeconds(delay);
                }
                mat.SetFloat(FlashAmountID, 0.0f);
            }
            else
            {
                while (IsRespawning)
                {
                    renderer.enabled = !renderer.enabled;
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForSeconds(delay);
                    renderer.enabled = !renderer.enabled;
                    yield return new WaitForEndOfFrame();
                    delay = Mathf.Lerp(RespawnBlinkStartDelay, 0.02f, 1.0f - (respawnEndTime - Time.time) / duration);
                    yield return new WaitForSeconds(delay);
                }
                // Makes sure the sprite ends up visible even if the loop stopped between its two
                // toggles.
                renderer.enabled = true;
            }
        }

        #endregion

        #region Jobs

        /// <summary>
        /// The new job goes on top, so it runs before whatever was already queued, including the
        /// brain script.
        /// </summary>
        public void AddJob(IActorJob newJob)
        {
            if (jobStack == null)
            {
                jobStack = new JobStack();
            }
            jobStack.Push(newJob);
        }

        /// <summary>
        /// Once Start has run, the job gets one immediate Run. If that Run reports completion, the
        /// top of the stack is popped at once instead of on the next tick.
        /// </summary>
        public void AddAndRunJob(IActorJob newJob)
        {
            AddJob(newJob);
            if (_hasStartRun == false)
            {
                return;
            }

            if (newJob.Run(this) == true)
            {
                jobStack.Pop();
            }
        }

        private void RunJobs()
        {
            if (_hasStartRun == false)
            {
                return;
            }

            // A paused brain runs no jobs. If the actor still moves, its "wait" animation is
            // played each tick.
            if (_isPaused == true)
            {
                EntityAnimation anim;
                if (IsMoving == true)
                {
                    if (_actor.TryGetAnimByName("wait", out anim) == true)
                    {
                        _actor.PlayAnim(anim);
                    }
                }
                return;
            }

            if (HasAnyJob == false)
            {
                if (OnJobStackEmpty != null)
                {
                    OnJobStackEmpty(this);
                }
                return;
            }

            IActorJob curJob = null;
            // Finished jobs are popped and the next one is run in the same tick. The loop stops at
            // the first Run that returns false or when the stack is empty.
            while (jobStack.TryPeek(out curJob))
            {
                if (curJob.Run(this) == false)
                {
                    break;
                }
                // Run may itself have emptied the stack, for example through StopAllJobs, so the
                // pop is guarded.
                if (jobStack.Count > 0)
                {
                    jobStack.Pop();
                }
            }
        }

        /// <summary>
        /// Each job is removed from the stack before its Stop is called, working from the top down.
        /// </summary>
        public void StopAllJobs()
        {
            if (HasAnyJob == true)
            {
                while (true)
                {
                    IActorJob job;
                    if (jobStack.TryPop(out job) == false)
                    {
                        break;
                    }
                    job.Stop(this);
                }
            }
        }

        /// <summary>
        /// An actor with a current room is not between rooms, so the answer is true. Mid-change, it
        /// compares route lengths. For example, if the route from the source room is 2 and the
        /// route from the room-change destination is 3, this returns true.
        /// </summary>
        public bool ShouldInterruptJobs(LevelRoom destRoom)
        {
            if (CurrentRoom != null)
            {
                return true;
            }
            if (RoomChangeSource == null || RoomChangeDestination == null || destRoom == null)
            {
                return false;
            }
            Dijkstra dijkstra = new Dijkstra();
            var routeNew = dijkstra.Find(_entity.WorldObjectName, RoomChangeSource, destRoom);
            var routeCur = dijkstra.Find(_entity.WorldObjectName, RoomChangeDestination, destRoom);

            return routeNew.Count < routeCur.Count;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Returns true when a job handled the command and also when no job claims it. Returns
        /// false when a job answered something other than No and the command was not handled,
        /// either because the answer was not Yes or because a non-stoppable job sits above the
        /// receiver.
        /// </summary>
        public bool HandleTriggerCommand(Command cmd)
        {
            if (HasAnyJob == false)
            {
                return false;
            }

            HandleAbleTag canHandle = HandleAbleTag.No;
            bool isAllLowerJobsStoppable = true;
            IActorJob possibleReceiver = null;

            // Walks from the top of the stack. The first job whose answer is not No becomes the
            // receiver, and any non-stoppable job passed on the way blocks handling.
            foreach (var job in jobStack)
            {
                possibleReceiver = job;
                canHandle = job.MayHandleCommand(this, cmd);
                if (canHandle != HandleAbleTag.No)
                {
                    break;
                }
                else if (job.IsStoppable == false)
                {
                    isAllLowerJobsStoppable = false;
                }
            }

            if (canHandle == HandleAbleTag.Yes && isAllLowerJobsStoppable == true)
            {
                // Jobs above the receiver are stopped and popped. Any job that Stop returns is
                // inserted at the front of the list, so re-pushing restores the original order.
                // For example, with A on top of B, the list becomes [b', a'] and a' ends up on top
                // again.
                List<IActorJob> storedJobs = new List<IActorJob>();
                while (jobStack.Peek() != possibleReceiver)
                {
                    IActorJob rollbackedJob = jobStack.Peek().Stop(this);
                    jobStack.Pop();
                    if (rollbackedJob != null)
                    {
                        storedJobs.Insert(0, rollbackedJob);
                    }
                }

                // The receiver handles the command before the restored jobs are pushed back above
                // it.
                possibleReceiver.HandleCommand(this, cmd);
                foreach (var storedJob in storedJobs)
                {
                    AddJob(storedJob);
                }

                return true;
            }

            return canHandle == HandleAbleTag.No;
        }

        #endregion

        #region Triggers

        /// <summary>
        /// A null trigger is ignored. A trigger with the same BehaviorName, compared
        /// case-insensitively, is replaced, so each behavior keeps at most one trigger.
        /// </summary>
        public void AddTrigger(TriggerBase newTrigger)
        {
            if (newTrigger == null)
            {
                return;
            }
            if (_triggers == null)
            {
                _triggers = new List<TriggerBase>();
            }
            TriggerBase oldTrigger = GetTrigger(newTrigger.BehaviorName);
            if (oldTrigger != null)
            {
                _triggers.Remove(oldTrigger);
            }
            _triggers.Add(newTrigger);
        }

        public void ClearTriggers()
        {
            if (_triggers != null)
            {
                _triggers.Clear();
            }
        }

        /// <summary>
        /// Returns the first trigger whose BehaviorName matches case-insensitively, or null if none
        /// matches or the list is missing.
        /// </summary>
        public TriggerBase GetTrigger(string behaviorName)
        {
            if (_triggers == null)
            {
                return null;
            }
            foreach (TriggerBase trigger in _triggers)
            {
                if (trigger.BehaviorName.EqualsIgnoreCase(behaviorName))
                {
                    return trigger;
                }
            }
            return null;
        }

        #endregion

        #endregion

    }
}
