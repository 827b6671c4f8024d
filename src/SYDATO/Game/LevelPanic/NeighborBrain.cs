/*
 * Drives the neighbor around a repeating loop. The loop runs shower, bouquet, bridge door, then
 * the steering wheel or the pistol, then the hatch, and back to the shower. Each state walks
 * toward its target and does the rest of its work only when BrainScriptBase.MovingToObject returns
 * false. It then picks the present form of the target with GetFirstExistingEntity and queues an
 * ActionScript whose Execute names the next state. The *_manip forms start trick sequences that
 * hold the neighbor in a wait state until the inherited olgaFightEvent or motherFightEvent fires.
 * didEnableTrickCam and postOlgaFightState carry data from the state that begins a trick to the
 * wait state that ends it.
 */
using System;
using UnityEngine;
using SYDATO.Core;
using SYDATO.Game.Logic;
using Logic = SYDATO.Game.Logic;
using SYDATO.Game.UI;
using TMPro;


namespace SYDATO.Game.LevelPanic
{
	public class NeighborBrain : NeighborSYDATO2
	{
		/// <summary>
		/// None of these references are serialized; AssignCachedItems fills them by room/name path
		/// when the brain initialises. The plain, _manip, _ground, _empty and _guarded entries are
		/// alternative forms of one object, and the states switch between them.
		/// </summary>
		[NonSerialized]
		private Item thePistol;

		[NonSerialized]
		private Item thePistolManip;

		[NonSerialized]
		private Item thePistolGround;

		[NonSerialized]
		private Item theHatchOpen;

		[NonSerialized]
		private Item theHatchOpenManip;

		[NonSerialized]
		private Item theHatchClosed;

		[NonSerialized]
		private Item theHatchClosedManip;

		[NonSerialized]
		private Item theSteering;

		[NonSerialized]
		private Item theSteeringCaptain;

		[NonSerialized]
		private Item theSteeringManip;

		[NonSerialized]
		private Item theBouquet;

		[NonSerialized]
		private Item theBouquetManip;

		[NonSerialized]
		private Item theBouquetEmpty;

		[NonSerialized]
		private Item theBridgeDoor;

		[NonSerialized]
		private Item theDeckChair;

		[NonSerialized]
		private Item theShower;

		[NonSerialized]
		private Item theShowerGuarded;

		[NonSerialized]
		private Item theBucket;

		[NonSerialized]
		private Item theBucketManip;

		[NonSerialized]
		private Item theSwiffer;

		[NonSerialized]
		private Item theFish;

		[NonSerialized]
		private Actor theOlgaActor;

		[NonSerialized]
		private Actor theMotherActor;

		[NonSerialized]
		private Portal theBridgeDoorOpenPortal;

		/// <summary>
		/// Continuation for WaitForOlgaFightState, set by the state that started the Olga fight.
		/// The shower trap sets it to GoToBouquetState and the bouquet trap sets it to
		/// GoToBridgeDoorState.
		/// </summary>
		[NonSerialized]
		private BrainScriptBase.State postOlgaFightState;

		/// <summary>
		/// Set once the closed-manip hatch sequence is queued; after that GoToHatchState skips the
		/// hatch and sends the neighbor straight back to the shower. InitState resets it to false.
		/// </summary>
		[NonSerialized]
		private bool isHatchClosed;

		protected override void InitState(ActorBrain theBrain)
		{
			// logic is filled from the brain only when it is still null, because every lookup in
			// AssignCachedItems depends on it.
			if (logic == null)
			{
				logic = theBrain.Logic;
			}
			AssignCachedItems();
			// A re-initialised brain starts with no trick camera pending and treats the hatch as
			// open.
			didEnableTrickCam = false;
			isHatchClosed = false;
			SetState(GoToShowerState, false);
		}

		private void GoToShowerState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theShower.Icon);
			// The rest of the body runs only once MovingToObject returns false.
			if (!BrainScriptBase.MovingToObject(theBrain, theShower, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					theShower,
					theShowerGuarded
				}) as Item;
				// The plain shower is still in place, so the neighbor uses it and moves on to the
				// bouquet.
				if (item == theShower)
				{
					actionScript.AddAction(theShower, "use", false);
					actionScript.Execute(GoToBouquetState, true);
					return;
				}
				// The shower is guarded and the bucket has been tampered with. Inside a trick, the
				// neighbor crashes into the guarded shower and then waits for the Olga fight
				// before resuming at the bouquet.
				if (BrainScriptBase.IsEntityPresent(theBucketManip))
				{
					// The option value is stored so that the matching AddTrickEnd in
					// WaitForOlgaFightState passes the same flag that AddTrickBegin got here. With
					// the option off, both calls receive false.
					didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
					actionScript.AddTrickBegin(didEnableTrickCam, TrickCallbackFlag.None);
					actionScript.AddAction(theBrain.Entity, "lookaround", false);
					actionScript.AddPlayAnim(theBucketManip, "disappear", false);
					actionScript.AddAction(item, "crash", false);
					// The tampered bucket is replaced by the plain one, so the manip form is no
					// longer the one present.
					actionScript.AddSwitchObject(theBucketManip, theBucket, -1, null);
					postOlgaFightState = GoToBouquetState;
					actionScript.Execute(WaitForOlgaFightState, true);
					return;
				}
				// The shower is guarded but the bucket is untouched: the neighbor uses the guarded
				// shower while the bucket animates, then goes to the bouquet.
				actionScript.AddAction(theBrain.Entity, "lookaround", false);
				actionScript.AddPlayAnim(theBucket, "disappear", false);
				actionScript.AddAction(item, "use", false);
				actionScript.AddPlayAnim(theBucket, "ms", false);
				actionScript.Execute(GoToBouquetState, true);
			}
		}

		private void WaitForOlgaFightState(ActorBrain theBrain)
		{
			// Inactivity is re-asserted on every call while waiting; only the fight event below
			// clears it.
			theBrain.IsInactive = true;
			logic.SetActorBubble(theBrain, "o_hurt_n");
			// CheckAndReset consumes the event, so one fight releases one wait.
			if (olgaFightEvent.CheckAndReset())
			{
				theBrain.IsInactive = false;
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddShout(ShoutCategory.Medium, false, true);
				actionScript.AddTrickEnd(didEnableTrickCam, TrickCallbackFlag.None);
				didEnableTrickCam = false;
				// Falls back to the bouquet when no continuation was stored.
				actionScript.Execute(postOlgaFightState ?? GoToBouquetState, true);
			}
		}

		private void GoToBouquetState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theBouquet.Icon);
			// The bouquet is checked before its manip form. If neither exists, the bouquet is gone
			// and the neighbor goes straight to the bridge door.
			Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				theBouquet,
				theBouquetManip
			}) as Item;
			if (item == null)
			{
				SetState(GoToBridgeDoorState, false);
				return;
			}
			if (!BrainScriptBase.MovingToObject(theBrain, theBouquet, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				// Tampered bouquet: inside a trick, Olga plays her flowers animation and the
				// bouquet becomes the empty one. The neighbor then waits for the Olga fight before
				// heading to the bridge door.
				if (item == theBouquetManip)
				{
					didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
					actionScript.AddTrickBegin(didEnableTrickCam, TrickCallbackFlag.None);
					actionScript.AddPlayAnim(theOlgaActor, "flowers", false);
					actionScript.AddAction(theBouquetManip, "use", false);
					actionScript.AddSwitchObject(theBouquetManip, theBouquetEmpty, -1, null);
					postOlgaFightState = GoToBridgeDoorState;
					actionScript.Execute(WaitForOlgaFightState, true);
					return;
				}
				// Intact bouquet: the neighbor uses it while Olga animates, then goes to the
				// bridge door.
				actionScript.AddPlayAnim(theOlgaActor, "flowers", false);
				actionScript.AddAction(theBouquet, "use", false);
				actionScript.AddPlayAnim(theOlgaActor, "ms2", false);
				actionScript.Execute(GoToBridgeDoorState, true);
			}
		}

		private void GoToBridgeDoorState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theBridgeDoor.Icon);
			if (!BrainScriptBase.MovingToObject(theBrain, theBridgeDoor, null))
			{
				new ActionScript(theBrain);
				// The closed door comes first in priority order, so the open portal is chosen only
				// when the closed door is absent. In that case the neighbor continues to the
				// steering wheel.
				GameEntity firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					theBridgeDoor,
					theBridgeDoorOpenPortal
				});
				if (firstExistingEntity == theBridgeDoorOpenPortal)
				{
					SetState(GoToSteeringState, false);
					return;
				}
				// The door is still closed, so a use job is queued on it directly and the state
				// moves to the pistol.
				theBrain.AddJob(ActionJob.Create(firstExistingEntity, "use", false, false));
				SetState(UsePistolState, false);
			}
		}

		private void GoToSteeringState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, theSteering.Icon);
			if (!BrainScriptBase.MovingToObject(theBrain, theSteering, null))
			{
				// Priority is the plain wheel, then the manip wheel, then the captain's wheel.
				// Only the manip wheel leads to FinishLevelState; any other form sends the
				// neighbor on to the pistol.
				Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
				{
					theSteering,
					theSteeringManip,
					theSteeringCaptain
				}) as Item;
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(item, "use", false);
				if (item == theSteeringManip)
				{
					actionScript.AddShout(ShoutCategory.Heavy, false, true);
					// At the manip wheel the neighbor gives a heavy shout and makes a trick, then
					// FinishLevelState calls logic.EndGame(true).
					actionScript.AddMakeTrick(TrickCallbackFlag.None);
					actionScript.Execute(FinishLevelState, true);
					return;
				}
				actionScript.Execute(UsePistolState, true);
			}
		}

		private void UsePistolState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, thePistol.Icon);
			if (!BrainScriptBase.MovingToObject(theBrain, thePistol, null))
			{
				// The pistol is handled only while the mother is visible and her parent entity is
				// the deck chair. Otherwise the neighbor plays its wait animation and stays in
				// this state.
				if (!theMotherActor.IsHidden && theMotherActor.ParentEntity == theDeckChair)
				{
					ActionScript actionScript = new ActionScript(theBrain);
					Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
					{
						thePistol,
						thePistolManip
					}) as Item;
					if (item == thePistolManip)
					{
						// Tampered pistol: the neighbor goes inactive and a trick starts with
						// TrickCallbackFlag.DontPauseMother. The dropped pistol is added to the
						// topright room and the manip pistol is used. WaitForMotherFightState then
						// waits for motherFightEvent.
						theBrain.IsInactive = true;
						didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
						actionScript.AddTrickBegin(didEnableTrickCam, TrickCallbackFlag.DontPauseMother);
						actionScript.AddAddObject(thePistolGround, logic.GetRoomByName("topright"), thePistolGround.SpriteOrderLayer, "appear");
						actionScript.AddAction(thePistolManip, "use", false);
						actionScript.Execute(WaitForMotherFightState, true);
						// The die job goes to the mother's own brain, not into the neighbor's
						// script, and is queued in the same call.
						theMotherActor.Brain.AddJob(ActionJob.Create(theDeckChair, "die", false, false));
						return;
					}
					actionScript.AddAction(thePistol, "use", false);
					actionScript.Execute(GoToHatchState, true);
					return;
				}
				else
				{
					theBrain.Entity.PlayAnimByName("wait", 0, null);
				}
			}
		}

		/// <summary>
		/// Works like WaitForOlgaFightState, but with a light shout and a fixed continuation to
		/// TakePistolState.
		/// </summary>
		private void WaitForMotherFightState(ActorBrain theBrain)
		{
			theBrain.IsInactive = true;
			logic.SetActorBubble(theBrain, "m_hurt_n");
			if (motherFightEvent.CheckAndReset())
			{
				theBrain.IsInactive = false;
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddShout(ShoutCategory.Light, false, true);
				actionScript.AddTrickEnd(didEnableTrickCam, TrickCallbackFlag.None);
				didEnableTrickCam = false;
				actionScript.Execute(TakePistolState, true);
			}
		}

		private void TakePistolState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, thePistolGround.Icon);
			// Walks to the pistol on the ground, uses it, removes it from the world, then takes it
			// back to the manip spot.
			if (!BrainScriptBase.MovingToObject(theBrain, thePistolGround, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(thePistolGround, "use", false);
				actionScript.AddRemoveObject(thePistolGround);
				actionScript.Execute(ReturnPistolState, true);
			}
		}

		private void ReturnPistolState(ActorBrain theBrain)
		{
			logic.SetActorBubble(theBrain, thePistolManip.Icon);
			if (!BrainScriptBase.MovingToObject(theBrain, thePistolManip, null))
			{
				ActionScript actionScript = new ActionScript(theBrain);
				actionScript.AddAction(thePistolManip, "give", false);
				// The plain pistol takes the manip's place, so a later UsePistolState finds
				// thePistol first and uses the normal branch.
				actionScript.AddSwitchObject(thePistolManip, thePistol, -1, null);
				actionScript.Execute(GoToHatchState, true);
			}
		}

		private void GoToHatchState(ActorBrain theBrain)
		{
			// Once the closed-manip sequence has been queued, the hatch is skipped and the loop
			// restarts at the shower.
			if (isHatchClosed)
			{
				SetState(GoToShowerState, false);
			}
			else
			{
				logic.SetActorBubble(theBrain, theHatchOpen.Icon);
				if (!BrainScriptBase.MovingToObject(theBrain, theHatchOpen, null))
				{
					ActionScript actionScript = new ActionScript(theBrain);
					// Priority is closed, open, closed-manip, open-manip, so a manip form is
					// picked only when neither plain hatch exists.
					Item item = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
					{
						theHatchClosed,
						theHatchOpen,
						theHatchClosedManip,
						theHatchOpenManip
					}) as Item;
					// Open-manip hatch: the neighbor uses, leaves and closes it, it becomes the
					// plain closed hatch and a light trick is made. isHatchClosed stays false on
					// this branch.
					if (item == theHatchOpenManip)
					{
						actionScript.AddAction(theHatchOpenManip, "use", false);
						actionScript.AddAction(theHatchOpenManip, "leave", false);
						actionScript.AddAction(theHatchOpenManip, "close", false);
						actionScript.AddSwitchObject(theHatchOpenManip, theHatchClosed, -1, null);
						actionScript.AddShout(ShoutCategory.Light, false, true);
						actionScript.AddMakeTrick(TrickCallbackFlag.None);
					}
					else if (item == theHatchClosedManip)
					{
						// Closed-manip hatch: the fish appears in bottomright and a heavy trick is
						// made. isHatchClosed is set while the script is being built, before its
						// actions play.
						actionScript.AddAddObject(theFish, logic.GetRoomByName("bottomright"), theFish.SpriteOrderLayer, "appear");
						actionScript.AddAction(theHatchClosedManip, "use", false);
						actionScript.AddPlayAnim(theFish, "ms", false);
						actionScript.AddAction(theHatchClosedManip, "leave", false);
						actionScript.AddShout(ShoutCategory.Heavy, false, true);
						actionScript.AddMakeTrick(TrickCallbackFlag.None);
						isHatchClosed = true;
					}
					else
					{
						// Plain hatch, open or closed: the neighbor only uses it.
						actionScript.AddAction(item, "use", false);
					}
					actionScript.Execute(GoToShowerState, true);
				}
			}
		}

		private void FinishLevelState(ActorBrain theBrain)
		{
			logic.EndGame(true);
		}

		private void AssignCachedItems()
		{
			// Each reference is looked up only while it is null, so a repeated InitState keeps the
			// references it already has.
			if (thePistol == null)
			{
				thePistol = logic.GetItemByName("bottomleft/pistol");
			}
			if (thePistolManip == null)
			{
				thePistolManip = logic.GetItemByName("bottomleft/pistol_manip");
			}
			if (thePistolGround == null)
			{
				thePistolGround = logic.GetItemByName("bottomleft/pistol_ground");
			}
			if (theHatchOpen == null)
			{
				theHatchOpen = logic.GetItemByName("bottomright/hatch_open");
			}
			if (theHatchOpenManip == null)
			{
				theHatchOpenManip = logic.GetItemByName("bottomright/hatch_open_manip");
			}
			if (theHatchClosed == null)
			{
				theHatchClosed = logic.GetItemByName("bottomright/hatch_closed");
			}
			if (theHatchClosedManip == null)
			{
				theHatchClosedManip = logic.GetItemByName("bottomright/hatch_closed_manip");
			}
			if (theSteering == null)
			{
				theSteering = logic.GetItemByName("bridge/steering");
			}
			if (theSteeringCaptain == null)
			{
				theSteeringCaptain = logic.GetItemByName("bridge/steering_captain");
			}
			if (theSteeringManip == null)
			{
				theSteeringManip = logic.GetItemByName("bridge/steering_manip");
			}
			if (theBouquet == null)
			{
				theBouquet = logic.GetItemByName("topleft/bouquet");
			}
			if (theBouquetManip == null)
			{
				theBouquetManip = logic.GetItemByName("topleft/bouquet_manip");
			}
			if (theBouquetEmpty == null)
			{
				theBouquetEmpty = logic.GetItemByName("topleft/bouquet_empty");
			}
			if (theBridgeDoor == null)
			{
				theBridgeDoor = logic.GetItemByName("topright/door_closed");
			}
			if (theDeckChair == null)
			{
				theDeckChair = logic.GetItemByName("topright/deckchair");
			}
			if (theShower == null)
			{
				theShower = logic.GetItemByName("bottomleft/shipshower");
			}
			if (theShowerGuarded == null)
			{
				theShowerGuarded = logic.GetItemByName("bottomleft/shipshower_guarded");
			}
			if (theBucket == null)
			{
				theBucket = logic.GetItemByName("bottomleft/washbucket");
			}
			if (theBucketManip == null)
			{
				theBucketManip = logic.GetItemByName("bottomleft/washbucket_manip");
			}
			if (theSwiffer == null)
			{
				theSwiffer = logic.GetItemByName("bottomleft/swiffer");
			}
			if (theFish == null)
			{
				theFish = logic.GetItemByName("bottomright/fish");
			}
			if (theOlgaActor == null)
			{
				theOlgaActor = logic.GetActorByName("olga");
			}
			if (theMotherActor == null)
			{
				theMotherActor = logic.GetActorByName("mother");
			}
			if (theBridgeDoorOpenPortal == null)
			{
				theBridgeDoorOpenPortal = logic.GetPortalByName("topright/bridge");
			}
		}
	}
}
