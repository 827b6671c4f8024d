/*
 * Runs the neighbor's routine for this level as a state machine in which each state method queues
 * an ActionScript and names the state to run after it. Each tick, Run checks two events before the
 * base logic runs. When one fires, Run saves the current state so it can be resumed after the
 * repair, then switches to a discovery state. The routine sits on the sofa several times, fetches
 * a beer, and goes back to the sofa. If the beer taken was the laxative one, the next counted sit
 * sends the neighbor running to the toilet, and from there back to the beer.
 */
using System;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelSofa
{
    public class NeighborBrain : NeighborSYDATO1
    {
        [NonSerialized]
        private Item theSofa;

        [NonSerialized]
        private Item theSofaBroken;

        [NonSerialized]
        private Item theBeer;

        [NonSerialized]
        private Item theBeerLaxative;

        /// <summary>
        /// Set on every beer pickup: true only when the laxative variant was the one taken, false
        /// otherwise.
        /// </summary>
        [NonSerialized]
        private bool isBeerLaxative;

        /// <summary>
        /// Counts sofa visits and picks the sit animation: 0 and 4 give sit_beer, 1 gives sit_remo,
        /// and 2, 3 and 5 onward give plain sit.
        /// </summary>
        [NonSerialized]
        private int beerCycle;

        /// <summary>
        /// Counts completed sits. Above 4 the neighbor fetches a beer, and a value of exactly 1
        /// arms the laxative reaction.
        /// </summary>
        [NonSerialized]
        private int sittingTime;

        public override bool Run(ActorBrain theBrain)
        {
            // If both events fire in the same tick, the microwave check runs second and wins, and
            // postRepairMicroWaveState then holds the antenna discovery state.
            if (antennaTwistedEvent.CheckAndReset())
            {
                postRepairAntennaState = GetState();
                SetState(new BrainScriptBase.State(DiscoverTwistedAntennaState));
            }
            if (microwaveDirtyEvent.CheckAndReset())
            {
                postRepairMicroWaveState = GetState();
                SetState(new BrainScriptBase.State(GoToDirtyMicrowaveState));
            }
            return base.Run(theBrain);
        }

        protected override void InitState(ActorBrain theBrain)
        {
            base.InitState(theBrain);
            // Lookups must happen before SetState, because every state method dereferences these
            // items, for example theSofa.Icon.
            AssignCachedItems();
            isBeerLaxative = false;
            sittingTime = beerCycle = 0;
            SetState(new BrainScriptBase.State(GoToSofaState));
        }

        private void GoToSofaState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theSofa.Icon);
            // Whichever sofa variant currently exists decides the branch below.
            Item item = GetFirstExistingEntity(new GameEntity[] {theSofa, theSofaBroken}) as Item;

            if (!BrainScriptBase.EnteringObject(theBrain, item))
            {
                ActionScript script = new ActionScript(theBrain);
                script.IsStoppable = true;

                // The broken-sofa trick cannot be stopped. It swaps the broken sofa back to the
                // intact one and resets beerCycle. The early return skips the beerCycle increment
                // and leaves sittingTime untouched.
                if (item == theSofaBroken)
                {
                    script.IsStoppable = false;
                    script.AddAction(theSofaBroken, "fall", false);
                    script.AddLeave(theSofaBroken);
                    script.AddShout(ShoutCategory.Medium, false, true);
                    script.AddMakeTrick(TrickCallbackFlag.NoGrumbleAnim);
                    script.AddSwitchObject(theSofaBroken, theSofa);
                    beerCycle = 0;
                    script.Execute();
                    return;
                }

                // Checked before sittingTime is incremented. After a laxative beer, the first sit
                // raises sittingTime from 0 to 1, and the next call takes this branch. The trick
                // camera begun here is ended in RunToToiletState.
                if (isBeerLaxative && sittingTime == 1)
                {
                    // Stored in a field because the matching AddTrickEnd call runs in a later
                    // state.
                    didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                    script.AddTrickBegin(didEnableTrickCam, TrickCallbackFlag.DontPauseWoody | TrickCallbackFlag.NoGrumbleAnim);
                    script.AddAction(theSofa, "surprise", false);
                    script.AddLeave(theSofa);
                    script.AddAction(theBrain.Entity, "spit", false);
                    script.Execute(new BrainScriptBase.State(RunToToiletState));
                } else
                {
                    switch (beerCycle)
                    {
                        case 1:
                            script.AddStoppableAction(theSofa, "sit_remo", false);
                            break;
                        case 0:
                        case 4:
                            script.AddStoppableAction(theSofa, "sit_beer", false);
                            break;
                        default:
                            script.AddStoppableAction(theSofa, "sit", false);
                            break;
                    }
                    sittingTime++;
                    // Example: starting from 0, the fifth sit makes sittingTime 5 and moves on to
                    // the beer; the first four re-run this state.
                    if (sittingTime > 4)
                    {
                        script.Execute(new BrainScriptBase.State(GoToBeerState));
                    } else
                    {
                        script.Execute();
                    }
                }
                beerCycle++;
            } else
            {
                // While EnteringObject still returns true, both counters are held at zero, so each
                // arrival at the sofa restarts the sit sequence.
                beerCycle = 0;
                sittingTime = 0;
            }
        }

        private void GoToBeerState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theBeer.Icon);
            if (!BrainScriptBase.MovingToObject(theBrain, theBeer))
            {
                ActionScript script = new ActionScript(theBrain);
                // The neighbor walks to theBeer, but the taken variant decides isBeerLaxative, so
                // a normal beer clears an earlier laxative flag.
                Item item = GetFirstExistingEntity(new GameEntity[] {theBeer, theBeerLaxative}) as Item;
                isBeerLaxative = item == theBeerLaxative;
                script.AddAction(item, "take", false);
                script.Execute(new BrainScriptBase.State(GoToSofaState));
            }
        }

        private void RunToToiletState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theToilet.Icon);
            theBrain.SetMoveType(MoveType.RunToToilet);
            if (!BrainScriptBase.MovingToObject(theBrain, theToilet))
            {
                // The running gait lasts only the trip and reverts to walking on arrival.
                theBrain.SetMoveType(MoveType.Walk);
                Item item = GetFirstExistingEntity(new GameEntity[] {theToilet, theToiletStuffed}) as Item;
                InventoryItem inventoryItemByName = thePaperHolder.Inventory.GetItemByName("toiletpaper");
                ActionScript script = new ActionScript(theBrain);

                if (item == theToiletStuffed)
                {
                    if (theToiletStuffed.HasAction("anger"))
                    {
                        script.AddAction(theToiletStuffed, "anger", false);
                    }
                    script.AddShout(ShoutCategory.Medium, false, true);
                    script.AddAction(theToiletStuffed, "clean", false);
                    script.AddSwitchObject(theToiletStuffed, theToilet);
                    // After the clean-up swap, the neighbor enters and uses the restored toilet
                    // rather than the stuffed one.
                    item = theToilet;
                }

                script.AddEnter(item);
                // The paper branch needs both a named inventory entry and a count above zero. A
                // missing entry or a count of 0 takes the no-paper branch, which ends in a heavy
                // shout.
                if (inventoryItemByName != null && thePaperHolder.Inventory.GetCount(inventoryItemByName) > 0)
                {
                    script.AddAction(item, "shit_with_paper", false);
                    script.AddAction(item, "grabpaper", false);
                    script.AddLeave(item);
                } else
                {
                    script.AddAction(item, "shit_without_paper", false);
                    script.AddAction(item, "nopaper", false);
                    script.AddLeave(item);
                    script.AddShout(ShoutCategory.Heavy, false, true);
                }
                script.AddTrickEnd(didEnableTrickCam, TrickCallbackFlag.None);
                // Cleared so a later trick cannot end the camera a second time.
                didEnableTrickCam = false;
                script.Execute(new BrainScriptBase.State(GoToBeerState));
            }
        }

        private void AssignCachedItems()
        {
            // Each lookup runs only while its field is null, so repeated InitState calls reuse
            // earlier results.
            if (theSofa == null)
            {
                theSofa = logic.GetItemByName("lir/sofa");
            }

            if (theSofaBroken == null)
            {
                theSofaBroken = logic.GetItemByName("lir/sofa_broken");
            }

            if (theBeer == null)
            {
                theBeer = logic.GetItemByName("kit/beer");
            }

            if (theBeerLaxative == null)
            {
                theBeerLaxative = logic.GetItemByName("kit/laxativebeer");
            }
        }
    }
}
