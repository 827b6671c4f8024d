/*
 * Drives the neighbor actor with a patrol loop of polled states: platform, hovering on the
 * platform, resetting the fakir, the shoe cleaner, the elephant, the statue, then the platform
 * again. At each stop the state checks which variant of the object exists. When a trap variant is
 * present it queues shouts, a trick, a repair and a switch back to the normal object. Three
 * commands interrupt the loop. "call" makes him run to the blades and wait, and "order" makes him
 * fetch Fifi from the hideout and carry her back. After Fifi is returned he resumes the state
 * stored when "call" arrived. "electrify" triggers the tap trap when present and then resumes the
 * state stored at that moment.
 */
using System;
using SYDATO.Core;
using SYDATO.Game;
using UnityEngine;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelClouds
{
    public class NeighborBrain : NeighborSYDATO2
    {
        [SerializeField]
        private float platformTimeSeconds = 10f;

        [NonSerialized]
        private Item thePlatform;

        [NonSerialized]
        private Item theShoeCleaner;

        [NonSerialized]
        private Item theShoeCleanerBlades;

        [NonSerialized]
        private Item theElephant;

        [NonSerialized]
        private Item theElephantLine;

        [NonSerialized]
        private Item theElephantGone;

        [NonSerialized]
        private Item theStatue;

        [NonSerialized]
        private Item theStatueSnake;

        [NonSerialized]
        private Item theSeesaw;

        [NonSerialized]
        private Item theSeesawShovel;

        [NonSerialized]
        private Item theTap;

        [NonSerialized]
        private Item theTapElectricity;

        [NonSerialized]
        private Item theFifi1;

        [NonSerialized]
        private Item theFifi2;

        [NonSerialized]
        private Item theFifiGone;

        [NonSerialized]
        private Item theFifiHideout;

        [NonSerialized]
        private Item theRake1;

        [NonSerialized]
        private Item theRakeGround;

        [NonSerialized]
        private Item theLine;

        [NonSerialized]
        private Item theBlades;

        [NonSerialized]
        private Actor theMotherActor;

        [NonSerialized]
        private Actor theFifiActor;

        [NonSerialized]
        private Actor theFakirActor;

        [NonSerialized]
        private Actor theFakirBalloonActor;

        /// <summary>
        /// Holds the state that was active when "electrify" arrived; GetElectrifiedState resumes it
        /// with or without the tap trap.
        /// </summary>
        [NonSerialized]
        private State postElectrifyState;

        /// <summary>
        /// Holds the state that was active when "call" arrived; only ReturnFifiState resumes it, so
        /// "order" must follow "call" before the patrol continues.
        /// </summary>
        [NonSerialized]
        private State postRunToMotherState;

        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            // "electrify" is accepted here whenever it can execute, while every other command, and
            // an "electrify" that cannot execute, is decided by the base class.
            if (cmd.MayExecute(theBrain) && cmd.Name.EqualsIgnoreCase("electrify"))
            {
                return HandleAbleTag.Yes;
            }
            return base.MayHandleCommand(theBrain, cmd);
        }

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            // The command runs first and the state switch follows. For "call" and "electrify",
            // GetState stores whatever state was current before the switch, so a second "call"
            // arriving during RunToMotherState would store RunToMotherState itself.
            cmd.Execute(theBrain);
            if (cmd.Name.EqualsIgnoreCase("call"))
            {
                postRunToMotherState = GetState();
                SetState(new State(RunToMotherState));
            }
            else if (cmd.Name.EqualsIgnoreCase("order"))
            {
                SetState(new State(GetFifiState));
            }
            else if (cmd.Name.EqualsIgnoreCase("electrify"))
            {
                postElectrifyState = GetState();
                SetState(new State(GetElectrifiedState));
            }
        }

        protected override void InitState(ActorBrain theBrain)
        {
            // AssignCachedItems reads through logic, which this class never assigns itself, so the
            // base call must come first.
            base.InitState(theBrain);
            AssignCachedItems();
            didEnableTrickCam = false;
            SetState(new State(GoToPlatformState));
        }

        private void GoToPlatformState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, thePlatform.Icon);
            if (!MovingToObject(theBrain, thePlatform))
            {
                // Whichever of the plain fakir or the balloon fakir is the first existing entity
                // gets a "play" job on its own brain when the neighbor reaches the platform.
                Actor actor = (Actor)GetFirstExistingEntity(theFakirActor, theFakirBalloonActor);
                actor.Brain.AddJob(ActionJob.Create(actor, "play"));
                SetState(new State(HoverOnPlatformState));
            }
        }

        private void HoverOnPlatformState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, thePlatform.Icon);
            // The balloon counts only when the plain fakir does not exist, because the plain fakir
            // is checked first. In that case the platform and then the seesaw, or its shovel
            // variant, crash.
            if ((Actor)GetFirstExistingEntity(theFakirActor, theFakirBalloonActor) == theFakirBalloonActor)
            {
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddAction(thePlatform, "crash");
                Item item = (Item)GetFirstExistingEntity(theSeesaw, theSeesawShovel);
                actionScript.AddAction(item, "crash");
                // The shovel variant is the trap: it scores the HighSYDATO2 shout and a trick,
                // then it is repaired and switched back to the normal seesaw, so the trap fires
                // once per setup.
                if (item == theSeesawShovel)
                {
                    actionScript.AddShout(ShoutCategory.HighSYDATO2);
                    actionScript.AddMakeTrick();
                    actionScript.AddAction(theSeesawShovel, "repair");
                    actionScript.AddSwitchObject(theSeesawShovel, theSeesaw);
                }
                else
                {
                    actionScript.AddShout(ShoutCategory.Medium);
                    actionScript.AddMakeTrick();
                }
                actionScript.Execute(new State(ResetFakirState));
            }
            else
            {
                // Without the balloon he stays on the platform for platformTimeSeconds, 10 by
                // default, converted to logic ticks, before ResetFakirState.
                EnterObjectForWhile(theBrain, thePlatform, logic.ConvertSecondsToLogicTicks(platformTimeSeconds), new State(ResetFakirState), true, false, "inactive");
            }
        }

        private void ResetFakirState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, thePlatform.Icon);
            // If the balloon fakir is present it is replaced in the world by the plain fakir;
            // otherwise the plain fakir gets a "stop" job. Either way the platform visit ends and
            // he heads for the shoe cleaner.
            if (IsEntityPresent(theFakirBalloonActor))
            {
                logic.RemoveEntityFromWorld(theFakirBalloonActor);
                logic.AddEntityToWorld(theFakirActor);
            }
            else
            {
                theFakirActor.Brain.AddJob(ActionJob.Create(theFakirActor, "stop"));
            }
            SetState(new State(GoToShoeCleanerState));
        }

        private void GoToShoeCleanerState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theShoeCleaner.Icon);
            if (!MovingToObject(theBrain, theShoeCleaner))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                // He uses the plain cleaner when it exists; only when it is absent does the blades
                // variant fire its Light shout and trick before being switched back.
                Item item = (Item)GetFirstExistingEntity(theShoeCleaner, theShoeCleanerBlades);
                actionScript.AddAction(item, "use");
                if (item == theShoeCleanerBlades)
                {
                    actionScript.AddShout(ShoutCategory.Light);
                    actionScript.AddMakeTrick();
                    actionScript.AddAction(theShoeCleanerBlades, "repair");
                    actionScript.AddSwitchObject(theShoeCleanerBlades, theShoeCleaner);
                }
                actionScript.Execute(new State(GoToElephantState));
            }
        }

        private void GoToElephantState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theElephant.Icon);
            if (!MovingToObject(theBrain, theElephant))
            {
                // The order is elephant, gone, line. The plain elephant wins if present, a missing
                // elephant skips straight to the statue, and the line variant is the trap.
                Item item = (Item)GetFirstExistingEntity(theElephant, theElephantGone, theElephantLine);
                if (item == theElephantGone)
                {
                    SetState(new State(GoToStatueState));
                }
                else
                {
                    ActionScript actionScript = new ActionScript(theBrain);
                    actionScript.AddAction(theBrain.Entity, "lookaround");
                    actionScript.AddAction(item, "fool");
                    if (item == theElephantLine)
                    {
                        actionScript.AddShout(ShoutCategory.Medium);
                        actionScript.AddMakeTrick();
                        actionScript.AddAction(theElephantLine, "repair");
                        actionScript.AddSwitchObject(theElephantLine, theElephant);
                        // After the trap resets, the separate line item is placed in the
                        // "elephant" room at its own current sprite order layer.
                        actionScript.AddAddObject(theLine, logic.GetRoomByName("elephant"), theLine.SpriteOrderLayer);
                    }
                    actionScript.Execute(new State(GoToStatueState));
                }
            }
        }

        private void GoToStatueState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theStatue.Icon);
            if (!MovingToObject(theBrain, theStatue))
            {
                Item item = (Item)GetFirstExistingEntity(theStatue, theStatueSnake);
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddAction(theBrain.Entity, "lookaround");
                actionScript.AddAction(item, "take");
                // Unlike the other traps, the snake is switched back to the statue before the
                // trick is queued, and there is no repair action.
                if (item == theStatueSnake)
                {
                    actionScript.AddShout(ShoutCategory.Light);
                    actionScript.AddSwitchObject(theStatueSnake, theStatue);
                    actionScript.AddMakeTrick();
                }
                actionScript.Execute(new State(GoToPlatformState));
            }
        }

        private void GetElectrifiedState(ActorBrain theBrain)
        {
            // If the electricity variant of the tap is absent, the command changes nothing and the
            // stored state resumes at once. Otherwise he is walked to the tap after the trick, and
            // the trap is repaired and switched back.
            if (IsEntityPresent(theTapElectricity))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddAction(theTapElectricity, "electrify");
                actionScript.AddShout(ShoutCategory.Light);
                actionScript.AddMakeTrick();
                actionScript.AddJob(GotoObjectJob.Create(theTap));
                actionScript.AddAction(theTapElectricity, "repair");
                actionScript.AddSwitchObject(theTapElectricity, theTap);
                actionScript.Execute(postElectrifyState);
            }
            else
            {
                SetState(postElectrifyState);
            }
        }

        private void RunToMotherState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theMotherActor.Icon);
            // While he is inside a parent entity, each pass only queues a leave job and returns;
            // running starts on a later pass once ParentEntity is null.
            if (theBrain.Entity.ParentEntity != null)
            {
                theBrain.AddJob(LeaveJob.Create(theBrain.Entity.ParentEntity, "leave"));
                return;
            }
            theBrain.SetMoveType(MoveType.Run);
            // The ground rake takes priority over reaching the blades. The script passes a null
            // follow-up state, so he stays in this state and, after the switch to theRake1, a
            // later pass heads for the blades.
            if (IsEntityPresent(theRakeGround))
            {
                if (!MovingToObject(theBrain, theRakeGround))
                {
                    ActionScript actionScript = new ActionScript(theBrain);
                    actionScript.AddAction(theRakeGround, "crash");
                    actionScript.AddShout(ShoutCategory.Light);
                    actionScript.AddMakeTrick();
                    actionScript.AddAction(theRakeGround, "repair");
                    actionScript.AddSwitchObject(theRakeGround, theRake1);
                    actionScript.Execute(null);
                }
            }
            else if (!MovingToObject(theBrain, theBlades))
            {
                // The run ends at the blades, which is the spot MotherBrain.WaitForNeighborState
                // checks before ordering.
                theBrain.SetMoveType(MoveType.Walk);
                SetState(new State(WaitForMotherOrderState));
            }
        }

        private void WaitForMotherOrderState(ActorBrain theBrain)
        {
            // This state only replays the "ms0" animation; the only way out is an "order" command
            // through HandleCommand, which sets GetFifiState.
            theBrain.Entity.PlayAnimByName("ms0");
        }

        private void GetFifiState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theFifiActor.Icon);
            if (!MovingToObject(theBrain, theFifiHideout))
            {
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddAction(theFifiActor, "take3");
                // Fifi is taken out of the world as part of the script, so the carried Fifi
                // appears only through the CarryFifi move type.
                actionScript.AddRemoveObject(theFifiActor);
                actionScript.Execute(new State(ReturnFifiState));
            }
        }

        private void ReturnFifiState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theFifiActor.Icon);
            // Set on every pass while walking to fifi_gone and reset to Walk on arrival, so the
            // carrying movement lasts exactly for the trip.
            theBrain.SetMoveType(MoveType.CarryFifi);
            if (!MovingToObject(theBrain, theFifiGone))
            {
                theBrain.SetMoveType(MoveType.Walk);
                // The secondary Fifi is placed in the bazar room and shown with "inv" before the
                // script runs. The script removes fifi_gone and finally switches the secondary
                // item to the primary one, which ends the mother's wait.
                logic.AddEntityToWorld(theFifi2, logic.GetRoomByName("bazar"));
                theFifi2.PlayAnimByName("inv");
                ActionScript actionScript = new ActionScript(theBrain);
                actionScript.AddAction(theFifi2, "put");
                actionScript.AddRemoveObject(theFifiGone);
                actionScript.AddAction(theFifi2, "repair");
                actionScript.AddSwitchObject(theFifi2, theFifi1);
                // Resumes the patrol state stored by "call"; if "order" arrives without an earlier
                // "call", this is whatever postRunToMotherState last held.
                actionScript.Execute(postRunToMotherState);
            }
        }

        private void AssignCachedItems()
        {
            // Each lookup runs only while its field is null, so references found by an earlier
            // InitState are kept, and a lookup that returned null is retried on the next
            // InitState.
            if (thePlatform == null)
            {
                thePlatform = (Item)logic.GetItemByName("amusement/platform");
            }
            if (theShoeCleaner == null)
            {
                theShoeCleaner = (Item)logic.GetItemByName("tadj_mahal/shoe_cleaner");
            }
            if (theShoeCleanerBlades == null)
            {
                theShoeCleanerBlades = (Item)logic.GetItemByName("tadj_mahal/shoe_cleaner_blades");
            }
            if (theElephant == null)
            {
                theElephant = (Item)logic.GetItemByName("elephant/elephant");
            }
            if (theElephantLine == null)
            {
                theElephantLine = (Item)logic.GetItemByName("elephant/elephant_line");
            }
            if (theElephantGone == null)
            {
                theElephantGone = (Item)logic.GetItemByName("elephant/elephant_gone");
            }
            if (theStatue == null)
            {
                theStatue = (Item)logic.GetItemByName("altar/statue");
            }
            if (theStatueSnake == null)
            {
                theStatueSnake = (Item)logic.GetItemByName("altar/statue_snake");
            }
            if (theSeesaw == null)
            {
                theSeesaw = (Item)logic.GetItemByName("amusement/seesaw");
            }
            if (theSeesawShovel == null)
            {
                theSeesawShovel = (Item)logic.GetItemByName("amusement/seesaw_shovel");
            }
            if (theTap == null)
            {
                theTap = (Item)logic.GetItemByName("elephant/tap");
            }
            if (theTapElectricity == null)
            {
                theTapElectricity = (Item)logic.GetItemByName("elephant/tap_electricity");
            }
            if (theFifi1 == null)
            {
                theFifi1 = (Item)logic.GetItemByName("bazar/fifi_primary");
            }
            if (theFifi2 == null)
            {
                theFifi2 = (Item)logic.GetItemByName("bazar/fifi_secondary");
            }
            if (theFifiGone == null)
            {
                theFifiGone = (Item)logic.GetItemByName("bazar/fifi_gone");
            }
            if (theRake1 == null)
            {
                theRake1 = (Item)logic.GetItemByName("bazar/rake_primary");
            }
            if (theRakeGround == null)
            {
                theRakeGround = (Item)logic.GetItemByName("bazar/rake_ground");
            }
            if (theFifiHideout == null)
            {
                theFifiHideout = (Item)logic.GetItemByName("bazar/hideout");
            }
            if (theLine == null)
            {
                theLine = (Item)logic.GetItemByName("elephant/line");
            }
            if (theBlades == null)
            {
                theBlades = (Item)logic.GetItemByName("bazar/blades");
            }
            if (theMotherActor == null)
            {
                theMotherActor = (Actor)logic.GetActorByName("mother");
            }
            if (theFifiActor == null)
            {
                theFifiActor = (Actor)logic.GetActorByName("fifi");
            }
            if (theFakirActor == null)
            {
                theFakirActor = (Actor)logic.GetActorByName("amusement/fakir");
            }
            if (theFakirBalloonActor == null)
            {
                theFakirBalloonActor = (Actor)logic.GetActorByName("amusement/fakir_balloon");
            }
        }
    }
}
