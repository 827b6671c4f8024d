/*
 * Runs a background brain that keeps a few level props in step with where the actors are. The
 * snake hides while Woody or the neighbor is in its room. The elephant and its line are reset once
 * Woody leaves their room, is hidden, or the neighbor enters it. The fifi and rake items switch
 * variants as play moves on. InitState caches every item, room and actor into the fields below and
 * then hands over to RunState, so every handler relies on those fields being filled. A
 * "create_fifi" command places the fifi actor at the gone-fifi item.
 */
using System;
using SYDATO.Game.Logic;
using UnityEngine;
using SYDATO.Core;

namespace SYDATO.Game.LevelClouds
{
    public class AuxBrain : BrainScriptBase
    {
        [NonSerialized]
        private Item theSnake;

        [NonSerialized]
        private Item theLine;

        [NonSerialized]
        private Item theFifi1;

        [NonSerialized]
        private Item theFifi2;

        [NonSerialized]
        private Item theFifiGone;

        [NonSerialized]
        private Item theRake1;

        [NonSerialized]
        private Item theRake2;

        [NonSerialized]
        private Item theRakeGround;

        [NonSerialized]
        private Item theElephant;

        [NonSerialized]
        private Item theElephantLine;

        [NonSerialized]
        private Item theElephantGone;

        [NonSerialized]
        private LevelRoom theBazarRoom;

        [NonSerialized]
        private LevelRoom theSnakeRoom;

        [NonSerialized]
        private LevelRoom theElephantRoom;

        [NonSerialized]
        private Actor theWoodyActor;

        [NonSerialized]
        private Actor theNeighborActor;

        [NonSerialized]
        private Actor theFifiActor;


        /// <summary>
        /// Only "create_fifi" is accepted and any other command gets No, so HandleCommand itself
        /// does no name check.
        /// </summary>
        public override HandleAbleTag MayHandleCommand(ActorBrain brain, Command cmd)
        {
            if (StringExtensions.EqualsIgnoreCase(cmd.Name, "create_fifi"))
            {
                return HandleAbleTag.Yes;
            }
            return HandleAbleTag.No;
        }

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            // The fifi actor is only added while the gone-fifi item is in the world, because that
            // item supplies the target position; otherwise the command has no effect.
            if (IsEntityPresent(theFifiGone))
            {
                logic.AddEntityToWorld(theFifiActor, theBazarRoom);
                // The target is looked up on theFifiGone by the fifi actor's world object name.
                logic.MoveEntityToPosition(theFifiActor, theFifiGone.GetAnchorOrEntityPositionByTargetName(theFifiActor.WorldObjectName));
            }
        }

        protected override void OnEnable()
        {
            // Setup only happens in play mode. With _startInIdleState set, the brain starts in
            // IdleState and this path does not run InitState or its lookups.
            if (Application.isPlaying)
            {
                Debug.Log("AuxActor: Brainscript.OnEnable()");
                if (_startInIdleState)
                {
					Initialize(false, IdleState);
                }
                else
                {
					Initialize(false, InitState);
                }
            }
        }

        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null)
            {
                logic = LogicController.Instance;
            }
            // Turned off so that disabling the object does not reset this brain.
            theBrain.ResetBrainOnDisable = false;
            AssignCachedItems();
            SetState(RunState);
        }

        private void RunState(ActorBrain theBrain)
        {
            // Elephant handling comes before line handling. If HandleElephant restores the
            // elephant on this pass, HandleLine already sees it and adds the line in the same
            // pass.
            HandleSnake(theBrain);
            HandleElephant(theBrain);
            HandleLine(theBrain);
            HandleFifi(theBrain);
        }

        private void HandleSnake(ActorBrain theBrain)
        {
            if (IsEntityPresent(theSnake))
            {
                // The check is against the room the snake was in when the fields were cached.
                if (theWoodyActor.CurrentRoom == theSnakeRoom || theNeighborActor.CurrentRoom == theSnakeRoom)
                {
                    theSnake.PlayAnimByName("hide", 0);
                }
                else
                {
                    theSnake.PlayAnimByName("unhide", 0);
                }
            }
        }

        private void HandleLine(ActorBrain theBrain)
        {
            // The line item follows the elephant. It is taken out while the gone-elephant variant
            // exists and put back when the plain elephant is present without it. With neither
            // variant present, nothing changes.
            if (IsEntityPresent(theElephantGone))
            {
                if (IsEntityPresent(theLine))
                {
                    logic.RemoveEntityFromWorld(theLine);
                }
            }
            else if (IsEntityPresent(theElephant) && !IsEntityPresent(theLine))
            {
                logic.AddEntityToWorld(theLine);
            }
        }

        private void HandleElephant(ActorBrain theBrain)
        {
            Item item = GetFirstExistingEntity(new GameEntity[]
            {
                theElephant,
                theElephantLine,
                theElephantGone
            }) as Item;
            // The reset runs when Woody is outside the elephant room, when the neighbor is in it,
            // or when Woody is hidden. For example, Woody hiding inside the elephant room still
            // triggers it.
            if (theWoodyActor.CurrentRoom != theElephantRoom || theNeighborActor.CurrentRoom == theElephantRoom || theWoodyActor.IsHidden)
            {
                // The gone variant is swapped back for the plain elephant in its cached room, and
                // "return" is queued on it. The early return skips the line-variant check.
                if (item == theElephantGone)
                {
                    logic.RemoveEntityFromWorld(theElephantGone);
                    logic.AddEntityToWorld(theElephant, theElephantRoom);
                    theBrain.AddJob(ActionJob.Create(theElephant, "return", false, false));
                    return;
                }
                // The line variant is only sent back while its current animation is "ms", compared
                // case-insensitively. In any other animation it is left alone.
                if (item == theElephantLine && StringExtensions.EqualsIgnoreCase(item.CurrentAnimName, "ms"))
                {
                    theBrain.AddJob(ActionJob.Create(theElephantLine, "return", false, false));
                }
            }
        }

        private void HandleFifi(ActorBrain theBrain)
        {
            // Each swap fires once. After theFifi1 or theRake1 is removed, its condition no longer
            // holds.
            if (IsEntityPresent(theRakeGround) && IsEntityPresent(theFifi1))
            {
                logic.RemoveEntityFromWorld(theFifi1);
                logic.AddEntityToWorld(theFifi2, theBazarRoom);
            }
            if (IsEntityPresent(theFifiGone) && IsEntityPresent(theRake1))
            {
                logic.RemoveEntityFromWorld(theRake1);
                logic.AddEntityToWorld(theRake2, theBazarRoom);
            }
        }

        /// <summary>
        /// Runs after logic is set. The snake and elephant rooms are taken from where those items
        /// sit at this moment.
        /// </summary>
        private void AssignCachedItems()
        {
            theSnake = logic.GetItemByName("bazar/snake");
            theLine = logic.GetItemByName("elephant/line");
            theFifi1 = logic.GetItemByName("bazar/fifi_primary");
            theFifi2 = logic.GetItemByName("bazar/fifi_secondary");
            theFifiGone = logic.GetItemByName("bazar/fifi_gone");
            theRake1 = logic.GetItemByName("bazar/rake_primary");
            theRake2 = logic.GetItemByName("bazar/rake_secondary");
            theRakeGround = logic.GetItemByName("bazar/rake_ground");
            theElephant = logic.GetItemByName("elephant/elephant");
            theElephantLine = logic.GetItemByName("elephant/elephant_line");
            theElephantGone = logic.GetItemByName("elephant/elephant_gone");
            theBazarRoom = logic.GetRoomByName("bazar");
            theSnakeRoom = theSnake.CurrentRoom;
            theElephantRoom = theElephant.CurrentRoom;
            theWoodyActor = logic.GetActorByName("woody");
            theNeighborActor = logic.GetActorByName("neighbor");
            theFifiActor = logic.GetActorByName("fifi");
        }
    }
}
