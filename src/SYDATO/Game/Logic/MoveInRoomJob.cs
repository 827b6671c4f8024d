/*
 * Walks an actor inside one room toward a destination, one logic tick per Run call, moving along a
 * single axis per step. Run hands off to MoveActor, which takes the step from CalcNextPosition,
 * picks a cardinal direction, plays the matching move animation and moves the entity. The job ends
 * once the new position lies within 0.001 of the destination. CalcNextPosition chooses between
 * rail stepping and free axis stepping, then checks the floor region and blocking actors. On a
 * block it fills pathPositions with A* waypoints, which later ticks use front first. Stop
 * reactivates direct move if it was active on any Run.
 */
using UnityEngine;

using System.Collections.Generic;

namespace SYDATO.Game.Logic
{
    public class MoveInRoomJob : JobBase
    {
        /// <summary>
        /// Node limit handed to each A* search started when a step is blocked.
        /// </summary>
        private const int NodeCountMax = 128;
        private const float EqualPositionDistance = 0.0025f;
        /// <summary>
        /// Copied into horizontalFirst by the constructor, so a job built directly moves vertically
        /// first; both Create overloads overwrite it with their own argument.
        /// </summary>
        private const bool HorizontalFirstDefault = false;

        private const string NameInternal = "MoveInRoomJob";

        #region Properties
        public override string Name
        {
            get { return NameInternal; }
        }
        #endregion Properties

        /// <summary>
        /// Final target; MoveActor reports completion against this point even while intermediate
        /// waypoints are being followed.
        /// </summary>
        private Vector3 destination;
        /// <summary>
        /// pathBegin.y is the height rail stepping aligns to before moving in x; it is set by
        /// SetPath through the Create overloads and stays at the origin when only the constructor
        /// is used.
        /// </summary>
        private Vector3 pathBegin;
        private Vector3 pathEnd;
        /// <summary>
        /// Last defined direction the actor moved in; Run uses it for the stand animation when the
        /// destination is reached, falling back to Down.
        /// </summary>
        private MoveDir lastMoveDir;
        /// <summary>
        /// A* waypoints, nearest first; while the list is non-empty its head replaces destination
        /// as the step target and free axis stepping is used.
        /// </summary>
        private List<Vector3> pathPositions = null;
        private bool noiseStarted;
        private bool waitForFreeDestination;
        /// <summary>
        /// Set if direct move was active on any Run and never cleared, so Stop knows to reactivate
        /// it.
        /// </summary>
        private bool wasDirectMoved;
        private bool horizontalFirst = true;
        /// <summary>
        /// Sampled once at construction; a player not under mouse control steps freely instead of
        /// along the rail.
        /// </summary>
        private bool mouseControlActive;

        /// <summary>
        /// Builds a job without calling SetPath, so rail stepping here aligns to y 0.
        /// </summary>
        public MoveInRoomJob(Vector3 destPos, bool wait = true) // Targeting a position
            : base(true)
        {
            this.destination = destPos;
            this.waitForFreeDestination = wait;
            this.pathPositions = new List<Vector3>();
            this.horizontalFirst = MoveInRoomJob.HorizontalFirstDefault;

            this.mouseControlActive = LogicController.Instance.IsMouseControlled;
        }

        /// <summary>
        /// Uses the room's RoomPath begin and end as rail corners and sets the axis order for free
        /// stepping.
        /// </summary>
        public static MoveInRoomJob Create(Vector3 dest, LevelRoom room, bool horizontalFirst = false)
        {
            var newJob = new MoveInRoomJob(dest, true);
            newJob.SetPath(room.RoomPath.Begin, room.RoomPath.End);
            newJob.horizontalFirst = horizontalFirst;
            return newJob;
        }

        public static MoveInRoomJob Create(Vector3 dest, Vector3 pathBegin, Vector3 pathEnd, bool horizontalFirst = false)
        {
            var newJob = new MoveInRoomJob(dest, true);
            newJob.SetPath(pathBegin, pathEnd);
            newJob.horizontalFirst = horizontalFirst;
            return newJob;
        }

        /// <summary>
        /// Called once per logic tick; returns true only in the tick the destination is reached,
        /// after the stand animation, Stop and the finish signal.
        /// </summary>
        public override bool Run(ActorBrain theBrain)
        {
            // Direct move is turned off every tick so that this job alone sets the position; the
            // |= keeps a true seen on an earlier tick.
            this.wasDirectMoved |= theBrain.TryGetComponent(out ActorMovementBase movement) && movement.IsDirectMoveActive;
            theBrain.DeactivateDirectMove();

            if (this.MoveActor(theBrain))
            {
                var dir = lastMoveDir;
                if (dir == MoveDir.Undefined)
                {
                    dir = MoveDir.Down;
                }

                theBrain.Entity.PlayStandAnim(dir);
                this.Stop(theBrain);
                this.SignalOnJobFinished(theBrain);
                return true;
            }

            return false;
        }

        public override IActorJob Stop(ActorBrain brain)
        {
            brain.IsAvoiding = false;

            if (this.wasDirectMoved)
            {
                brain.ActivateDirectMove();
            }
            else
            {
                brain.DeactivateDirectMove();
            }

            return null;
        }

        private void SetPath(Vector3 startPos, Vector3 endPos)
        {
            this.pathBegin = startPos;
            this.pathEnd = endPos;
        }

        /// <summary>
        /// Performs one tick of movement and reports whether the new position is within 0.001 of
        /// the final destination.
        /// </summary>
        private bool MoveActor(ActorBrain theBrain)
        {
            Vector3 curPos = theBrain.Entity.Position;
            Vector3 newPos = this.CalcNextPosition(theBrain);

            MoveType moveType = theBrain.GetMoveType();

            // set type only in idle state!
            if (moveType == MoveType.Idle)
            {
                theBrain.SetMoveType(theBrain.ShouldSneak ? MoveType.Walk : MoveType.Run);
            }

            MoveDir moveDir = this.DetermineMoveDirection(curPos, newPos);
            if (moveDir != MoveDir.Undefined)
            {
                // The animation table is indexed by move type and direction cast to integers, so
                // both enums must fit its two dimensions.
                var animName = MoveAnimNames.Move[(int)moveType, (int)moveDir];
                var nextMoveSpeed = theBrain.GetMoveSpeed(moveType);
                var currentMoveSpeed = theBrain.GetMoveSpeed(moveType);
                var startFrame = 0;

                // We only need to manually calculate the animation speed and start frame if this actor uses weighed speeds.
                if (nextMoveSpeed.Duration > 0 && currentMoveSpeed.Duration > 0)
                {
                    var nextMoveDurTicks = logic.ConvertSecondsToLogicTicks(nextMoveSpeed.Duration);
                    var currentMoveDurTicks = logic.ConvertSecondsToLogicTicks(currentMoveSpeed.Duration);

                    // The start frame keeps the walk cycle in phase, in integer logic ticks: with
                    // 25 ticks since the current animation began and a 10-tick cycle the phase is
                    // 5; scaled to a 20-tick cycle it becomes 5*20/10 = 10, which is then
                    // converted to animation frames.
                    startFrame = (logic.LogicTicks - theBrain.Entity.CurrentAnimStartTicks) % currentMoveDurTicks;
                    startFrame = (startFrame * nextMoveDurTicks / currentMoveDurTicks) % nextMoveDurTicks;
                    startFrame = logic.ConvertLogicTicksToAnimFrames(startFrame);
                }

                theBrain.Entity.PlayAnimByName(animName, startFrame);
                theBrain.Logic.MoveEntityToPosition(theBrain.Entity, newPos);
            }
            else
            {
                // No movement this tick: keep the brain's current facing, defaulting to Down, and
                // show the standing pose.
                moveDir = theBrain.GetMoveDir();
                theBrain.Entity.PlayStandAnim(moveDir == MoveDir.Undefined ? MoveDir.Down : moveDir);
            }

            // Facing is written back to the brain only when direct move is not allowed.
            if (theBrain.AllowDirectMove == false)
            {
                theBrain.SetMoveDir(moveDir);
            }

            // Undefined directions are not stored, so a tick without movement does not erase the
            // last real facing.
            if (moveDir != MoveDir.Undefined)
            {
                this.lastMoveDir = moveDir;
            }

            return (Vector3.Distance(this.destination, newPos) < 0.001f);
        }

        public override string GetStateInfo(ActorBrain theBrain)
        {
            return string.Format("{0} {1}->{2} ", NameInternal, theBrain.Entity.Position, this.destination);
        }

        /// <summary>
        /// Horizontal wins when both axes change: a step from (0,0) to (1,1) reports Right. Within
        /// this file it is only called with allowDiagonal left false.
        /// </summary>
        private MoveDir DetermineMoveDirection(Vector3 curPos, Vector3 nextPos, bool allowDiagonal = false)
        {
            if (allowDiagonal)
            {
                return Movement8AnimSet.VectorToDirection(nextPos - curPos);
            }

            // Using simple cardinal directions.
            if (nextPos.x < curPos.x)
                return MoveDir.Left;
            if (nextPos.x > curPos.x)
                return MoveDir.Right;
            if (nextPos.y > curPos.y)
                return MoveDir.Up;
            if (nextPos.y < curPos.y)
                return MoveDir.Down;
            return MoveDir.Undefined;
        }

        /// <summary>
        /// Returns the position for this tick, aiming at the first waypoint if any, else at
        /// destination. Free stepping is used when the actor is in a room and is either a player
        /// not under mouse control or following waypoints; otherwise rail stepping is used.
        /// </summary>
        private Vector3 CalcNextPosition(ActorBrain theBrain)
        {
            // Check for obstacles, eg. Actors
            Actor actor = null;
            bool blocked = false;

            var dest = this.destination;
            if (this.pathPositions.Count > 0)
            {
                dest = this.pathPositions[0];
            }

            LevelRoom currentRoom = theBrain.CurrentRoom;
            Vector3 nextPos;

            if (currentRoom != null && ((!this.mouseControlActive && theBrain.IsPlayer) || this.pathPositions.Count > 0))
            {
                nextPos = this.CalcNextPosNoRail(theBrain, dest);
            }
            else
            {
                nextPos = this.CalcNextPosRail(theBrain, dest);
            }

            // A step is blocked when it leaves the floor region, or when it runs into a
            // non-ignored actor that is not the one already overlapping the current position; an
            // actor already overlapping another can therefore keep moving instead of freezing.
            if (currentRoom != null)
            {
                blocked = !currentRoom.IsInsideFloorRegion(nextPos, theBrain.Entity);
                if (!blocked)
                {
                    actor = currentRoom.GetBlockingActor(nextPos, LogicController.MinimalActorDistances, theBrain.Entity);
                    if (actor != null && actor.IgnoreInPathFinding == false)
                    {
                        blocked = currentRoom.GetBlockingActor(theBrain.Entity.Position, LogicController.MinimalActorDistances, theBrain.Entity) != actor;
                    }
                }
            }

            if (blocked)
            {
                // Old waypoints are dropped on any block; the search below runs from the current
                // position to the final destination, not to the waypoint.
                this.pathPositions.Clear();

                // Check if we can move around this actor
                ActorBrain blocker = null;
                if (actor != null)
                {
                    blocker = actor.GetComponent<ActorBrain>();
                }

                // No search is made when the blocker is itself avoiding. When a path is found the
                // actor stays put this tick and is marked avoiding, and the new waypoints drive
                // free stepping from the next tick on.
                if (blocker == null || blocker.IsAvoiding == false)
                {
                    // Can't go there => start path finding
                    var pathFinder = new AStar(LogicController.MinimalActorDistances.x,
                                               LogicController.MinimalActorDistances.y,
                                               NodeCountMax);

                    if (currentRoom != null && pathFinder.Find(this.pathPositions, currentRoom, theBrain, theBrain.Entity.Position, this.destination))
                    {
                        nextPos = theBrain.Entity.Position;
                        theBrain.IsAvoiding = true;
                    }
                }
            }
            else if (this.pathPositions.Count > 0 && nextPos == dest)
            {
                // Waypoint reached
                this.pathPositions.RemoveAt(0);
                // Each popped waypoint clears the avoiding flag; the == above is Unity's
                // approximate vector comparison, and because steps are clamped to the target, the
                // waypoint is landed on exactly.
                theBrain.IsAvoiding = false;
            }

            return nextPos;
        }

        /// <summary>
        /// Rail stepping: when x already matches the target, x is snapped and y steps toward it;
        /// otherwise y first moves to pathBegin.y, then x steps toward the target. With pathBegin.y
        /// 3, going from (0,1) to (5,1) climbs to y 3, walks x to 5, then descends to y 1. Each
        /// step is speed times tick length, clamped by Min or Max so it never overshoots.
        /// </summary>
        private Vector3 CalcNextPosRail(ActorBrain theBrain, Vector3 destPos)
        {
            Vector3 curPos = theBrain.Entity.Position;
            Vector3 nextPos = curPos;

            MoveType moveType = theBrain.GetMoveType();
            MoveSpeed moveSpeed = theBrain.GetMoveSpeed(moveType);

            if (Mathf.Approximately(curPos.x, destPos.x))
            {
                nextPos.x = destPos.x;
                if (Mathf.Approximately(curPos.y, destPos.y))
                {
                    nextPos.y = curPos.y;
                }
                else if (curPos.y < destPos.y)
                {
                    nextPos.y = Mathf.Min(nextPos.y + moveSpeed.Normal.y * this.logic.LogicTickLength, destPos.y);
                }
                else if (curPos.y > destPos.y)
                {
                    nextPos.y = Mathf.Max(nextPos.y - moveSpeed.Normal.y * this.logic.LogicTickLength, destPos.y);
                }
            }
            else
            {
                // Snapping the local curPos makes a y that is nearly on the rail row count as on
                // it, so x stepping starts instead of a tiny y correction.
                if (Mathf.Approximately(curPos.y, this.pathBegin.y))
                {
                    curPos.y = this.pathBegin.y;
                }
                if (curPos.y < this.pathBegin.y)
                {
                    nextPos.y = Mathf.Min(nextPos.y + moveSpeed.Normal.y * this.logic.LogicTickLength, this.pathBegin.y);
                }
                else if (curPos.y > this.pathBegin.y)
                {
                    nextPos.y = Mathf.Max(nextPos.y - moveSpeed.Normal.y * this.logic.LogicTickLength, this.pathBegin.y);
                }
                else if (curPos.x < destPos.x)
                {
                    nextPos.x = Mathf.Min(nextPos.x + moveSpeed.Normal.x * this.logic.LogicTickLength, destPos.x);
                }
                else if (curPos.x > destPos.x)
                {
                    nextPos.x = Mathf.Max(nextPos.x - moveSpeed.Normal.x * this.logic.LogicTickLength, destPos.x);
                }
            }

            return nextPos;
        }

        /// <summary>
        /// Free stepping moves along one axis per tick: x until it approximately matches, then y
        /// when horizontalFirst is set, or the reverse otherwise. A speed component of 2 with a
        /// tick length of 0.05 gives a step of 0.1, clamped at the target.
        /// </summary>
        private Vector3 CalcNextPosNoRail(ActorBrain theBrain, Vector3 dest)
        {
            Vector3 curPos = theBrain.Entity.Position;
            Vector3 nextPos = curPos;

            MoveType moveType = theBrain.GetMoveType();
            MoveSpeed moveSpeed = theBrain.GetMoveSpeed(moveType);

            // No freedom in movement - x and y axis are fixed
            if (this.horizontalFirst)
            {
                if (Mathf.Approximately(curPos.x, dest.x) == false)
                {
                    if (curPos.x < dest.x)
                    {
                        nextPos.x = Mathf.Min(nextPos.x + moveSpeed.Normal.x * this.logic.LogicTickLength, dest.x);
                    }
                    else if (curPos.x > dest.x)
                    {
                        nextPos.x = Mathf.Max(nextPos.x - moveSpeed.Normal.x * this.logic.LogicTickLength, dest.x);
                    }
                }
                else if (Mathf.Approximately(curPos.y, dest.y) == false)
                {
                    if (curPos.y < dest.y)
                    {
                        nextPos.y = Mathf.Min(nextPos.y + moveSpeed.Normal.y * this.logic.LogicTickLength, dest.y);
                    }
                    else if (curPos.y > dest.y)
                    {
                        nextPos.y = Mathf.Max(nextPos.y - moveSpeed.Normal.y * this.logic.LogicTickLength, dest.y);
                    }
                }
            }
            else
            {
                if (Mathf.Approximately(curPos.y, dest.y) == false)
                {
                    if (curPos.y < dest.y)
                    {
                        nextPos.y = Mathf.Min(nextPos.y + moveSpeed.Normal.y * this.logic.LogicTickLength, dest.y);
                    }
                    else if (curPos.y > dest.y)
                    {
                        nextPos.y = Mathf.Max(nextPos.y - moveSpeed.Normal.y * this.logic.LogicTickLength, dest.y);
                    }
                }
                else if (Mathf.Approximately(curPos.x, dest.x) == false)
                {
                    if (curPos.x < dest.x)
                    {
                        nextPos.x = Mathf.Min(nextPos.x + moveSpeed.Normal.x * this.logic.LogicTickLength, dest.x);
                    }
                    else if (curPos.x > dest.x)
                    {
                        nextPos.x = Mathf.Max(nextPos.x - moveSpeed.Normal.x * this.logic.LogicTickLength, dest.x);
                    }
                }
            }

            return nextPos;
        }
    }
}
