/*
 * Moves an actor from its current room into another through a portal, as a state machine that
 * advances one step on each Run call. Start locks the portal pair and walks the actor to the
 * portal's in-point. EnterPortal then picks one of three ways to cross, depending on whether the
 * portal has an "enter" actor action and the ToBack flag. Finish unlocks the portal, clears the
 * brain's room-change source and destination, and assigns the destination room. Each crossing step
 * queues sub-jobs on the brain and records startTicks. If the job is interrupted after the actor
 * has entered the portal, Stop uses startTicks to build a reverse ChangeRoomJob that resumes
 * partway through the animation.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class ChangeRoomJob : JobBase
    {
        #region Fields
        private const string NameInternal = "ChangeRoomJob";
        /// <summary>
        /// Run moves through these states in the order Start → EnterPortal → (LeavePortal) → Finish
        /// → Suicide, and Stop branches on the state the job has reached.
        /// </summary>
        private enum ChangeRoomJobState
        {
            Start,
            InPoint,
            EnterPortal,
            LeavePortal,
            Finish,
            Suicide
        }

        private ChangeRoomJobState state;
        private Portal portalToUse;
        private LevelRoom destinationRoom;
        private LevelRoom startRoom;
        /// <summary>
        /// Shows whether the start room was already fixed, either by SetStartRoom (as Stop does for
        /// a reverse job) or by capture on a Run, so that Run does not overwrite it.
        /// </summary>
        private bool wasStartRoomSet;

        /// <summary>
        /// Logic tick at which the crossing began, moved back by any startFrame that was skipped.
        /// It stays 0 until a crossing step runs, and in that case Stop starts the reverse
        /// animation at frame 0.
        /// </summary>
        private int startTicks;
        /// <summary>
        /// Frame at which the next enter or leave animation starts. It is nonzero only in a reverse
        /// job built by Stop, and the crossing steps use it once and then reset it to 0.
        /// </summary>
        private int startFrame;

        /// <summary>
        /// Move type saved before ChangeRoom switches to Stair, where Undefined means nothing needs
        /// restoring. For non-players, Finish and Stop put it back.
        /// </summary>
        private MoveType backupMoveType;
        #endregion

        #region Properties
        public override string Name
        {
            get { return NameInternal; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Starts in Start with no start room. Unless SetStartRoom is called, the first Run whose
        /// brain has a current room supplies it.
        /// </summary>
        public ChangeRoomJob(LevelRoom target, Portal portal) : base(true)
        {
            destinationRoom = target;
            startRoom = null;
            portalToUse = portal;
            startFrame = 0;
            startTicks = 0;
            state = ChangeRoomJobState.Start;
            wasStartRoomSet = false;
            backupMoveType = MoveType.Undefined;
        }
        #endregion

        #region Methods (overall in this file)
        #region Methods (public)
        /// <summary>
        /// Creates a new ChangeRoomJob. Needs me to return ChangeRoomJob to be able to call SetStartRoom afterwards.
        /// </summary>
        /// <param name="destRoom">target room to change to</param>
        /// <param name="portalToUse">portal to change over</param>
        /// <returns>a new ChangeRoomJob</returns>
        public static ChangeRoomJob Create(LevelRoom destRoom, Portal portalToUse)
        {
            return new ChangeRoomJob(destRoom, portalToUse);
        }

        /// <summary>
        /// Run method, with state logic
        /// </summary>
        /// <returns>returns true, when Run is finished</returns>
        public override bool Run(ActorBrain theBrain)
        {
            // Players get their move type refreshed from ShouldSneak on every step, so toggling
            // sneak takes effect during the room change.
            if (theBrain.IsPlayer)
            {
                theBrain.SetMoveType(theBrain.ShouldSneak ? MoveType.Sneak : MoveType.Walk);
            }

            // The crossing steps set the entity's room to null, so a capture retried on a later
            // Run finds nothing. The captured start room is therefore the room the actor was in
            // before crossing.
            if (!wasStartRoomSet)
            {
                LevelRoom roomToSet = theBrain.CurrentRoom;
                if (roomToSet != null)
                {
                    SetStartRoom(roomToSet);
                }
            }

            // Without a portal or a linked target portal there is nothing to cross, so the job
            // reports finished in any state. Stop returns null in the same case.
            if (portalToUse == null || portalToUse.TargetPortal == null)
            {
                SignalOnJobFinished(theBrain);
                return true;
            }

            switch (state)
            {
                case ChangeRoomJobState.Start:
                    // While the portal is locked, the job stays in Start and tries again on each
                    // later Run.
                    if (!portalToUse.IsLocked)
                    {
                        // The lock is taken in the same step that leaves Start. Stop therefore
                        // unlocks only from EnterPortal onward, and Finish releases it.
                        portalToUse.LockTwoWays();

                        GotoInPoint(theBrain, portalToUse);
                        state = ChangeRoomJobState.EnterPortal;
                    }
                    break;
                case ChangeRoomJobState.EnterPortal:
                    // The crossing mode is chosen as follows. An enter action plus ToBack gives a
                    // two-phase enter, then leave at the target. An enter action alone gives one
                    // combined enter/leave action. No enter action gives a plain walk to the
                    // target portal's out anchor.
                    if (portalToUse.HasActorAction(theBrain, "enter") && portalToUse.GetFlag(EntityFlag.ToBack))
                    {
                        EnterPortal(theBrain, portalToUse);
                        state = ChangeRoomJobState.LeavePortal;
                    }
                    else if (portalToUse.HasActorAction(theBrain, "enter"))
                    {
                        GoThroughPortal(theBrain, portalToUse);
                        state = ChangeRoomJobState.Finish;
                    }
                    else
                    {
                        ChangeRoom(theBrain, portalToUse);
                        state = ChangeRoomJobState.Finish;
                    }
                    break;
                case ChangeRoomJobState.LeavePortal:
                    // The leave phase plays at the far end, the target portal, and not at the
                    // portal that was entered.
                    LeavePortal(theBrain, portalToUse.TargetPortal);
                    state = ChangeRoomJobState.Finish;
                    break;
                case ChangeRoomJobState.Finish:
                    // Finish gets the start portal, and reads the flags of its TargetPortal to set
                    // the facing direction.
                    Finish(theBrain, portalToUse);
                    state = ChangeRoomJobState.Suicide;
                    break;
                case ChangeRoomJobState.Suicide:
                    SignalOnJobFinished(theBrain);
                    return true; // Important; anders wird der Suicide nicht durchgeführt
            }
            return false;
        }

        /// <summary>
        /// When the job is interrupted, it returns a replacement job or null. The move type is
        /// restored first, in every state.
        /// </summary>
        public override IActorJob Stop(ActorBrain theBrain)
        {
            IActorJob theNewJob = null;
            if (theBrain.IsPlayer)
            {
                theBrain.SetMoveType(theBrain.ShouldSneak ? MoveType.Sneak : MoveType.Walk);
            }
            else if (backupMoveType != MoveType.Undefined)
            {
                theBrain.SetMoveType(backupMoveType);
            }

            
            if (portalToUse == null || portalToUse.TargetPortal == null)
            {
                return null;
            }

            switch (state)
            {
                // Nothing is locked yet in Start, so only the brain's room-change links are
                // cleared.
                case ChangeRoomJobState.Start:
                    theNewJob = null;
                    theBrain.RoomChangeDestination = null;
                    theBrain.RoomChangeSource = null;
                    break;
                // The portal was locked but the actor has not crossed yet, so undoing the lock and
                // the links is enough.
                case ChangeRoomJobState.EnterPortal:
                    portalToUse.UnlockTwoWays();
                    theBrain.RoomChangeDestination = null;
                    theBrain.RoomChangeSource = null;
                    theNewJob = null;
                    break;
                // The actor is already inside the crossing and has no current room, so it cannot
                // simply stop. A reverse job goes back through the target portal toward the start
                // room, with the original destination as its start room.
                case ChangeRoomJobState.LeavePortal:
                case ChangeRoomJobState.Finish:
                    ChangeRoomJob ctrj = ChangeRoomJob.Create(startRoom, portalToUse.TargetPortal);
                    ctrj.SetStartRoom(destinationRoom);
                    // LeavePortal looks up the actor's "leave" action on portalToUse, and Finish
                    // looks up "enter". Whether that action exists decides if the reverse job
                    // resumes mid-animation.
                    string animName = state == ChangeRoomJobState.LeavePortal ? "leave" : "enter";
                    string actorActionName = EntityAction.CreateActorActionName(theBrain.Entity.WorldObjectName, animName);
                    EntityAction act = portalToUse.GetActionByObjectAnim(actorActionName);
                    if (act != null)    // there is an animation
                    {
                        int currentTick = logic.LogicTicks;
                        // The reverse job skips Start, so it takes no new lock on the portal pair,
                        // and its own Finish unlocks it. In LeavePortal it plays "leave" on the
                        // original portal.
                        if (state == ChangeRoomJobState.LeavePortal)
                        {
                            ctrj.state = ChangeRoomJobState.LeavePortal;
                        }
                        else
                        {
                            ctrj.state = ChangeRoomJobState.EnterPortal;
                        }
                        int startFrame = 0;
                        if (startTicks != 0)
                        {
                            // The start frame comes from the unplayed time of the animation. For
                            // example, with AnimationLength 2.0 and elapsed ticks (less one)
                            // converting to 0.5 seconds, the result is (2.0 − 0.5) × 24 = 36.
                            startFrame = Mathf.RoundToInt((act.AnimationLength - logic.ConvertLogicTicksToSeconds((currentTick - startTicks) - 1)) * 24f);
                        }
                        ctrj.startFrame = startFrame;
                    }
                    else
                    {
                        // Without an animation, the reverse job starts in EnterPortal and chooses
                        // its crossing mode afresh.
                        ctrj.state = ChangeRoomJobState.EnterPortal;
                    }
                    theNewJob = ctrj;
                    break;
                // In Suicide the job is already done, so no follow-up job is returned.
                case ChangeRoomJobState.Suicide:
                    return null;
            }
            return theNewJob;
        }
        #endregion
        #region Methods (private)

        /// <summary>
        /// Setting the flag stops Run from replacing this room with the brain's current room.
        /// </summary>
        private void SetStartRoom(LevelRoom room)
        {
            wasStartRoomSet = true;
            startRoom = room;
        }

        /// <summary>
        /// Crosses without an enter animation. It records source and destination on the brain,
        /// takes the entity out of its room, sets the player's move type and direction event, and
        /// queues a move to the target portal's out anchor.
        /// </summary>
        private void ChangeRoom(ActorBrain theBrain, Portal thePortal)
        {
            theBrain.RoomChangeDestination = destinationRoom;
            if (theBrain.CurrentRoom != null)
            {
                theBrain.RoomChangeSource = theBrain.CurrentRoom;
            }
            // Fix für schwebenden Spieler
            theBrain.Entity.SetCurrentRoom(null, false);
            if (theBrain.IsPlayer)
            {
                if (theBrain.ShouldSneak)
                {
                    theBrain.SetMoveType(MoveType.Sneak);
                }
                else if (thePortal.GetFlag(EntityFlag.Stairs) && theBrain.HasMoveType(MoveType.Stair))
                {
                    backupMoveType = theBrain.GetMoveType();
                    theBrain.SetMoveType(MoveType.Stair);
                }
                else
                {
                    theBrain.SetMoveType(MoveType.Walk);
                }
                // The first matching flag picks the event: ToLeft, then ToRight, then ToBack (up).
                // With none of these flags, the event is down.
                if (thePortal.GetFlag(EntityFlag.ToLeft))
                {
                    logic.TriggerControlStateEvent(ControlState.StateEventType.ChangeRoomsLeft);
                }
                else if (thePortal.GetFlag(EntityFlag.ToRight))
                {
                    logic.TriggerControlStateEvent(ControlState.StateEventType.ChangeRoomsRight);
                }
                else if (thePortal.GetFlag(EntityFlag.ToBack))
                {
                    logic.TriggerControlStateEvent(ControlState.StateEventType.ChangeRoomsUp);
                }
                else
                {
                    logic.TriggerControlStateEvent(ControlState.StateEventType.ChangeRoomsDown);
                }
            }
            string targetName = Anchor.CreateTargetName(theBrain.Entity.WorldObjectName, AnchorType.Out);
            Vector3 pos = thePortal.TargetPortal.GetAnchorOrEntityPositionByTargetName(targetName);
            MoveInRoomJob mvrj = MoveInRoomJob.Create(pos, theBrain.Entity.Position, pos, false);
            theBrain.AddAndRunJob(mvrj);
            // This is recorded after the move is queued, so Stop can measure elapsed time from
            // here.
            startTicks = logic.LogicTicks;
        }

        /// <summary>
        /// First phase of a ToBack crossing: the actor leaves its room and plays the portal's
        /// "enter" action. LeavePortal completes the crossing on the next step.
        /// </summary>
        private void EnterPortal(ActorBrain theBrain, Portal portalToEnter)
        {
            theBrain.RoomChangeDestination = destinationRoom;
            if (theBrain.CurrentRoom != null)
            {
                theBrain.RoomChangeSource = theBrain.CurrentRoom;
            }
            // Fix für schwebenden Spieler
            theBrain.Entity.SetCurrentRoom(null, false);
            if (theBrain.IsPlayer)
            {
                
                // With no left or right flag, players get the up event, because this path is only
                // taken for ToBack portals.
                if (portalToEnter.GetFlag(EntityFlag.ToLeft))
                {
                    logic.TriggerControlStateEvent(ControlState.StateEventType.ChangeRoomsLeft);
                }
                else if (portalToEnter.GetFlag(EntityFlag.ToRight))
                {
                    logic.TriggerControlStateEvent(ControlState.StateEventType.ChangeRoomsRight);
                }
                else
                {
                    logic.TriggerControlStateEvent(ControlState.StateEventType.ChangeRoomsUp);
                }
            }
            ActionJob getVacuumCleanerActionJob = ActionJob.Create(portalToEnter, "enter", false, _isStoppable);
            getVacuumCleanerActionJob.SetAnimationStartFrame(startFrame);
            // startTicks is moved back by the frames skipped, so Stop counts them as already
            // played. startFrame is then cleared so it applies only once.
            startTicks = logic.LogicTicks - logic.ConvertAnimFramesToLogicTicks(startFrame);
            startFrame = 0;
            theBrain.AddAndRunJob(getVacuumCleanerActionJob);
        }

        /// <summary>
        /// Second phase: the entity is placed directly at the out anchor of the far portal, then
        /// its "leave" action plays.
        /// </summary>
        private void LeavePortal(ActorBrain theBrain, Portal portalToLeave)
        {
            string targetName = Anchor.CreateTargetName(theBrain.Entity.WorldObjectName, AnchorType.Out);
            Vector3 pos = portalToLeave.GetAnchorOrEntityPositionByTargetName(targetName);
            logic.MoveEntityToPosition(theBrain.Entity, pos);
            if (theBrain.IsPlayer && portalToLeave.GetFlag(EntityFlag.ToBack))
            {
                logic.TriggerControlStateEvent(ControlState.StateEventType.ChangeRoomsDown);
            }
            ActionJob getVacuumCleanerActionJob = ActionJob.Create(portalToLeave, "leave", false, _isStoppable);
            getVacuumCleanerActionJob.SetAnimationStartFrame(startFrame);
            startTicks = logic.LogicTicks - logic.ConvertAnimFramesToLogicTicks(startFrame);
            startFrame = 0;
            theBrain.AddAndRunJob(getVacuumCleanerActionJob);
        }
        /// <summary>
        /// Single-step crossing: the entity is moved to the target portal's out anchor first. One
        /// ActionJob then plays "enter" here and "leave" on the target portal.
        /// </summary>
        private void GoThroughPortal(ActorBrain theBrain, Portal portalToGoThrough)
        {
            // Unlike the other crossing paths, a null destination room leaves the brain's
            // destination untouched.
            if (destinationRoom != null)
            {
                theBrain.RoomChangeDestination = destinationRoom;
            }
            if (theBrain.CurrentRoom != null)
            {
                theBrain.RoomChangeSource = theBrain.CurrentRoom;
            }
            // Fix für schwebenden Spieler
            theBrain.Entity.SetCurrentRoom(null, false);
            string targetName = Anchor.CreateTargetName(theBrain.Entity.WorldObjectName, AnchorType.Out);
            Vector3 pos = portalToGoThrough.TargetPortal.GetAnchorOrEntityPositionByTargetName(targetName);
            logic.MoveEntityToPosition(theBrain.Entity, pos);
            if (theBrain.IsPlayer)
            {
                // Only sideways portals fire a direction event here, and other portals fire none.
                if (portalToGoThrough.GetFlag(EntityFlag.ToLeft))
                {
                    logic.TriggerControlStateEvent(ControlState.StateEventType.ChangeRoomsLeft);
                }
                else if (portalToGoThrough.GetFlag(EntityFlag.ToRight))
                {
                    logic.TriggerControlStateEvent(ControlState.StateEventType.ChangeRoomsRight);
                }
            }
            ActionJob aj = ActionJob.Create(portalToGoThrough, "enter", portalToGoThrough.TargetPortal, "leave", false, _isStoppable);
            aj.SetAnimationStartFrame(startFrame);
            theBrain.AddAndRunJob(aj);
            startTicks = logic.LogicTicks - logic.ConvertAnimFramesToLogicTicks(startFrame);
        }

        /// <summary>
        /// Walks the actor to the portal's "In" anchor for its world object name. If that anchor is
        /// missing, it walks to the anchor or entity position looked up by the plain name.
        /// </summary>
        private void GotoInPoint(ActorBrain theBrain, Portal portal)
        {
            if (theBrain.IsPlayer)
            {
                theBrain.SetMoveType(theBrain.ShouldSneak ? MoveType.Sneak : MoveType.Walk);
            }
            Anchor a = portal.GetAnchorByTargetName(Anchor.CreateTargetName(theBrain.Entity.WorldObjectName, AnchorType.In));
            if (a == null)
            {
                portal.GetAnchorByTargetName(theBrain.Entity.WorldObjectName);
            }
            MoveInRoomJob mvj = MoveInRoomJob.Create(a != null ? a.Position : portal.GetAnchorOrEntityPositionByTargetName(theBrain.Entity.WorldObjectName), theBrain.CurrentRoom, false);
            theBrain.AddAndRunJob(mvj);
        }

        /// <summary>
        /// Ends the change: restores movement, snaps the actor onto the room path if needed, sets
        /// facing, releases the portal, and puts the entity in the destination room.
        /// </summary>
        private void Finish(ActorBrain theBrain, Portal theStartPortal)
        {
            if (theBrain.IsPlayer)
            {
                theBrain.SetMoveType(theBrain.ShouldSneak ? MoveType.Sneak : MoveType.Walk);
            }
            else if (backupMoveType != MoveType.Undefined)
            {
                theBrain.SetMoveType(backupMoveType);
                // The backup is cleared once used, so a later Stop does not restore it again.
                backupMoveType = MoveType.Undefined;
            }
            // Actors that cannot move freely are queued a move onto the room path, at the path's
            // height with x clamped between its ends. For example, with begin.x 0, end.x 10 and
            // the actor at x 12, the target is x 10.
            if (!theBrain.AllowDirectMove && destinationRoom != null)
            {
                Vector3 begin = destinationRoom.RoomPath.Begin;
                Vector3 end = destinationRoom.RoomPath.End;
                Vector3 wankerPos = theBrain.Entity.transform.position;
                wankerPos.y = begin.y;
                wankerPos.x = Mathf.Clamp(wankerPos.x, begin.x, end.x);
                MoveInRoomJob mvj = MoveInRoomJob.Create(wankerPos, destinationRoom, false);
                theBrain.AddJob(mvj);
            }

            // Facing is the opposite of the arrival portal's direction: ToBack faces Down, ToFront
            // Up, ToLeft Right and ToRight Left.
            if (theStartPortal.TargetPortal.GetFlag(EntityFlag.ToBack))
            {
                theBrain.SetMoveDir(MoveDir.Down);
            }
            else if (theStartPortal.TargetPortal.GetFlag(EntityFlag.ToFront))
            {
                theBrain.SetMoveDir(MoveDir.Up);
            }
            else if (theStartPortal.TargetPortal.GetFlag(EntityFlag.ToLeft))
            {
                theBrain.SetMoveDir(MoveDir.Right);
            }
            else if (theStartPortal.TargetPortal.GetFlag(EntityFlag.ToRight))
            {
                theBrain.SetMoveDir(MoveDir.Left);
            }
            theStartPortal.UnlockTwoWays();
            theBrain.RoomChangeDestination = null;
            theBrain.RoomChangeSource = null;

            // set the entity room here, so everyone in it´s front and background is informed that he is now in this room
            theBrain.Entity.SetCurrentRoom(destinationRoom, false);


            if (theBrain.IsPlayer)
            {
                // Players get the InRoom control event only after the room has been set.
                logic.TriggerControlStateEvent(ControlState.StateEventType.InRoom);
            }
        }
        
        #endregion
        #endregion
    }
}
