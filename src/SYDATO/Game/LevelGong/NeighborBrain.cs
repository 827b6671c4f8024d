/*
 * Moves the neighbor around a loop of five stations (rickshaw, head-banging spot, gong, hotdog
 * shop and jade), acting on whichever of each item and its _manip variant GetFirstExistingEntity
 * returns. A manip variant adds extra actions, such as shouts, repairs, trick markers and switches
 * back to the plain item, before the next station. At the gong, the Elvis actor's action script
 * uses the gong and then sets this script to FinishGongState, while MayHandleCommand holds
 * commands other than "gong" as Later. At a manip rickshaw the neighbor stays inactive until
 * olgaFightEvent fires.
 */
using System;
using UnityEngine;
using SYDATO.Game.Logic;
using SYDATO.Core;

namespace SYDATO.Game.LevelGong
{
    public class NeighborBrain : NeighborSYDATO2
    {
        [NonSerialized]
        private Item theRickshaw;
        [NonSerialized]
        private Item theRickshawManip;
        [NonSerialized]
        private Item theHeadBanging;
        [NonSerialized]
        private Item theHeadBangingManip;
        [NonSerialized]
        private Item theGong;
        [NonSerialized]
        private Item theGongManip;
        [NonSerialized]
        private Item theHotdog;
        [NonSerialized]
        private Item theHotdogManip;
        [NonSerialized]
        private Item theJade;
        [NonSerialized]
        private Item theJadeManip;
        [NonSerialized]
        private Item theVase;
        [NonSerialized]
        private Item theVaseManip;
        [NonSerialized]
        private Item theJadeDummy;
        [NonSerialized]
        private Actor theElvisActor;

        /// <summary>
        /// Commands other than "gong" get the base answer, which is turned into Later while the
        /// gong sequence is running. A "gong" command ignores that override: it is Yes only if it
        /// may execute and ShouldInterruptJobs allows leaving for its destination room, and Later
        /// otherwise.
        /// </summary>
        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            bool handlesGong = cmd.Name.EqualsIgnoreCase("gong");
            HandleAbleTag handleAbleTag = base.MayHandleCommand(theBrain, cmd);
            BrainScriptBase.State currentState = GetState();
            if (currentState == WaitForElvisFinishedState ||
                currentState == FinishGongState)
            {
                handleAbleTag = HandleAbleTag.Later;
            }
            if (cmd.MayExecute(theBrain))
            {
                if (handlesGong)
                {
                    if (!theBrain.ShouldInterruptJobs(cmd.GetDestinationRoom()))
                    {
                        return HandleAbleTag.Later;
                    }
                    return HandleAbleTag.Yes;
                }
                return handleAbleTag;
            }

            if (!handlesGong)
            {
                return handleAbleTag;
            }
            else
            {
                return HandleAbleTag.Later;
            }
        }

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            base.HandleCommand(theBrain, cmd);

            // After the base handling, a gong command skips straight to FinishGongState, the same
            // state that Elvis's callback job would set.
            if (cmd.Name.EqualsIgnoreCase("gong"))
            {
                SetState(FinishGongState, false);
            }
        }

        protected override void InitState(ActorBrain theBrain)
        {
            base.InitState(theBrain);
            AssignCachedItems();
            // Each run starts with no trick camera recorded as enabled; the flag is set where a
            // trick begins and is passed to AddTrickEnd in FinishGongState.
            didEnableTrickCam = false;
            SetState(GoToRickshawState, false);
        }
        private void GoToRickshawState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theRickshaw.Icon);
            // MovingToObject returns true while the neighbor is still walking, so this state is
            // re-entered until arrival, and only then are actions queued.
            if (MovingToObject(theBrain, theRickshaw))
            {
            }
            else
            {
                Item firstExistingEntity2 = GetFirstExistingEntity(theRickshaw, theRickshawManip) as Item;
                var theActionScript = new ActionScript(theBrain);
                // A manip rickshaw makes the neighbor inactive and opens a trick, with the camera
                // following the AutoTrickCam option, then waits for the fight; a plain one is just
                // used before moving on.
                if (firstExistingEntity2 == theRickshawManip)
                {
                    theBrain.IsInactive = true;
                    didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                    theActionScript.AddTrickBegin(didEnableTrickCam);
                    theActionScript.AddAction(firstExistingEntity2, "use");
                    theActionScript.Execute(WaitForOlgaFightState);
                }
                else
                {
                    theActionScript.AddAction(firstExistingEntity2, "use");
                    theActionScript.Execute(GoToHeadBangState);
                }
            }
        }

        private void WaitForOlgaFightState(ActorBrain theBrain)
        {
            // Kept inactive on every call, with the hurt bubble, until olgaFightEvent is seen;
            // CheckAndReset consumes the event, so it triggers this only once.
            theBrain.IsInactive = true;
            logic.SetActorBubble(theBrain, "o_hurt_n");
            if (olgaFightEvent.CheckAndReset())
            {
                theBrain.IsInactive = false;                
                var action = new ActionScript(theBrain);
                action.AddShout(ShoutCategory.Light, false, true);
                action.Execute(RepairRickshawState);
            }
        }

        private void RepairRickshawState(ActorBrain theBrain)
        {
            RunRepairObjectActions(theBrain, theRickshawManip, theRickshaw, "repair", GoToHeadBangState);
        }
        private void GoToHeadBangState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theHeadBanging.Icon);
            if (MovingToObject(theBrain, theHeadBanging))
            {
                return;
            }
            else
            {
                var actionScript = new ActionScript(theBrain);
                // Whichever variant exists is used, and a plain one leads straight on to the gong.
                Item hbTarget = GetFirstExistingEntity(theHeadBanging, theHeadBangingManip) as Item;
                actionScript.AddAction(hbTarget, "use");
                if (hbTarget == theHeadBangingManip)
                {
                    actionScript.AddShout(ShoutCategory.Medium, false, true);
                    actionScript.AddAction(theHeadBangingManip, "repair");
                    actionScript.AddMakeTrick();
                    actionScript.AddSwitchObject(theHeadBangingManip, theHeadBanging);
                }
                actionScript.Execute(GoToGongState);
            }
        }
        private void GoToGongState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theGong.Icon);
            Item gongTarget = GetFirstExistingEntity(theGong, theGongManip) as Item;            
            // The gong actions run on Elvis's brain, not the neighbor's. This script is rebuilt on
            // every call while the neighbor is still entering and is executed only once it has
            // entered.
            var actionScriptElvis = new ActionScript(theElvisActor.Brain);
            if (gongTarget == theGongManip)
            {
                didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                actionScriptElvis.AddTrickBegin(didEnableTrickCam);
            }
            if (EnteringObject(theBrain, gongTarget))
            {               

            }
            else
            {
                actionScriptElvis.AddAction(gongTarget, "use");
                // Elvis's last job sets this brain script to FinishGongState, which is how the
                // neighbor leaves WaitForElvisFinishedState.
                actionScriptElvis.AddJob(CreateSetBrainScriptStateCBJob(theBrain, FinishGongState));
                actionScriptElvis.Execute();
                SetState(WaitForElvisFinishedState, false);                
            }
        }

        private void WaitForElvisFinishedState(ActorBrain theBrain)
        {
            // Only refreshes the bubble; leaving this state depends on Elvis's callback job or on
            // a "gong" command through HandleCommand.
            logic.SetActorBubble(theBrain, theGong.Icon);
        }

        private void FinishGongState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theGong.Icon);
            var actionScript = new ActionScript(theBrain);
            Item gongTarget = GetFirstExistingEntity(theGong, theGongManip) as Item;
            // The gong target is read again here, so the leave and any repair follow whichever
            // variant exists now rather than the one present when the neighbor entered.
            actionScript.AddLeave(gongTarget);
            if (gongTarget == theGongManip)
            {
                actionScript.AddShout(ShoutCategory.HighSYDATO2, false, true);
                // Closes the trick camera only if GoToGongState opened it, then clears the flag.
                actionScript.AddTrickEnd(didEnableTrickCam);
                didEnableTrickCam = false;
                actionScript.AddAction(theGongManip, "repair");
                actionScript.AddSwitchObject(theGongManip, theGong);
            }
            actionScript.Execute(GoToHotdogState);
        }

        private void GoToHotdogState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theHotdog.Icon);
            if (MovingToObject(theBrain, theHotdog))
            {
                return;
            }
            else
            {
                var actionScript = new ActionScript(theBrain);
                Item target = GetFirstExistingEntity(theHotdog, theHotdogManip) as Item;
                // The neighbor looks around before using the hotdog shop; a manip shop adds a
                // shout, a trick and a switch back, but no repair action.
                actionScript.AddAction(theBrain.Entity, "lookaround");
                actionScript.AddAction(target, "use");
                if (target == theHotdogManip)
                {
                    actionScript.AddShout(ShoutCategory.Medium, false, true);
                    actionScript.AddMakeTrick();
                    actionScript.AddSwitchObject(theHotdogManip, theHotdog);
                }
                actionScript.Execute(GoToJadeState);
            }
        }
        private void GoToJadeState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theJade.Icon);
            if (MovingToObject(theBrain, theJade))
            {
                return;
            }
            else
            {
                Item jadeTarget = GetFirstExistingEntity(theJade, theJadeManip) as Item;
                Item vaseTarget = GetFirstExistingEntity(theVase, theVaseManip) as Item;
                var actionScript = new ActionScript(theBrain);
                if (jadeTarget == theJade)
                {
                    // With the plain jade, its look animation plays at once, while the queued
                    // actions look at the dummy item and then play its ms animation.
                    theJade.PlayAnimByName("look");
                    actionScript.AddAction(theJadeDummy, "look");
                    actionScript.AddPlayAnim(theJade, "ms");
                }
                else
                {
                    // With the manip jade, a manip vase gives the long crash and a heavy shout;
                    // otherwise the jade crashes into the plain vase with a light shout. Either
                    // way the jade is repaired and switched back, and the vase is switched back
                    // only if it was the manip one.
                    if (vaseTarget == theVaseManip)
                    {
                        actionScript.AddPlayAnim(theJadeManip, "crash_long");
                        actionScript.AddAction(theVaseManip, "crash_long");
                        actionScript.AddShout(ShoutCategory.Heavy, false, true);
                    }
                    else
                    {
                        actionScript.AddPlayAnim(theJadeManip, "crash");
                        actionScript.AddAction(theVase, "crash");
                        actionScript.AddShout(ShoutCategory.Light, false, true);
                    }
                    actionScript.AddAction(jadeTarget, "repair");
                    actionScript.AddMakeTrick();
                    actionScript.AddSwitchObject(theJadeManip, theJade);
                    if (vaseTarget == theVaseManip)
                    {
                        actionScript.AddSwitchObject(theVaseManip, theVase);
                    }
                }
                // The jade is the last station, so the loop restarts at the rickshaw.
                actionScript.Execute(GoToRickshawState);
            }
        }

        /// <summary>
        /// Lookups by name run only for null fields, so references cached on an earlier InitState
        /// are reused.
        /// </summary>
        private void AssignCachedItems()
        {
            if (theRickshaw == null)
            {
                theRickshaw = logic.GetItemByName("groundleft/rickshaw");
            }
            if (theRickshawManip == null)
            {
                theRickshawManip = logic.GetItemByName("groundleft/rickshaw_manip");
            }
            if (theHeadBanging == null)
            {
                theHeadBanging = logic.GetItemByName("groundleft/headbanging");
            }
            if (theHeadBangingManip == null)
            {
                theHeadBangingManip = logic.GetItemByName("groundleft/headbanging_manip");
            }
            if (theGong == null)
            {
                theGong = logic.GetItemByName("wallleft/gong");
            }
            if (theGongManip == null)
            {
                theGongManip = logic.GetItemByName("wallleft/gong_manip");
            }
            if (theHotdog == null)
            {
                theHotdog = logic.GetItemByName("wallright/hotdogshop");
            }
            if (theHotdogManip == null)
            {
                theHotdogManip = logic.GetItemByName("wallright/hotdogshop_manip");
            }
            if (theJade == null)
            {
                theJade = logic.GetItemByName("groundright/jade");
            }
            if (theJadeManip == null)
            {
                theJadeManip = logic.GetItemByName("groundright/jade_manip");
            }

            if (theJadeDummy == null)
            {
                theJadeDummy = logic.GetItemByName("groundright/jadedummy");
            }
            if (theVase == null)
            {
                theVase = logic.GetItemByName("groundright/vase");
            }
            if (theVaseManip == null)
            {
                theVaseManip = logic.GetItemByName("groundright/vase_manip");
            }

            if (theElvisActor == null)
            {
                theElvisActor = logic.GetActorByName("wallleft/elvis");
            }
        }
    }

}
