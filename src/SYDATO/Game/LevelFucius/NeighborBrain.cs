/*
 * Scripts one actor as a looping chain of states: ask at the mat, play at the ping-pong table, use
 * the water ski, eat at the chef, light the firework, kick the sand lion, then ask at the mat
 * again. Each state method sets a thought bubble and walks to its target. On arrival it builds an
 * ActionScript whose Execute call names the next state. The variant of the item found at each stop
 * (nailed ski, iron sand lion, rope firework, blind chef with tube, egg table) chooses a different
 * branch, adding shouts and tricks or a different follow-up state. Items and actors are looked up
 * by name in AssignCachedItems, which InitState runs before the first state, and didEnableTrickCam
 * carries the trick-camera choice from the state that begins a trick to the one that ends it.
 */
using System;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelFucius
{
  public class NeighborBrain : NeighborSYDATO2
  {
    /// <summary>
    /// Seconds the neighbor waits after the second mat visit before heading for the ping-pong
    /// table; queued in GoAskOlgaState.
    /// </summary>
    [NonSerialized] private const float PingPongWaitSeconds = 6f;
    /// <summary>
    /// Several of these fields hold variants of the same object (plain, guarded, egg, nailed); the
    /// states move between variants with AddEntityToWorld/RemoveEntityFromWorld or AddSwitchObject.
    /// </summary>
    [NonSerialized] private Item thePingPongGuarded;
    [NonSerialized] private Item thePingPongEggGuarded;
    [NonSerialized] private Item thePingPong;
    [NonSerialized] private Item thePingPongEgg;
    [NonSerialized] private Item theOlgaMat;
    [NonSerialized] private Item theOlgaMatGuarded;
    [NonSerialized] private Item theWaterSki;
    [NonSerialized] private Item theWaterSkiNailed;
    [NonSerialized] private Item theWaterSkiGuarded;
    [NonSerialized] private Item theWaterSkiNailedGuarded;
    [NonSerialized] private Item theGlasses;
    [NonSerialized] private Item theGlassesGuarded;
    [NonSerialized] private Item theTube;
    [NonSerialized] private Item theSandLion;
    [NonSerialized] private Item theSandLionIron;
    [NonSerialized] private Item theFirework;
    [NonSerialized] private Item theFireworkRope;
    [NonSerialized] private Item theRocket;
    [NonSerialized] private Item theRocketRope;
    [NonSerialized] private Actor theChef;
    [NonSerialized] private Actor theChefBlind;
    [NonSerialized] private Actor theKid;
    /// <summary>
    /// Makes mat visits alternate between talking and waiting; set in InitState and again on
    /// reaching the ping-pong table, so each cycle starts with a talk.
    /// </summary>
    [NonSerialized] private bool doAskOlga;

    /// <summary>
    /// AssignCachedItems must run before SetState, because GoAskOlgaState reads thePingPong.Icon as
    /// soon as it runs.
    /// </summary>
    protected override void InitState(ActorBrain theBrain)
    {
      base.InitState(theBrain);
      this.AssignCachedItems();
      this.didEnableTrickCam = false;
      this.doAskOlga = true;
      this.SetState(new BrainScriptBase.State(this.GoAskOlgaState), false);
    }

    /// <summary>
    /// While MovingToObject returns true the method returns at once. On arrival with doAskOlga set,
    /// it queues a talk job and clears the flag. On a later run with the flag clear, it queues the
    /// PingPongWaitSeconds wait and a callback job that switches to GoToPingPongState.
    /// </summary>
    private void GoAskOlgaState(ActorBrain theBrain)
    {
      // The bubble shows the ping-pong icon because the table is where this visit leads.
      this.logic.SetActorBubble(theBrain, this.thePingPong.Icon);
      if (BrainScriptBase.MovingToObject(theBrain, this.theOlgaMat, null))
        return;
      if (this.doAskOlga)
      {
        this.doAskOlga = false;
        theBrain.AddJob(ActionJob.Create(theBrain.Entity, "talk"));
      }
      else
      {
        // The wait is queued before the state switch, so in queue order the neighbor stands for 6
        // seconds before moving on.
        theBrain.AddJob(WaitJob.CreateSecs(PingPongWaitSeconds));
        theBrain.AddJob(BrainScriptBase.CreateSetBrainScriptStateCBJob(theBrain, new BrainScriptBase.State(this.GoToPingPongState)));
      }
    }

    private void GoToPingPongState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, this.thePingPong.Icon);
      // Only the two guarded variants start a script below. If the plain or egg table is returned,
      // no branch matches and nothing executes, so the state stays and retries on later runs until
      // one of the guarded variants is present.
      Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.thePingPongGuarded, this.thePingPongEggGuarded, this.thePingPong, this.thePingPongEgg) as Item;
      if (firstExistingEntity != null && !BrainScriptBase.MovingToObject(theBrain, firstExistingEntity, null))
      {
        // Re-armed here, so the next visit to the mat starts with a talk again.
        this.doAskOlga = true;
        ActionScript actionScript = new ActionScript(theBrain);
        if (firstExistingEntity == this.thePingPongGuarded)
        {
          actionScript.AddAction(this.thePingPongGuarded, "play");
          actionScript.Execute(new BrainScriptBase.State(this.GoToWaterSkiState));
        }
        else if (firstExistingEntity == this.thePingPongEggGuarded)
        {
          // The AutoTrickCam value is stored so that WaitForOlgaFightState ends exactly the trick
          // camera it began here.
          this.didEnableTrickCam = this.logic.TheGameOptions.AutoTrickCam;
          actionScript.AddTrickBegin(this.didEnableTrickCam);
          actionScript.AddAction(this.thePingPongEggGuarded, "play");
          actionScript.Execute(new BrainScriptBase.State(this.WaitForOlgaFightState));
        }
      }
    }

    /// <summary>
    /// The neighbor stays inactive with the hurt bubble, polling each run. CheckAndReset consumes
    /// the event, so one fight releases this state once.
    /// </summary>
    private void WaitForOlgaFightState(ActorBrain theBrain)
    {
      theBrain.IsInactive = true;
      this.logic.SetActorBubble(theBrain, "o_hurt_n");
      if (!this.olgaFightEvent.CheckAndReset())
        return;
      theBrain.IsInactive = false;
      ActionScript actionScript = new ActionScript(theBrain);
      actionScript.AddShout(ShoutCategory.Light, false);
      actionScript.AddTrickEnd(this.didEnableTrickCam);
      // Cleared so no later state ends the same trick a second time.
      this.didEnableTrickCam = false;
      actionScript.Execute(new BrainScriptBase.State(this.GoToWaterSkiState));
    }

    private void GoToWaterSkiState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, this.theWaterSki.Icon);
      Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.theWaterSki, this.theWaterSkiNailed) as Item;
      if (BrainScriptBase.MovingToObject(theBrain, firstExistingEntity, null))
        return;
      // The plain or nailed ski is replaced by its guarded counterpart while the ski is in use.
      // The neighbor turns inactive with the inactive head animation until ReturnWaterSkiState.
      this.logic.RemoveEntityFromWorld(firstExistingEntity);
      theBrain.IsInactive = true;
      this.logic.SetHeadAnim(theBrain, "inactive");
      ActionScript actionScript = new ActionScript(theBrain);
      // Only the nailed ski starts a trick, which ReturnWaterSkiState ends.
      if (firstExistingEntity == this.theWaterSkiNailed)
      {
        this.logic.AddEntityToWorld(this.theWaterSkiNailedGuarded);
        this.didEnableTrickCam = this.logic.TheGameOptions.AutoTrickCam;
        actionScript.AddTrickBegin(this.didEnableTrickCam);
        actionScript.AddAction(this.theWaterSkiNailedGuarded, "skiing");
      }
      else
      {
        this.logic.AddEntityToWorld(this.theWaterSkiGuarded);
        actionScript.AddAction(this.theWaterSkiGuarded, "skiing");
      }
      actionScript.Execute(new BrainScriptBase.State(this.ReturnWaterSkiState));
    }

    /// <summary>
    /// Returns without doing anything while none of the four ski variants is returned.
    /// </summary>
    private void ReturnWaterSkiState(ActorBrain theBrain)
    {
      Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.theWaterSki, this.theWaterSkiGuarded, this.theWaterSkiNailed, this.theWaterSkiNailedGuarded) as Item;
      if (firstExistingEntity == null)
        return;
      // The move type is chosen on every run. The nailed guarded ski means walking back; any other
      // variant means swimming.
      bool isNailed = firstExistingEntity == this.theWaterSkiNailedGuarded;
      theBrain.SetMoveType(isNailed ? MoveType.Walk : MoveType.Swim);
      if (BrainScriptBase.MovingToObject(theBrain, this.theWaterSki, null))
        return;
      theBrain.IsInactive = false;
      theBrain.SetMoveType(MoveType.Walk);
      this.logic.SetHeadAnim(theBrain, "normal");
      ActionScript actionScript = new ActionScript(theBrain);
      // The nailed return pants and shouts, ends the trick begun in GoToWaterSkiState, then plays
      // repair on the nailed ski.
      if (isNailed)
      {
        actionScript.AddAction(theBrain.Entity, "pant");
        actionScript.AddShout(ShoutCategory.Medium, false);
        actionScript.AddTrickEnd(this.didEnableTrickCam);
        this.didEnableTrickCam = false;
        actionScript.AddAction(this.theWaterSkiNailedGuarded, "repair");
      }
      else
        actionScript.AddAction(this.theWaterSkiGuarded, "putski");
      // Whichever variant was found is switched back to the plain theWaterSki, so the next cycle
      // finds an unnailed, unguarded ski.
      actionScript.AddSwitchObject(firstExistingEntity, this.theWaterSki);
      actionScript.Execute(new BrainScriptBase.State(this.GoToEelSushiState));
    }

    /// <summary>
    /// There are three outcomes. With the blind chef and the tube, the tube is cut and eaten, with
    /// a heavy shout and a trick. With the normal chef and the tube, the tube is taken and eel
    /// served, with a trick. Without the tube, eel is served with no trick.
    /// </summary>
    private void GoToEelSushiState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, "eelsushi");
      if (BrainScriptBase.MovingToObject(theBrain, this.theChef, null))
        return;
      Actor firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.theChef, this.theChefBlind) as Actor;
      bool isTubePresent = BrainScriptBase.IsEntityPresent(this.theTube);
      ActionScript actionScript = new ActionScript(theBrain);
      if (isTubePresent && firstExistingEntity == this.theChefBlind)
      {
        // The tube's disappear animation starts immediately, while the removal itself waits in the
        // script until after the chef's action.
        this.theTube.PlayAnimByName("disappear");
        actionScript.AddAction(firstExistingEntity, "cut_tyre");
        actionScript.AddRemoveObject(this.theTube);
        actionScript.AddAction(firstExistingEntity, "eat_tyre");
        actionScript.AddShout(ShoutCategory.Heavy, false);
        actionScript.AddMakeTrick();
      }
      else if (isTubePresent)
      {
        this.theTube.PlayAnimByName("disappear");
        actionScript.AddAction(firstExistingEntity, "take_tyre");
        actionScript.AddRemoveObject(this.theTube);
        actionScript.AddAction(firstExistingEntity, "cut_eel");
        actionScript.AddAction(firstExistingEntity, "eat_eel");
        actionScript.AddMakeTrick();
      }
      else
      {
        actionScript.AddAction(firstExistingEntity, "cut_eel");
        actionScript.AddAction(firstExistingEntity, "eat_eel");
      }
      actionScript.Execute(new BrainScriptBase.State(this.GoToFireworkState));
    }

    private void GoToFireworkState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, this.theFirework.Icon);
      if (BrainScriptBase.MovingToObject(theBrain, this.theFirework, null))
        return;
      ActionScript actionScript = new ActionScript(theBrain);
      // With the rope variant, the rope rocket and plain firework are added and the firework rope
      // removed, ending in crash, shout and trick. Otherwise only the plain rocket is added,
      // ignited and removed.
      if ((BrainScriptBase.GetFirstExistingEntity(this.theFirework, this.theFireworkRope) as Item) == this.theFireworkRope)
      {
        this.logic.AddEntityToWorld(this.theRocketRope);
        this.logic.AddEntityToWorld(this.theFirework);
        this.logic.RemoveEntityFromWorld(this.theFireworkRope);
        theBrain.Entity.PlayAnimByName("inv");
        actionScript.AddAction(this.theRocketRope, "ignite");
        actionScript.AddRemoveObject(this.theRocketRope);
        actionScript.AddAction(theBrain.Entity, "crash");
        actionScript.AddShout(ShoutCategory.Medium, false);
        actionScript.AddMakeTrick();
      }
      else
      {
        this.logic.AddEntityToWorld(this.theRocket);
        actionScript.AddAction(this.theRocket, "ignite");
        actionScript.AddRemoveObject(this.theRocket);
      }
      actionScript.Execute(new BrainScriptBase.State(this.GoToSandLionState));
    }

    /// <summary>
    /// The iron sand lion adds a shout, a trick and the kid laughing, then goes to
    /// RepairSandLionState. The plain one returns straight to GoAskOlgaState while the kid builds
    /// the sand lion and gets dirt.
    /// </summary>
    private void GoToSandLionState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, this.theSandLion.Icon);
      if (BrainScriptBase.MovingToObject(theBrain, this.theSandLion, null))
        return;
      Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.theSandLion, this.theSandLionIron) as Item;
      ActionScript actionScript = new ActionScript(theBrain);
      actionScript.AddAction(theBrain.Entity, "lookaround");
      actionScript.AddAction(firstExistingEntity, "kick");
      if (firstExistingEntity == this.theSandLionIron)
      {
        actionScript.AddShout(ShoutCategory.Light, false);
        actionScript.AddMakeTrick();
        // The job goes onto the kid's own brain, so it runs alongside the neighbor's script rather
        // than inside it.
        this.theKid.Brain.AddJob(ActionJob.Create(this.theKid, "laugh"));
        actionScript.Execute(new BrainScriptBase.State(this.RepairSandLionState));
      }
      else
      {
        actionScript.Execute(new BrainScriptBase.State(this.GoAskOlgaState));
        this.theKid.Brain.AddJob(ActionJob.Create(this.theSandLion, "build"));
        this.theKid.Brain.AddJob(ActionJob.Create(this.theKid, "dirt"));
      }
    }

    private void RepairSandLionState(ActorBrain theBrain)
    {
      // The iron and plain sand lion, the repair action and GoAskOlgaState as the next state are
      // handed to RunRepairObjectActions, and the kid is given a build job on the sand lion.
      this.RunRepairObjectActions(theBrain, this.theSandLionIron, this.theSandLion, "repair", new BrainScriptBase.State(this.GoAskOlgaState));
      this.theKid.Brain.AddJob(ActionJob.Create(this.theSandLion, "build"));
    }

    /// <summary>
    /// Each field is looked up only while it is null, so running InitState again keeps the
    /// references already found.
    /// </summary>
    private void AssignCachedItems()
    {
      if (this.thePingPongGuarded == null)
        this.thePingPongGuarded = this.logic.GetItemByName("beachright/pingpong_guarded");
      if (this.thePingPongEggGuarded == null)
        this.thePingPongEggGuarded = this.logic.GetItemByName("beachright/pingpong_egg_guarded");
      if (this.thePingPong == null)
        this.thePingPong = this.logic.GetItemByName("beachright/pingpong");
      if (this.thePingPongEgg == null)
        this.thePingPongEgg = this.logic.GetItemByName("beachright/pingpong_egg");
      if (this.theOlgaMat == null)
        this.theOlgaMat = this.logic.GetItemByName("beachright/mat");
      if (this.theOlgaMatGuarded == null)
        this.theOlgaMatGuarded = this.logic.GetItemByName("beachright/mat_guarded");
      if (this.theWaterSki == null)
        this.theWaterSki = this.logic.GetItemByName("beachleft/waterski");
      if (this.theWaterSkiNailed == null)
        this.theWaterSkiNailed = this.logic.GetItemByName("beachleft/waterski_nailed");
      if (this.theWaterSkiGuarded == null)
        this.theWaterSkiGuarded = this.logic.GetItemByName("beachleft/waterski_guarded");
      if (this.theWaterSkiNailedGuarded == null)
        this.theWaterSkiNailedGuarded = this.logic.GetItemByName("beachleft/waterski_nailed_guarded");
      if (this.theTube == null)
        this.theTube = this.logic.GetItemByName("shop/tube");
      if (this.theGlassesGuarded == null)
        this.theGlassesGuarded = this.logic.GetItemByName("shop/glasses_guarded");
      if (this.theGlasses == null)
        this.theGlasses = this.logic.GetItemByName("shop/glasses");
      if (this.theSandLion == null)
        this.theSandLion = this.logic.GetItemByName("beachleft/sandlion");
      if (this.theSandLionIron == null)
        this.theSandLionIron = this.logic.GetItemByName("beachleft/sandlion_iron");
      if (this.theFirework == null)
        this.theFirework = this.logic.GetItemByName("beachleft/firework");
      if (this.theFireworkRope == null)
        this.theFireworkRope = this.logic.GetItemByName("beachleft/firework_rope");
      if (this.theRocket == null)
        this.theRocket = this.logic.GetItemByName("beachleft/rocket");
      if (this.theRocketRope == null)
        this.theRocketRope = this.logic.GetItemByName("beachleft/rocket_rope");
      if (this.theChef == null)
        this.theChef = this.logic.GetActorByName("shop/chef");
      if (this.theChefBlind == null)
        this.theChefBlind = this.logic.GetActorByName("shop/chef_blind");
      if (this.theKid != null)
        return;
      this.theKid = this.logic.GetActorByName("kid");
    }
  }
}
