/*
 * Takes an actor to a target room, and optionally to a position in it, by planning a room sequence
 * once and then issuing sub-jobs on each Run call. The first Run calls StartMove, which fills
 * roomSequence from Dijkstra. Later Runs walk to the portal anchor leading to the next room with
 * MoveInRoomJob, switch rooms with ChangeRoomJob once standing on that anchor, and pop that room.
 * With the sequence empty, the job finishes at once for a room-only target, or keeps issuing
 * MoveInRoomJob until the entity is at destPos. An entity inside a parent entity first gets a
 * LeaveJob.
 */
using UnityEngine;

using System.Collections.Generic;

namespace SYDATO.Game.Logic
{
    public class MoveJob : JobBase
    {
        private const string NameInternal = "MoveJob";

        /// <summary>
        /// Action the player plays when no route exists.
        /// </summary>
        private const string AnimNameDecline = "decline";

        #region Properties
        public override string Name
        {
            get { return NameInternal; }
        }
        #endregion Properties

        private LevelRoom destRoom;
        private Vector3 destPos;
        /// <summary>
        /// Rooms still to enter, in order, with the start room removed; empty means the target room
        /// is the current one.
        /// </summary>
        private List<LevelRoom> roomSequence;
        /// <summary>
        /// True for the room-only constructor, where the job finishes on entering the room; false
        /// when a target position is given.
        /// </summary>
        private bool stopAtDoor;
        private bool isStarted;
        private bool noPath;


        public MoveJob(LevelRoom room)
            : base(true)
        {
            this.destPos = Vector3.zero;
            this.destRoom = room;
            this.isStarted = false;
            this.noPath = false;
            this.stopAtDoor = true;
            this.roomSequence = new List<LevelRoom>();
        }

        /// <summary>
        /// Clears stopAtDoor, so the job ends only once the entity is at targetPos.
        /// </summary>
        public MoveJob(LevelRoom targetRoom, Vector3 targetPos)
            : this(targetRoom)
        {
            this.destPos = targetPos;
            this.stopAtDoor = false;
        }

        public static MoveJob Create(LevelRoom destRoom)
        {
            return new MoveJob(destRoom);
        }

        public static MoveJob Create(LevelRoom destRoom, Vector3 destPos)
        {
            return new MoveJob(destRoom, destPos);
        }

        public override bool Run(ActorBrain theBrain)
        {
            // A contained entity must leave its parent first; no route is planned in that tick.
            var parentEntity = theBrain.Entity.ParentEntity;
            if (parentEntity != null)
            {
                // Move contained entity outside parent entity
                var leaveJob = LeaveJob.Create(parentEntity, "leave");
                theBrain.AddAndRunJob(leaveJob);
            }
            else
            {
                if (this.isStarted == false)
                {
                    // First run
                    if (this.StartMove(theBrain) == false)
                    {
                        // A player gets the decline action and the job stays queued, and the next
                        // Run sees noPath and finishes; other actors finish in this same call.
                        this.noPath = true;
                        if (theBrain.IsPlayer)
                        {
                            theBrain.AddJob(ActionJob.Create(theBrain.Entity, MoveJob.AnimNameDecline, false, true));
                            return false;
                        }
                    }
                }

                if (this.noPath)
                {
                    this.SignalOnJobFinished(theBrain);
                    return true;
                }
                else if (this.roomSequence.Count > 0)
                {
                    LevelRoom nextRoom = this.roomSequence[0];
                    // A tick in which no direct portal exists does nothing; the job returns false
                    // and tries again on the next Run.
                    if (theBrain.CurrentRoom != nextRoom)
                    {
                        var portal = theBrain.CurrentRoom.GetFirstDirectPortalToRoom(nextRoom);
                        if (portal != null)
                        {
                            var posInRoom = portal.GetAnchorOrEntityPositionByTargetName(theBrain.Entity.WorldObjectName);
                            // Unity's approximate vector equality decides arrival at the anchor,
                            // which MoveInRoomJob reaches with clamped steps.
                            if (posInRoom == theBrain.Entity.Position)
                            {
                                // Move to next room
                                var changeRoomJob = ChangeRoomJob.Create(nextRoom, portal);
                                theBrain.AddAndRunJob(changeRoomJob);

                                this.roomSequence.RemoveAt(0);
                            }
                            else
                            {
                                // Move to door anchor
                                var moveJob = MoveInRoomJob.Create(posInRoom, theBrain.CurrentRoom);
                                theBrain.AddAndRunJob(moveJob);
                            }
                        }
                    }
                }
                else
                {
                    // With a target position, MoveInRoomJob has already played the stand animation
                    // on arrival, so only the room-only case sets Idle and the stand pose here.
                    if (this.stopAtDoor || theBrain.Entity.IsAtPosition(this.destPos))
                    {
                        // Room reached
                        var curDir = theBrain.GetMoveDir();
                        if (curDir == MoveDir.Undefined)
                        {
                            curDir = MoveDir.Down;
                        }

                        if (this.stopAtDoor)
                        {
                            theBrain.SetMoveType(MoveType.Idle);
                            theBrain.Entity.PlayStandAnim(curDir);
                        }

                        this.SignalOnJobFinished(theBrain);
                        return true;
                    }
                    else
                    {
                        LevelRoom currentRoom = theBrain.CurrentRoom;

                        if (currentRoom != null)
                        {
                            var moveJob = MoveInRoomJob.Create(this.destPos, currentRoom);
                            theBrain.AddAndRunJob(moveJob);
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Runs once, on the first Run, and switches an idle actor to Walk. Dijkstra's list starts
        /// with the current room, so a list holding only that room means the target is already
        /// here: hasPath is true and the sequence becomes empty. A null or empty list means no
        /// route.
        /// </summary>
        private bool StartMove(ActorBrain theBrain)
        {
            this.isStarted = true;
            if (theBrain.GetMoveType() == MoveType.Idle)
            {
                theBrain.SetMoveType(MoveType.Walk);
            }

            var pathFinder = new Dijkstra();

            if (this.stopAtDoor)
            {
                this.roomSequence = pathFinder.Find(theBrain.Entity, this.destRoom);
            }
            else
            {
                this.roomSequence = pathFinder.Find(theBrain.Entity, this.destRoom, this.destPos);
            }

            var hasPath = this.roomSequence != null && this.roomSequence.Count > 0;
            if (hasPath)
            {
                // remove first room ( = start room )
                this.roomSequence.RemoveAt(0);
            }

            return hasPath;
        }
    }
}
