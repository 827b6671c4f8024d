/*
 * Three brain scripts drive the actors of one level as state machines. Each state is a method
 * wrapped in a State delegate and switched with SetState. ActionScript queues actions and, on
 * Execute, moves the brain to the given next state. MayHandleCommand answers Yes, No or Later for
 * a command, and HandleCommand executes it and may switch state. Scene objects are looked up by
 * name through the logic controller once a brain initializes, and are cached in NonSerialized
 * fields.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.LevelOverboard
{
	/// <summary>
	/// Accepts and executes every command. Its RunState frees the handbag once fifi_manip exists
	/// and picks fifi's animation from woody's room.
	/// </summary>
	public class AuxBrain : BrainScriptBase
	{
		/// <summary>
		/// Initialization happens only in play mode; _startInIdleState selects IdleState or
		/// InitState as the first state.
		/// </summary>
		protected override void OnEnable()
		{
			if (Application.isPlaying)
			{
				Debug.Log("AuxActor: Brainscript.OnEnable()");
				if (this._startInIdleState)
					this.Initialize(false, new State(this.IdleState));
				else
					this.Initialize(false, new State(this.InitState));
			}
		}

		public override HandleAbleTag MayHandleCommand(ActorBrain brain, Command cmd)
		{
			return HandleAbleTag.Yes;
		}

		public override void HandleCommand(ActorBrain theBrain, Command cmd)
		{
			cmd.Execute(theBrain);
		}

		protected override void InitState(ActorBrain theBrain)
		{
			// The logic controller is taken from the LogicController singleton only when none is
			// set yet.
			if (logic == null)
			{
				logic = LogicController.Instance;
			}

			// These are plain name lookups held in NonSerialized fields, so they are filled here
			// rather than saved with the component.
			theFifi = this.logic.GetItemByName("fifi");
			theFifiManip = this.logic.GetItemByName("fifi_manip");
			theHandBag = this.logic.GetItemByName("topright/handbag");
			theHandBagGuarded = this.logic.GetItemByName("topright/handbag_guarded");
			theWoodyActor = this.logic.GetActorByName("woody");

			State state = new State(this.RunState);
			SetState(state, false);
		}

		private void RunState(ActorBrain theBrain)
		{
			// The swap runs only while theHandBag is absent. Once it has been added back, later
			// passes skip this block, so the guarded bag is removed once per appearance.
			if (IsEntityPresent(this.theFifiManip) && !IsEntityPresent(this.theHandBag))
			{
				this.logic.RemoveEntityFromWorld(this.theHandBagGuarded);
				this.logic.AddEntityToWorld(this.theHandBag, null, -1, null);
			}

			// "snarl" plays only when fifi is present and woody stands in the room named topright;
			// every other case plays "ms".
			if (IsEntityPresent(this.theFifi) && this.theWoodyActor.CurrentRoom == this.logic.GetRoomByName("topright"))
			{
				this.theFifi.PlayAnimByName("snarl", 0, null);
			}
			else
			{
				this.theFifi.PlayAnimByName("ms", 0, null);
			}
		}

		private void DoNothingState(ActorBrain theBrain)
		{

		}

		[NonSerialized]
		private Item theFifi;
		[NonSerialized]
		private Item theFifiManip;
		[NonSerialized]
		private Item theHandBag;
		[NonSerialized]
		private Item theHandBagGuarded;
		[NonSerialized]
		private Actor theWoodyActor;
	}

	/// <summary>
	/// Sleeps in the deck chair for sleepTimeSeconds, then walks to the kid, shouts and goes back
	/// to sleep, in a loop.
	/// </summary>
	public class MotherBrain : BrainScriptBase
	{
		protected override void OnEnable()
		{
			if (Application.isPlaying)
			{
				Debug.Log("MotherActor: Brainscript.OnEnable()");
				if (this._startInIdleState)
					this.Initialize(false, new State(this.IdleState));
				else
					this.Initialize(false, new State(this.InitState));
			}
		}

		public override void HandleCommand(ActorBrain theBrain, Command cmd)
		{
			cmd.Execute(theBrain);

			// Delegate equality compares target and method, so a freshly built State for the same
			// method matches the current state. A run command while asleep sends her to
			// AwokenInDeckChairState, which re-enters SleepInDeckChairState.
			if (GetState() == new State(this.SleepInDeckChairState))
			{
				if (cmd.Name.EqualsIgnoreCase("run"))
				{
					SetState(new State(this.AwokenInDeckChairState));
				}
			}
		}

		public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
		{
			bool isFightCommand = cmd.Name.EqualsIgnoreCase("fight");
			bool isRunCommand = cmd.Name.EqualsIgnoreCase("run");

			// Example: a fight command that may execute, while ShouldInterruptJobs reports false
			// for its destination room, yields Later. A run command that may not execute also
			// yields Later. Any other command yields No.
			State state = GetState();
			// Commands that arrive before InitState has moved her into the sleep loop are deferred
			// with Later.
			if (state == new State(this.InitState) || state == new State(this.IdleState))
			{
				// Momther not yet in main loop ==> handle later
				return HandleAbleTag.Later;
			}

			if (cmd.MayExecute(theBrain))
			{
				if (isFightCommand || isRunCommand)
				{
					if (theBrain.ShouldInterruptJobs(cmd.GetDestinationRoom()))
					{
						return HandleAbleTag.Yes;
					}
					else
					{
						return HandleAbleTag.Later;
					}
				}
				else
				{
					return HandleAbleTag.No;
				}
			}
			else
			{
				if (isRunCommand)
				{
					return HandleAbleTag.Later;
				}
				else
				{
					return HandleAbleTag.No;
				}
			}
		}

		protected override void InitState(ActorBrain theBrain)
		{
			if (logic == null)
			{
				logic = LogicController.Instance;
			}

			this.theDeckChair = this.logic.GetItemByName("topright/deckchair");
			this.theKid = this.logic.GetItemByName("kid");
			this.theNeighborActor = this.logic.GetActorByName("neighbor");

			State state = new State(this.SleepInDeckChairState);
			SetState(state, false);
		}

		private void SleepInDeckChairState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theDeckChair.Icon);

			// sleepTimeSeconds is converted to logic ticks, with a default of 20 seconds.
			// GoToKidState is handed over as the state to take when the stay ends.
			this.EnterObjectForWhile(theBrain, this.theDeckChair, this.logic.ConvertSecondsToLogicTicks(this.sleepTimeSeconds),
				new State(this.GoToKidState), true, true, "sleep");
		}

		private void AwokenInDeckChairState(ActorBrain theBrain)
		{
			State state = new State(this.SleepInDeckChairState);
			SetState(state, false);
		}

		private void GoToKidState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theKid.Icon);

			// Nothing happens while MovingToObject reports true. Once it returns false, the shout
			// is queued and the script returns her to SleepInDeckChairState.
			if (MovingToObject(theBrain, this.theKid, null))
			{
			}
			else
			{
				ActionScript actionScript = new ActionScript(theBrain);

				actionScript.AddAction(this.theKid, "shout");
				actionScript.Execute(new State(this.SleepInDeckChairState), true);
			}
		}

		private void HurtNeighborState(ActorBrain theBrain)
		{
			// When she is inside another entity, she first leaves it, with no next state given.
			// Otherwise she fights the neighbor and then returns to sleeping.
			if (theBrain.Entity.ParentEntity != null)
			{
				ActionScript actionScript = new ActionScript(theBrain);

				actionScript.AddLeave(theBrain.Entity.ParentEntity);
				actionScript.Execute(null, true);
			}
			else
			{
				this.logic.SetActorBubble(theBrain, "m_hurt_n");

				this.FightActor(theBrain, this.theNeighborActor, new State(this.SleepInDeckChairState));
			}
		}

		private void KillWoodyState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, "hit_woody");

			// Leaves this state for preKillWoodyState only once the player's room differs from
			// hers.
			if (this.logic.GetPlayer().CurrentRoom != theBrain.Entity.CurrentRoom)
			{
				this.SetState(this.preKillWoodyState);
			}
		}






		/// <summary>
		/// A tunable value exposed under the "Level Parameters" header in the Inspector.
		/// </summary>
		[HeaderAttribute("Level Parameters")]
		[SerializeField]
		private float sleepTimeSeconds = 20f;
		[NonSerialized]
		private Item theDeckChair;
		[NonSerialized]
		private Item theKid;
		[NonSerialized]
		private Actor theNeighborActor;
		[NonSerialized]
		private TriggerEvent receivedPillowEvent;
		[NonSerialized]
		private TriggerEvent receivedFartPillowEvent;
		[NonSerialized]
		private BrainScriptBase.State preKillWoodyState;
		[NonSerialized]
		private GameEntity thisEntity;
	}

	/// <summary>
	/// Cycles through dish, rod, boat, life vest and dive gear, then back to the dish. Where a
	/// manipulated variant of an object exists, it takes a trick branch that usually switches the
	/// object back. A phone command interrupts the cycle and later resumes the saved state.
	/// </summary>
	public class NeighborBrain : NeighborSYDATO2
	{
		public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
		{
			bool isPhoneCommand = cmd.Name.EqualsIgnoreCase("phone");

			// Phone commands answer Yes, except in InitState or RunToPhoneState, where they answer
			// Later. A phone command that may not execute is also deferred. Every other command
			// falls through to the base class.
			if (cmd.MayExecute(theBrain))
			{
				if (isPhoneCommand)
				{
					State state = GetState();
					if (state != new State(this.InitState) && state != new State(this.RunToPhoneState))
					{
						return HandleAbleTag.Yes;
					}

					return HandleAbleTag.Later;
				}
			}
			else
			{
				if (isPhoneCommand)
				{
					return HandleAbleTag.Later;
				}
			}

			return base.MayHandleCommand(theBrain, cmd);
		}

		public override void HandleCommand(ActorBrain theBrain, Command cmd)
		{
			base.HandleCommand(theBrain, cmd);
			if (cmd.Name.EqualsIgnoreCase("phone"))
			{
				// The current state is saved before switching so that RunToPhoneState can resume
				// it. Phone commands are deferred while already in RunToPhoneState, so this never
				// saves RunToPhoneState itself.
				this.preRunToPhoneState = GetState();
				this.SetState(new State(this.RunToPhoneState));

				this.theCabinPhone.PlayAnimByName("ring", 0, null);
			}
		}

		protected override void InitState(ActorBrain theBrain)
		{
			if (logic == null)
			{
				// Unlike the other brains, the logic controller is taken from the brain here.
				logic = theBrain.Logic;
			}

			// Only null fields are looked up, so a repeated InitState does not repeat the lookups.
			AssignCachedItems();

			// didEnableTrickCam records the flag passed to AddTrickBegin, so the matching
			// AddTrickEnd receives the same value. It is reset to false after every end.
			this.didEnableTrickCam = false;

			State state = new State(this.GoToDishState);
			this.SetState(state, false);
		}

		private void GoToDishState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theDish.Icon);
			theBrain.SetMoveType(MoveType.Walk);

			if (MovingToObject(theBrain, this.theDish, null))
			{
			}
			else
			{
				ActionScript actionScript = new ActionScript(theBrain);
				// The manip branch runs only when the helper returns theDishManip for this pair;
				// otherwise the plain dish is used.
				if (GetFirstExistingEntity(this.theDish, this.theDishManip) as Item == this.theDishManip)
				{
					didEnableTrickCam = this.logic.TheGameOptions.AutoTrickCam;
					actionScript.AddTrickBegin(didEnableTrickCam);

					actionScript.AddAction(this.theDishManip, "use");
					actionScript.AddPlayAnim(this.theDishManip, "ms");
					// Switches the manipulated dish back to the plain one after its use, then
					// sends him running to a WC.
					actionScript.AddSwitchObject(this.theDishManip, this.theDish);

					actionScript.Execute(new State(this.RunToWCState), true);
				}
				else
				{
					actionScript.AddAction(this.theDish, "use");

					actionScript.Execute(new State(this.GoToRodState), true);
				}
			}
		}

		private void RunToWCState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theWCLeftM.Icon);

			theBrain.SetMoveType(MoveType.Run);
			// When wcsign_manip is present he heads for the right WC instead of the left one.
			Item wcItem = IsEntityPresent(this.theWCSignManip) ? this.theWCRightF : this.theWCLeftM;
			if (MovingToObject(theBrain, wcItem, null))
			{
			}
			else
			{

				theBrain.SetMoveType(MoveType.Walk);

				ActionScript actionScript = new ActionScript(theBrain);

				actionScript.AddAction(wcItem, "puke");

				// In the right WC branch, the brain is marked inactive, walks to the "beat" anchor
				// and plays "fear". The trick end waits until WaitForOlgaFightState.
				if (wcItem == this.theWCRightF)
				{
					theBrain.IsInactive = true;

					Anchor barrierAnchor = this.theWCRightF.GetAnchorByTargetName("beat");
					actionScript.AddJob(GotoObjectJob.Create(this.theWCRightF, barrierAnchor, null));
					actionScript.AddPlayAnim(theBrain.Entity, "fear");

					actionScript.Execute(new State(this.WaitForOlgaFightState), true);
				}
				else
				{
					actionScript.AddShout(ShoutCategory.Medium);

					actionScript.AddTrickEnd(this.didEnableTrickCam);
					this.didEnableTrickCam = false;

					actionScript.Execute(new State(this.GoToRodState), true);
				}
			}
		}

		private void WaitForOlgaFightState(ActorBrain theBrain)
		{
			theBrain.IsInactive = true;
			this.logic.SetActorBubble(theBrain, "o_hurt_n");

			// He stays inactive until the event reports set. He then reactivates, shouts, closes
			// the trick and repairs the sign.
			if (this.olgaFightEvent.CheckAndReset())
			{
				theBrain.IsInactive = false;

				ActionScript actionScript = new ActionScript(theBrain);

				actionScript.AddShout(ShoutCategory.Medium);

				actionScript.AddTrickEnd(this.didEnableTrickCam);
				this.didEnableTrickCam = false;

				actionScript.Execute(new State(this.RepairWCSignState), true);
			}
		}

		private void RepairWCSignState(ActorBrain theBrain)
		{
			// Repairs the sign from its manipulated variant, then continues with the rod.
			this.RunRepairObjectActions(theBrain, this.theWCSignManip, this.theWCSign, "repair",
				new State(this.GoToRodState), true);
		}

		private void GoToRodState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theRod.Icon);

			if (MovingToObject(theBrain, this.theRod, null))
			{
			}
			else
			{
				ActionScript actionScript = new ActionScript(theBrain);

				// The manip branch switches the rod back and counts a trick, then always continues
				// to the boat.
				Item thisItem = GetFirstExistingEntity(this.theRod, this.theRodManip) as Item;

				actionScript.AddAction(thisItem, "use");

				if (thisItem == this.theRodManip)
				{
					actionScript.AddSwitchObject(this.theRodManip, this.theRod);

					actionScript.AddShout(ShoutCategory.Medium);

					actionScript.AddMakeTrick();
				}

				actionScript.Execute(new State(this.GoToBoatState), true);
			}
		}

		private void GoToBoatState(ActorBrain theBrain)
		{
			// If boat_gone is already present, the boat step is skipped entirely.
			if (IsEntityPresent(this.theBoatGone))
			{
				// Boat is already gone.
				// Goto next action
				SetState(new State(GoToLifeVestState));
			}
			else
			{
				this.logic.SetActorBubble(theBrain, this.theBoat.Icon);

				if (MovingToObject(theBrain, this.theBoat, null))
				{
				}
				else
				{
					ActionScript actionScript = new ActionScript(theBrain);

					Item thisItem = GetFirstExistingEntity(this.theBoat, this.theBoatManip) as Item;

					if (thisItem == this.theBoatManip)
					{
						didEnableTrickCam = this.logic.TheGameOptions.AutoTrickCam;
						actionScript.AddTrickBegin(didEnableTrickCam);

						// The actor is deactivated before the boat is replaced with boat_gone,
						// using the manip's sprite layer and "gone". ClimbUpLadderState queues the
						// matching activation, so the two states must stay paired.
						actionScript.AddJob(CreateDeactivateActorCBJob(theBrain));
						actionScript.AddAction(theBrain.Entity, "lookaround");
						actionScript.AddAction(this.theBoatManip, "use");
						actionScript.AddSwitchObject(this.theBoatManip, this.theBoatGone, theBoatManip.SpriteOrderLayer, "gone");

						actionScript.Execute(new State(this.ClimbUpLadderState), true);
					}
					else
					{
						actionScript.AddAction(theBrain.Entity, "lookaround");
						actionScript.AddAction(this.theBoat, "use");

						actionScript.Execute(new State(this.GoToLifeVestState), true);
					}
				}
			}
		}

		private void ClimbUpLadderState(ActorBrain theBrain)
		{
			this.logic.ClearActorBubble(theBrain);
			// He is placed directly at the ladder anchor named after his world object, or at the
			// ladder's own position when no such anchor exists.
			theBrain.Entity.SetPosition(this.theLadder.GetAnchorOrEntityPositionByTargetName(theBrain.Entity.WorldObjectName));

			ActionScript actionScript = new ActionScript(theBrain);

			actionScript.AddAction(this.theLadder, "climb");

			actionScript.AddJob(CreateActivateActorCBJob(theBrain));

			actionScript.AddShout(ShoutCategory.Medium);

			actionScript.AddTrickEnd(this.didEnableTrickCam);
			this.didEnableTrickCam = false;

			actionScript.Execute(new State(this.GoToLifeVestState), true);
		}

		private void GoToLifeVestState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theLifeVest.Icon);

			if (MovingToObject(theBrain, this.theLifeVest, null))
			{
			}
			else
			{
				ActionScript actionScript = new ActionScript(theBrain);

				// Same pattern as the dive gear: the manip branch shouts, counts a trick, repairs
				// the vest and switches it back before moving on.
				Item thisItem = GetFirstExistingEntity(this.theLifeVest, this.theLifeVestManip) as Item;

				actionScript.AddAction(thisItem, "use");

				if (thisItem == this.theLifeVestManip)
				{
					actionScript.AddShout(ShoutCategory.Medium);

					actionScript.AddMakeTrick();

					actionScript.AddAction(this.theLifeVestManip, "repair");
					actionScript.AddSwitchObject(this.theLifeVestManip, this.theLifeVest);
				}

				actionScript.Execute(new State(this.GoToDiveGearState), true);
			}
		}

		private void GoToDiveGearState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theDiveGear.Icon);

			if (MovingToObject(theBrain, this.theDiveGear, null))
			{
			}
			else
			{
				ActionScript actionScript = new ActionScript(theBrain);

				Item thisItem = GetFirstExistingEntity(this.theDiveGear, this.theDiveGearManip) as Item;

				actionScript.AddAction(thisItem, "use");

				if (thisItem == this.theDiveGearManip)
				{
					actionScript.AddShout(ShoutCategory.Medium);

					actionScript.AddMakeTrick();

					actionScript.AddAction(this.theDiveGearManip, "repair");
					actionScript.AddSwitchObject(this.theDiveGearManip, this.theDiveGear);
				}

				// The dive gear closes the cycle by returning to the dish.
				actionScript.Execute(new State(this.GoToDishState), true);
			}
		}

		private void RunToPhoneState(ActorBrain theBrain)
		{
			this.logic.SetActorBubble(theBrain, this.theCabinPhone.Icon);

			theBrain.SetMoveType(MoveType.Run);

			if (MovingToObject(theBrain, this.theCabinPhone, null))
			{
			}
			else
			{
				theBrain.SetMoveType(MoveType.Walk);

				ActionScript actionScript = new ActionScript(theBrain);

				// With kid_manip present, the phone is crashed with a heavy shout; otherwise it is
				// used with a light shout. Both paths switch phone_manip back to the top-left
				// phone and count a trick.
				if (IsEntityPresent(this.theKidManip))
				{
					actionScript.AddAction(this.theCabinPhone, "crash");

					actionScript.AddShout(ShoutCategory.Heavy);
				}
				else
				{
					actionScript.AddAction(this.theCabinPhone, "use");

					actionScript.AddShout(ShoutCategory.Light);
				}

				actionScript.AddSwitchObject(this.thePhoneManip, this.thePhone);
				actionScript.AddMakeTrick();

				// Resumes the state saved in HandleCommand when the phone command arrived.
				actionScript.Execute(this.preRunToPhoneState, true);
			}
		}

		/// <summary>
		/// Fills each cached item or actor only when its field is still null. Items come from
		/// room-prefixed names, and olga is looked up as an actor.
		/// </summary>
		private void AssignCachedItems()
		{
			if (this.theDish == null)
			{
				this.theDish = this.logic.GetItemByName("topleft/dish");
			}
			if (this.theDishManip == null)
			{
				this.theDishManip = this.logic.GetItemByName("topleft/dish_manip");
			}
			if (this.theWCLeftM == null)
			{
				this.theWCLeftM = this.logic.GetItemByName("topleft/wcleft");
			}
			if (this.theWCRightF == null)
			{
				this.theWCRightF = this.logic.GetItemByName("topleft/wcright");
			}
			if (this.theWCSign == null)
			{
				this.theWCSign = this.logic.GetItemByName("topleft/wcsign");
			}
			if (this.theWCSignManip == null)
			{
				this.theWCSignManip = this.logic.GetItemByName("topleft/wcsign_manip");
			}
			if (this.theRod == null)
			{
				this.theRod = this.logic.GetItemByName("topleft/rod");
			}
			if (this.theRodManip == null)
			{
				this.theRodManip = this.logic.GetItemByName("topleft/rod_manip");
			}
			if (this.theBoat == null)
			{
				this.theBoat = this.logic.GetItemByName("bottomleft/boat");
			}
			if (this.theBoatManip == null)
			{
				this.theBoatManip = this.logic.GetItemByName("bottomleft/boat_manip");
			}
			if (this.theBoatGone == null)
			{
				this.theBoatGone = this.logic.GetItemByName("bottomleft/boat_gone");
			}
			if (this.theLadder == null)
			{
				this.theLadder = this.logic.GetItemByName("bottomleft/ladder");
			}
			if (this.theLifeVest == null)
			{
				this.theLifeVest = this.logic.GetItemByName("bottomleft/lifevest");
			}
			if (this.theLifeVestManip == null)
			{
				this.theLifeVestManip = this.logic.GetItemByName("bottomleft/lifevest_manip");
			}
			if (this.theDiveGear == null)
			{
				this.theDiveGear = this.logic.GetItemByName("bottomright/diving");
			}
			if (this.theDiveGearManip == null)
			{
				this.theDiveGearManip = this.logic.GetItemByName("bottomright/diving_manip");
			}
			if (this.theCabinPhone == null)
			{
				this.theCabinPhone = this.logic.GetItemByName("cabin/phone");
			}
			if (this.thePhone == null)
			{
				this.thePhone = this.logic.GetItemByName("topleft/phone");
			}
			if (this.thePhoneManip == null)
			{
				this.thePhoneManip = this.logic.GetItemByName("topleft/phone_manip");
			}
			if (this.theKidManip == null)
			{
				this.theKidManip = this.logic.GetItemByName("kid_manip");
			}
			if (this.theOlgaActor == null)
			{
				this.theOlgaActor = this.logic.GetActorByName("olga");
			}
		}

		[NonSerialized]
		private Item theDish;
		[NonSerialized]
		private Item theDishManip;
		[NonSerialized]
		private Item theWCLeftM;
		[NonSerialized]
		private Item theWCRightF;
		[NonSerialized]
		private Item theWCSign;
		[NonSerialized]
		private Item theWCSignManip;
		[NonSerialized]
		private Item theRod;
		[NonSerialized]
		private Item theRodManip;
		[NonSerialized]
		private Item theBoat;
		[NonSerialized]
		private Item theBoatManip;
		[NonSerialized]
		private Item theBoatGone;
		[NonSerialized]
		private Item theLadder;
		[NonSerialized]
		private Item theLifeVest;
		[NonSerialized]
		private Item theLifeVestManip;
		[NonSerialized]
		private Item theDiveGear;
		[NonSerialized]
		private Item theDiveGearManip;
		[NonSerialized]
		private Item theCabinPhone;
		[NonSerialized]
		private Item thePhone;
		[NonSerialized]
		private Item thePhoneManip;
		[NonSerialized]
		private Item theKidManip;
		[NonSerialized]
		private Actor theOlgaActor;
		[NonSerialized]
		private BrainScriptBase.State preRunToPhoneState;
	}
}
