/*
 * Drives actor behaviour as a small state machine stored in a ScriptableObject, plus the job and
 * callback pieces its states use. The current state is a delegate that Run invokes once per call,
 * but only after one of the Initialize overloads has set the runnable flag; Reset clears it again.
 * States act by queuing jobs on the ActorBrain: movement helpers queue a go-to job only when the
 * actor is not yet where it should be, and the Create...CBJob factories wrap IJobCallback objects
 * so that game changes happen in order inside a job sequence. In the callback classes below, Do
 * returning true means the callback has finished, which is how MultiCallback and the blocking
 * animation callback use it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game.Logic {
	public abstract class BrainScriptBase : ScriptableObject, IActorJob
	{
		/// <summary>
		/// One method per behaviour step; switching behaviour means swapping which method this
		/// delegate points at.
		/// </summary>
		public delegate void State(ActorBrain brain);

		/// <summary>
		/// Named null used in comparisons so that "no state" reads as a state value; Run skips a
		/// NullState.
		/// </summary>
		protected const BrainScriptBase.State NullState = null;

		/// <summary>
		/// Serialized default, but InitializeInternal overwrites it with allowStop on every
		/// Initialize call.
		/// </summary>
		[SerializeField]
		protected bool _isStoppable;

		[SerializeField]
		protected bool _startInIdleState;

		/// <summary>
		/// Runtime-only flag: set by InitializeInternal, cleared by Reset, and checked by Run
		/// before calling the state.
		/// </summary>
		[NonSerialized]
		protected bool _isInitializedAndRunable;

		/// <summary>
		/// Filled from LogicController.Instance on the first Initialize only, so a value already
		/// set is kept.
		/// </summary>
		[NonSerialized]
		protected LogicController logic;

		/// <summary>
		/// Current state delegate; NonSerialized, so it is never stored with the asset and must be
		/// set through Initialize or SetState.
		/// </summary>
		[NonSerialized]
		private BrainScriptBase.State state;

		/// <summary>
		/// Each shout array is indexed by direction in CreateShoutCBJob: index 0 when facing
		/// backwards, index 1 otherwise.
		/// </summary>
		private static readonly string[] ShoutAnimNamesLight  = { "shout0_light", "shout2" };
		private static readonly string[] ShoutAnimNamesMedium = { "shout0_medium", "shout2" };
		private static readonly string[] ShoutAnimNames       = { "shout0", "shout2" };
		private static readonly string[] ShoutAnimNamesHeavy  = { "shout2_extra", "shout2_hard" };
		private static readonly string[] ShoutAnimNamesHighSYDATO2 = { "shout2_high", "shout2_high" };
		/// <summary>
		/// One of these is picked at random per shout; Random.Range with int arguments excludes the
		/// upper bound, so the index is 0 to 2.
		/// </summary>
		private static readonly string[] BonusAnimNames = { "freakout1", "freakout2", "freakout3" };

		public string Name {
			get { return name; }
		}

		public bool IsStoppable {
			get { return _isStoppable; }
			set { _isStoppable = value; }
		}

		public bool IsInitializedAndRunable {
			get { return _isInitializedAndRunable; }
		}

		/// <summary>
		/// Not stoppable, and starts in the subclass's InitState.
		/// </summary>
		public virtual void Initialize() {
			InitializeInternal(false, new BrainScriptBase.State(this.InitState));
		}

		/// <summary>
		/// Leaves the state null, so Run does nothing until a state is set, for example by
		/// EnterInitState.
		/// </summary>
		public virtual void Initialize(bool allowStop) {
			InitializeInternal(allowStop, null);
		}

		public virtual void Initialize(bool allowStop, BrainScriptBase.State initialState) {
			InitializeInternal(allowStop, initialState);
		}

		/// <summary>
		/// Marks the script runnable first, then fills the controller if needed, stores allowStop
		/// and finally installs the given state without logging.
		/// </summary>
		private void InitializeInternal(bool allowStop, BrainScriptBase.State initialState) {
			_isInitializedAndRunable = true;
			if (logic == null)
				logic = LogicController.Instance;
			_isStoppable = allowStop;
			SetState(initialState, false);
		}

		/// <summary>
		/// Only clears the runnable flag; the state delegate stays set, and Run skips it until
		/// Initialize runs again.
		/// </summary>
		public virtual void Reset() {
			_isInitializedAndRunable = false;
		}

		public State GetState() {
			return state;
		}

		/// <summary>
		/// Logs only when asked, when the new state is non-null and differs from the current one
		/// (delegate equality compares method and target); the assignment happens in every case.
		/// </summary>
		public void SetState(BrainScriptBase.State newState, bool logText = false) {
			if (logText && newState != NullState && newState != state && newState.Method != null) {
				Debug.LogFormat("{0}: [{1}] BrainScript State", name, newState.Method.Name);
			}
			state = newState;
		}

		protected abstract void OnEnable();

		protected abstract void InitState(ActorBrain theBrain);

		/// <summary>
		/// Calls the current state once per call when initialized; this base version returns false
		/// every time.
		/// </summary>
		public virtual bool Run(ActorBrain theBrain) {
			if (_isInitializedAndRunable && state != NullState)
				state(theBrain);
			return false;
		}

		/// <summary>
		/// The base version has no stop job to return.
		/// </summary>
		public virtual IActorJob Stop(ActorBrain theBrain) {
			return null;
		}

		public virtual void HandleCommand(ActorBrain theBrain, Command cmd) {
		}

		/// <summary>
		/// This is checked befor dispatching a command - this way we can hack the system to send a command to a TaskBhv that doesn't have it anymore.
		/// </summary>
		public virtual HandleAbleTag MayHandleCommand(ActorBrain brain, Command cmd) {
			return HandleAbleTag.No;
		}

		/// <summary>
		/// Produces text like "Name-&gt;IdleState", or "Name-&gt;&lt;null&gt;" when no state is
		/// set.
		/// </summary>
		public virtual string GetStateInfo(ActorBrain theBrain = null) {
			return (name + "->" + (state != NullState ? state.Method.Name : "<null>"));
		}

		public virtual void EnterInitState() {
			SetState(new BrainScriptBase.State(this.InitState), false);
		}

		public virtual void EnterIdleState() {
			SetState(new BrainScriptBase.State(this.IdleState), false);
		}

		/// <summary>
		/// Default idle behaviour: face down and use the idle move type, calling the setters only
		/// when the value differs.
		/// </summary>
		protected virtual void IdleState(ActorBrain theBrain) {
			if (theBrain.GetMoveDir() != MoveDir.Down)
				theBrain.SetMoveDir(MoveDir.Down);
			if (theBrain.GetMoveType() != MoveType.Idle)
				theBrain.SetMoveType(MoveType.Idle);
		}

		/// <summary>
		/// Looks the name up with the lookup that matches the entity's kind (actor, item or any
		/// entity) and compares references.
		/// </summary>
		protected static bool EntityIsObject(GameEntity entity, string worldObjectName) {
			if (entity.IsActor)
				return entity == LogicController.Instance.GetActorByName(worldObjectName);
			if (entity.IsItem)
				return entity == LogicController.Instance.GetItemByName(worldObjectName);
			return entity == LogicController.Instance.GetEntityByName(worldObjectName);
		}

		/// <summary>
		/// Returns the first named entity that is active and not hidden; a name that resolves to
		/// null makes IsEntityPresent log an error and the loop moves on. Returns null when none
		/// qualify or no names are given.
		/// </summary>
		protected static GameEntity GetFirstExistingEntityByName(params string[] worldObjectNames) {
			GameEntity entity = null;
			LogicController logic = LogicController.Instance;
			for (int i = 0; i < worldObjectNames.Length; i++) {
				entity = logic.GetEntityByName(worldObjectNames[i]);
				if (IsEntityPresent(entity))
					return entity;
			}
			return null;
		}

		protected static GameEntity GetFirstExistingEntity(params GameEntity[] entities) {
			for (int i = 0; i < entities.Length; i++)
				if (IsEntityPresent(entities[i]))
					return entities[i];
			return null;
		}

		protected static bool IsObjectPresent(string worldObjectName) {
			if (string.IsNullOrEmpty(worldObjectName))
				return false;
			return IsEntityPresent(LogicController.Instance.GetEntityByName(worldObjectName));
		}

		/// <summary>
		/// Present means active in the world and not hidden; a null entity is reported as an error
		/// and counts as absent.
		/// </summary>
		protected static bool IsEntityPresent(GameEntity entity) {
			if (entity == null) {
				Debug.LogError("BrainScriptBase.IsEntityPresent(): <null> parameter received...");
				return false;
			}
			return entity.IsActiveInWorld && !entity.IsHidden;
		}

		/// <summary>
		/// Picks entity1 while it is present and otherwise entity2, without checking whether
		/// entity2 is present.
		/// </summary>
		protected GameEntity Get2StateEntity(GameEntity entity1, GameEntity entity2) {
			if (!IsEntityPresent(entity1))
				return entity2;
			return entity1;
		}

		/// <summary>
		/// True once entity1 is absent; also true whenever both arguments are the same entity.
		/// </summary>
		protected bool HasEntityBeenReplaced(GameEntity state1Entity, GameEntity state2Entity) {
			return (Get2StateEntity(state1Entity, state2Entity) == state2Entity);
		}

		/// <summary>
		/// Two phases. When the actor is already inside destEntity, it stays for timeTicks behind a
		/// progress bar or a plain wait and moves to nextState when that job finishes, or at once
		/// if timeTicks is 0 or less. Otherwise it only queues a walk or an enter job and leaves
		/// the state unchanged, so the calling state has to call this again after arriving to reach
		/// the timed phase.
		/// </summary>
		public void EnterObjectForWhile(ActorBrain theBrain, GameEntity destEntity, int timeTicks, BrainScriptBase.State nextState, bool showProgress = true, bool allowStop = true, string hudElementStyle = null) {
			if (theBrain == null || destEntity == null)
				return;
			JobBase job = null;
			if (theBrain.Entity.ParentEntity == destEntity) {
				if (timeTicks > 0) {
					// The actor bubble is cleared before the timed stay starts.
					theBrain.Logic.ClearActorBubble(theBrain);
					if (showProgress)
						job = ProgressJob.Create(destEntity, timeTicks, true, allowStop, hudElementStyle);
					else
						job = WaitJob.CreateTicks(timeTicks, allowStop);
				}
				if (job != null) {
					// The closure keeps nextState, so the switch happens when the job finishes
					// rather than now.
					job.OnJobFinished += delegate (ActorBrain aBrain, JobBase aJob) {
						SetState(nextState);
					};
				}
				else
					SetState(nextState);
			}
			else {
				if (!MovingToObject(theBrain, destEntity))
					job = EnterJob.Create(destEntity);
			}
			if (job != null)
				theBrain.AddJob(job);
		}

		/// <summary>
		/// Sets the state field directly, without SetState's logging, to woodyFoundState when that
		/// actor is in targetRoom, and plays "look_found" instead of "look". Otherwise the state is
		/// left as it is.
		/// </summary>
		public void LookInRoom(ActorBrain thisBrain, GameEntity actionTarget, LevelRoom targetRoom, State woodyFoundState) {
			string actionName = "look";
			GameEntity woody = thisBrain.Logic.GetActorByName("woody");
			if (woody != null && woody.CurrentRoom != null && woody.CurrentRoom == targetRoom) {
				state = woodyFoundState;
				actionName = "look_found";
			}
			ActionJob actionJob = ActionJob.Create(actionTarget, actionName, false, false);
			thisBrain.AddJob(actionJob);
		}

		/// <summary>
		/// Does nothing more while MovingCloseToObject still queues movement. Once the actor is in
		/// place, it queues the attack followed by a callback that switches to nextState; for a
		/// target whose brain is a neighbour, a beating tutorial trigger runs first.
		/// </summary>
		public void FightActor(ActorBrain theBrain, Actor targetToFight, BrainScriptBase.State nextState) {
			if (theBrain == null || targetToFight == null)
				return;
			if (!MovingCloseToObject(theBrain, targetToFight)) {
				ActionJob attackJob = ActionJob.Create(targetToFight, "fight", false, false);
				CallbackJob stateCBJob = CreateSetBrainScriptStateCBJob(theBrain, nextState);
				if (targetToFight.Brain != null && targetToFight.Brain.IsNeighbor) {
					var triggerTutJob = CreateTriggerTutorialCBJob(TutorialID.Beating);
					theBrain.AddJob(MultiJob.Create(false, triggerTutJob, attackJob, stateCBJob));
				}
				else
					theBrain.AddJob(MultiJob.Create(false, attackJob, stateCBJob));
			}
		}

		public static void GotoRoom(ActorBrain theBrain, LevelRoom room) {
			GotoRoomJob job = GotoRoomJob.Create(room);
			theBrain.AddJob(job);
		}

		public static void GotoObject(ActorBrain theBrain, GameEntity destEntity, bool allowStop) {
			GotoObjectJob job = GotoObjectJob.Create(destEntity, allowStop);
			theBrain.AddJob(job);
		}

		/// <summary>
		/// Uses the given anchor, or else the target's position for this entity's name, which falls
		/// back to the entity position when no matching anchor exists.
		/// </summary>
		public static bool IsAtPosition(GameEntity entity, GameEntity target, Anchor anchor = null) {
			if (entity == null || target == null)
				return false;
			Vector3 targetPos = (anchor != null ? anchor.Position : target.GetAnchorOrEntityPositionByTargetName(entity.WorldObjectName));
			return entity.IsAtPosition(targetPos);
		}

		public static bool IsInHotRegion(GameEntity entity, GameEntity target) {
			if (entity == null || target == null)
				return false;
			RegionHandler hotRegion = target.GetHotRegion(true);
			return (hotRegion != null && hotRegion.IsInsideRegion(entity.Position));
		}

		/// <summary>
		/// Replaces y with the entity's own y, so vertical offset drops out. Example: entity at (3,
		/// 5, 0) and position x 3.5 gives distance 0.5, which is close. The Vector2 becomes a
		/// Vector3 with z 0, so any z the entity has still adds to the distance.
		/// </summary>
		public static bool IsCloseToXPosition(GameEntity entity, Vector2 position) {
			return IsCloseToPosition(entity, new Vector2(position.x, entity.Position.y));
		}

		public static bool IsCloseToPosition(GameEntity entity, Vector2 position) {
			if (entity == null)
				return false;
			// The 0.8 limit is inclusive and matches the side offset used by MovingCloseToObject.
			return Vector3.Distance(entity.Position, position) <= 0.8f;
		}

		public delegate void EnterObjectCB(ActorBrain theBrain, GameEntity destEntity);

		// Callers cast null to EnterObjectCB; no hook is called. The optional anchor lets a plain null pick the overload below.
		public static bool MovingToObject(ActorBrain theBrain, GameEntity destEntity, EnterObjectCB onEntered, Anchor anchor = null) {
			return MovingToObject(theBrain, destEntity, anchor);
		}

		/// <summary>
		/// Returns true when it queued a GotoObjectJob, meaning the caller should wait. Returns
		/// false when the actor already stands at the target in the same room, or when either
		/// argument is null.
		/// </summary>
		public static bool MovingToObject(ActorBrain theBrain, GameEntity destEntity, Anchor anchor = null) {
			if (theBrain == null || destEntity == null)
				return false;
			if (anchor == null)
				anchor = destEntity.GetAnchorByTargetName(theBrain.Entity.WorldObjectName);
			Vector3 position = (anchor != null ? anchor.Position : destEntity.GetAnchorOrEntityPositionByTargetName(theBrain.Entity.WorldObjectName));
			// A different room forces movement even if the coordinates already match.
			if (!theBrain.Entity.IsAtPosition(position) || destEntity.CurrentRoom != theBrain.CurrentRoom) {
				GotoObjectJob job = GotoObjectJob.Create(destEntity, anchor);
				theBrain.AddJob(job);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true only when a room change was queued; false for null arguments or when the
		/// actor is already in the room.
		/// </summary>
		public static bool MovingToRoom(ActorBrain theBrain, LevelRoom destRoom) {
			if (destRoom == null || theBrain == null)
				return false;
			if (destRoom != theBrain.CurrentRoom) {
				GotoRoomJob job = GotoRoomJob.Create(destRoom);
				theBrain.AddJob(job);
				return true;
			}
			return false;
		}

		/// <summary>
		/// In another room it first queues only the room change and returns true; the caller calls
		/// again after arriving. In the same room it targets a point 0.8 to the side of the
		/// destination facing the actor. Example: destination x 5 with the actor at x 2 gives 4.2;
		/// with the actor at x 8 it gives 5.8. It returns false only once the actor is at that
		/// point, or for null arguments.
		/// </summary>
		public static bool MovingCloseToObject(ActorBrain theBrain, GameEntity destEntity) {
			if (destEntity == null || theBrain == null)
				return false;
			if (destEntity.CurrentRoom != theBrain.CurrentRoom) {
				GotoRoomJob roomJob = GotoRoomJob.Create(destEntity.CurrentRoom);
				theBrain.AddJob(roomJob);
			}
			else {
				Vector3 position = destEntity.Position;
				if (position.x < theBrain.Entity.Position.x) {
					position.x += 0.8f;
				}
				else {
					position.x -= 0.8f;
				}
				if (!theBrain.Entity.IsAtPosition(position)) {
					GotoPositionJob job = GotoPositionJob.Create(destEntity.CurrentRoom, position);
					theBrain.AddJob(job);
				}
				else {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns true while walking or entering is queued, and false once the actor is already
		/// inside destEntity or an argument is null.
		/// </summary>
		public static bool EnteringObject(ActorBrain thisBrain, GameEntity destEntity) {
			if (destEntity == null || thisBrain == null)
				return false;
			if (!MovingToObject(thisBrain, destEntity)) {
				if (thisBrain.Entity.ParentEntity == destEntity)
					return false;
				EnterJob enterJob = EnterJob.Create(destEntity);
				thisBrain.AddJob(enterJob);
			}
			return true;
		}

		/// <summary>
		/// Acts only while the actor is inside oldEntity. The replacement takes the old entity's
		/// room and the actor's current animation name, and the actor is reparented to it
		/// afterwards.
		/// </summary>
		public static void SwitchEnteredObject(ActorBrain thisBrain, GameEntity oldEntity, GameEntity newEntity, int drawLayer) {
			if (thisBrain == null || oldEntity == null || newEntity == null)
				return;
			if (thisBrain.Entity.ParentEntity == oldEntity) {
				LogicController logic = LogicController.Instance;
				string curAnimName = thisBrain.Entity.CurrentAnimName;
				// The room is read from oldEntity before it is removed from the world.
				LevelRoom room = oldEntity.CurrentRoom;
				logic.RemoveEntityFromWorld(oldEntity);
				logic.AddEntityToWorld(newEntity, room, drawLayer, curAnimName);
				thisBrain.Entity.SetParentEntity(newEntity, true);
			}
		}

		/// <summary>
		/// A stoppable wait of the given tick count.
		/// </summary>
		public static void Wait(ActorBrain thisBrain, int tickDuration) {
			WaitJob waitJob = WaitJob.CreateTicks(tickDuration, true);
			thisBrain.AddJob(waitJob);
		}

		/// <summary>
		/// The start callback always carries the Start flag, and the trick camera flag only when
		/// requested.
		/// </summary>
		public static CallbackJob CreateTrickBeginCBJob(bool enableTrickCam, TrickCallbackFlag flags = TrickCallbackFlag.None) {
			if (enableTrickCam) {
				flags |= TrickCallbackFlag.EnableTrickCam;
			}
			return CallbackJob.Create(new TrickCallback(flags | TrickCallbackFlag.Start));
		}

		/// <summary>
		/// Unlike the begin callback, this adds no Start flag, so the caller's flags alone mark the
		/// end.
		/// </summary>
		public static CallbackJob CreateTrickEndCBJob(bool enableTrickCam, TrickCallbackFlag flags) {
			if (enableTrickCam) {
				flags |= TrickCallbackFlag.EnableTrickCam;
			}
			return CallbackJob.Create(new TrickCallback(flags));
		}

		/// <summary>
		/// Wraps job between a trick-begin and a trick-end callback, in that order; the
		/// AutoTrickCam game option decides the camera flag for both.
		/// </summary>
		public static MultiJob CreateTrickCBJob(JobBase job, TrickCallbackFlag flags) {
			bool enableTrickCam = LogicController.Instance.TheGameOptions.AutoTrickCam;
			MultiJob msgJobWrapper = MultiJob.Create(false);
			var trickCBStart = CreateTrickBeginCBJob(enableTrickCam, flags);
			msgJobWrapper.AddJob(trickCBStart);
			msgJobWrapper.AddJob(job);
			var trickCBEnd = CreateTrickEndCBJob(enableTrickCam, flags);
			msgJobWrapper.AddJob(trickCBEnd);
			return msgJobWrapper;
		}

		public static CallbackJob CreateActivateTrickCamCBJob(bool activationFlag, bool forceFlag = false) {
			return CallbackJob.Create(new ActivateTrickCamCallback(activationFlag, forceFlag));
		}

		public static CallbackJob CreateSetGameCamFocusCBJob(IFocusable focusable, bool backupPrevious) {
			return CallbackJob.Create(new SetGameCamFocusCallback(focusable, backupPrevious));
		}

		public static CallbackJob CreateRestorGameCamFocusCBJob() {
			return CallbackJob.Create(new RestoreGameCamFocusCallback());
		}

		public static CallbackJob CreateSetEntityLockedCBJob(GameEntity entity, bool isLocked) {
			return CallbackJob.Create(new SetObjectLockedCallback(entity, isLocked));
		}

		public static CallbackJob CreateSetEntityHiddenCBJob(GameEntity entity, bool isHidden) {
			return CallbackJob.Create(new SetObjectHiddenCallback(entity, isHidden));
		}

		/// <summary>
		/// Activation clears the actor's inactive flag; the deactivate factory below sets it.
		/// </summary>
		public static CallbackJob CreateActivateActorCBJob(ActorBrain targetBrain) {
			return CallbackJob.Create(new SetActorIsInactiveFlagCallback(targetBrain, false));
		}

		public static CallbackJob CreateDeactivateActorCBJob(ActorBrain targetBrain) {
			return CallbackJob.Create(new SetActorIsInactiveFlagCallback(targetBrain, true));
		}

		public static CallbackJob CreateSetMoveTypeCBJob(MoveType moveType) {
			return CallbackJob.Create(new SetMoveTypeCallback(moveType));
		}

		public static CallbackJob CreateSetPositionCBJob(Vector3 newPosition) {
			return CallbackJob.Create(new SetPositionCallback(newPosition));
		}

		public static CallbackJob CreateSetSpriteLayerCBJob(GameEntity entity, int newDrawLayer) {
			return CallbackJob.Create(new SetSpriteLayerCallback(entity, newDrawLayer));
		}

		public static CallbackJob CreateSetGameWonCheckCBJob(bool enableFlag) {
			return CallbackJob.Create(new SetGameWonCheckCallback(enableFlag));
		}

		public static CallbackJob CreateSetDirectMoveCBJob(bool enableFlag) {
			return CallbackJob.Create(new SetDirectMoveCallback(enableFlag));
		}

		public static CallbackJob CreateSwitchObjectCBJob(GameEntity oldEntity, GameEntity newEntity, int newDrawLayer, string animNameToPlay = null) {
			return CallbackJob.Create(new SwitchObjectsCallback(oldEntity, newEntity, newDrawLayer, animNameToPlay));
		}

		public static CallbackJob CreateAddObjectCBJob(GameEntity entity, LevelRoom targetRoom, int targetDrawLayer, string animNameToPlay) {
			return CallbackJob.Create(new AddObjectCallback(entity, targetRoom, targetDrawLayer, animNameToPlay));
		}

		public static CallbackJob CreateRemoveObjectCBJob(GameEntity entity) {
			return CallbackJob.Create(new RemoveObjectCallback(entity));
		}

		public static CallbackJob CreatePlayAnimCBJob(GameEntity targetEntity, string animNameToPlay, bool isBlocking = false) {
			return CallbackJob.Create(new PlayAnimationJobCallback(targetEntity, animNameToPlay, isBlocking));
		}

		public static CallbackJob CreatePlayAnimCBJob(GameEntity targetEntity, string animNameToPlay, bool isBlocking, int startFrame) {
			return CallbackJob.Create(new PlayAnimationJobCallback(targetEntity, animNameToPlay, isBlocking, startFrame));
		}

		public static CallbackJob CreateSetEntityFlagCBJob(GameEntity targetEntity, EntityFlag flags, bool flagValue) {
			return CallbackJob.Create(new SetEntityFlagCallback(targetEntity, flags, flagValue));
		}

		public static CallbackJob CreateSetActorBubbleCBJob(string iconName) {
			return CallbackJob.Create(new SetActorBubbleCallback(iconName));
		}

		public static CallbackJob CreateSetActorBubbleCBJob(IconDefinition icon) {
			return CallbackJob.Create(new SetActorBubbleCallback(icon));
		}

		public static CallbackJob CreateSetBrainScriptStateCBJob(ActorBrain targetBrain, BrainScriptBase.State newState) {
			return CallbackJob.Create(new SetBrainScriptStateCallback(targetBrain, newState));
		}

		public static CallbackJob CreateCauseTriggerCBJob(string triggerName, ActorBrain targetBrain, ITriggerSubject triggerSource) {
			return CallbackJob.Create(new CauseTriggerCallback(triggerName, targetBrain, triggerSource));
		}

		public static CallbackJob CreateSetInputStateCBJob(InputState targetState) {
			return CallbackJob.Create(new SetInputStateCallback(targetState));
		}

		public static CallbackJob CreateTriggerTutorialCBJob(TutorialID tutId, IFocusable cameraFocus=null) {
			return CallbackJob.Create(new TriggerTutorialCallback(tutId, cameraFocus));
		}

		public static CallbackJob CreateSetInteractibleCBJob(GameEntity target, bool interactibleFlag = true) {
			return CallbackJob.Create(new SetInteractibleCallback(target, interactibleFlag));
		}

		public static CallbackJob CreatePlayAudioCBJob(string sfxName) {
			return CallbackJob.Create(new PlayAudioCallback(sfxName));
		}

		public static CallbackJob CreatePlayAudioCBJob(JingleType jingle) {
			return CallbackJob.Create(new PlayAudioCallback(jingle));
		}

		/// <summary>
		/// Picks the shout animation for the category and direction, and a random bonus animation.
		/// Example: Heavy, not facing backwards gives "shout2_hard"; if the actor has no such
		/// action it falls back to the standard entry "shout2". A missing bonus action falls back
		/// to "shout2_extra". A category not matched by the switch keeps the empty name and then
		/// goes through the same fallback check.
		/// </summary>
		public static CallbackJob CreateShoutCBJob(ActorBrain theBrain, ShoutCategory shoutCategory, bool facingBackwards = false) {
			string shoutAnimName = string.Empty;
			string bonusAnimName = BonusAnimNames[UnityEngine.Random.Range(0, BonusAnimNames.Length)];
			int dirIndex = facingBackwards ? 0 : 1;
			switch (shoutCategory) {
				case ShoutCategory.Light:
					shoutAnimName = ShoutAnimNamesLight[dirIndex];
					break;
				case ShoutCategory.Medium:
					shoutAnimName = ShoutAnimNamesMedium[dirIndex];
					break;
				case ShoutCategory.Standard:
					shoutAnimName = ShoutAnimNames[dirIndex];
					break;
				case ShoutCategory.Heavy:
					shoutAnimName = ShoutAnimNamesHeavy[dirIndex];
					break;
				case ShoutCategory.HighSYDATO2:
					shoutAnimName = ShoutAnimNamesHighSYDATO2[dirIndex];
					break;
			}
			if (!theBrain.Entity.HasAction(shoutAnimName)) {
				var oldShoutAnimName = shoutAnimName;
				shoutAnimName = ShoutAnimNames[dirIndex];
				Debug.LogWarningFormat("CreateShoutCBJob: no shout-action '{0}' for actor '{1}', falling back to '{2}'", oldShoutAnimName, theBrain.Entity.WorldObjectName, shoutAnimName);
			}
			if (!theBrain.Entity.HasAction(bonusAnimName)) {
				var oldBonusAnimName = bonusAnimName;
				bonusAnimName = ShoutAnimNamesHeavy[0];
				Debug.LogWarningFormat("CreateShoutCBJob: no bonus-action '{0}' for actor '{1}', falling back to '{2}'", oldBonusAnimName, theBrain.Entity.WorldObjectName, bonusAnimName);
			}
			// Returns null instead of a job when no shout name is left.
			if (!string.IsNullOrEmpty(shoutAnimName)) {
				var callAnim = new CheckBonusCallback(shoutAnimName, bonusAnimName, shoutCategory);
				return CallbackJob.Create(callAnim);
			}
			return null;
		}
	}

	/// <summary>
	/// Groups callbacks so that they finish together. Each Do calls every callback still pending,
	/// in the order they were added, and drops those that report finished, so a finished callback
	/// is never called again. Do reports done only when none remain; an empty group finishes on its
	/// first call.
	/// </summary>
	public class MultiCallback : IJobCallback
	{
		private List<IJobCallback> callbacks;

		public MultiCallback() {
			callbacks = new List<IJobCallback>();
		}

		public void AddCallback(IJobCallback cb) {
			callbacks.Add(cb);
		}

		public virtual bool Do(ActorBrain theBrain) {
			// The predicate runs each callback, so RemoveAll both executes and prunes in one pass.
			callbacks.RemoveAll(cb => cb.Do(theBrain));
			return callbacks.Count == 0;
		}
	}

	public class SwitchObjectsCallback : IJobCallback
	{
		private GameEntity oldEntity;
		private GameEntity newEntity;
		private int drawLayer;
		private string animName;

		/// <summary>
		/// When no animation is given, it uses the new entity's default animation name, or "ms" if
		/// it has none.
		/// </summary>
		public SwitchObjectsCallback(GameEntity oldEntity, GameEntity newEntity, int drawLayer = 1, string animName = null) {
			this.oldEntity = oldEntity;
			this.newEntity = newEntity;
			this.drawLayer = drawLayer;

			this.animName = animName;
			if(string.IsNullOrEmpty(this.animName)) {
				this.animName = newEntity.DefaultAnim != null ? newEntity.DefaultAnim.Name : "ms";
			}
		}

		/// <summary>
		/// Both problems are only logged and the swap still runs: the old entity is removed and the
		/// new one is added to the old entity's room. It finishes on the first call.
		/// </summary>
		public virtual bool Do(ActorBrain thisActor) {
			if (!oldEntity.IsActiveInWorld) {
				Debug.LogError("SwitchObjectsJobCallback.Do() : old GameEntity.IsActiveInWorld is false ( object not in world ). " + oldEntity.WorldObjectName);
			}
			LevelRoom room = oldEntity.CurrentRoom;
			if (room == null) {
				Debug.LogError("SwitchObjectsJobCallback.Do() : old GameEntity not in a room. " + oldEntity.WorldObjectName);
			}
			thisActor.Logic.RemoveEntityFromWorld(oldEntity);
			thisActor.Logic.AddEntityToWorld(newEntity, room, drawLayer, animName);
			return true;
		}
	}

	public class AddObjectCallback : IJobCallback
	{
		private GameEntity entityToAdd;
		private LevelRoom targetRoom;
		private string animNameToPlay;
		private int drawLayer;

		public AddObjectCallback(GameEntity entity, LevelRoom room, int drawLayer = 1, string animNameToPlay = null) {
			entityToAdd = entity;
			targetRoom = room;
			this.drawLayer = drawLayer;
			this.animNameToPlay = animNameToPlay;
		}

		public virtual bool Do(ActorBrain theBrain) {
			// Only null becomes "ms" here; an empty string is passed on as it is.
			theBrain.Logic.AddEntityToWorld(entityToAdd, targetRoom, drawLayer, animNameToPlay != null ? animNameToPlay : "ms");
			return true;
		}
	}

	public class RemoveObjectCallback : IJobCallback
	{
		private GameEntity entityToRemove;

		public RemoveObjectCallback(GameEntity entity) {
			entityToRemove = entity;
		}

		public virtual bool Do(ActorBrain theBrain) {
			theBrain.Logic.RemoveEntityFromWorld(entityToRemove);
			return true;
		}
	}

	public class SetPositionCallback : IJobCallback
	{
		private Vector3 targetPosition;

		public SetPositionCallback(Vector3 newPosition) {
			targetPosition = newPosition;
		}

		public virtual bool Do(ActorBrain theBrain) {
			theBrain.Entity.SetPosition(targetPosition);
			return true;
		}
	}

	public class SetMoveTypeCallback : IJobCallback
	{
		private MoveType moveType;

		public SetMoveTypeCallback(MoveType moveType) {
			this.moveType = moveType;
		}

		public virtual bool Do(ActorBrain theBrain) {
			theBrain.SetMoveType(moveType);
			return true;
		}
	}

	public class PutInContainerJobCallback : IJobCallback
	{
		private GameEntity container;
		private InventoryItem inventoryItem;

		public PutInContainerJobCallback(GameEntity containerEntity, InventoryItem invItem) {
			container = containerEntity;
			inventoryItem = invItem;
		}

		/// <summary>
		/// Moves one unit from the actor to the container without checking how much the removal
		/// actually took.
		/// </summary>
		public virtual bool Do(ActorBrain theBrain) {
			theBrain.Logic.RemoveFromContainer(theBrain.Entity, inventoryItem, 1);
			theBrain.Logic.AddToContainer(container, inventoryItem, 1);
			return true;
		}
	}

	public class TakeFromContainerJobCallback : IJobCallback
	{
		private GameEntity container;
		private InventoryItem inventoryItem;

		public TakeFromContainerJobCallback(GameEntity containerEntity, InventoryItem invItem) {
			container = containerEntity;
			inventoryItem = invItem;
		}

		/// <summary>
		/// Gives the actor the item only when the container reported removing more than zero, so an
		/// empty container changes nothing. It finishes either way.
		/// </summary>
		public virtual bool Do(ActorBrain theBrain) {
			if (theBrain.Logic.RemoveFromContainer(container, inventoryItem, 1) > 0) {
				theBrain.Logic.AddToContainer(theBrain.Entity, inventoryItem, 1);
			}
			return true;
		}
	}

	public class PlayAnimationJobCallback : IJobCallback
	{
		private GameEntity targetEntity;
		private string animName;
		private bool blocking;
		private int startFrame;

		/// <summary>
		/// Animation resolved once in the constructor; hasAnimStarted and isJobFinished track
		/// progress across repeated Do calls.
		/// </summary>
		private EntityAnimation anim;
		private bool hasAnimStarted;
		private bool isJobFinished;

		/// <summary>
		/// A missing animation logs an error and forces non-blocking mode. A non-blocking callback
		/// starts out finished, so it completes on its first Do call.
		/// </summary>
		public PlayAnimationJobCallback(GameEntity entity, string animName, bool isBlocking = false, int startFrame = 0) {
			targetEntity = entity;
			this.animName = animName;
			this.startFrame = startFrame;
			blocking = isBlocking;

			hasAnimStarted = false;
			anim = targetEntity.GetAnimByName(animName);
			if (anim == null) {
				blocking = false;
				Debug.LogErrorFormat("PlayAnimationJobCallback: animation named '{0}' not found on targetEntity '{1}'", animName, targetEntity);
			}
			isJobFinished = !blocking;
		}

		/// <summary>
		/// Starts the animation only on the first call. A blocking callback keeps returning false
		/// until the end-of-animation hook sets isJobFinished; a non-blocking one returns true at
		/// once.
		/// </summary>
		public virtual bool Do(ActorBrain theBrain) {
			Action animEndCB = null;
			if (blocking) {
				animEndCB = AnimEndCallback;
			}
			if (targetEntity != null && !hasAnimStarted) {
				// Without a resolved animation object it falls back to playing by name.
				if (anim == null) {
					targetEntity.PlayAnimByName(animName, startFrame, animEndCB);
				}
				else {
					targetEntity.PlayAnimFromFrame(anim, startFrame, animEndCB);
				}
				hasAnimStarted = true;
			}
			return isJobFinished;
		}

		/// <summary>
		/// Unregisters itself from the sprite player before marking the job finished, so the hook
		/// is not left attached to the player.
		/// </summary>
		private void AnimEndCallback() {
			if (targetEntity != null && targetEntity.SpriteAnimPlayer != null) {
				targetEntity.SpriteAnimPlayer.ClearOnEndCallback();
			}
			isJobFinished = true;
		}
	}

	public class SetActorRoomCallback : IJobCallback
	{
		private LevelRoom targetRoom;

		public SetActorRoomCallback(LevelRoom room) {
			targetRoom = room;
		}

		/// <summary>
		/// Changes the room only when it differs, and finishes in one call.
		/// </summary>
		public virtual bool Do(ActorBrain theBrain) {
			if (theBrain.CurrentRoom != targetRoom) {
				theBrain.Entity.SetCurrentRoom(targetRoom, false, false);
			}
			return true;
		}
	}

	public class MoveActorToEntityCallback : IJobCallback
	{
		private GameEntity targetEntity;

		public MoveActorToEntityCallback(GameEntity targetEntity) {
			this.targetEntity = targetEntity;
		}

		/// <summary>
		/// Places the actor at the target's anchor for the actor's name, or at the target's
		/// position; a null target is skipped and the callback still finishes.
		/// </summary>
		public virtual bool Do(ActorBrain theBrain) {
			if (targetEntity != null) {
				Vector3 position = targetEntity.GetAnchorOrEntityPositionByTargetName(theBrain.Entity.WorldObjectName);
				theBrain.Entity.SetPosition(position);
			}
			return true;
		}
	}

	public class SetEntityFlagCallback : IJobCallback
	{
		private GameEntity targetEntity;
		private EntityFlag flag;
		private bool flagValue;

		public SetEntityFlagCallback(GameEntity entity, EntityFlag flags, bool value) {
			targetEntity = entity;
			this.flag = flags;
			this.flagValue = value;
		}

		/// <summary>
		/// A null target is skipped, but the callback still reports finished.
		/// </summary>
		public virtual bool Do(ActorBrain theBrain) {
			if (targetEntity != null) {
				targetEntity.SetFlag(flag, flagValue);
			}
			return true;
		}
	}
}
