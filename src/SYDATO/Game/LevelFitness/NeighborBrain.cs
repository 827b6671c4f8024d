/*
 * Runs the neighbor's fitness routine as a loop of states: yoga book, aquarium, yoga mat,
 * returning the book, trampoline, home trainer, mixer, expander, barbell and skipping rope, then
 * back to the book. At most stations the code checks which of two item variants exists; the
 * tampered one brings a shout and trick actions, and for gym equipment a repair state that rejoins
 * the loop at the next station. Run checks three trigger events first and can divert into the
 * electro-trap, skating or slipping states, saving the interrupted state for the electro trap.
 * InitState caches the items by name before the loop starts.
 */
using System;
using UnityEngine;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelFitness
{
    public class NeighborBrain : NeighborSYDATO1
    {
        [NonSerialized] private Item theYogaBook;
        [NonSerialized] private Item theWrongYogaBook;
        [NonSerialized] private Item theYogaMat;
        [NonSerialized] private Item theExpander;
        [NonSerialized] private Item theElasticExpander;
        [NonSerialized] private Item theHomeTrainer;
        [NonSerialized] private Item theTongedHomeTrainer;
        [NonSerialized] private Item theMixer;
        [NonSerialized] private Item theSkippingRope;
        [NonSerialized] private Item theKnottedSkippingRope;
        [NonSerialized] private Item theBarbell;
        [NonSerialized] private Item theSawedBarbell;
        [NonSerialized] private Item theTrampoline;
        [NonSerialized] private Item theElasticTrampoline;
        [NonSerialized] private Item theSkate;
        [NonSerialized] private Item theWindow;
        [NonSerialized] private Item theFishfood;
        [NonSerialized] private Item theFishfoodSteroids;
        [NonSerialized] private Item theAquarium;
        [NonSerialized] private Item theOutside; // Where he lands outside after falling out of the window
        [NonSerialized] private Item theInside; // To get back inside
        [NonSerialized] private Portal theDoorOut; // Our exit portal
        [NonSerialized] private Portal theDoorIn; // Portal from outside back into the house
        /// <summary>
        /// Level exit that the skating sequence swaps with theDoorOut while the neighbor is
        /// outside, and swaps back afterwards.
        /// </summary>
        [NonSerialized] private LevelExit theEndGameExit;
        [NonSerialized] private Item theOutlet;
        [NonSerialized] private Item theElectroTrap;

        /// <summary>
        /// Created in OnEnable, and again in InitState if still null; checked in Run, fed commands
        /// in HandleCommand and consulted in MayHandleCommand.
        /// </summary>
        [NonSerialized] private TriggerEvent skateEvent;
        /// <summary>
        /// Set when GetYogaBookState picks up the replaced book; GoToYogaMatState reads it to
        /// choose the knotted yoga, and it is cleared when the book is returned.
        /// </summary>
        [NonSerialized] private bool isWrongYogaBook;
        [NonSerialized] private bool isCarryingYogaBook;
        /// <summary>
        /// State that was current when the electro trap fired; the electrocution and repair states
        /// resume it.
        /// </summary>
        [NonSerialized] private BrainScriptBase.State postElectroTrapState;

        
        protected override void OnEnable() 
        {
            // Base setup runs first; the skate event is then created so that HandleCommand and
            // MayHandleCommand have one to query.
            base.OnEnable();
            skateEvent = new TriggerEvent("skate");
        }
		/// <summary>
		/// Events are checked in a fixed priority: electro trap, then skate, then marbles. The
		/// first two switch state and return at once, so later events are not checked in that call;
		/// the marbles case falls through to the same base.Run call.
		/// </summary>
		public override bool Run(ActorBrain theBrain)
		{
            
            if (electroTrapEvent.CheckAndReset())
            {
                // Remember the interrupted state so GetElectrocutedState or RepairElectroTrapState
                // can return to it.
                postElectroTrapState = GetState();
                SetState(new State(GetElectrocutedState));
                return base.Run(theBrain);
            }

            if (skateEvent.CheckAndReset())
            {
                SetState(new State(SkateOutOfWindowState));
                return base.Run(theBrain);
            }

            if (groundMarblesEvent.CheckAndReset())
			{
                // The slip target is the subject of the most recent trigger, read before the state
                // change.
                PrepareSlipOnGroundState(theBrain, logic.TheTriggerHandler.MostRecentTriggeredSubject);
                SetState(new State(SlipOnGroundState));
            }

			// execute state
            return base.Run(theBrain);                                 
		}
        
        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            // Base handling comes first; the command is then also offered to the skate event, if
            // it exists.
            base.HandleCommand(theBrain, cmd);
                	        	
            if(skateEvent!=null) skateEvent.Handle(cmd);
        }		

        /// <summary>
        /// A command the skate event would take is deferred with Later while the skating state is
        /// current, and otherwise accepted with Yes if it may execute for this brain; anything else
        /// goes to the base class.
        /// </summary>
        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            bool shouldStopSkating = skateEvent!=null && skateEvent.MayHandle(cmd);
            if (shouldStopSkating && GetState() == new State(SkateOutOfWindowState)) return HandleAbleTag.Later;
            else if(shouldStopSkating && cmd.MayExecute(theBrain)) return HandleAbleTag.Yes;
            else return base.MayHandleCommand(theBrain, cmd);
        }
                
        /// <summary>
        /// init brain
        /// </summary>
        protected override void InitState(ActorBrain theBrain)
        {
            // Base init runs before the lookups, which read through logic.
            base.InitState(theBrain);
            AssignCachedItems();
            // Clears the trick-camera flag and the book flags so a restart begins the loop without
            // leftovers.
            didEnableTrickCam = false;          
            if (skateEvent == null) skateEvent = new TriggerEvent("skate");
            isCarryingYogaBook = isWrongYogaBook = false;
            // The routine always starts at the yoga book.
            SetState(new State(GetYogaBookState));
        }
        
        /// <summary>
        /// Move to pickup the yoga book and continue with proper sequence
        /// </summary>
        private void GetYogaBookState(ActorBrain theBrain)
        {
            // The bubble shows the target item while walking; MovingToObject returning true means
            // the neighbor is still on his way, so this call ends and the state stays current.
            logic.SetActorBubble(theBrain, theYogaBook.Icon);
            
            if (MovingToObject(theBrain, theYogaBook))
            {
                return;
            }
            // Either the original or the replaced book may be in the world, and the first one
            // found is taken. With neither present, the neighbor goes straight to returning his
            // book.
            Item bookInWorld = GetFirstExistingEntity(new GameEntity[] { theYogaBook, theWrongYogaBook }) as Item;
            if (bookInWorld == null)
            {
                State followState = new State(ReturnYogaBookState); // Some sort of error occurred, force the neighbor to get back his book asap
                SetState(followState); 
                return;
            }            
            isWrongYogaBook = bookInWorld == theWrongYogaBook;            
            ActionScript script = new ActionScript(theBrain);
            script.AddAction(bookInWorld, "take");
            // The taken book stays out of the world until ReturnYogaBookState adds theYogaBook
            // back.
            script.AddRemoveObject(bookInWorld);
            script.Execute(new State(GoToAquariumState));
        }

        /// <summary>
        /// Move to the aquarium to feed his fish
        /// </summary>
        private void GoToAquariumState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theAquarium.Icon);
            if (MovingToObject(theBrain, theAquarium))
            { // Not there yet...
                return;
            }
            ActionScript script = new ActionScript(theBrain);
            // Whichever food is present is removed; only the steroid variant adds a shout and a
            // trick.
            Item foodInWorld = GetFirstExistingEntity(new GameEntity[] { theFishfood, theFishfoodSteroids }) as Item;
            script.AddRemoveObject(foodInWorld);
            if(foodInWorld == theFishfoodSteroids)
            {
                script.AddAction(theAquarium, "feed_steroid");
                script.AddShout(ShoutCategory.Medium, false, true);
                script.AddMakeTrick();
            }
            else script.AddAction(theAquarium, "feed");
            // The plain fishfood is added to the aquarium's room in both cases, so after a steroid
            // feeding the swapped food is replaced by the normal one.
            script.AddAddObject(theFishfood, theAquarium.CurrentRoom, theFishfood.SpriteOrderLayer);
            script.Execute(new State(GoToYogaMatState));
        }
        /// <summary>
        /// Move to the yoga mat and do the yoga exercises
        /// </summary>
        private void GoToYogaMatState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theYogaMat.Icon);

            if (MovingToObject(theBrain, theYogaMat))
            { // Not there yet...
                return;
            }
            ActionScript script = new ActionScript(theBrain);
            // The flag from GetYogaBookState decides the outcome: the replaced book leads to the
            // knotted pose with a shout and a trick.
            if (isWrongYogaBook)
            {
                script.AddAction(theYogaMat, "knot_yoga");
                script.AddShout(ShoutCategory.Medium, false, true);
                script.AddMakeTrick();
            }
            else script.AddAction(theYogaMat, "make_yoga");
            script.Execute(new State(ReturnYogaBookState));
        }        

        /// <summary>
        /// Move to the yoga book and return it
        /// </summary>
        private void ReturnYogaBookState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theYogaBook.Icon);

            if (MovingToObject(theBrain, theYogaBook))
            { // Not there yet...
                return;
            }
            ActionScript script = new ActionScript(theBrain);
            // The plain book is put back into the room named wor whichever book was taken, and the
            // flag is cleared for the next round.
            script.AddAction(theYogaBook, "take");
            script.AddAddObject(theYogaBook, logic.GetRoomByName("wor"), theYogaBook.SpriteOrderLayer);            
            isWrongYogaBook = false;
            script.Execute(new State(GoToTrampolineState));
        }
        

        /// <summary>
        /// Go to the trampoline and jump on it (it breaks)
        /// </summary>
        private void GoToTrampolineState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theTrampoline.Icon);
            if (MovingToObject(theBrain, theTrampoline))
            { // Not there yet...
                return;
            }
            // The elastic trampoline makes the neighbor jump with a heavy shout and go to the
            // repair state; the plain one is just jumped on before moving to the home trainer.
            Item trampolineInWorld = GetFirstExistingEntity(new GameEntity[] { theTrampoline, theElasticTrampoline }) as Item;
            ActionScript script = new ActionScript(theBrain);
            if (trampolineInWorld == theElasticTrampoline)
            {
                // The AutoTrickCam option is stored in didEnableTrickCam and passed to
                // AddTrickBegin, so the trick camera opens only when that option is set.
                didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                script.AddTrickBegin(didEnableTrickCam);
                script.AddAction(theElasticTrampoline, "jump");
                script.AddShout(ShoutCategory.Heavy, false, true);
                script.Execute(new State(RepairTrampolineState));
            }
            else
            {
                script.AddAction(theTrampoline, "jump");
                script.Execute(new State(GoToHomeTrainerState));
            }
        }
        /// <summary>
        /// Repair the trampoline
        /// </summary>
        private void RepairTrampolineState(ActorBrain theBrain)
        {
            // Arguments are the tampered variant, the plain variant, the action name and the state
            // that follows.
            RunRepairObjectActions(theBrain, theElasticTrampoline, theTrampoline, "repair", new State(GoToHomeTrainerState));
        }

        /// <summary>
        /// Go to the home trainer and use it
        /// </summary>
        private void GoToHomeTrainerState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theHomeTrainer.Icon);
            if (MovingToObject(theBrain, theHomeTrainer))
            { // Not there yet...
                return;
            }
            // Same pattern as the trampoline: the tonged trainer causes a shout and a repair, and
            // the plain one a normal workout leading to the mixer.
            Item trainerInWorld = GetFirstExistingEntity(new GameEntity[] { theHomeTrainer, theTongedHomeTrainer }) as Item;
            ActionScript script = new ActionScript(theBrain);
            if (trainerInWorld == theTongedHomeTrainer)
            {
                didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                script.AddTrickBegin(didEnableTrickCam);
                script.AddAction(theTongedHomeTrainer, "train");
                script.AddShout(ShoutCategory.Medium, false, true);
                script.Execute(new State(RepairHomeTrainerState));
            }
            else
            {
                script.AddAction(theHomeTrainer, "train");
                script.Execute(new State(GoToMixerState));
            }
        }
        private void RepairHomeTrainerState(ActorBrain theBrain)
        {            
           // Passes the tonged and plain trainers to RunRepairObjectActions and continues at the
           // mixer.
           RunRepairObjectActions(theBrain, theTongedHomeTrainer, theHomeTrainer, "repair", new State(GoToMixerState));
        }

        /// <summary>
        /// Go to the mixer and get a drink
        /// </summary>
        private void GoToMixerState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theMixer.Icon);
            // Walking is set on every call before moving, so the neighbor walks to the mixer
            // whatever move type was active.
            theBrain.SetMoveType(MoveType.Walk);
            if (MovingToObject(theBrain, theMixer))
            { // Not there yet...
                return;
            }
            ActionScript script = new ActionScript(theBrain);
            script.AddAction(theMixer, "mix");
            // After mixing, the drink action plays on the neighbor himself.
            script.AddAction(theBrain.Entity, "drink");
            script.Execute(new State(GoToExpanderState));
        }


        /// <summary>
        /// Go to the expander and use it
        /// </summary>
        private void GoToExpanderState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theExpander.Icon);
            if (MovingToObject(theBrain, theExpander))
            { // Not there yet...
                return;
            }
            // The elastic expander causes a shout and the repair state; the plain one a normal
            // workout before the barbell.
            Item expanderInWorld = GetFirstExistingEntity(new GameEntity[] { theExpander, theElasticExpander }) as Item;
            ActionScript script = new ActionScript(theBrain);
            if (expanderInWorld == theElasticExpander)
            {
                didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                script.AddTrickBegin(didEnableTrickCam);
                script.AddAction(theElasticExpander, "train");
                script.AddShout(ShoutCategory.Medium, false, true);
                script.Execute(new State(RepairExpanderState));
            }
            else
            {
                script.AddAction(theExpander, "train");
                script.Execute(new State(GoToBarbellState));
            }
        }
        /// <summary>
        /// Repair the expander
        /// </summary>
        private void RepairExpanderState(ActorBrain theBrain)
        {
            RunRepairObjectActions(theBrain, theElasticExpander, theExpander, "repair", new State(GoToBarbellState));
        }

        /// <summary>
        /// Go to the barbell and use it
        /// </summary>
        private void GoToBarbellState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theBarbell.Icon);
            if (MovingToObject(theBrain, theBarbell))
            { // Not there yet...
                return;
            }
            // The sawed barbell has its own action name and leads to repair; the intact one is
            // used normally.
            Item barbellInWorld = GetFirstExistingEntity(new GameEntity[] { theBarbell, theSawedBarbell }) as Item;
            ActionScript script = new ActionScript(theBrain);
            if (barbellInWorld == theSawedBarbell)
            {
                didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                script.AddTrickBegin(didEnableTrickCam);
                script.AddAction(theSawedBarbell, "use_sawed_barbell");
                script.AddShout(ShoutCategory.Medium, false, true);
                script.Execute(new State(RepairBarbellState));
            }
            else
            {
                script.AddAction(theBarbell, "use_barbell");
                script.Execute(new State(GoToSkippingRopeState));
            }
        }
        /// <summary>
        /// Repair the barbell
        /// </summary>
        private void RepairBarbellState(ActorBrain theBrain)
        {
            RunRepairObjectActions(theBrain, theSawedBarbell, theBarbell, "repair", new State(GoToSkippingRopeState));
        }

        /// <summary>
        /// Move to the entrance hall to play with the skipping rope
        /// </summary>
        private void GoToSkippingRopeState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theSkippingRope.Icon);
            if (MovingToObject(theBrain, theSkippingRope))
            { // Not there yet...
                return;
            }
            // Whichever rope is found is taken and removed; the plain rope is then added back in
            // the room named anc in both branches, so a knotted rope is replaced after use.
            Item skipInWorld = GetFirstExistingEntity(new GameEntity[] { theSkippingRope, theKnottedSkippingRope }) as Item;
            ActionScript script = new ActionScript(theBrain);
            // Get
            script.AddAction(skipInWorld, "take");
            script.AddRemoveObject(skipInWorld);
            if (skipInWorld == theKnottedSkippingRope)
            {
                script.AddAction(theBrain.Entity, "skip_knotted_rope");
                script.AddShout(ShoutCategory.Medium, false, true);
                script.AddAddObject(theSkippingRope, logic.GetRoomByName("anc"), theSkippingRope.SpriteOrderLayer);
                script.AddMakeTrick();
            }
            else
            {
                script.AddAction(theBrain.Entity, "skip_rope");
                script.AddAddObject(theSkippingRope, logic.GetRoomByName("anc"), theSkippingRope.SpriteOrderLayer);
            }
            // Last station: the loop starts over with the yoga book.
            script.Execute(new State(GetYogaBookState));
        }                

        
        /// <summary>
        /// Skate out of the window to the outside and run back inside. While he is
        /// outside the exit door is not usable.
        /// </summary>
        private void SkateOutOfWindowState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, "shout");
            // When the skate is no longer in the world, the sequence is skipped and the routine
            // goes on at the mixer.
            if (!IsEntityPresent(theSkate))
            {  // We're there already as he skated away with the skate
                SetState(new State(GoToMixerState));
                return;
            }
            if (MovingToObject(theBrain, theSkate))
            { // Not there yet...
                return;
            }
            // Read once, so the door swap before the fall and the swap back after returning both
            // follow the same value.
            bool isExitVisible = theEndGameExit.IsActiveInWorld;
            ActionScript script = new ActionScript(theBrain);
            script.AddRemoveObject(theSkate);
            // The neighbor is hidden until he lands outside.
            script.AddJob(BrainScriptBase.CreateSetEntityHiddenCBJob(theBrain.Entity, true));            
            didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
            // The trick begins with the DontPauseWoody flag, and the script cannot be stopped once
            // started.
            script.AddTrickBegin(didEnableTrickCam, TrickCallbackFlag.DontPauseWoody);
            script.IsStoppable = false;
            // While he is outside, the exit is replaced by theDoorOut, which is made
            // non-interactive, and the way back in from the room named fro is added.
            if (isExitVisible)
            {                
                script.AddSwitchObject(theEndGameExit, theDoorOut);
                script.AddJob(BrainScriptBase.CreateSetInteractibleCBJob(theDoorOut, false));
                script.AddAddObject(theDoorIn, logic.GetRoomByName("fro"), theDoorIn.SpriteOrderLayer);                
            }
            script.AddJob(BrainScriptBase.CreateSetMoveTypeCBJob(MoveType.Skating));
            script.AddJob(BrainScriptBase.CreateCauseTriggerCBJob("wakeup", logic.GetActorBrainByName("dog"), theBrain.Entity));
            
            // Fall sequence: walk to the window and play fallout, wait one tick, move into the
            // room fro, place him at theOutside, show him again and run to theInside.
            ActionJob fallOutAction = ActionJob.Create(theWindow, "fallout");
            script.AddJob(GotoObjectJob.Create(theWindow, fallOutAction));
            script.AddJob(WaitJob.CreateTicks(1));
            script.AddJob(CallbackJob.Create(new SetActorRoomCallback(logic.GetRoomByName("fro"))));
            script.AddJob(CallbackJob.Create(new MoveActorToEntityCallback(theOutside)));
            script.AddJob(BrainScriptBase.CreateSetEntityHiddenCBJob(theBrain.Entity, false));
            script.AddJob(BrainScriptBase.CreateSetMoveTypeCBJob(MoveType.Run));
            script.AddJob(GotoObjectJob.Create(theInside));

            // Restores the exit and removes the temporary inside door, mirroring the earlier swap.
            if (isExitVisible)
            {
                script.AddJob(BrainScriptBase.CreateSetInteractibleCBJob(theDoorOut, true));
                script.AddSwitchObject(theDoorOut, theEndGameExit);
                script.AddRemoveObject(theDoorIn);
            }
            script.AddJob(BrainScriptBase.CreateSetMoveTypeCBJob(MoveType.Walk));
            script.AddAction(theBrain.Entity, "wheeze");
            script.AddAction(theBrain.Entity, "shout2");      
            script.AddTrickEnd(didEnableTrickCam);
            // AddTrickEnd has already been given the flag value, so the field is cleared here
            // while the script is built.
            didEnableTrickCam = false;
            script.Execute(new State(GoToMixerState), false);            
        }      

        private void GetElectrocutedState(ActorBrain theBrain)
        {
            // If the trap is gone by the time this state runs, nothing happens and the saved state
            // is resumed.
            if (IsEntityPresent(theElectroTrap))
            {
                logic.SetActorBubble(theBrain, theElectroTrap.Icon);
                // Chosen on each call from the current move direction; the value from the call
                // that reaches the trap is the one played.
                string electroAnim = theBrain.GetMoveDir() == MoveDir.Left ? "scared3" : "scared1";

                if (MovingToObject(theBrain, theElectroTrap))
                {
                    return;
                }

                ActionScript script = new ActionScript(theBrain);

                script.AddPlayAnim(theBrain.Entity, electroAnim);
                script.AddAction(theBrain.Entity, "electroshock");
                script.AddShout(ShoutCategory.Medium, true, true);
                script.AddMakeTrick();

                // After the shock the repair state runs, then the saved state resumes.
                script.Execute(new State(RepairElectroTrapState));
            }

            else
            {
                SetState(postElectroTrapState);
            }
        }

        private void RepairElectroTrapState (ActorBrain theBrain)
        {
            if (IsEntityPresent(theElectroTrap))
            {
                // The trap is passed as the item to repair and the outlet as the plain one,
                // continuing at the saved state.
                RunRepairObjectActions(theBrain, theElectroTrap, theOutlet, "repair", postElectroTrapState);
            }

            else
            {
                SetState(postElectroTrapState);
            }
        }
			

        /// <summary>
        /// Fields that already test true are kept, so repeated InitState calls look up only missing
        /// references.
        /// </summary>
        private void AssignCachedItems()
        {
            if (!theYogaBook) theYogaBook = logic.GetItemByName("wor/book");
            if (!theWrongYogaBook) theWrongYogaBook = logic.GetItemByName("wor/book_replaced");
            if (!theYogaMat) theYogaMat = logic.GetItemByName("lir/mat");
            if (!theExpander) theExpander = logic.GetItemByName("bas/expander");
            if (!theElasticExpander) theElasticExpander = logic.GetItemByName("bas/expander_elastic");
            if (!theHomeTrainer) theHomeTrainer = logic.GetItemByName("lir/hometrainer");
            if (!theTongedHomeTrainer) theTongedHomeTrainer = logic.GetItemByName("lir/hometrainer_tonged");
            if (!theMixer) theMixer = logic.GetItemByName("kit/mixer");
            if (!theSkippingRope) theSkippingRope = logic.GetItemByName("anc/skippingrope");
            if (!theKnottedSkippingRope) theKnottedSkippingRope = logic.GetItemByName("anc/skippingrope_knotted");
            if (!theBarbell) theBarbell = logic.GetItemByName("bas/barbell");
            if (!theSawedBarbell) theSawedBarbell = logic.GetItemByName("bas/barbell_sawed");
            if (!theTrampoline) theTrampoline = logic.GetItemByName("bed/trampoline");
            if (!theElasticTrampoline) theElasticTrampoline = logic.GetItemByName("bed/trampoline_elastic");
            if (!theSkate) theSkate = logic.GetItemByName("kit/skate");
            if (!theWindow) theWindow = logic.GetItemByName("kit/window");
            if (!theOutside) theOutside = logic.GetItemByName("fro/outside");
            if (!theInside) theInside = logic.GetItemByName("anc/inside");
            // Portals and the level exit use their own lookups rather than GetItemByName.
            if (!theDoorIn) theDoorIn = logic.GetPortalByName("fro/anc");
            if (!theDoorOut) theDoorOut = logic.GetPortalByName("anc/fro");
            if (!theEndGameExit) theEndGameExit = logic.GetLevelExitByName("endgame_exit");
            if (!theFishfood) theFishfood = logic.GetItemByName("wor/fishfood");
            if (!theFishfoodSteroids) theFishfoodSteroids = logic.GetItemByName("wor/fishfood_steroid");
            if (!theAquarium) theAquarium = logic.GetItemByName("wor/aquarium");
            if (!theOutlet) theOutlet = logic.GetItemByName("bas/outlet");
            if (!theElectroTrap) theElectroTrap = logic.GetItemByName("bas/electrotrap");            
        }
    }       
}
