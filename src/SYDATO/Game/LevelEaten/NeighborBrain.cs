/*
 * Drives the neighbor actor around a looping circuit of level objects: limber wall/bull,
 * carnivore, tortilla picnic, boat, pinata, bull ride, tub, then back to the bull. At each stop it
 * picks whichever variant of the object exists. If that is a manipulated variant, it plays a trick
 * sequence instead of a plain use. InitState caches every item and actor, resets the trick flags
 * and trigger events, and starts at GoToBullState. The manipulated boat and the manipulated bull
 * ride controls store a postOlgaFightState and park the brain in WaitForOlgaFightState until
 * olgaFightEvent fires. HandleCommand feeds the "boat" and "leave" trigger events, which the boat
 * and bull-ride states poll.
 */
using System;
using SYDATO.Game.Logic;
using SYDATO.Core;
using UnityEngine;

namespace SYDATO.Game.LevelEaten
{
	public class NeighborBrain
		: NeighborSYDATO2
	{
	/*
		=== Brain Setup === 
	*/
		public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
			bool isFightCommand = cmd.Name.EqualsIgnoreCase("fight");
			bool isDieCommand = cmd.Name.EqualsIgnoreCase("die");
			bool isRunCommand = cmd.Name.EqualsIgnoreCase("run");
			// True when any of the three trigger events reports it may handle this command.
			bool isSpecialFightCommand = (olgaFightEvent.MayHandle(cmd)) || (gotoBoatEvent.MayHandle(cmd)) || (leaveEvent.MayHandle(cmd));
			
			// common fight/die/run commands can happen anytime. However we don't want to instantly interrupt trick sequences, so
			// this is asked here
			if (cmd.MayExecute(theBrain))
			{
				// An executable fight, die or run command is deferred with Later when
				// ShouldInterruptJobs for its destination room returns false. Any other executable
				// command gets Yes.
				if (isFightCommand || isDieCommand || isRunCommand)
				{
					if (!theBrain.ShouldInterruptJobs(cmd.GetDestinationRoom()))
					{
						return HandleAbleTag.Later;
					}
					return HandleAbleTag.Yes;
				}

				return HandleAbleTag.Yes;
			}

			// A command that cannot execute yet but matches one of the trigger events is deferred
			// with Later instead of refused. Everything else gets No.
			if (isSpecialFightCommand)
			{
				return HandleAbleTag.Later;
			}

			return HandleAbleTag.No;
        }

		public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
			cmd.Execute(theBrain);

			// Every handled command is offered to all three events after executing; each event's
			// Handle decides whether it reacts.
			olgaFightEvent.Handle(cmd);
			gotoBoatEvent.Handle(cmd);
			leaveEvent.Handle(cmd);
		}

        protected override void OnEnable()
        {
			// The events are created before base.OnEnable runs. InitState also recreates them if
			// they are still null, so they are set either way.
			gotoBoatEvent = new TriggerEvent("boat");
			leaveEvent = new TriggerEvent("leave");

			base.OnEnable();
        }

    /*
		=== Level Specific === 
	*/
		// object cache
		[NonSerialized]
		private Item thePinata;
		[NonSerialized]
		private Item thePinataManip;
		[NonSerialized]
		private Item theBullRideControls;
		[NonSerialized]
		private Item theBullRideControlsManip;
		[NonSerialized]
		private Item theBullRideOlga;
		[NonSerialized]
		private Item theTortilla;
		[NonSerialized]
		private Item theTortillaSharp;
		[NonSerialized]
		private Item theTortillaTequila;
		[NonSerialized]
		private Item theTortillaSharpTequila;
		[NonSerialized]
		private Item theBoat;
		[NonSerialized]
		private Item theBoatManip;
		[NonSerialized]
		private Item theBull;
		[NonSerialized]
		private Item theBullManip;
		[NonSerialized]
		private Item theLimberWall;
		[NonSerialized]
		private Item theTub;
		[NonSerialized]
		private Item theTubManip;
		[NonSerialized]
		private Item theCarnivore;
		[NonSerialized]
		private Item theCarnivoreBig;
		[NonSerialized]
		private Item theCarnivoreBigManip;
		[NonSerialized]
		private Item theWater;
		[NonSerialized]
		private Item theWater2;
		[NonSerialized]
		private Item theFlowers;
		[NonSerialized]
		private Item theHorseShoe;
		[NonSerialized]
		private Item theBeeHive;
		[NonSerialized]
		private Actor theMotherActor;
		[NonSerialized]
		private Actor theOlgaActor;

		// non-animation timers/counters
		[SerializeField]
		private float platformTimeSeconds = 10.0f;

		// event flags
		[NonSerialized]
		private bool hasBullTrickBeenDone = false;
		/// <summary>
		/// Once set, GoToPinataState skips the pinata entirely and moves straight on to the bull
		/// ride.
		/// </summary>
		[NonSerialized]
		private bool hasPinataTrickBeenDone = false;
		[NonSerialized]
		private TriggerEvent gotoBoatEvent;
		[NonSerialized]
		private TriggerEvent leaveEvent;
		/// <summary>
		/// Chosen just before entering WaitForOlgaFightState and run when the fight event fires:
		/// GoToPinataState on the boat path, RepairBullRideOlgaState on the bull-ride path.
		/// </summary>
		[NonSerialized]
		private State postOlgaFightState;

		protected override void InitState(ActorBrain theBrain)
		{
			base.InitState(theBrain);
			// AssignCachedItems only fills null fields, so a repeated InitState keeps items that
			// were already found.
			AssignCachedItems();

			didEnableTrickCam = false;

			if (gotoBoatEvent == null)
			{
				gotoBoatEvent = new TriggerEvent("boat");
			}
			if (leaveEvent == null)
			{
				leaveEvent = new TriggerEvent("leave");
			}
			// Both flags are cleared here, so every initialization replays the bull and pinata
			// tricks.
			hasBullTrickBeenDone = false;
			hasPinataTrickBeenDone = false;

			SetState(new State(GoToBullState), false);
		}

		private void GoToBullState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theBull.Icon);

			// The actor walks to the limber wall, although the bubble shows the bull icon.
			if (!MovingToObject(theBrain, theLimberWall))
			{
				ActionScript script = new ActionScript(theBrain);
				
				// Manipulated bull, first visit: the horseshoe is taken and the bull is used from
				// inventory. The horseshoe is then put on sprite layer 1 and the wall crashes. The
				// beehive is added to room "midleft" at its own layer, the bull plays "ms", and a
				// high shout and trick follow.
				if (IsEntityPresent(theBullManip))
				{
					if (!hasBullTrickBeenDone)
					{
						hasBullTrickBeenDone = true;

						script.AddAction(theHorseShoe, "inv", false);
						script.AddAction(theBullManip, "inv");
						script.AddJob(BrainScriptBase.CreateSetSpriteLayerCBJob(theHorseShoe, 1));
						script.AddAction(theLimberWall, "crash");
						script.AddAddObject(theBeeHive, logic.GetRoomByName("midleft"), theBeeHive.SpriteOrderLayer);
						script.AddAction(theBullManip, "ms");
						script.AddShout(ShoutCategory.HighSYDATO2);
						script.AddMakeTrick(TrickCallbackFlag.None);
					}
					else
					{
						script.AddAction(theLimberWall, "look");
					}
				}
				else
				{
					// bull is unguarded
					script.AddAction(theLimberWall, "use");
				}

				// Every branch above continues to GoToCarnivoreState.
				script.Execute(new State(GoToCarnivoreState), true);
			}
		}

		private void GoToCarnivoreState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theCarnivore.Icon);

			if (!MovingToObject(theBrain, theCarnivore))
			{
				// Candidates are listed with the plain carnivore first, followed by the big and
				// the big manipulated variants.
				Item theTarget = GetFirstExistingEntity(new GameEntity[3] { theCarnivore, theCarnivoreBig, theCarnivoreBigManip }) as Item;

				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theBrain.Entity, "lookaround", false);
				script.AddAction(theTarget, "use");
				// inflate caravan (if not already done)
				if (theTarget != theCarnivore)
				{
					// A big variant is switched back to the plain carnivore after use, so the next
					// visit finds the plain one and plays no trick.
					script.AddSwitchObject(theTarget, theCarnivore);
					script.AddShout(ShoutCategory.Medium);
					script.AddMakeTrick(TrickCallbackFlag.DontPauseMother);
				}
				script.Execute(new State(GoToTortillaPicnicState), true);
			}
		}

		private void GoToTortillaPicnicState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theTortilla.Icon);

			if (!MovingToObject(theBrain, theTortilla))
			{
				// trigger boat event
				logic.TheTriggerHandler.CauseTrigger("boat", theOlgaActor.Brain, theBrain.Entity);

				Item theTarget = GetFirstExistingEntity(new GameEntity[4] { theTortilla, theTortillaSharp, theTortillaTequila, theTortillaSharpTequila}) as Item;

				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theTarget, "use");
				// sharp up
				if (theTarget == theTortillaSharp || theTarget == theTortillaSharpTequila)
				{
					script.AddSwitchObject(theTarget, theTortilla);
					script.AddShout(ShoutCategory.Medium);
					script.AddMakeTrick(TrickCallbackFlag.DontPauseMother);
				}
				script.Execute(new State(GoToBoatState), true);
			}
		}

		private void GoToBoatState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theBoat.Icon);

			Item theTargetBoat = GetFirstExistingEntity(new GameEntity[2] { theBoat, theBoatManip }) as Item;
			// With neither boat variant present, the state jumps straight to the pinata.
			if (theTargetBoat == null)
			{
				// A malformed level might not include a boat
				SetState(new State(GoToPinataState), false);
			}
			else
			{
				if (!MovingToObject(theBrain, theBoat))
				{
					// Looked up again after arrival, so the choice reflects which boat variant
					// exists at that moment.
					theTargetBoat = GetFirstExistingEntity(new GameEntity[2] { theBoat, theBoatManip }) as Item;
					// wait for message
					if (gotoBoatEvent.CheckAndReset())
					{
						ActionScript script = new ActionScript(theBrain);

						// The trick camera is involved only for the manipulated boat.
						// didEnableTrickCam records the AutoTrickCam option so the later
						// AddTrickEnd undoes exactly what was enabled.
						if (theTargetBoat == theBoatManip)
						{
							didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
							script.AddTrickBegin(didEnableTrickCam);
						}
						script.AddEnter(theTargetBoat);
						script.AddLeave(theTargetBoat);
						// Any target other than the plain boat is the manipulated boat here.
						if (theTargetBoat != theBoat)
						{
							// olgafight
							postOlgaFightState = new State(GoToPinataState);
							// send mother to water
							script.AddEnter(theWater);
							script.AddLeave(theWater);
							// remove manipulated boat
							script.AddRemoveObject(theBoatManip);
							// After the manipulated boat is removed, the actor walks to the
							// water's "beat" anchor and plays "fear" before waiting for the fight.
							script.AddJob(GotoObjectJob.Create(theWater, theWater.GetAnchorByTargetName("beat")));
							script.AddPlayAnim(theBrain.Entity, "fear", false);
							script.Execute(new State(WaitForOlgaFightState), true);
						}
						else
						{
							// there won't be an olga fight. go to next state
							script.Execute(new State(GoToPinataState), true);
						}
					}
				}
			}
		}

		private void GoToPinataState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, thePinata.Icon);

			if (hasPinataTrickBeenDone)
			{
				// skip (bull ride has not been reached after 2nd olga fight))
				SetState(new State(GoToBullRideState), false);
			}
			else
			{
				if (!MovingToObject(theBrain, thePinata))
				{
					ActionScript script = new ActionScript(theBrain);

					// The plain pinata is listed first, so the trick only happens when only the
					// manipulated pinata exists.
					Item theTargetPinata = GetFirstExistingEntity(new GameEntity[2] { thePinata, thePinataManip }) as Item;
					script.AddAction(theTargetPinata, "use");

					// start the trick when pinata gets manipulated
					if (theTargetPinata == thePinataManip)
					{
						// The flag is set while the script is being built, before the trick has
						// actually played.
						hasPinataTrickBeenDone = true;

						script.AddShout(ShoutCategory.Medium);
						script.AddMakeTrick(TrickCallbackFlag.None);
					}

					script.Execute(new State(GoToBullRideState), true);
				}
			}
		}

		private void GoToBullRideState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theBullRideOlga.Icon);
			if (!MovingToObject(theBrain, theBullRideControls))
			{
				// Nothing happens until Olga is at the bull-ride position; until then the state
				// stays as it is.
				if (IsAtPosition(theOlgaActor, theBullRideOlga))
				{
					// create bull event
					logic.TheTriggerHandler.CauseTrigger("bull", theOlgaActor.Brain, theBrain.Entity);
					ActionScript script = new ActionScript(theBrain);

					Item theTarget = GetFirstExistingEntity(new GameEntity[2] { theBullRideControls, theBullRideControlsManip }) as Item;
					// Manipulated controls lead to a trick, a wait for the fight, and a repair
					// afterwards. Plain controls lead to waiting for the "leave" trigger.
					if (theTarget == theBullRideControlsManip)
					{
						postOlgaFightState = new State(RepairBullRideOlgaState);
						didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
						script.AddTrickBegin(didEnableTrickCam);
						
						script.AddAction(theBullRideControlsManip, "use");
						script.Execute(new State(WaitForOlgaFightState), true);
					}
					else
					{
						script.AddAction(theBullRideControls, "use");
						script.Execute(new State(WaitForBullRideFinishedState), true);
					}
				}
			}
		}

		private void RepairBullRideOlgaState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theBullRideOlga.Icon);
			// Repairs the manipulated controls back to the plain ones, then continues to the tub.
			RunRepairObjectActions(theBrain, theBullRideControlsManip, theBullRideControls, "repair", new State(GoToTubState), true);
		}

		private void WaitForBullRideFinishedState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theBullRideOlga.Icon);
			// CheckAndReset consumes the trigger, so a single "leave" advances the state once.
			if (leaveEvent.CheckAndReset())
			{
				SetState(new State(GoToTubState), false);
			}
		}

		private void GoToTubState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theTub.Icon);

			if (!MovingToObject(theBrain, theTub))
			{
				Item theTarget = GetFirstExistingEntity(new GameEntity[2] { theTub, theTubManip }) as Item;

				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theBrain.Entity, "lookaround", false);
				script.AddAction(theTarget, "use");

				// The manipulated tub plays a trick and then gets repaired. The plain tub closes
				// the loop straight back at the bull.
				if (theTarget == theTubManip)
				{
					script.AddShout(ShoutCategory.Medium);
					script.AddMakeTrick(TrickCallbackFlag.None);
					script.Execute(new State(RepairTubState), true);
				}
				else
				{
					script.Execute(new State(GoToBullState), true);
				}
			}
		}

		private void RepairTubState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theTub.Icon);

			if (!MovingToObject(theBrain, theTubManip))
			{
				ActionScript script = new ActionScript(theBrain);
				script.AddAction(theTubManip, "repair");
				// Swaps the manipulated tub back to the plain tub, so the next visit takes the
				// plain path.
				script.AddSwitchObject(theTubManip, theTub);

				script.Execute(new State(GoToBullState), true);
			}
		}

		private void WaitForOlgaFightState(ActorBrain theBrain)
		{
			// waiting for a fight to begin
			theBrain.IsInactive = true;
			logic.SetActorBubble(theBrain, "o_hurt_n");

			if (olgaFightEvent.CheckAndReset())
			{
				theBrain.IsInactive = false;
 
				ActionScript script = new ActionScript(theBrain);

				// give 'rescue' shout
				script.AddShout(ShoutCategory.Medium);
				// deactivate automatic trick cam
				script.AddTrickEnd(didEnableTrickCam, TrickCallbackFlag.None);
				// Cleared only after AddTrickEnd has received the current value, so the queued
				// trick end still uses it.
				didEnableTrickCam = false;
				// execute state later set in scene
				script.Execute(postOlgaFightState, true);
			}
		}

		/// <summary>
		/// Looks items up by "room/name" paths and actors by name, assigning only fields that are
		/// still null.
		/// </summary>
		private void AssignCachedItems()
		{
			if (thePinata == null)
			{
				thePinata = logic.GetItemByName("bottomleft/pinata");
			}
			if (thePinataManip == null)
			{
				thePinataManip = logic.GetItemByName("bottomleft/pinata_manip");
			}
			if (theBullRideControls == null)
			{
				theBullRideControls = logic.GetItemByName("bottomleft/bullride_controls");
			}
			if (theBullRideControlsManip == null)
			{
				theBullRideControlsManip = logic.GetItemByName("bottomleft/bullride_controls_manip");
			}
			if (theBullRideOlga == null)
			{
				theBullRideOlga = logic.GetItemByName("bottomleft/bullride_olga");
			}
			if (theTortilla == null)
			{
				theTortilla = logic.GetItemByName("bottomright/tortilla");
			}
			if (theTortillaSharp == null)
			{
				theTortillaSharp = logic.GetItemByName("bottomright/tortilla_sharp");
			}
			if (theTortillaTequila == null)
			{
				theTortillaTequila = logic.GetItemByName("bottomright/tortilla_tequila");
			}
			if (theTortillaSharpTequila == null)
			{
				theTortillaSharpTequila = logic.GetItemByName("bottomright/tortilla_sharp_tequila");
			}
			if (theBoat == null)
			{
				theBoat = logic.GetItemByName("bottomright/picnic");
			}
			if (theBoatManip == null)
			{
				theBoatManip = logic.GetItemByName("bottomright/picnic_manip");
			}
			if (theBull == null)
			{
				theBull = logic.GetItemByName("midleft/bull");
			}
			if (theBullManip == null)
			{
				theBullManip = logic.GetItemByName("midleft/bull_manip");
			}
			if (theLimberWall == null)
			{
				theLimberWall = logic.GetItemByName("midleft/limberwall");
			}
			if (theTub == null)
			{
				theTub = logic.GetItemByName("midleft/washingtub");
			}
			if (theTubManip == null)
			{
				theTubManip = logic.GetItemByName("midleft/washingtub_manip");
			}
			if (theCarnivore == null)
			{
				theCarnivore = logic.GetItemByName("topright/carnivore");
			}
			if (theCarnivoreBig == null)
			{
				theCarnivoreBig = logic.GetItemByName("topright/carnivore_big");
			}
			if (theCarnivoreBigManip == null)
			{
				theCarnivoreBigManip = logic.GetItemByName("topright/carnivore_bigmanip");
			}
			if (theWater == null)
			{
				theWater = logic.GetItemByName("bottomright/water");
			}
			if (theWater2 == null)
			{
				theWater2 = logic.GetItemByName("bottomright/water2");
			}
			if (theFlowers == null)
			{
				theFlowers = logic.GetItemByName("topright/flowers");
			}
			if (theHorseShoe == null)
			{
				theHorseShoe = logic.GetItemByName("midleft/horseshoe");
			}
			if (theBeeHive == null)
			{
				theBeeHive = logic.GetItemByName("midleft/beehive");
			}
			if (theMotherActor == null)
			{
				theMotherActor = logic.GetActorByName("mother");
			}
			if (theOlgaActor == null)
			{
				theOlgaActor = logic.GetActorByName("olga");
			}
		}
	}
}
