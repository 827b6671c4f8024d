/*
 * Drives the neighbor through a looping routine in the bath level: album, then candy, then kitchen
 * pudding, then bath, then back to album. At each stop the brain picks whichever variant of the
 * target item GetFirstExistingEntity returns and, for a tampered variant, scripts a reaction that
 * usually switches the item back to its normal form. Eating the bath candy detours through
 * RunToToiletState before the kitchen. Run checks four events before delegating to the base
 * routine, remembering the interrupted state so the repair states can resume it. Items are cached
 * by name in AssignCachedItems, which InitState must call before any routine state runs.
 */
namespace SYDATO.Game.LevelBath;
using System;
using UnityEngine;
using SYDATO;
using SYDATO.Game;
using SYDATO.Game.Logic;
public class NeighborBrain : NeighborSYDATO1
{
	[System.NonSerialized]
	private Item theAlbum;

	[System.NonSerialized]
	private Item theAlbumSticky;

	[System.NonSerialized]
	private Item theCandy;

	[System.NonSerialized]
	private Item theCandyBath;

	[System.NonSerialized]
	private Item theCabinet;

	[System.NonSerialized]
	private Item theTubEmpty;

	[System.NonSerialized]
	private Item theTubFull;

	[System.NonSerialized]
	private Item theTubHair;

	[System.NonSerialized]
	private Item theShower;

	[System.NonSerialized]
	private Item theMilkBottle;

	[System.NonSerialized]
	private Item theFoamBottle;

	[System.NonSerialized]
	private Item theFoamPudding;

	[System.NonSerialized]
	private Item theTowel;

	[System.NonSerialized]
	private Item theTowelDirty;

	/// <summary>
	/// Set to true after the neighbor pukes at the toilet, and cleared again by InitState and on
	/// entering the kitchen state.
	/// </summary>
	[System.NonSerialized]
	private bool justPuked;

	/// <summary>
	/// Events are checked in a fixed order and each one that fires overwrites the state set by
	/// earlier ones, so the last event fired wins the current Run.
	/// </summary>
	public override bool Run(ActorBrain theBrain)
	{
		if (this.groundSoapEvent.CheckAndReset())
		{
			this.PrepareSlipOnGroundState(theBrain, base.logic.TheTriggerHandler.MostRecentTriggeredSubject, null);
			this.SetState(new BrainScriptBase.State(this.SlipOnGroundState));
		}
		if (this.portraitSmearedEvent.CheckAndReset())
		{
			this.postRepairPortraitState = this.GetState();
			this.SetState(new BrainScriptBase.State(this.GoToPortraitSmearedState));
		}
		if (this.microwaveDirtyEvent.CheckAndReset())
		{
			this.postRepairMicroWaveState = this.GetState();
			this.SetState(new BrainScriptBase.State(this.GoToDirtyMicrowaveState));
		}
		// Example: if the portrait and toilet events fire in the same Run, postRepairPortraitState
		// keeps the routine state, postRepairToiletState becomes GoToPortraitSmearedState, and the
		// toilet repair runs first, then the portrait repair, then the routine resumes.
		if (this.toiletStuffedEvent.CheckAndReset())
		{
			this.postRepairToiletState = this.GetState();
			this.SetState(new BrainScriptBase.State(this.GoToStuffedToiletState));
		}
		return base.Run(theBrain);
	}

	/// <summary>
	/// While the neighbor is rushing to the toilet, a command the stuffed-toilet event could handle
	/// is deferred with Later rather than evaluated now; delegate equality compares the method and
	/// this instance, so only RunToToiletState matches.
	/// </summary>
	public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
	{
		if (this.toiletStuffedEvent != null && this.toiletStuffedEvent.MayHandle(cmd) && this.GetState() == new BrainScriptBase.State(this.RunToToiletState))
		{
			return HandleAbleTag.Later;
		}
		return base.MayHandleCommand(theBrain, cmd);
	}

	/// <summary>
	/// Base initialization runs first so base.logic is available to AssignCachedItems.
	/// </summary>
	protected override void InitState(ActorBrain theBrain)
	{
		base.InitState(theBrain);
		this.AssignCachedItems();
		this.justPuked = false;
		this.SetState(new BrainScriptBase.State(this.GoToAlbumState));
	}

	private void GoToAlbumState(ActorBrain theBrain)
	{
		base.logic.SetActorBubble(theBrain, this.theAlbum.Icon);
		// The bubble shows the destination; the actions below are scripted only once
		// MovingToObject returns false.
		if (!BrainScriptBase.MovingToObject(theBrain, this.theAlbum, null))
		{
			Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				this.theAlbum,
				this.theAlbumSticky
			}) as Item;
			ActionScript actionScript = new ActionScript(theBrain);
			// The sticky album gets a read, a shout and a repair, is switched back to the plain
			// album, and the trick is scored; the plain album is only read.
			if (firstExistingEntity == this.theAlbumSticky)
			{
				actionScript.AddAction(this.theAlbumSticky, "read_stickybook", false);
				actionScript.AddShout(ShoutCategory.Standard, false, true);
				actionScript.AddAction(this.theAlbumSticky, "repair", false);
				actionScript.AddSwitchObject(this.theAlbumSticky, this.theAlbum, -1, null);
				actionScript.AddMakeTrick(TrickCallbackFlag.None);
			}
			else
			{
				actionScript.AddAction(this.theAlbum, "read_book", false);
			}
			actionScript.Execute(new BrainScriptBase.State(this.GoToCandyState), false);
		}
	}

	private void GoToCandyState(ActorBrain theBrain)
	{
		base.logic.SetActorBubble(theBrain, this.theCandy.Icon);
		if (!BrainScriptBase.MovingToObject(theBrain, this.theCandy, null))
		{
			Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				this.theCandy,
				this.theCandyBath
			}) as Item;
			ActionScript actionScript = new ActionScript(theBrain);
			// The trick camera choice is stored in didEnableTrickCam so the AddTrickEnd in
			// RunToToiletState closes the trick with the same setting.
			if (firstExistingEntity == this.theCandyBath)
			{
				this.didEnableTrickCam = base.logic.TheGameOptions.AutoTrickCam;
				actionScript.AddTrickBegin(this.didEnableTrickCam, TrickCallbackFlag.None);
				actionScript.AddAction(this.theCandyBath, "eat_bathcandy", false);
				actionScript.AddSwitchObject(this.theCandyBath, this.theCandy, -1, null);
				// Eating the bath candy restores the normal candy and sends the neighbor to the
				// toilet instead of the kitchen.
				actionScript.Execute(new BrainScriptBase.State(this.RunToToiletState), true);
			}
			else
			{
				actionScript.AddAction(this.theCandy, "eat_candy", false);
				actionScript.Execute(new BrainScriptBase.State(this.GoToKitchenState), true);
			}
		}
	}

	private void GoToKitchenState(ActorBrain theBrain)
	{
		base.logic.SetActorBubble(theBrain, this.theMilkBottle.Icon);
		this.justPuked = false;
		if (!BrainScriptBase.MovingToObject(theBrain, this.theMilkBottle, null))
		{
			Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				this.theMilkBottle,
				this.theFoamBottle
			}) as Item;
			ActionScript actionScript = new ActionScript(theBrain);
			// The foam pudding is added in the foam bottle's room only for the repair, then
			// removed, and the foam bottle is switched back to the milk bottle before the trick is
			// scored.
			if (firstExistingEntity == this.theFoamBottle)
			{
				actionScript.AddAction(this.theFoamBottle, "make_foampudding", false);
				actionScript.AddAddObject(this.theFoamPudding, this.theFoamBottle.CurrentRoom, this.theFoamPudding.SpriteOrderLayer, null);
				actionScript.AddShout(ShoutCategory.Standard, false, true);
				actionScript.AddAction(this.theFoamPudding, "repair", false);
				actionScript.AddRemoveObject(this.theFoamPudding);
				actionScript.AddSwitchObject(this.theFoamBottle, this.theMilkBottle, -1, null);
				actionScript.AddMakeTrick(TrickCallbackFlag.None);
			}
			else
			{
				actionScript.AddAction(this.theMilkBottle, "make_pudding", false);
			}
			actionScript.Execute(new BrainScriptBase.State(this.GoToBathState), false);
		}
	}

	private void GoToBathState(ActorBrain theBrain)
	{
		base.logic.SetActorBubble(theBrain, this.theTubEmpty.Icon);
		if (!BrainScriptBase.MovingToObject(theBrain, this.theTubEmpty, null))
		{
			Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				this.theTubEmpty,
				this.theTubFull,
				this.theTubHair
			}) as Item;
			ActionScript actionScript = new ActionScript(theBrain);
			Item firstExistingEntity2 = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				this.theTowel,
				this.theTowelDirty
			}) as Item;
			// Any tub other than the empty one (full or hairy) leads to a shower and drying,
			// ending with the tub switched back to empty.
			if (firstExistingEntity != this.theTubEmpty)
			{
				// A hairy tub starts a trick and makes the script unstoppable so the trick cannot
				// be interrupted midway.
				if (firstExistingEntity == this.theTubHair)
				{
					actionScript.IsStoppable = false;
					this.didEnableTrickCam = base.logic.TheGameOptions.AutoTrickCam;
					actionScript.AddTrickBegin(this.didEnableTrickCam, TrickCallbackFlag.None);
				}
				actionScript.AddEnter(this.theShower);
				if (firstExistingEntity == this.theTubHair)
				{
					actionScript.AddAction(this.theShower, "show_hair", false);
				}
				actionScript.AddJob(BrainScriptBase.CreateSetActorBubbleCBJob(this.theTowel.Icon));
				actionScript.AddAction(this.theShower, "take_towel", false);
				// The towel variant found plays its empty animation, whichever of the two it is.
				actionScript.AddPlayAnim(firstExistingEntity2, "empty", false);
				actionScript.AddAction(this.theShower, "dry", false);
				// A dirty towel adds its own trick sequence and is switched back to the clean
				// towel; a clean towel just plays its ms animation.
				if (firstExistingEntity2 == this.theTowelDirty)
				{
					actionScript.IsStoppable = false;
					this.didEnableTrickCam = base.logic.TheGameOptions.AutoTrickCam;
					actionScript.AddTrickBegin(this.didEnableTrickCam, TrickCallbackFlag.None);
					actionScript.AddAction(this.theShower, "show_black", false);
					actionScript.AddAction(this.theShower, "dry", false);
					actionScript.AddAction(this.theShower, "take_towel", false);
					actionScript.AddPlayAnim(this.theTowelDirty, "ms", false);
					actionScript.AddSwitchObject(this.theTowelDirty, this.theTowel, -1, null);
				}
				else
				{
					actionScript.AddAction(this.theShower, "take_towel", false);
					actionScript.AddPlayAnim(this.theTowel, "ms", false);
				}
				actionScript.AddSwitchObject(firstExistingEntity, this.theTubEmpty, -1, null);
				// A trick is closed only if one of the two trick branches opened it, and the
				// stored camera flag is reset afterwards.
				if (firstExistingEntity == this.theTubHair || firstExistingEntity2 == this.theTowelDirty)
				{
					actionScript.AddTrickEnd(this.didEnableTrickCam, TrickCallbackFlag.None);
					this.didEnableTrickCam = false;
				}
				actionScript.Execute(new BrainScriptBase.State(this.GoToAlbumState), false);
			}
			else
			{
				actionScript.AddAction(this.theTubEmpty, "give", false);
				actionScript.AddSwitchObject(this.theTubEmpty, this.theTubFull, -1, null);
				actionScript.Execute(new BrainScriptBase.State(this.GoToAlbumState), true);
			}
		}
	}

	/// <summary>
	/// theToilet, theToiletStuffed and postRepairToiletState are not declared here and are used as
	/// they stand.
	/// </summary>
	private void RunToToiletState(ActorBrain theBrain)
	{
		base.logic.SetActorBubble(theBrain, this.theToilet.Icon);
		theBrain.SetMoveType(MoveType.RunToToilet);
		if (!BrainScriptBase.MovingToObject(theBrain, this.theToilet, null))
		{
			Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(new GameEntity[]
			{
				this.theToilet,
				this.theToiletStuffed
			}) as Item;
			// Movement falls back to walking once the toilet is reached, so later states do not
			// inherit the running move type.
			theBrain.SetMoveType(MoveType.Walk);
			ActionScript actionScript = new ActionScript(theBrain);
			actionScript.AddAction(theBrain.Entity, "puke", false);
			actionScript.AddShout(ShoutCategory.Medium, false, true);
			// Closes the trick opened when the bath candy was eaten in GoToCandyState, using the
			// camera setting stored then.
			actionScript.AddTrickEnd(this.didEnableTrickCam, TrickCallbackFlag.None);
			this.didEnableTrickCam = false;
			this.justPuked = true;
			// With a stuffed toilet the neighbor repairs it first, and postRepairToiletState is
			// pointed at the kitchen so the routine continues there rather than back at the toilet
			// run.
			if (BrainScriptBase.IsEntityPresent(this.theToiletStuffed))
			{
				this.postRepairToiletState = new BrainScriptBase.State(this.GoToKitchenState);
				actionScript.Execute(new BrainScriptBase.State(this.GoToStuffedToiletState), true);
			}
			else
			{
				actionScript.Execute(new BrainScriptBase.State(this.GoToKitchenState), true);
			}
		}
	}

	/// <summary>
	/// Each item is looked up only while its field is null, so a repeated InitState reuses the
	/// cached references and skips the name lookups.
	/// </summary>
	private void AssignCachedItems()
	{
		if (this.theAlbum == null)
		{
			this.theAlbum = base.logic.GetItemByName("lir/book");
		}
		if (this.theAlbumSticky == null)
		{
			this.theAlbumSticky = base.logic.GetItemByName("lir/stickybook");
		}
		if (this.theCandy == null)
		{
			this.theCandy = base.logic.GetItemByName("lir/candy");
		}
		if (this.theCandyBath == null)
		{
			this.theCandyBath = base.logic.GetItemByName("lir/bathcandy");
		}
		if (this.theCabinet == null)
		{
			this.theCabinet = base.logic.GetItemByName("toi/firstaid");
		}
		if (this.theTubEmpty == null)
		{
			this.theTubEmpty = base.logic.GetItemByName("toi/tub_empty");
		}
		if (this.theTubFull == null)
		{
			this.theTubFull = base.logic.GetItemByName("toi/tub");
		}
		if (this.theTubHair == null)
		{
			this.theTubHair = base.logic.GetItemByName("toi/tub_hair");
		}
		if (this.theShower == null)
		{
			this.theShower = base.logic.GetItemByName("toi/shower");
		}
		if (this.theMilkBottle == null)
		{
			this.theMilkBottle = base.logic.GetItemByName("kit/milkbottle");
		}
		if (this.theFoamBottle == null)
		{
			this.theFoamBottle = base.logic.GetItemByName("kit/foambottle");
		}
		if (this.theFoamPudding == null)
		{
			this.theFoamPudding = base.logic.GetItemByName("kit/foampudding");
		}
		if (this.theTowel == null)
		{
			this.theTowel = base.logic.GetItemByName("toi/towel");
		}
		if (this.theTowelDirty == null)
		{
			this.theTowelDirty = base.logic.GetItemByName("toi/dirtytowel");
		}
	}
}
