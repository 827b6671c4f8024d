/*
 * Runs a looping neighbor routine as a chain of states: throne, whip, cigars, bench, a red bull
 * wake-up, an optional bench repair, bull ride and cliff, then back to the throne. Each state
 * walks the actor to its target and, on arrival, queues an ActionScript whose Execute names the
 * next state. Item references are looked up by room-qualified name in AssignCachedItems during
 * InitState, and every state shares them. Where a manipulated variant of an item is present, the
 * script plays a mishap, a shout and a trick, then swaps the item back to its normal form.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelAction
{
  public class NeighborBrain : NeighborSYDATO2
  {
    /// <summary>
    /// Item that performs the throne animations (miss, hit, repair, sit) in GoToThroneState.
    /// </summary>
    [NonSerialized] Item theHands;

    /// <summary>
    /// Throne variants. GoToThroneState uses the first one present, checked in the order empty,
    /// half, half 2, half right, full.
    /// </summary>
    [NonSerialized] Item theThroneEmpty;
    [NonSerialized] Item theThroneHalf;
    [NonSerialized] Item theThroneHalf2;
    [NonSerialized] Item theThroneHalfRight;
    [NonSerialized] Item theThroneFull;
    [NonSerialized] Item theRuby;
    [NonSerialized] Item theRuby2;

    [NonSerialized] Item theWhip;
    [NonSerialized] Item theWhipManip;
    [NonSerialized] Item theSpikesOpen;

    [NonSerialized] Item theCigars;
    [NonSerialized] Item theCigarsManip;

    [NonSerialized] Item theBullRide;
    [NonSerialized] Item theBullRideManip;
    [NonSerialized] Item theCoins;

    [NonSerialized] Item theCliff;
    [NonSerialized] Item theBoat;
    [NonSerialized] Item theRentABoat;
    [NonSerialized] Item theWater;
    [NonSerialized] Item theWaterExit;

    [NonSerialized] Item theStatue;

    [NonSerialized] Item theParrot;
    [NonSerialized] Item theParrotManip;
    [NonSerialized] Item theParrotShit;

    [NonSerialized] Item theRedBull;
    [NonSerialized] Item theBench;
    [NonSerialized] Item theBenchManip;

    /// <summary>
    /// Sprite order layer captured in InitState. GoToCliffState lifts the actor above the cliff or
    /// the parrot mess and restores this value after entering the water exit.
    /// </summary>
    [NonSerialized] int startSpriteLayer;

    /// <summary>
    /// Bench rest time in seconds. It is converted to logic ticks when GoToBenchState hands the
    /// actor to EnterObjectForWhile.
    /// </summary>
    [SerializeField] float benchTimeSeconds = 5.0f;

    /// <summary>
    /// Accepts only fight, die and run commands whose MayExecute passes for this brain.
    /// </summary>
    public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
    {
      // single (no preemtion) - can be interrupted by
      bool isFight = cmd.Name.EqualsIgnoreCase("fight");
      bool isDie = cmd.Name.EqualsIgnoreCase("die");
      bool isRun = cmd.Name.EqualsIgnoreCase("run");

      if (cmd.MayExecute(theBrain) && (isFight || isDie || isRun))
      {
        // Yes lets the command take over now and Later defers it. ShouldInterruptJobs decides
        // between them for the command's destination room.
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
        // Any other command name, or one whose MayExecute fails, is refused.
        return HandleAbleTag.No;
      }
    }

    public override void HandleCommand(ActorBrain theBrain, Command cmd)
    {
      cmd.Execute(theBrain);
    }

    /// <summary>
    /// Items must be cached and the sprite layer recorded before the first state runs, because
    /// every state reads the cached items and the cliff state restores that layer.
    /// </summary>
    protected override void InitState(ActorBrain theBrain)
    {
      base.InitState(theBrain);
      AssignCachedItems();
      startSpriteLayer = theBrain.Entity.SpriteOrderLayer;
      SetState(GoToThroneState);
    }

    // BEGIN SCRIPT -----------------------------------------------------------

    void GoToThroneState(ActorBrain theBrain)
    {
      logic.SetActorBubble(theBrain, theThroneEmpty.Icon);
      // Nothing is queued until MovingToObject returns false. Every state below follows the same
      // pattern.
      if (!BrainScriptBase.MovingToObject(theBrain, theThroneEmpty))
      {
        ActionScript actDoThrone = new ActionScript(theBrain);
        // The first present variant wins, so with throne_half and throne_full both present, the
        // half branch runs.
        Item theThroneItem = BrainScriptBase.GetFirstExistingEntity(theThroneEmpty, theThroneHalf, theThroneHalf2, theThroneHalfRight, theThroneFull) as Item;

        actDoThrone.AddAction(theBrain.Entity, "lookaround");
        // Both half thrones are restored to throne_empty. throne_half drops theRuby and
        // throne_half_2 drops theRuby2 into the topright room.
        if (theThroneItem == theThroneHalf || theThroneItem == theThroneHalf2)
        {
          actDoThrone.AddAction(theHands, "miss");
          actDoThrone.AddShout(ShoutCategory.Light);
          actDoThrone.AddMakeTrick();
          actDoThrone.AddAction(theHands, "repair");
          actDoThrone.AddSwitchObject(theThroneItem, theThroneEmpty);
          if (theThroneItem == theThroneHalf)
          {
            actDoThrone.AddAddObject(theRuby, logic.GetRoomByName("topright"), theRuby.SpriteOrderLayer);
          }
          else
          {
            actDoThrone.AddAddObject(theRuby2, logic.GetRoomByName("topright"), theRuby2.SpriteOrderLayer);
          }
        }
        else if (theThroneItem == theThroneFull)
        {
          actDoThrone.AddAction(theHands, "hit");
          actDoThrone.AddShout(ShoutCategory.Medium);
          actDoThrone.AddMakeTrick();
          actDoThrone.AddAction(theHands, "repair");
          actDoThrone.AddSwitchObject(theThroneFull, theThroneHalfRight);
          actDoThrone.AddAddObject(theRuby, logic.GetRoomByName("topright"), theRuby.SpriteOrderLayer);
        }
        else
        {
          actDoThrone.AddAction(theHands, "sit");
        }
        actDoThrone.Execute(GoToWhipState);
      }
    }

    void GoToWhipState(ActorBrain theBrain)
    {
      logic.SetActorBubble(theBrain, theWhip.Icon);
      if (!BrainScriptBase.MovingToObject(theBrain, theWhip))
      {
        ActionScript actDoWhip = new ActionScript(theBrain);
        Item theWhipItem = BrainScriptBase.GetFirstExistingEntity(theWhip, theWhipManip) as Item;

        // A present whip_manip takes precedence over the plain whip.
        if (theWhipItem == theWhipManip) // if whipped already (manipulated)
        {
          // With the spikes open, the whip crashes with a heavy shout instead of a light one.
          if (BrainScriptBase.IsEntityPresent(theSpikesOpen))
          {
            actDoWhip.AddAction(theWhipManip, "crash");
            actDoWhip.AddShout(ShoutCategory.Heavy);
          }
          else
          {
            actDoWhip.AddAction(theWhipManip, "use");
            actDoWhip.AddShout(ShoutCategory.Light);
          }
          actDoWhip.AddMakeTrick();
          actDoWhip.AddAction(theWhipManip, "repair");
          actDoWhip.AddSwitchObject(theWhipManip, theWhip);
        }
        else
        {
          actDoWhip.AddAction(theWhip, "use");
        }
        actDoWhip.Execute(GoToCigarsState);
      }
    }

    void GoToCigarsState(ActorBrain theBrain)
    {
      logic.SetActorBubble(theBrain, theCigars.Icon);
      if (!BrainScriptBase.MovingToObject(theBrain, theCigars))
      {
        ActionScript actDoCigar = new ActionScript(theBrain);
        Item theCigarItem = BrainScriptBase.GetFirstExistingEntity(theCigars, theCigarsManip) as Item;

        // The use action runs on whichever cigars variant is present. Only the manipulated one
        // adds the shout, the trick (passing DontPauseMother) and the swap back.
        actDoCigar.AddAction(theCigarItem, "use");
        if (theCigarItem == theCigarsManip) // if manually smoked
        {
          actDoCigar.AddShout(ShoutCategory.Light);
          actDoCigar.AddMakeTrick(TrickCallbackFlag.DontPauseMother);
          actDoCigar.AddSwitchObject(theCigarsManip, theCigars);
        }
        actDoCigar.Execute(GoToBenchState);
      }
    }

    void GoToBenchState(ActorBrain theBrain)
    {
      // Unlike the other states, the bench icon shows only while moving, and the bubble is cleared
      // once the actor arrives.
      if (!BrainScriptBase.MovingToObject(theBrain, theBench))
      {
        logic.ClearActorBubble(theBrain);
        // Stays on the present bench variant for benchTimeSeconds converted to logic ticks, then
        // continues with RedBullAttackState.
        EnterObjectForWhile(theBrain,
          BrainScriptBase.GetFirstExistingEntity(theBench, theBenchManip),
          logic.ConvertSecondsToLogicTicks(benchTimeSeconds), RedBullAttackState,
          true, true, "inactive");
      }
      else
      {
        logic.SetActorBubble(theBrain, theBench.Icon);
      }
    }

    void RedBullAttackState(ActorBrain theBrain)
    {
      logic.ClearActorBubble(theBrain);
      ActionScript actWakeRelax = new ActionScript(theBrain);

      // The manipulated bench selects the crash route, which needs a repair pass. Otherwise the
      // normal wake-up goes straight to the bull ride.
      if (BrainScriptBase.IsEntityPresent(theBenchManip)) // if manually manipulated bench
      {
        actWakeRelax.AddPlayAnim(theRedBull, "wakeup");
        // Both routes leave the actor's parent entity before the red bull plays its next
        // animation.
        actWakeRelax.AddLeave(theBrain.Entity.ParentEntity);
        actWakeRelax.AddAction(theRedBull, "crash");
        actWakeRelax.AddShout(ShoutCategory.Medium);
        actWakeRelax.AddMakeTrick(TrickCallbackFlag.DontPauseMother | TrickCallbackFlag.FocusRoom);
        actWakeRelax.Execute(RepairBenchState);
      }
      else
      {
        actWakeRelax.AddPlayAnim(theRedBull, "wakeup_normal");
        actWakeRelax.AddLeave(theBrain.Entity.ParentEntity);
        actWakeRelax.AddPlayAnim(theRedBull, "ms");
        actWakeRelax.Execute(GoToBullRideState);
      }
    }

    void RepairBenchState(ActorBrain theBrain)
    {
      logic.SetActorBubble(theBrain, theBenchManip.Icon);
      // Turns bank_manip back into the plain bench with the repair action, then continues to the
      // bull ride.
      RunRepairObjectActions(theBrain, theBenchManip, theBench, "repair", GoToBullRideState);
    }

    void GoToBullRideState(ActorBrain theBrain)
    {
      logic.SetActorBubble(theBrain, theBullRide.Icon);
      if (!BrainScriptBase.MovingToObject(theBrain, theBullRide))
      {
        ActionScript actDoBullRide = new ActionScript(theBrain);
        Item theBullRideItem = BrainScriptBase.GetFirstExistingEntity(theBullRide, theBullRideManip) as Item;

        actDoBullRide.AddAction(theBullRideItem, "use");
        if (theBullRideItem == theBullRideManip) // if manually use
        {
          // The coins are added to the world immediately, while the script is still being built,
          // not as a queued step. The presence check keeps them from being added twice.
          if (!BrainScriptBase.IsEntityPresent(theCoins))
          {
            logic.AddEntityToWorld(theCoins, logic.GetRoomByName("bottomleft"), theCoins.SpriteOrderLayer, "appear");
          }
          actDoBullRide.AddPlayAnim(theCoins, "ms");
          actDoBullRide.AddShout(ShoutCategory.Medium);
          actDoBullRide.AddMakeTrick();
          actDoBullRide.AddAction(theBullRideManip, "repair");
          actDoBullRide.AddSwitchObject(theBullRideManip, theBullRide);
        }
        actDoBullRide.Execute(GoToCliffState);
      }
    }

    void GoToCliffState(ActorBrain theBrain)
    {
      logic.SetActorBubble(theBrain, theCliff.Icon);
      if (!BrainScriptBase.MovingToObject(theBrain, theCliff))
      {
        // The boat flag is true whenever theBoat is present.
        bool isParrotShit = BrainScriptBase.IsEntityPresent(theParrotShit);
        bool isBoatDestroyed = BrainScriptBase.IsEntityPresent(theBoat);

        ActionScript actDoCliff = new ActionScript(theBrain);
        Item parrotItem = BrainScriptBase.GetFirstExistingEntity(theParrot, theParrotManip) as Item;

        // The actor stays deactivated through the whole cliff-and-water sequence and is
        // reactivated only after it leaves the water exit.
        actDoCliff.AddJob(BrainScriptBase.CreateDeactivateActorCBJob(theBrain));
        actDoCliff.AddPlayAnim(parrotItem, "leave");
        if (isParrotShit)
        {
          // Puts the actor one layer above the parrot mess, or above the cliff otherwise, so it
          // draws in front while jumping. For example, a cliff on layer 4 puts the actor on 5.
          actDoCliff.AddJob(BrainScriptBase.CreateSetSpriteLayerCBJob(theBrain.Entity, theParrotShit.SpriteOrderLayer + 1));
        }
        else
        {
          actDoCliff.AddJob(BrainScriptBase.CreateSetSpriteLayerCBJob(theBrain.Entity, theCliff.SpriteOrderLayer + 1));
        }

        actDoCliff.AddAction(theCliff, "enter");
        if (isParrotShit)
        {
          actDoCliff.AddAction(theParrotShit, "crash");
        }
        else
        {
          actDoCliff.AddAction(theCliff, "use");
        }
        // A manipulated parrot is swapped back to the plain parrot with its return animation.
        // Otherwise the plain parrot just plays return.
        if (parrotItem == theParrotManip)
        {
          actDoCliff.AddSwitchObject(theParrotManip, theParrot, theParrot.SpriteOrderLayer, "return");
          parrotItem = theParrot;
        }
        else
        {
          actDoCliff.AddPlayAnim(theParrot, "return");
        }

        // A present boat is crashed into; without it the actor uses the water instead.
        if (isBoatDestroyed)
        {
          actDoCliff.AddAction(theBoat, "crash");
        }
        else
        {
          actDoCliff.AddAction(theWater, "use");
        }
        actDoCliff.AddEnter(theWaterExit);
        // Restores the layer captured in InitState once the actor is inside the water exit.
        actDoCliff.AddJob(BrainScriptBase.CreateSetSpriteLayerCBJob(theBrain.Entity, startSpriteLayer));
        actDoCliff.AddLeave(theWaterExit);
        actDoCliff.AddJob(BrainScriptBase.CreateActivateActorCBJob(theBrain));
        if (isParrotShit || isBoatDestroyed)
        {
          // With neither flag set there is no shout or trick. One flag gives Medium, and both give
          // Heavy.
          actDoCliff.AddShout(isParrotShit && isBoatDestroyed ? ShoutCategory.Heavy : ShoutCategory.Medium);
          actDoCliff.AddMakeTrick(TrickCallbackFlag.FocusRoom);
        }
        // Cleanup runs after the trick: the boat becomes rent_a_boat and the parrot mess is
        // removed, so the next loop starts without them.
        if (isBoatDestroyed)
        {
          actDoCliff.AddSwitchObject(theBoat, theRentABoat);
        }
        if (isParrotShit)
        {
          actDoCliff.AddRemoveObject(theParrotShit);
        }
        actDoCliff.AddPlayAnim(theParrot, "ms");
        // Closes the loop back to the throne.
        actDoCliff.Execute(GoToThroneState);
      }
    }

    // END SCRIPT -------------------------------------------------------------

    void AssignCachedItems()
    {
      // Each field is looked up only while it is still null, so repeated InitState calls keep the
      // references already cached. Names are room/item paths whose room prefix matches the names
      // passed to GetRoomByName.
      if (theHands == null) theHands = logic.GetItemByName("topright/hands");

      if (theThroneEmpty == null) theThroneEmpty = logic.GetItemByName("topright/throne_empty");
      if (theThroneHalf == null) theThroneHalf = logic.GetItemByName("topright/throne_half");
      if (theThroneHalf2 == null) theThroneHalf2 = logic.GetItemByName("topright/throne_half_2");
      if (theThroneHalfRight == null) theThroneHalfRight = logic.GetItemByName("topright/throne_half_right");
      if (theThroneFull == null) theThroneFull = logic.GetItemByName("topright/throne_full");
      if (theRuby == null) theRuby = logic.GetItemByName("topright/ruby");
      if (theRuby2 == null) theRuby2 = logic.GetItemByName("topright/ruby_2");

      if (theWhip == null) theWhip = logic.GetItemByName("midright/whip");
      if (theWhipManip == null) theWhipManip = logic.GetItemByName("midright/whip_manip");
      if (theSpikesOpen == null) theSpikesOpen = logic.GetItemByName("midright/spikes_open");

      if (theCigars == null) theCigars = logic.GetItemByName("midleft/cigars");
      if (theCigarsManip == null) theCigarsManip = logic.GetItemByName("midleft/cigars_manip");

      if (theBullRide == null) theBullRide = logic.GetItemByName("bottomleft/bullride");
      if (theBullRideManip == null) theBullRideManip = logic.GetItemByName("bottomleft/bullride_manip");
    if (theCoins == null) theCoins = logic.GetItemByName("bottomleft/coins");

    if (theCliff == null) theCliff = logic.GetItemByName("bottomright/cliff");
      if (theBoat == null) theBoat = logic.GetItemByName("bottomright/boat");
      if (theRentABoat == null) theRentABoat = logic.GetItemByName("bottomright/rent_a_boat");
      if (theWater == null) theWater = logic.GetItemByName("bottomright/water");
      if (theWaterExit == null) theWaterExit = logic.GetItemByName("bottomright/water_exit");

      if (theStatue == null) theStatue = logic.GetItemByName("midright/statue_hideout");

      if (theParrot == null) theParrot = logic.GetItemByName("bottomright/parrot");
      if (theParrotManip == null) theParrotManip = logic.GetItemByName("bottomright/parrot_manip");
      if (theParrotShit == null) theParrotShit = logic.GetItemByName("bottomright/parrot_shit");

      if (theRedBull == null) theRedBull = logic.GetItemByName("midleft/red_bull");
      // The bench fields map to the bank and bank_manip items.
      if (theBench == null) theBench = logic.GetItemByName("midleft/bank");
      if (theBenchManip == null) theBenchManip = logic.GetItemByName("midleft/bank_manip");
    }
  }
}
