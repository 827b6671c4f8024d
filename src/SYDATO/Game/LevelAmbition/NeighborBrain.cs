/*
 * Drives the neighbor through a fixed seven-step loop: fakir groove, shoe mat, a timed stay behind
 * the curtain, leaving, coal, ice cream machine, cow, and back to the groove. Each state sets the
 * neighbor's bubble and waits until MovingToObject returns false. It then builds an ActionScript
 * whose steps depend on which variant of the target GetFirstExistingEntity returns. An altered
 * variant (fuel, coal, dirt, open) adds a shout, a trick and a repair that switches the object
 * back to its normal variant. Items are cached once by AssignCachedItems. Commands are refused
 * inside the hideout and deferred while leaving it.
 */
using System;
using SYDATO.Game.Logic;
using UnityEngine;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

namespace SYDATO.Game.LevelAmbition
{
    public class NeighborBrain : NeighborSYDATO2
    {
        #region Neighbor's actions
        /// <summary>
        /// Mostly pairs of a normal and an altered variant of one object; the states compare these
        /// references to pick a branch.
        /// </summary>
        [NonSerialized]
        private Item theGroove,
            theGrooveFuel,
            theShoeMat,
            theShoeMatEmpty,
            theShoeMatCoal,
            theCurtain,
            theGully,
            theGullyOpen,
            theCoal,
            theHotCoal,
            theTrough,
            theTroughFuel,
            theIcecreamMachine,
            theIcecreamMachineDirt;
        /// <summary>
        /// The cow has two actor variants. The fakir supplies the first bubble icon and receives a
        /// queued spit job.
        /// </summary>
        [NonSerialized] private Actor theFakirActor,
            theCowActor,
            theCowOpenActor;
        [NonSerialized] private State postRunToMotherState;
        /// <summary>
        /// Editable in the inspector and converted to logic ticks each time InsideTadjMahalState
        /// runs.
        /// </summary>
        [SerializeField]
        private float tadjMahalTimeSeconds = 10.0f;

        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            // Inside the hideout, commands are refused outright. While leaving, they are answered
            // with Later. Every other state falls through to the base rules.
            State state = GetState();
            if (state == InsideTadjMahalState) return HandleAbleTag.No;
            else if (state == LeaveTadjMahalState) return HandleAbleTag.Later;

            return base.MayHandleCommand(theBrain, cmd);
        }

        protected override void InitState(ActorBrain theBrain)
        {
            // Base initialization runs first, then the trick-cam flag is reset and the cached
            // items are filled. The loop then starts at the fakir.
            base.InitState(theBrain);
            didEnableTrickCam = false;
            AssignCachedItems();
            SetState(GoToFakirState, false);
        }

        // 1) Go to fakir, burn at the groove, repair it if fuelled.
        private void GoToFakirState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theFakirActor.Icon);
            if (!MovingToObject(theBrain, theGroove)) {
                // The spit job is queued on the fakir's own brain, alongside the neighbor's
                // script.
                theFakirActor.Brain.AddJob(ActionJob.Create(theFakirActor, "spit"));
                ActionScript script = new ActionScript(theBrain);
                // "burn" runs on whichever groove variant is found. Only the fuel variant adds the
                // Light shout, a trick and a repair that switches it back to theGroove, so the
                // next lap finds the normal groove.
                Item flamerStepFoot = GetFirstExistingEntity(theGroove, theGrooveFuel) as Item;
                script.AddAction(flamerStepFoot, "burn");
                if (flamerStepFoot == theGrooveFuel) {
                    script.AddShout(ShoutCategory.Light);
                    script.AddMakeTrick();
                    script.AddAction(theGrooveFuel, "repair");
                    script.AddSwitchObject(theGrooveFuel, theGroove);
                }
                script.Execute(new State(GoToTadjMahalState));
            }
        }

        // 2) Go to tadj mahal, put his shoes on.
        private void GoToTadjMahalState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theCurtain.Icon);
            // Walks to theShoeMatEmpty while the bubble already shows the curtain.
            if (!MovingToObject(theBrain, theShoeMatEmpty)) {
                // On arrival, the neighbor is hidden and the mat is swapped to the shoes variant
                // immediately, not as a script step; the script then puts the shoes and enters the
                // curtain.
                theBrain.Entity.IsHidden = true;
                logic.RemoveEntityFromWorld(theShoeMatEmpty);
                logic.AddEntityToWorld(theShoeMat);
                ActionScript script = new ActionScript(theBrain);
                script.AddAction(theShoeMat, "put");
                script.AddEnter(theCurtain);
                script.Execute(new State(InsideTadjMahalState));
            }
        }

        // 3) Stay in the hideout for a while
        private void InsideTadjMahalState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theCurtain.Icon);
            // The stay length is tadjMahalTimeSeconds in logic ticks; with the default 10 seconds,
            // ConvertSecondsToLogicTicks(10) sets the wait before LeaveTadjMahalState.
            EnterObjectForWhile(theBrain,
                theCurtain,
                logic.ConvertSecondsToLogicTicks(tadjMahalTimeSeconds),
                new State(LeaveTadjMahalState),
                true,
                false, "inactive");
        }

        // 4) Leave the hideout, take the shoes or burn on the coal
        private void LeaveTadjMahalState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theShoeMat.Icon);
            if (!MovingToObject(theBrain, theShoeMat)) {
                ActionScript script = new ActionScript(theBrain);
                // Leaves the curtain only while the neighbor still has a parent entity, so no
                // leave step is added if he is already outside.
                if (theBrain.Entity.ParentEntity != null) {
                    script.AddLeave(theCurtain);
                }
                // If the coal mat is found, he burns, the mat becomes empty and he jumps through
                // the gully. The shout is Light only when the gully is open and None otherwise,
                // but a trick is made either way. If the normal mat is found, he simply takes the
                // shoes.
                Item shoesCoal = GetFirstExistingEntity(theShoeMat, theShoeMatCoal) as Item;
                if (shoesCoal == theShoeMatCoal) {
                    script.AddAction(theShoeMatCoal, "burn");
                    // The gully variant is read while building the script, before any of its steps
                    // run.
                    Item exitPassageway = GetFirstExistingEntity(theGully, theGullyOpen) as Item;
                    script.AddSwitchObject(theShoeMatCoal, theShoeMatEmpty);
                    script.AddAction(exitPassageway, "jump");
                    script.AddShout(exitPassageway == theGullyOpen ? ShoutCategory.Light : ShoutCategory.None);
                    script.AddMakeTrick();
                }
                else {
                    script.AddSwitchObject(theShoeMat, theShoeMatEmpty, theShoeMatEmpty.SpriteOrderLayer,
                        "shoes");
                    script.AddAction(theShoeMatEmpty, "take");
                }

                // Both branches continue to the coal.
                script.Execute(new State(GoToCoalState));
            }
        }

        // 5) Walk over the coal, restore it if hot
        private void GoToCoalState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theCoal.Icon);
            if (!MovingToObject(theBrain, theCoal)) {
                ActionScript script = new ActionScript(theBrain);
                // The coal and trough variants are chosen independently. For example, hot coal
                // with a fuelled trough gives "walk_hot", "walk_fuel", a Heavy shout, a trick,
                // reset coal and a repaired trough. Normal coal with a fuelled trough gives "walk"
                // and "walk_fuel" with no trick, and the trough stays fuelled.
                Item realCoal = GetFirstExistingEntity(theCoal, theHotCoal) as Item;
                // Use hot coal animation if present
                Item trough = GetFirstExistingEntity(theTrough, theTroughFuel) as Item;
                string walkAnim = (realCoal == theHotCoal) ? "walk_hot" : "walk";
                script.AddPlayAnim(trough, walkAnim);
                script.AddAction(realCoal, (trough == theTroughFuel) ? "walk_fuel" : "walk");
                // The trough animation returns to "ms" after the walk.
                script.AddPlayAnim(trough, "ms");
                if (realCoal == theHotCoal) {
                    script.AddEnter(theHotCoal);
                    script.AddLeave(theHotCoal);
                    script.AddShout((trough == theTroughFuel) ? ShoutCategory.Heavy : ShoutCategory.Light);
                    script.AddMakeTrick();
                    // The hot coal is switched back to normal coal, so the next lap starts cold
                    // unless it is altered again.
                    script.AddSwitchObject(theHotCoal, theCoal);
                    script.AddPlayAnim(theCoal, "ms");
                    if (trough == theTroughFuel) {
                        script.AddAction(theTroughFuel, "repair");
                        script.AddSwitchObject(theTroughFuel, theTrough);
                    }
                }

                script.Execute(new State(GoToIceCreamState));
            }
        }

        // 6) Take an ice cream, repair the machine if dirty.
        private void GoToIceCreamState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theIcecreamMachine.Icon);
            if (!MovingToObject(theBrain, theIcecreamMachine)) {
                ActionScript script = new ActionScript(theBrain);
                // "take" runs on either machine variant. The dirty one adds a Light shout, a trick
                // and a repair back to the clean machine.
                Item machine = GetFirstExistingEntity(theIcecreamMachine, theIcecreamMachineDirt) as Item;
                script.AddAction(machine, "take");
                if (machine == theIcecreamMachineDirt) {
                    script.AddShout(ShoutCategory.Light);
                    script.AddMakeTrick();
                    script.AddAction(theIcecreamMachineDirt, "repair");
                    script.AddSwitchObject(theIcecreamMachineDirt, theIcecreamMachine);
                }

                script.Execute(new State(GoToCowState));
            }
        }

        // 7) Go to the desired rider's position, mount.
        private void GoToCowState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theCowActor.Icon);
            // Walks toward theCowActor whichever variant exists; the variant is looked up only
            // after arrival.
            if (!MovingToObject(theBrain, theCowActor)) {
                Actor cow = GetFirstExistingEntity(theCowActor, theCowOpenActor) as Actor;
                ActionScript script = new ActionScript(theBrain);
                // The lookaround action runs on the neighbor himself before riding.
                script.AddAction(theBrain.Entity, "lookaround");
                script.AddAction(cow, "ride");
                if (cow == theCowOpenActor) {
                    script.AddShout(ShoutCategory.Medium);
                    script.AddMakeTrick();
                    script.AddAction(theCowOpenActor, "repair");
                    script.AddSwitchObject(theCowOpenActor, theCowActor);
                }

                // Returning to the fakir closes the seven-step loop.
                script.Execute(new State(GoToFakirState));
            }
        }

        /// <summary>
        /// Each lookup runs only while its field is null, so later InitState calls keep the earlier
        /// references. Items use GetItemByName and the cow and fakir use GetActorByName.
        /// </summary>
        private void AssignCachedItems()
        {
            if (theGroove == null) theGroove = logic.GetItemByName("fire_fakir/groove");
            if (theGrooveFuel == null) theGrooveFuel = logic.GetItemByName("fire_fakir/groove_fuel");
            if (theShoeMat == null) theShoeMat = logic.GetItemByName("tadj_mahal/shoe_mat");
            if (theShoeMatEmpty == null) theShoeMatEmpty = logic.GetItemByName("tadj_mahal/shoe_mat_empty");
            if (theShoeMatCoal == null) theShoeMatCoal = logic.GetItemByName("tadj_mahal/shoe_mat_coal");
            if (theCurtain == null) theCurtain = logic.GetItemByName("tadj_mahal/curtain");
            if (theGully == null) theGully = logic.GetItemByName("tadj_mahal/gully");
            if (theGullyOpen == null) theGullyOpen = logic.GetItemByName("tadj_mahal/gully_open");
            if (theCoal == null) theCoal = logic.GetItemByName("coal_area/coal");
            if (theHotCoal == null) theHotCoal = logic.GetItemByName("coal_area/hot_coal");
            if (theTrough == null) theTrough = logic.GetItemByName("coal_area/trough");
            if (theTroughFuel == null) theTroughFuel = logic.GetItemByName("coal_area/trough_fuel");
            if (theIcecreamMachine == null) theIcecreamMachine = logic.GetItemByName("bazar/icecream_machine");
            if (theIcecreamMachineDirt == null)
                theIcecreamMachineDirt = logic.GetItemByName("bazar/icecream_machine_dirt");
            if (theCowActor == null) theCowActor = logic.GetActorByName("holy_cow/cow");
            if (theCowOpenActor == null) theCowOpenActor = logic.GetActorByName("holy_cow/cow_open");
            if (theFakirActor == null) theFakirActor = logic.GetActorByName("fire_fakir/fakir");
        }
        #endregion
    }
}
