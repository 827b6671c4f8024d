/*
 * Runs the neighbor's routine for this level as a state machine in which each state method queues
 * an ActionScript and names its successor. Run diverts to a slip state whenever the ground banana
 * event fires. The normal loop runs from coffee to the folding chair, takes the watering can to
 * the flower, puts the can back, and returns to coffee. The toothbrush is reached at the start and
 * after soiled coffee. Several items have a swapped trick variant. GetFirstExistingEntity picks
 * the variant, its branch plays the trick, and most branches swap the item back. Two flags carry
 * results across states: whether the can was poisoned, and whether the flower is dead.
 */
using System;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelSuntan
{
    public class NeighborBrain : NeighborSYDATO1
    {
        [NonSerialized]
        private Item theToothBrush;

        [NonSerialized]
        private Item theShoeBrush;

        [NonSerialized]
        private Item theCoffeeMaker;

        [NonSerialized]
        private Item theCoffeeMakerSoil;

        [NonSerialized]
        private Item theFoldingChair;

        [NonSerialized]
        private Item theFoldingChairPins;

        [NonSerialized]
        private Item theSunShade;

        [NonSerialized]
        private Item theSunShadeClosed;

        [NonSerialized]
        private Item theLotion;

        [NonSerialized]
        private Item theHoneyLotion;

        [NonSerialized]
        private Item theWateringCan;

        [NonSerialized]
        private Item theWateringCanPoison;

        [NonSerialized]
        private Item theFlower;

        [NonSerialized]
        private Item theDeadFlower;

        /// <summary>
        /// Set on every can pickup from the variant actually taken, and read when the neighbor
        /// reaches the flower.
        /// </summary>
        [NonSerialized]
        private bool isWaterPoisoned;

        /// <summary>
        /// Once true, GoToFoldingChairState returns to coffee instead of the can. Because the can
        /// is back in place by then, the routine keeps alternating between coffee and the chair.
        /// </summary>
        [NonSerialized]
        private bool isFlowerDead;

        public override bool Run(ActorBrain theBrain)
        {
            // The subject passed here is the one most recently recorded by the trigger handler.
            // The slip state replaces whatever state was running.
            if (groundBananaEvent.CheckAndReset())
            {
                PrepareSlipOnGroundState(theBrain, logic.TheTriggerHandler.MostRecentTriggeredSubject, null);
                SetState(new BrainScriptBase.State(SlipOnGroundState));
            }
            return base.Run(theBrain);
        }

        protected override void InitState(ActorBrain theBrain)
        {
            base.InitState(theBrain);
            AssignCachedItems();
            isFlowerDead = isWaterPoisoned = false;
            SetState(new BrainScriptBase.State(GoToToothBrushState));
        }

        private void GoToToothBrushState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theToothBrush.Icon);
            // The neighbor heads for whichever brush variant exists.
            Item item = GetFirstExistingEntity(new GameEntity[] {theToothBrush, theShoeBrush}) as Item;

            if (!BrainScriptBase.MovingToObject(theBrain, item))
            {
                // Resets the RunToToilet gait queued after soiled coffee, so that run lasts only
                // the trip to the brush.
                theBrain.SetMoveType(MoveType.Walk);
                ActionScript script = new ActionScript(theBrain);
                script.AddAction(theBrain.Entity, "take3", false);
                script.AddPlayAnim(item, "empty", false);
                if (item == theShoeBrush)
                {
                    script.AddAction(theBrain.Entity, "brush_black_teeth", false);
                    script.AddAction(theBrain.Entity, "show_black_teeth", false);
                    script.AddShout(ShoutCategory.Standard, false, true);
                    script.AddMakeTrick(TrickCallbackFlag.None);
                    // The shoe-brush set is swapped back, so the brushing below always uses
                    // theToothBrush.
                    script.AddSwitchObject(theShoeBrush, theToothBrush);
                }
                script.AddStoppableAction(theBrain.Entity, "brush_teeth", false);
                script.AddAction(theBrain.Entity, "take3", false);
                script.AddPlayAnim(theToothBrush, "ms", false);
                script.Execute(new BrainScriptBase.State(GoToCoffeeMakerState));
            }
        }

        private void GoToCoffeeMakerState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theCoffeeMaker.Icon);
            ActionScript script = new ActionScript(theBrain);
            Item item = GetFirstExistingEntity(new GameEntity[] {theCoffeeMaker, theCoffeeMakerSoil}) as Item;

            if (!BrainScriptBase.MovingToObject(theBrain, item))
            {
                script.AddAction(item, "make_coffee", false);
                if (item == theCoffeeMakerSoil)
                {
                    script.AddAction(theBrain.Entity, "drink_soil_coffee", false);
                    script.AddAction(theBrain.Entity, "spit", false);
                    script.AddMakeTrick(TrickCallbackFlag.None);
                    script.AddSwitchObject(theCoffeeMakerSoil, theCoffeeMaker);
                    // The gait changes when the script reaches this job, after the swap, and the
                    // next state is the toothbrush rather than the chair.
                    script.AddJob(CreateSetMoveTypeCBJob(MoveType.RunToToilet));
                    script.Execute( new BrainScriptBase.State(GoToToothBrushState));
                } else
                {
                    script.AddAction(theBrain.Entity, "drink_coffee", false);
                    // Either can variant being present counts. The can is absent only while it is
                    // being carried, between GoGetWateringCanState and GoPutWateringCanState.
                    if (IsEntityPresent(theWateringCan) || IsEntityPresent(theWateringCanPoison))
                    {
                        script.Execute(new BrainScriptBase.State(GoToFoldingChairState));
                    } else
                    {
                        script.Execute(new BrainScriptBase.State(GoGetWateringCanState));
                    }
                }
            }
        }

        private void GoToFoldingChairState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theFoldingChair.Icon);
            ActionScript script = new ActionScript(theBrain);
            Item item = GetFirstExistingEntity(new GameEntity[] {theFoldingChair, theFoldingChairPins}) as Item;

            if (!BrainScriptBase.MovingToObject(theBrain, item))
            {
                // The pins branch goes on to the repair state instead of the coffee or
                // watering-can choice below, and it does not swap the chair here.
                if (item == theFoldingChairPins)
                {
                    script.AddAction(item, "sunbath", false);
                    script.AddAction(theBrain.Entity, "hurt", false);
                    script.AddShout(ShoutCategory.Standard, false, true);
                    script.AddMakeTrick(TrickCallbackFlag.None);
                    script.Execute(new BrainScriptBase.State(RepairFoldingChairState));
                } else
                {
                    // The lotion choice applies only when this check reports the sunshade against
                    // its closed variant. Otherwise the neighbor just sunbathes.
                    if (HasEntityBeenReplaced(theSunShade, theSunShadeClosed))
                    {
                        Item lotion = GetFirstExistingEntity(new GameEntity[] {theLotion, theHoneyLotion}) as Item;
                        // The honey branch plays the bee attack and swaps the lotion back, but it
                        // queues no stoppable sunbath.
                        if (lotion == theHoneyLotion)
                        {
                            script.AddAction(theFoldingChair, "sunbath_cream_sweet", false);
                            script.AddAction(theFoldingChair, "beeattack", false);
                            script.AddAction(theBrain.Entity, "hurt", false);
                            script.AddShout(ShoutCategory.Heavy, false, true);
                            script.AddMakeTrick(TrickCallbackFlag.None);
                            script.AddSwitchObject(theHoneyLotion, theLotion);
                        } else
                        {
                            script.AddAction(theFoldingChair, "sunbath_cream", false);
                            script.AddStoppableAction(item, "sunbath", false);
                        }
                    } else
                    {
                        script.AddStoppableAction(item, "sunbath", false);
                    }

                    // Example: with a live flower the next state is the watering can. After a
                    // poisoned watering, the next state is coffee.
                    if (isFlowerDead)
                    {
                        script.Execute(new BrainScriptBase.State(GoToCoffeeMakerState));
                    } else
                    {
                        script.Execute(new BrainScriptBase.State(GoGetWateringCanState));
                    }
                }
            }
        }

        private void RepairFoldingChairState(ActorBrain theBrain)
        {
            // Queues the repair from the pinned chair to the normal one. The state is then set
            // straight back to the chair, which on the next pass finds the intact variant.
            RunRepairObjectActions(theBrain, theFoldingChairPins, theFoldingChair, "repair", null, true, true);
            SetState(new BrainScriptBase.State(GoToFoldingChairState));
        }

        private void GoGetWateringCanState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theWateringCan.Icon);
            ActionScript script = new ActionScript(theBrain);
            // The walk can be interrupted, but once the neighbor arrives the pickup runs
            // unstoppable.
            IsStoppable = true;

            if (!BrainScriptBase.MovingToObject(theBrain, theWateringCan))
            {
                IsStoppable = false;
                Item item = GetFirstExistingEntity(new GameEntity[] {theWateringCan, theWateringCanPoison}) as Item;
                // The neighbor walks toward theWateringCan, but the existing variant decides the
                // flag, and that variant is the one removed.
                isWaterPoisoned = item == theWateringCanPoison;
                script.AddAction(theBrain.Entity, "take_low", false);
                script.AddRemoveObject(item);
                script.Execute(new BrainScriptBase.State(GoToFlowerState));
            }
        }

        private void GoPutWateringCanState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theWateringCan.Icon);
            ActionScript script = new ActionScript(theBrain);
            IsStoppable = true;

            if (!BrainScriptBase.MovingToObject(theBrain, theWateringCan))
            {
                IsStoppable = false;
                script.AddAction(theBrain.Entity, "take_low", false);
                // Only the clean can is put back in the bal room, so a poisoned can is removed at
                // pickup and comes back clean.
                script.AddAddObject(theWateringCan, logic.GetRoomByName("bal"), theWateringCan.SpriteOrderLayer);
                script.Execute(new BrainScriptBase.State(GoToCoffeeMakerState));
            }
        }

        private void GoToFlowerState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theFlower.Icon);
            ActionScript script = new ActionScript(theBrain);
            // The neighbor walks to whichever flower variant exists, so a dead flower is still
            // visited on later trips.
            Item item = GetFirstExistingEntity(new GameEntity[] {theFlower, theDeadFlower}) as Item;
            IsStoppable = true;

            if (!BrainScriptBase.MovingToObject(theBrain, item))
            {
                IsStoppable = false;
                if (isWaterPoisoned)
                {
                    script.AddAction(theBrain.Entity, "water_to_death", false);
                    script.AddSwitchObject(theFlower, theDeadFlower);
                    script.AddShout(ShoutCategory.Standard, false, true);
                    script.AddMakeTrick(TrickCallbackFlag.None);
                    // Set while the script is being queued rather than when it plays, so the flag
                    // is already true before the watering animation runs.
                    isFlowerDead = true;
                    script.Execute(new BrainScriptBase.State(GoPutWateringCanState));
                } else
                {
                    script.AddAction(theBrain.Entity, "water", false);
                    script.Execute(new BrainScriptBase.State(GoPutWateringCanState));
                }
            }
        }

        private void AssignCachedItems()
        {
            // Each lookup runs only while its field is null, so repeated InitState calls reuse
            // earlier results. Every state reads these items, for example their Icon, so the
            // lookups must finish before the first state runs.
            if (theToothBrush == null)
            {
                theToothBrush = logic.GetItemByName("toi/toothbrushset");
            }

            if (theShoeBrush == null)
            {
                theShoeBrush = logic.GetItemByName("toi/shoebrushset");
            }

            if (theCoffeeMaker == null)
            {
                theCoffeeMaker = logic.GetItemByName("kit/coffeebox");
            }

            if (theCoffeeMakerSoil == null)
            {
                theCoffeeMakerSoil = logic.GetItemByName("kit/coffeebox_soil");
            }

            if (theFoldingChair == null)
            {
                theFoldingChair = logic.GetItemByName("bal/foldingchair");
            }

            if (theFoldingChairPins == null)
            {
                theFoldingChairPins = logic.GetItemByName("bal/foldingchair_pins");
            }

            if (theSunShade == null)
            {
                theSunShade = logic.GetItemByName("bal/sunshade");
            }

            if (theSunShadeClosed == null)
            {
                theSunShadeClosed = logic.GetItemByName("bal/sunshade_closed");
            }

            if (theLotion == null)
            {
                theLotion = logic.GetItemByName("bal/suncream");
            }

            if (theHoneyLotion == null)
            {
                theHoneyLotion = logic.GetItemByName("bal/suncream_sweet");
            }

            if (theWateringCan == null)
            {
                theWateringCan = logic.GetItemByName("bal/ewer");
            }

            if (theWateringCanPoison == null)
            {
                theWateringCanPoison = logic.GetItemByName("bal/ewer_poisoned");
            }

            if (theFlower == null)
            {
                theFlower = logic.GetItemByName("anc/flower");
            }

            if (theDeadFlower == null)
            {
                theDeadFlower = logic.GetItemByName("anc/deadflower");
            }
        }
    }
}
