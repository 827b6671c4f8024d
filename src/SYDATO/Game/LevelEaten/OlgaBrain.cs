/*
 * Runs an actor named Olga through a fixed route driven by three trigger events: "boat", "bull"
 * and "leave". Incoming commands mark these events, and her states consume them with
 * CheckAndReset. She boards whichever picnic item exists and waits for "leave". After the manip
 * picnic variant she also goes through the water and fights the neighbor. She then goes to the
 * bull ride and waits there for "bull". If the controls manip is present she crashes the ride and
 * fights the neighbor; otherwise she uses it. Both outcomes end in a workout at the water, from
 * which a new "boat" or "bull" event restarts the route. The events are created in InitState,
 * which must run before any command is handled.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelEaten
{
    public class OlgaBrain : BrainScriptBase
    {
        [NonSerialized]
        private Item thePicnic;

        [NonSerialized]
        private Item thePicnicManip;

        [NonSerialized]
        private Item theWater;

        [NonSerialized]
        private Item theWater2;

        [NonSerialized]
        private Item theBullRideOlga;

        [NonSerialized]
        private Item theControlsManip;

        [NonSerialized]
        private Actor theNeighborActor;

        [NonSerialized]
        private Actor theWoodyActor;

        [NonSerialized]
        private TriggerEvent gotoBoatEvent;

        [NonSerialized]
        private TriggerEvent gotoBullEvent;

        [NonSerialized]
        private TriggerEvent leaveEvent;

        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            // An executable command is accepted even if no event matches it. A command that
            // matches an event but cannot execute yet is deferred with Later. Anything else is
            // refused.
            bool eventsHappened = gotoBoatEvent.MayHandle(cmd) || gotoBullEvent.MayHandle(cmd) || leaveEvent.MayHandle(cmd);
            if (cmd.MayExecute(theBrain))
            {
                return HandleAbleTag.Yes;
            }
            else if (eventsHappened)
            {
                return HandleAbleTag.Later;
            }
            else
            {
                return HandleAbleTag.No;
            }
        }

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            // Every command is passed to all three events before it executes, so the states can
            // later poll whichever event it matched.
            gotoBoatEvent.Handle(cmd);
            gotoBullEvent.Handle(cmd);
            leaveEvent.Handle(cmd);
            cmd.Execute(theBrain);
        }

        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                Debug.Log("LevelOverboard: OlgaBrainscript.OnEnable()");
                if (_startInIdleState)
                {
                    Initialize(false, new State(IdleState));
                }
                else
                {
                    Initialize(false, new State(InitState));
                }
            }
        }

        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null)
            {
                logic = LogicController.Instance;
            }
            AssignCachedItems();
            // Each event is created only once, so re-entering InitState keeps any pending
            // triggers.
            if (gotoBoatEvent == null)
            {
                gotoBoatEvent = new TriggerEvent("boat");
            }
            if (gotoBullEvent == null)
            {
                gotoBullEvent = new TriggerEvent("bull");
            }
            if (leaveEvent == null)
            {
                leaveEvent = new TriggerEvent("leave");
            }
            SetState(new State(RunState));
        }

        private void RunState(ActorBrain theBrain)
        {
            // Both checks run and both consume their event. If both fired, the bull state is set
            // last.
            if (gotoBoatEvent.CheckAndReset())
            {
                SetState(new State(GoToBoatState));
            }
            if (gotoBullEvent.CheckAndReset())
            {
                SetState(new State(GoToBullRideState));
            }
        }

        private void GoToBoatState(ActorBrain theBrain)
        {
            // The plain picnic is preferred over the manip variant. If neither exists, the boat
            // leg is skipped for the bull ride.
            Item item = (GetFirstExistingEntity(thePicnic, thePicnicManip) as Item);
            if (item == null)
            {
                SetState(new State(GoToBullRideState));
            }
            else if (!MovingToObject(theBrain, item))
            {
                // While the player stands in the item's hot region she waits 2 seconds and then
                // tries again on a later pass.
                if (IsInHotRegion(theWoodyActor, item))
                {
                    theBrain.AddJob(WaitJob.CreateSecs(2f, true));
                }
                else
                {
                    ActionScript actionScript = new ActionScript(theBrain);
                    // The interactible-callback job is queued before she enters the item, and the
                    // script moves her to WaitInBoatState when it finishes.
                    actionScript.AddJob(CreateSetInteractibleCBJob(item));
                    actionScript.AddEnter(item);
                    actionScript.Execute(new State(WaitInBoatState));
                }
            }
        }

        private void WaitInBoatState(ActorBrain theBrain)
        {
            if (leaveEvent.CheckAndReset())
            {
                ActionScript actionScript = new ActionScript(theBrain);
                Item item = (GetFirstExistingEntity(thePicnic, thePicnicManip) as Item);
                actionScript.AddLeave(item);
                actionScript.AddJob(CreateSetInteractibleCBJob(item, true));
                // Only the manip variant sends her into and out of the second water item before
                // she fights the neighbor. The plain picnic leads straight to the bull ride.
                if (item != thePicnic)
                {
                    actionScript.AddEnter(theWater2);
                    actionScript.AddLeave(theWater2);
                    actionScript.Execute(new State(HurtNeighborAfterBoatState));
                }
                else
                {
                    actionScript.Execute(new State(GoToBullRideState));
                }
            }
        }

        private void HurtNeighborAfterBoatState(ActorBrain theBrain)
        {
            FightActor(theBrain, theNeighborActor, new State(GoToBullRideState));
        }

        private void GoToBullRideState(ActorBrain theBrain)
        {
            // The bull event is checked only after she has arrived, because of the short-circuit,
            // so it is not consumed while she is still walking. Until "bull" fires she waits at
            // the ride.
            if (!MovingToObject(theBrain, theBullRideOlga) && gotoBullEvent.CheckAndReset())
            {
                ActionScript actionScript = new ActionScript(theBrain);
                // If the controls manip is present she crashes the ride and fights the neighbor.
                // Otherwise she uses the ride normally.
                if (IsEntityPresent(theControlsManip))
                {
                    actionScript.AddAction(theBullRideOlga, "crash");
                    actionScript.Execute(new State(HurtNeighborAfterBullState));
                }
                else
                {
                    actionScript.AddAction(theBullRideOlga, "use");
                    actionScript.Execute(new State(WaitOnBullState));
                }
            }
        }

        private void WaitOnBullState(ActorBrain theBrain)
        {
            // Passes straight through to the workout.
            SetState(new State(GoToWorkOutState));
        }

        private void HurtNeighborAfterBullState(ActorBrain theBrain)
        {
            FightActor(theBrain, theNeighborActor, new State(GoToWorkOutState));
        }

        private void GoToWorkOutState(ActorBrain theBrain)
        {
            // Pending events are checked first, so a "boat" or "bull" trigger pulls her out of the
            // workout.
            if (gotoBoatEvent.CheckAndReset())
            {
                SetState(new State(GoToBoatState));
            }
            if (gotoBullEvent.CheckAndReset())
            {
                SetState(new State(GoToBullRideState));
            }
            // The workout animation is started only once she has reached the water and it is not
            // already playing, so a running loop is not restarted.
            if (!MovingToObject(theBrain, theWater) && !theBrain.Entity.CurrentAnimName.EqualsIgnoreCase("olga_workout"))
            {
                theBrain.Entity.PlayAnimByName("olga_workout", 0);
            }
        }

        private void AssignCachedItems()
        {
            if (thePicnic == null)
            {
                thePicnic = logic.GetItemByName("bottomright/picnic");
            }
            if (thePicnicManip == null)
            {
                thePicnicManip = logic.GetItemByName("bottomright/picnic_manip");
            }
            if (theWater == null)
            {
                theWater = logic.GetItemByName("bottomright/water");
            }
            if (theWater2 == null)
            {
                theWater2 = logic.GetItemByName("bottomright/water2");
            }
            if (theBullRideOlga == null)
            {
                theBullRideOlga = logic.GetItemByName("bottomleft/bullride_olga");
            }
            if (theControlsManip == null)
            {
                theControlsManip = logic.GetItemByName("bottomleft/bullride_controls_manip");
            }
            if (theNeighborActor == null)
            {
                theNeighborActor = logic.GetActorByName("neighbor");
            }
            if (theWoodyActor == null)
            {
                // The player actor is what the code refers to as Woody, and its position can block
                // boarding the picnic item.
                theWoodyActor = logic.GetPlayer();
            }
        }
    }
}
