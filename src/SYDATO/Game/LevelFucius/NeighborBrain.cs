using System;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelFucius
{
  public class NeighborBrain : NeighborSYDATO2
  {
    [NonSerialized] private const float PingPongWaitSeconds = 6f;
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
    [NonSerialized] private bool doAskOlga;

    protected override void InitState(ActorBrain theBrain)
    {
      base.InitState(theBrain);
      this.AssignCachedItems();
      this.didEnableTrickCam = false;
      this.doAskOlga = true;
      this.SetState(new BrainScriptBase.State(this.GoAskOlgaState), false);
    }

    private void GoAskOlgaState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, this.thePingPong.Icon);
      if (BrainScriptBase.MovingToObject(theBrain, this.theOlgaMat, (BrainScriptBase.EnterObjectCB) null))
        return;
      if (this.doAskOlga)
      {
        this.doAskOlga = false;
        theBrain.AddJob(ActionJob.Create(theBrain.Entity, "talk"));
      }
      else
      {
        theBrain.AddJob(WaitJob.CreateSecs(6f));
        theBrain.AddJob(BrainScriptBase.CreateSetBrainScriptStateCBJob(theBrain, new BrainScriptBase.State(this.GoToPingPongState)));
      }
    }

    private void GoToPingPongState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, this.thePingPong.Icon);
      Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.thePingPongGuarded, this.thePingPongEggGuarded, this.thePingPong, this.thePingPongEgg) as Item;
      if ((UnityEngine.Object) firstExistingEntity != (UnityEngine.Object) null && !BrainScriptBase.MovingToObject(theBrain, firstExistingEntity, (BrainScriptBase.EnterObjectCB) null))
      {
        this.doAskOlga = true;
        ActionScript actionScript = new ActionScript(theBrain);
        if ((UnityEngine.Object) firstExistingEntity == (UnityEngine.Object) this.thePingPongGuarded)
        {
          actionScript.AddAction((GameEntity) this.thePingPongGuarded, "play");
          actionScript.Execute(new BrainScriptBase.State(this.GoToWaterSkiState));
        }
        else if ((UnityEngine.Object) firstExistingEntity == (UnityEngine.Object) this.thePingPongEggGuarded)
        {
          this.didEnableTrickCam = this.logic.TheGameOptions.AutoTrickCam;
          actionScript.AddTrickBegin(this.didEnableTrickCam);
          actionScript.AddAction((GameEntity) this.thePingPongEggGuarded, "play");
          actionScript.Execute(new BrainScriptBase.State(this.WaitForOlgaFightState));
        }
      }
    }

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
      this.didEnableTrickCam = false;
      actionScript.Execute(new BrainScriptBase.State(this.GoToWaterSkiState));
    }

    private void GoToWaterSkiState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, this.theWaterSki.Icon);
      Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.theWaterSki, this.theWaterSkiNailed) as Item;
      if (BrainScriptBase.MovingToObject(theBrain, firstExistingEntity, (BrainScriptBase.EnterObjectCB) null))
        return;
      this.logic.RemoveEntityFromWorld((GameEntity) firstExistingEntity);
      theBrain.IsInactive = true;
      this.logic.SetHeadAnim(theBrain, "inactive");
      ActionScript actionScript = new ActionScript(theBrain);
      if ((UnityEngine.Object) firstExistingEntity == (UnityEngine.Object) this.theWaterSkiNailed)
      {
        this.logic.AddEntityToWorld(this.theWaterSkiNailedGuarded);
        this.didEnableTrickCam = this.logic.TheGameOptions.AutoTrickCam;
        actionScript.AddTrickBegin(this.didEnableTrickCam);
        actionScript.AddAction((GameEntity) this.theWaterSkiNailedGuarded, "skiing");
      }
      else
      {
        this.logic.AddEntityToWorld(this.theWaterSkiGuarded);
        actionScript.AddAction((GameEntity) this.theWaterSkiGuarded, "skiing");
      }
      actionScript.Execute(new BrainScriptBase.State(this.ReturnWaterSkiState));
    }

    private void ReturnWaterSkiState(ActorBrain theBrain)
    {
      Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.theWaterSki, this.theWaterSkiGuarded, this.theWaterSkiNailed, this.theWaterSkiNailedGuarded) as Item;
      if ((UnityEngine.Object) firstExistingEntity == (UnityEngine.Object) null)
        return;
      bool flag = (UnityEngine.Object) firstExistingEntity == (UnityEngine.Object) this.theWaterSkiNailedGuarded;
      theBrain.SetMoveType(flag ? MoveType.Walk : MoveType.Swim);
      if (BrainScriptBase.MovingToObject(theBrain, this.theWaterSki, (BrainScriptBase.EnterObjectCB) null))
        return;
      theBrain.IsInactive = false;
      theBrain.SetMoveType(MoveType.Walk);
      this.logic.SetHeadAnim(theBrain, "normal");
      ActionScript actionScript = new ActionScript(theBrain);
      if (flag)
      {
        actionScript.AddAction(theBrain.Entity, "pant");
        actionScript.AddShout(ShoutCategory.Medium, false);
        actionScript.AddTrickEnd(this.didEnableTrickCam);
        this.didEnableTrickCam = false;
        actionScript.AddAction((GameEntity) this.theWaterSkiNailedGuarded, "repair");
      }
      else
        actionScript.AddAction((GameEntity) this.theWaterSkiGuarded, "putski");
      actionScript.AddSwitchObject((GameEntity) firstExistingEntity, (GameEntity) this.theWaterSki);
      actionScript.Execute(new BrainScriptBase.State(this.GoToEelSushiState));
    }

    private void GoToEelSushiState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, "eelsushi");
      if (BrainScriptBase.MovingToObject(theBrain, this.theChef, (BrainScriptBase.EnterObjectCB) null))
        return;
      Actor firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.theChef, this.theChefBlind) as Actor;
      bool flag = BrainScriptBase.IsEntityPresent((GameEntity) this.theTube);
      ActionScript actionScript = new ActionScript(theBrain);
      if (flag && (UnityEngine.Object) firstExistingEntity == (UnityEngine.Object) this.theChefBlind)
      {
        this.theTube.PlayAnimByName("disappear");
        actionScript.AddAction((GameEntity) firstExistingEntity, "cut_tyre");
        actionScript.AddRemoveObject((GameEntity) this.theTube);
        actionScript.AddAction((GameEntity) firstExistingEntity, "eat_tyre");
        actionScript.AddShout(ShoutCategory.Heavy, false);
        actionScript.AddMakeTrick();
      }
      else if (flag)
      {
        this.theTube.PlayAnimByName("disappear");
        actionScript.AddAction((GameEntity) firstExistingEntity, "take_tyre");
        actionScript.AddRemoveObject((GameEntity) this.theTube);
        actionScript.AddAction((GameEntity) firstExistingEntity, "cut_eel");
        actionScript.AddAction((GameEntity) firstExistingEntity, "eat_eel");
        actionScript.AddMakeTrick();
      }
      else
      {
        actionScript.AddAction((GameEntity) firstExistingEntity, "cut_eel");
        actionScript.AddAction((GameEntity) firstExistingEntity, "eat_eel");
      }
      actionScript.Execute(new BrainScriptBase.State(this.GoToFireworkState));
    }

    private void GoToFireworkState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, this.theFirework.Icon);
      if (BrainScriptBase.MovingToObject(theBrain, this.theFirework, (BrainScriptBase.EnterObjectCB) null))
        return;
      ActionScript actionScript = new ActionScript(theBrain);
      if ((UnityEngine.Object) (BrainScriptBase.GetFirstExistingEntity(this.theFirework, this.theFireworkRope) as Item) == (UnityEngine.Object) this.theFireworkRope)
      {
        this.logic.AddEntityToWorld(this.theRocketRope);
        this.logic.AddEntityToWorld(this.theFirework);
        this.logic.RemoveEntityFromWorld((GameEntity) this.theFireworkRope);
        theBrain.Entity.PlayAnimByName("inv");
        actionScript.AddAction((GameEntity) this.theRocketRope, "ignite");
        actionScript.AddRemoveObject((GameEntity) this.theRocketRope);
        actionScript.AddAction(theBrain.Entity, "crash");
        actionScript.AddShout(ShoutCategory.Medium, false);
        actionScript.AddMakeTrick();
      }
      else
      {
        this.logic.AddEntityToWorld(this.theRocket);
        actionScript.AddAction((GameEntity) this.theRocket, "ignite");
        actionScript.AddRemoveObject((GameEntity) this.theRocket);
      }
      actionScript.Execute(new BrainScriptBase.State(this.GoToSandLionState));
    }

    private void GoToSandLionState(ActorBrain theBrain)
    {
      this.logic.SetActorBubble(theBrain, this.theSandLion.Icon);
      if (BrainScriptBase.MovingToObject(theBrain, this.theSandLion, (BrainScriptBase.EnterObjectCB) null))
        return;
      Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.theSandLion, this.theSandLionIron) as Item;
      ActionScript actionScript = new ActionScript(theBrain);
      actionScript.AddAction(theBrain.Entity, "lookaround");
      actionScript.AddAction((GameEntity) firstExistingEntity, "kick");
      if ((UnityEngine.Object) firstExistingEntity == (UnityEngine.Object) this.theSandLionIron)
      {
        actionScript.AddShout(ShoutCategory.Light, false);
        actionScript.AddMakeTrick();
        this.theKid.Brain.AddJob(ActionJob.Create((GameEntity) this.theKid, "laugh"));
        actionScript.Execute(new BrainScriptBase.State(this.RepairSandLionState));
      }
      else
      {
        actionScript.Execute(new BrainScriptBase.State(this.GoAskOlgaState));
        this.theKid.Brain.AddJob(ActionJob.Create((GameEntity) this.theSandLion, "build"));
        this.theKid.Brain.AddJob(ActionJob.Create((GameEntity) this.theKid, "dirt"));
      }
    }

    private void RepairSandLionState(ActorBrain theBrain)
    {
      this.RunRepairObjectActions(theBrain, this.theSandLionIron, this.theSandLion, "repair", new BrainScriptBase.State(this.GoAskOlgaState));
      this.theKid.Brain.AddJob(ActionJob.Create((GameEntity) this.theSandLion, "build"));
    }

    private void AssignCachedItems()
    {
      if ((UnityEngine.Object) this.thePingPongGuarded == (UnityEngine.Object) null)
        this.thePingPongGuarded = this.logic.GetItemByName("beachright/pingpong_guarded");
      if ((UnityEngine.Object) this.thePingPongEggGuarded == (UnityEngine.Object) null)
        this.thePingPongEggGuarded = this.logic.GetItemByName("beachright/pingpong_egg_guarded");
      if ((UnityEngine.Object) this.thePingPong == (UnityEngine.Object) null)
        this.thePingPong = this.logic.GetItemByName("beachright/pingpong");
      if ((UnityEngine.Object) this.thePingPongEgg == (UnityEngine.Object) null)
        this.thePingPongEgg = this.logic.GetItemByName("beachright/pingpong_egg");
      if ((UnityEngine.Object) this.theOlgaMat == (UnityEngine.Object) null)
        this.theOlgaMat = this.logic.GetItemByName("beachright/mat");
      if ((UnityEngine.Object) this.theOlgaMatGuarded == (UnityEngine.Object) null)
        this.theOlgaMatGuarded = this.logic.GetItemByName("beachright/mat_guarded");
      if ((UnityEngine.Object) this.theWaterSki == (UnityEngine.Object) null)
        this.theWaterSki = this.logic.GetItemByName("beachleft/waterski");
      if ((UnityEngine.Object) this.theWaterSkiNailed == (UnityEngine.Object) null)
        this.theWaterSkiNailed = this.logic.GetItemByName("beachleft/waterski_nailed");
      if ((UnityEngine.Object) this.theWaterSkiGuarded == (UnityEngine.Object) null)
        this.theWaterSkiGuarded = this.logic.GetItemByName("beachleft/waterski_guarded");
      if ((UnityEngine.Object) this.theWaterSkiNailedGuarded == (UnityEngine.Object) null)
        this.theWaterSkiNailedGuarded = this.logic.GetItemByName("beachleft/waterski_nailed_guarded");
      if ((UnityEngine.Object) this.theTube == (UnityEngine.Object) null)
        this.theTube = this.logic.GetItemByName("shop/tube");
      if ((UnityEngine.Object) this.theGlassesGuarded == (UnityEngine.Object) null)
        this.theGlassesGuarded = this.logic.GetItemByName("shop/glasses_guarded");
      if ((UnityEngine.Object) this.theGlasses == (UnityEngine.Object) null)
        this.theGlasses = this.logic.GetItemByName("shop/glasses");
      if ((UnityEngine.Object) this.theSandLion == (UnityEngine.Object) null)
        this.theSandLion = this.logic.GetItemByName("beachleft/sandlion");
      if ((UnityEngine.Object) this.theSandLionIron == (UnityEngine.Object) null)
        this.theSandLionIron = this.logic.GetItemByName("beachleft/sandlion_iron");
      if ((UnityEngine.Object) this.theFirework == (UnityEngine.Object) null)
        this.theFirework = this.logic.GetItemByName("beachleft/firework");
      if ((UnityEngine.Object) this.theFireworkRope == (UnityEngine.Object) null)
        this.theFireworkRope = this.logic.GetItemByName("beachleft/firework_rope");
      if ((UnityEngine.Object) this.theRocket == (UnityEngine.Object) null)
        this.theRocket = this.logic.GetItemByName("beachleft/rocket");
      if ((UnityEngine.Object) this.theRocketRope == (UnityEngine.Object) null)
        this.theRocketRope = this.logic.GetItemByName("beachleft/rocket_rope");
      if ((UnityEngine.Object) this.theChef == (UnityEngine.Object) null)
        this.theChef = this.logic.GetActorByName("shop/chef");
      if ((UnityEngine.Object) this.theChefBlind == (UnityEngine.Object) null)
        this.theChefBlind = this.logic.GetActorByName("shop/chef_blind");
      if (!((UnityEngine.Object) this.theKid == (UnityEngine.Object) null))
        return;
      this.theKid = this.logic.GetActorByName("kid");
    }
  }
}
