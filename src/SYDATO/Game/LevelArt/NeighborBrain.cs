/*
 * Runs the neighbour's routine as a cyclic state machine: posing spot, magnesium bottle, camera,
 * potter's wheel, statue or footstool, balcony and picture, then back to the posing spot. Each
 * state sets the actor's bubble and walks to its target. On arrival it asks GetFirstExistingEntity
 * which variant of a swappable item to act on, and so chooses between the normal action and a
 * reaction that shouts and makes a trick, sometimes followed by a repair state. Run can override
 * any state with a slip when the ground banana event fires. Item references are cached through
 * AssignCachedItems, and paintIndex carries painting progress across loops.
 */
using SYDATO.Core;
using SYDATO.Game.Logic;
using Animancer;
using SYDATO.Game.LevelArt;

namespace SYDATO.Game.LevelArt
{
    public class NeighborBrain : NeighborSYDATO1
    {
        [System.NonSerialized] private Item thePosingSpot;
        [System.NonSerialized] private Item theMagnesiumBottle;
        [System.NonSerialized] private Item theCamera;
        [System.NonSerialized] private Item theCameraFlashy;

        [System.NonSerialized] private Item thePottersWheel;
        [System.NonSerialized] private Item theFastPottersWheel;

        [System.NonSerialized] private Item theStool;
        [System.NonSerialized] private Item theStoolPins;

        [System.NonSerialized] private Item theStatue;
        [System.NonSerialized] private Item theStatueBroken;

        [System.NonSerialized] private Item theFootStool;
        [System.NonSerialized] private Item theUnlockedFootStool;

        [System.NonSerialized] private Item thePictureInProgress;
        [System.NonSerialized] private Item thePictureEmpty;
        [System.NonSerialized] private Item thePictureSmeared;

        [System.NonSerialized] private Item theFreeDove;
        [System.NonSerialized] private Actor theDoveActor;

        /// <summary>
        /// Position in Anims.PaintSteps for the next sequential paint action. It is reset to 0 in
        /// InitState and whenever an empty picture is started.
        /// </summary>
        [System.NonSerialized] private int paintIndex;

		public override bool Run(ActorBrain theBrain)
		{
			// The event is checked before base.Run, so a fired event replaces the current state
			// before the base logic processes this call.
			if (groundBananaEvent.CheckAndReset()) 
			{
				PrepareSlipOnGroundState(theBrain, logic.TheTriggerHandler.MostRecentTriggeredSubject);
				SetState(new State(SlipOnGroundState));
			}

			return base.Run(theBrain);
		}

		protected override void InitState(ActorBrain theBrain)
		{
			// base.InitState runs first. The cached items are then resolved through logic, and the
			// paint sequence restarts at its first step.
			base.InitState(theBrain);

			AssignCachedItems();
			paintIndex = 0;

			SetState(new State(GoToPosingSpotState));
        }

        private void GoToPosingSpotState(ActorBrain theBrain) 
        {
			logic.SetActorBubble(theBrain, theCamera.Icon);

            // Nothing else in the state runs while MovingToObject returns true. On arrival the
            // state builds one ActionScript, and its Execute hands over to the next state.
            if (MovingToObject(theBrain, thePosingSpot))
            {
                return;
            }

			Item camera = GetFirstExistingEntity(theCamera, theCameraFlashy) as Item;
			ActionScript act = new ActionScript(theBrain);

			act.AddAction(camera, "flash");

			// A flashy camera turns the flash into a reaction: it is switched back to the plain
			// camera and set to its "empty" animation, and the neighbour shouts and makes a trick.
			if (camera == theCameraFlashy)
			{
				act.AddSwitchObject(theCameraFlashy, theCamera);
				act.AddPlayAnim(theCamera, "empty");
				act.AddShout(ShoutCategory.Medium, false);
				act.AddMakeTrick();
			}

			act.Execute(new State(GoToMagnesiumBottleState));
        }

        private void GoToMagnesiumBottleState(ActorBrain theBrain) 
        {
			logic.SetActorBubble(theBrain, theMagnesiumBottle.Icon);

			// The walk may be stopped. IsStoppable is cleared again once the bottle is reached,
			// before the "take" action is queued.
			IsStoppable = true;

            if (MovingToObject(theBrain, theMagnesiumBottle))
            {
                return;
            }

			IsStoppable = false;

			ActionScript act = new ActionScript(theBrain);
			act.AddAction(theMagnesiumBottle, "take");
			act.Execute(new State(GoToCameraState));
        }

        private void GoToCameraState(ActorBrain theBrain) 
        {
	        logic.SetActorBubble(theBrain, theCamera.Icon);

			IsStoppable = true;

            if (MovingToObject(theBrain, theCamera))
            {
                return;
            }

			IsStoppable = false;

			ActionScript act = new ActionScript(theBrain);
			act.AddAction(theCamera, "give");
			act.Execute(new State(GoToPottersWheelState));
		}

        private void GoToPottersWheelState(ActorBrain theBrain) 
		{
			logic.SetActorBubble(theBrain, thePottersWheel.Icon);

			IsStoppable = true;

			if (MovingToObject(theBrain, thePottersWheel))
			{
				return;
			}

			// Both the wheel and the stool have a second form. The stool is checked first, so the
			// pinned stool takes precedence even when the fast wheel also exists.
			Item pottersWheel = GetFirstExistingEntity(thePottersWheel, theFastPottersWheel) as Item;
			Item stool = GetFirstExistingEntity(theStool, theStoolPins) as Item;
			IsStoppable = false;

			ActionScript act = new ActionScript(theBrain);

			// Pinned stool: the wheel's "cry" action and the neighbour's "hurt" action run, and
			// the pins' "anger" runs only if that action exists. After the trick the stool is
			// repaired and the wheel is tried again.
			if (stool == theStoolPins)
			{
				act.AddAction(pottersWheel, "cry");
				act.AddAction(theBrain.Entity, "hurt");

				if (theStoolPins.HasAction("anger"))
				{
					act.AddAction(theStoolPins, "anger");
				}

				act.AddShout(ShoutCategory.Medium, false);
				act.AddMakeTrick();
				act.Execute(new State(RepairStoolState));
			}
			else
			{
				act.AddEnter(pottersWheel);

				// The fast wheel is entered, used with "potter_fast" and left again, then repaired
				// after the trick. The plain wheel only runs "potter" and moves on to the statue.
				if (pottersWheel == theFastPottersWheel)
				{
					act.AddAction(theFastPottersWheel, "potter_fast");
					act.AddLeave(theFastPottersWheel);
					act.AddShout(ShoutCategory.Medium);
					act.AddMakeTrick();
					act.Execute(new State(RepairPottersWheelState));
				}
				else
				{
					act.AddAction(thePottersWheel, "potter");
					act.Execute(new State(GoToStatueState));
				}
			}
		}

		private void RepairStoolState(ActorBrain theBrain)
		{
			RunRepairObjectActions(theBrain, theStoolPins, theStool, "repair", new State(GoToPottersWheelState), true, false);
		}

		private void RepairPottersWheelState(ActorBrain theBrain)
		{
			RunRepairObjectActions(theBrain, theFastPottersWheel, thePottersWheel, "repair", new State(GoToStatueState), true, true);
		}

        private void GoToStatueState(ActorBrain theBrain)
        {
			logic.SetActorBubble(theBrain, theStatue.Icon);

			IsStoppable = true;

			if (MovingToObject(theBrain, theStatue))
			{
				return;
			}

			Item statue = GetFirstExistingEntity(theStatue, theStatueBroken) as Item;
			IsStoppable = false;

			// An already broken statue skips the footstool: two "sigh" actions are queued and the
			// routine goes straight to the balcony.
			if (statue == theStatueBroken)
			{
				ActionScript act = new ActionScript(theBrain);
				act.AddAction(theStatueBroken, "sigh");
				act.AddAction(theStatueBroken, "sigh");

				act.Execute(new State(GoToBalconyState));
			}
			else
			{
				SetState(new State(GoToFootStoolState));
			}
        }

		private void GoToFootStoolState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theStatue.Icon);

			IsStoppable = true;

			if (MovingToObject(theBrain, theFootStool))
			{
				return;
			}

			// The local named statue holds the footstool variant, and "sculpt" runs on it in
			// either form.
			Item statue = GetFirstExistingEntity(theFootStool, theUnlockedFootStool) as Item;
			IsStoppable = false;

			ActionScript act = new ActionScript(theBrain);
			act.AddAction(statue, "sculpt");

			// Sculpting from the unlocked footstool switches theStatue to theStatueBroken, so the
			// next pass through GoToStatueState takes the sigh branch.
			if (statue == theUnlockedFootStool)
			{
				act.AddSwitchObject(theStatue, theStatueBroken);

				if (theUnlockedFootStool.HasAction("anger"))
				{
					act.AddAction(theUnlockedFootStool, "anger");
				}
				
				act.AddShout(ShoutCategory.Medium);
				act.AddMakeTrick();
			}
			
			act.Execute(new State(GoToBalconyState));
		}

        private void GoToBalconyState(ActorBrain theBrain)
        {
			logic.SetActorBubble(theBrain, thePictureInProgress.Icon);

            if (MovingToRoom(theBrain, logic.GetRoomByName("bal")))
            {
                return;
            }

			// The dove is freed only while the "aux" actor is absent and the "bal/dove_free" trick
			// has never been played. Otherwise the balcony step goes straight to the picture.
			if (IsEntityPresent(theDoveActor) || logic.TheTrickManager.GetTrickByName("bal/dove_free").TimesPlayed > 0)
			{
				SetState(new State(GoToPictureState));
			}
			else
			{
				ActionScript act = new ActionScript(theBrain);
				// Freeing the dove: the bubble shows the dove actor's icon, the neighbour walks to
				// the free-dove item and runs "dove_free", then shows the "shout" bubble, shouts
				// and makes a trick.
				act.AddJob(CreateSetActorBubbleCBJob(theDoveActor.Icon));

				act.AddJob(GotoObjectJob.Create(theFreeDove, true));
				act.AddAction(theFreeDove, "dove_free", false);
				act.AddSetBubble("shout");

				act.AddShout(ShoutCategory.Medium);
				act.AddMakeTrick();
				act.Execute(new State(GoToPictureState));
			}
        }

        private void GoToPictureState(ActorBrain theBrain) 
        {
			logic.SetActorBubble(theBrain, thePictureInProgress.Icon);

			// The walk targets thePictureEmpty whichever picture variant currently exists.
			if (MovingToObject(theBrain, thePictureEmpty))
			{
				return;
			}

			Item pictureEntity = GetFirstExistingEntity(thePictureEmpty, thePictureInProgress, thePictureSmeared) as Item;
			bool isPresent = IsEntityPresent(theDoveActor);

			ActionScript act = new ActionScript(theBrain);

			// A smeared picture begins a trick, with the trick camera enabled according to the
			// AutoTrickCam option; that choice is kept in didEnableTrickCam. The neighbour plays
			// "scared1" only if the dove is present. The picture is then cleaned and painting is
			// retried.
			if (pictureEntity == thePictureSmeared)
			{
				didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
				act.AddTrickBegin(didEnableTrickCam);

				if (isPresent)
				{
					act.AddPlayAnim(theBrain.Entity, "scared1", true);
				}

				if (thePictureSmeared.HasAction("anger"))
				{
					act.AddAction(thePictureSmeared, "anger");
				}

				act.AddShout(ShoutCategory.Standard, true);
				act.Execute(new State(RepairPictureState));
			}
			else
			{
				// An empty canvas is swapped for the in-progress picture, and the paint sequence
				// restarts.
				if (pictureEntity == thePictureEmpty)
				{
					act.AddSwitchObject(thePictureEmpty, thePictureInProgress);
					paintIndex = 0;
				}

				if (isPresent)
				{
					// The index is wrapped before use, so with three paint steps the actions run
					// 0, 1, 2, 0 across loops. PaintSteps must hold at least one entry.
					if (paintIndex >= Anims.PaintSteps.Length)
					{
						paintIndex = 0;
					}

					act.AddAction(thePictureInProgress, Anims.PaintSteps[paintIndex]);
					paintIndex += 1;
				}
				else
				{
					// Without the dove, only a random step's animation plays, then
					// "paint_nonsense"; paintIndex is left untouched. Range with int arguments
					// excludes Length, so the index runs from 0 to Length-1.
					act.AddPlayAnim(thePictureInProgress, Anims.PaintSteps[UnityEngine.Random.Range(0, Anims.PaintSteps.Length)]);
					act.AddAction(thePictureInProgress, "paint_nonsense");
				}

				act.Execute(new State(GoToPosingSpotState));
			}
        }

        private void RepairPictureState(ActorBrain theBrain)
        {
			RunRepairObjectActions(theBrain, thePictureSmeared, thePictureEmpty, "clean", new State(GoToPictureState), true, true);
        }

        private void AssignCachedItems()
        {
	        // Each field is looked up only while it is null, so repeated InitState calls keep
	        // existing references and a lookup that returned null is retried on the next call.
	        if (thePosingSpot == null)
	        {
		        thePosingSpot = logic.GetItemByName("bed/posingspot");
	        }

	        if (theMagnesiumBottle == null)
	        {
		        theMagnesiumBottle = logic.GetItemByName("bed/magnesiumbottle");
	        }

	        if (theCamera == null)
	        {
		        theCamera = logic.GetItemByName("bed/camera");
	        }

	        if (theCameraFlashy == null)
	        {
		        theCameraFlashy = logic.GetItemByName("bed/camera_flashy");
	        }

	        if (thePottersWheel == null)
	        {
		        thePottersWheel = logic.GetItemByName("kit/potterswheel");
	        }

	        if (theFastPottersWheel == null)
	        {
		        theFastPottersWheel = logic.GetItemByName("kit/potterswheel_fast");
	        }

	        if (theStool == null)
	        {
		        theStool = logic.GetItemByName("kit/stool");
	        }

	        if (theStoolPins == null)
	        {
		        theStoolPins = logic.GetItemByName("kit/stool_pins");
	        }

	        if (theStatue == null)
	        {
		        theStatue = logic.GetItemByName("lir/statue");
	        }

	        if (theStatueBroken == null)
	        {
		        theStatueBroken = logic.GetItemByName("lir/statue_broken");
	        }

	        if (theFootStool == null)
	        {
		        theFootStool = logic.GetItemByName("lir/footstool");
	        }

	        if (theUnlockedFootStool == null)
	        {
		        theUnlockedFootStool = logic.GetItemByName("lir/footstool_unlocked");
	        }

	        if (theFreeDove == null)
	        {
		        theFreeDove = logic.GetItemByName("bal/dove_free");
	        }

	        if (thePictureInProgress == null)
	        {
		        thePictureInProgress = logic.GetItemByName("bal/picture");
	        }

	        if (thePictureEmpty == null)
	        {
		        thePictureEmpty = logic.GetItemByName("bal/picture_empty");
	        }

	        if (thePictureSmeared == null)
	        {
		        thePictureSmeared = logic.GetItemByName("bal/picture_smeared");
	        }

	        if (theDoveActor == null)
	        {
		        theDoveActor = logic.GetActorByName("aux");
	        }
        }
    }
}
