/*
 * Drives this brain's actor as a chain of state delegates. InitState finds the neighbor brain, the
 * level exit and, when isHouseLevel holds, two portals. It then runs an optional entry walk,
 * StartState's start animation and exit setup, and StartGameLoopState, which settles in
 * DirectMoveState or LogicMoveState. Scripted steps run through ActionScript.Execute, which is
 * given the state to enter next. MayHandleCommand answers Yes, Later or No for each command, and
 * HandleCommand executes it and reacts to the won, die, startle and endgame names.
 */
using System;
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class WoodyBrain : BrainScriptBase
    {
        [System.NonSerialized] private ActorBrain theNeighborBrain = null;
        [System.NonSerialized] private Portal theDoorOut = null;
        [System.NonSerialized] private Portal theDoorIn = null;
        [System.NonSerialized] private LevelExit theLevelExit = null;
        /// <summary>
        /// ticksPassed and interruptionTickDuration time InterruptDirectMoveState. Each run of
        /// either move state resets ticksPassed to zero.
        /// </summary>
        [System.NonSerialized] private int ticksPassed = 0;
        [System.NonSerialized] private int interruptionTickDuration;
        [System.NonSerialized] private bool isHouseLevel = false;
        /// <summary>
        /// Chosen once in InitState: DirectMoveState when the level is direct controlled or
        /// forceDirectMove is set, otherwise LogicMoveState.
        /// </summary>
        [System.NonSerialized] private State theMoveState = null;
        [System.NonSerialized] private WoodyMovement woodyMoveCtrl = null;
        /// <summary>
        /// Defaults to true, so direct movement is used even in levels that are not direct
        /// controlled unless this is cleared in the inspector.
        /// </summary>
        [SerializeField] private bool forceDirectMove = true;

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            // The command runs first, and its name then picks a follow-up. "won" switches to the
            // triumph sequence; the other names raise control-state events or the game-won check.
            cmd.Execute(theBrain);

            if (cmd.Name.EqualsIgnoreCase("won"))
            {
                SetState(new State(TriumphState), false);
            }
            else if (cmd.Name.EqualsIgnoreCase("die"))
            {
                logic.TriggerControlStateEvent(ControlState.StateEventType.Caught, 0f);
            }
            else if (cmd.Name.EqualsIgnoreCase("startle_woody"))
            {
                logic.TriggerControlStateEvent(ControlState.StateEventType.GetStartled, 0f);
            }
            else if (cmd.Name.EqualsIgnoreCase("endgame"))
            {
                logic.CheckGameWon(true, true);
            }
        }

        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            // Executable commands are taken at once under direct control, or when the brain says
            // its jobs should yield to the command's destination room; otherwise they wait. A
            // non-executable "won" is deferred instead of refused.
            bool executable = cmd.MayExecute(theBrain);

            if (executable)
            {
                if (logic.IsDirectControlled) return HandleAbleTag.Yes;

                LevelRoom destinationRoom = cmd.GetDestinationRoom();

                if (theBrain.ShouldInterruptJobs(destinationRoom)) return HandleAbleTag.Yes;

                return HandleAbleTag.Later;
            }
            else
            {
                if (cmd.Name == "won") return HandleAbleTag.Later;
            }

            return HandleAbleTag.No;
        }

        public override bool Run(ActorBrain theBrain)
        {
            // Raises the NoJob control-state event on every run, before the base handling.
            logic.TriggerControlStateEvent(ControlState.StateEventType.NoJob, 0f);
            return base.Run(theBrain);
        }

        public override void Initialize()
        {
            base.Initialize(false, new State(InitState));
        }

        protected override void OnEnable()
        {
            // Initializes only in play mode, so enabling the component in the editor sets up no
            // states.
            if (Application.isPlaying) Initialize();
        } //OnEnable

        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null) logic = LogicController.Instance;
            ticksPassed = 0;

            woodyMoveCtrl = ((theBrain.Entity as Actor).MoveController as WoodyMovement);

            if (logic.IsDirectControlled || forceDirectMove)
            {
                theMoveState = new State(DirectMoveState);
            }
            else
            {
                theMoveState = new State(LogicMoveState);
            }


            isHouseLevel = false;

            //handle neighbor
            theNeighborBrain = logic.GetActorBrainByName("neighbor");
            // The neighbor is flagged Bad and held idle until StartGameLoopState starts its brain
            // script.
            if (theNeighborBrain != null)
            {
                theNeighborBrain.Entity.SetFlag(EntityFlag.Bad, true);
                theNeighborBrain.EnterIdleState();
            }

            // The level counts as a house level when a room with this name exists. Only then are
            // the two portals fetched; otherwise they stay null.
            isHouseLevel = logic.GetRoomByName("anc") != null ? true : false;
            theLevelExit = logic.GetLevelExitByName("endgame_exit");

            theDoorOut = isHouseLevel ? logic.GetPortalByName("anc/fro") : null;
            theDoorIn = isHouseLevel ? logic.GetPortalByName("fro/anc") : null;

            theBrain.Entity.IsHidden = true; //will be shown again after 'start'-anim

            // Starting in this room of a house level disables input and first walks into the other
            // room. StartState follows in both branches.
            if (isHouseLevel && theBrain.CurrentRoom == logic.GetRoomByName("fro"))
            {
                logic.SetInputState(InputState.Disabled);

                SetState(new State(EnterFromFrontPorchState), false);
            }
            else
            {
                SetState(new State(StartState), false);
            }


            logic.TriggerControlStateEvent(ControlState.StateEventType.Start, 0f);
        } //InitState

        private void EnterFromFrontPorchState(ActorBrain theBrain)
        {
            ActionScript theScript = new ActionScript(theBrain);

            LevelRoom hallway = logic.GetRoomByName("anc");
            // The target lies one unit short along x of the end of that room's path: a path end at
            // (x, y) gives the target (x - 1, y).
            Vector3 newTargetPos = hallway.RoomPath.End;
            newTargetPos.x -= 1f;

            theScript.AddJob(GotoPositionJob.Create(hallway, newTargetPos));
            theScript.Execute(new State(StartState), true);
        } //EnterFromFrontPorchState

        private void StartState(ActorBrain theBrain)
        {
            logic.PlayApplause(ApplauseType.LevelStart);
            ActionScript theScript = new ActionScript(theBrain);

            // Sequence: the start animation, then in a house level the exit is added to the world
            // and both portals are removed, then input returns to the game state. The exit is
            // locked at once, while the script is built, not as a step.
            theScript.AddAction(theBrain.Entity, "start", false);
            if (theLevelExit != null)
            {
                if (isHouseLevel)
                {
                    theScript.AddAddObject(theLevelExit, theLevelExit.CurrentRoom, theLevelExit.SpriteOrderLayer, null);
                    theScript.AddRemoveObject(theDoorOut);
                    theScript.AddRemoveObject(theDoorIn);
                }
                theLevelExit.IsLocked = true;
            }

            // re-enable the game input so that the player can move
            theScript.AddJob(CreateSetInputStateCBJob(InputState.Game));

            theScript.Execute(new State(StartGameLoopState), true);
        } //StartState

        private void StartGameLoopState(ActorBrain theBrain)
        {
            // Normal music and the neighbor's brain start only now, after the start sequence has
            // finished.
            logic.PlayMusic(MusicType.Normal, false);
            if (theNeighborBrain != null)
            {
                theNeighborBrain.StartBrainScript();
            }

            theBrain.Entity.IsHidden = false;
            // Faces the actor down-left and idle before the next state takes over.
            theBrain.SetMoveDir(MoveDir.DownLeft);
            theBrain.SetMoveType(MoveType.Idle);
            theBrain.Entity.PlayStandAnim(MoveDir.DownLeft);
            if (theBrain.CurrentRoom == logic.GetRoomByName("anc"))
            {
                SetState(new State(ShowHouseTutorialsState), false);
            }
            else
            {
                SetState(theMoveState, false);
            }
        } //StartGameLoopState

        private void ShowHouseTutorialsState(ActorBrain theBrain)
        {
            // Rechecks the room, so the three tutorials play only if the actor is still there.
            // Either way, the move state follows.
            if (theBrain.CurrentRoom == logic.GetRoomByName("anc"))
            {
                ActionScript theScript = new ActionScript(theBrain);

                theScript.AddTutorial(TutorialID.Explore, null);
                theScript.AddTutorial(TutorialID.Habits, null);
                theScript.AddTutorial(TutorialID.Avoid, null);

                theScript.Execute(theMoveState, true);
            }
            else
            {
                SetState(theMoveState, false);
            }
        }//ShowHouseTutorialsState

        private void DirectMoveState(ActorBrain theBrain)
        {
            // Each call reactivates direct movement and resets ticksPassed.
            ticksPassed = 0;
            theBrain.ActivateDirectMove();

            Vector2 currPos = theBrain.Entity.Position;
            LevelRoom currRoom = theBrain.CurrentRoom;

            // When input gives a direction, a mounted actor first leaves its parent entity, and
            // this call ends there.
            if (currRoom != null && logic.CalculateMoveDir() != MoveDir.Undefined)
            {
                if (theBrain.Entity.ParentEntity != null)
                {
                    // leave mount
                    LeaveJob leaveJob = LeaveJob.Create(theBrain.Entity.ParentEntity, "leave");
                    theBrain.AddAndRunJob(leaveJob);
                    return;
                }

                Vector2 newPos = currPos + logic.LogicMoveVector;

                // A step is allowed only if the new position differs from the current one and
                // neither the new nor the current position is within the minimal actor distance of
                // another occupant. An allowed step adds the actor's noise to the noise manager.
                bool canMove =
                    GameEntity.IsSamePosition(newPos, currPos) == false
                    && !currRoom.IsPositionOccupied(newPos, LogicController.MinimalActorDistances, theBrain.Entity)
                    && !currRoom.IsPositionOccupied(currPos, LogicController.MinimalActorDistances, theBrain.Entity);

                if (canMove)
                {
                    logic.TheNoiseManager.AddNoise(logic.CalculateActorNoise(theBrain));

                    return;
                }
            }
            else//not move triggered by user input -> e.g. triggered by double-tap (and maybe moving in another direction...)
            {
                MoveDir theMoveDir = theBrain.GetMoveDir();

                //bring "hot" entity into current direct move vector
                if (theMoveDir != MoveDir.Undefined && logic.HotEntity != null && !logic.HotEntity.IsPortal)
                {
                    // Direction flags on the hot entity take priority in the order left, right,
                    // back (up), front (down). Without a flag, the direction points at the hot
                    // entity's anchor for this actor.
                    if (logic.HotEntity.GetFlag(EntityFlag.ToLeft))
                    {
                        theMoveDir = MoveDir.Left;
                    }
                    else if (logic.HotEntity.GetFlag(EntityFlag.ToRight))
                    {
                        theMoveDir = MoveDir.Right;
                    }
                    else if (logic.HotEntity.GetFlag(EntityFlag.ToBack))
                    {
                        theMoveDir = MoveDir.Up;
                    }
                    else if (logic.HotEntity.GetFlag(EntityFlag.ToFront))
                    {
                        theMoveDir = MoveDir.Down;
                    }
                    else
                    {
                        Vector2 hotPos = logic.HotEntity.GetAnchorOrEntityPositionByTargetName(theBrain.Entity.WorldObjectName);

                        if (currRoom != null)
                        {
                            //adjust hot pos to current room
                            Vector2 roomBegin = currRoom.RoomPath.Begin;
                            Vector2 roomEnd = currRoom.RoomPath.End;

                            // Moves the hot position to just beside the actor. Example: actor at
                            // (2, 0), path beginning at (0, 0), hot entity at (5, 1). hotPos
                            // becomes (5, 0.1), and the vector (3, 0.1) goes to VectorToDirection.
                            // The x cases apply only when y equals the path begin's y.
                            if (hotPos.y > roomBegin.y)
                            {
                                hotPos.y = currPos.y + 0.1f;
                            }
                            else if (hotPos.y < roomBegin.y)
                            {
                                hotPos.y = currPos.y - 0.1f;
                            }
                            else if (hotPos.x == roomBegin.x)
                            {
                                hotPos.x = currPos.x - 0.1f;
                            }
                            else if (hotPos.x == roomEnd.x)
                            {
                                hotPos.x = currPos.x + 0.1f;
                            }
                        }

                        theMoveDir = Movement8AnimSet.VectorToDirection(hotPos - currPos);
                    }

                    theBrain.SetMoveDir(theMoveDir);
                }//bring "hot" entity into current direct move vector
            }//not move triggered by user input -> e.g. triggered by double - tap(and maybe moving in another direction...)
        }//DirectMoveState

        private void LogicMoveState(ActorBrain theBrain)
        {
            // Logic movement turns direct control off on each call.
            ticksPassed = 0;

            theBrain.DeactivateDirectMove();
        } //LogicMoveState

        private void TriumphState(ActorBrain theBrain)
        {
            // Ends direct control and hides the bubble, then leaves any parent entity and plays
            // the triumph action before WinState.
            theBrain.DeactivateDirectMove();

            logic.TheGameUI.IsWoodyBubbleVisible = false;

            ActionScript theScript = new ActionScript(theBrain);

            //leave parent, if any
            if (theBrain.Entity.ParentEntity != null)
            {
                theScript.AddLeave(theBrain.Entity.ParentEntity);
            }

            theScript.AddAction(theBrain.Entity, "triumph", false);

            theScript.Execute(new State(WinState), true);
        } //TriumphState

        private void WinState(ActorBrain theBrain)
        {
            // The state is cleared before EndGame, so no further state runs.
            SetState(null, false);

            logic.EndGame(true);
        } //WinState

        private void InterruptDirectMoveState(ActorBrain theBrain)
        {
            theBrain.DeactivateDirectMove();

            // With ticks = 1, the first call sees 0 < 1 and counts to 1. The second call sees 1 >=
            // 1, resets and returns to DirectMoveState, so direct movement stays off for ticks
            // calls before the switching call.
            if (ticksPassed >= interruptionTickDuration)
            {
                ticksPassed = 0;
                SetState(new State(DirectMoveState), false);
            }

            ++ticksPassed;

        } //InterruptDirectMoveState

        /// <summary>
        /// Resetting ticksPassed here keeps an earlier count from shortening the new pause.
        /// </summary>
        private void InterruptDirectMove(int ticks = 1)
        {
            ticksPassed = 0;
            interruptionTickDuration = ticks;
            SetState(new State(InterruptDirectMoveState), false);
        } //InterruptDirectMove
    } //WoodyBrain
} //namespace SYDATO.Game.Logic
