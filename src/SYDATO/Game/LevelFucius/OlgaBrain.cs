using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelFucius
{
  public class OlgaBrain : BrainScriptBase
  {
    [NonSerialized] private const float PingPongWaitSeconds = 2.5f;
    [NonSerialized] private Item thePingPongGuarded;
    [NonSerialized] private Item thePingPongEggGuarded;
    [NonSerialized] private Item thePingPong;
    [NonSerialized] private Item thePingPongEgg;
    [NonSerialized] private Item theOlgaMat;
    [NonSerialized] private Item theOlgaMatGuarded;
    [NonSerialized] private Actor theKid;
    [NonSerialized] private Actor theNeighbor;
    [NonSerialized] private int startSpriteLayer;

    public override HandleAbleTag MayHandleCommand(ActorBrain thisBrain, Command cmd)
    {
      bool flag = StringExtensions.EqualsIgnoreCase(cmd.Name, "egg") || StringExtensions.EqualsIgnoreCase(cmd.Name, "pingpong") || StringExtensions.EqualsIgnoreCase(cmd.Name, "sun");
      if (flag && cmd.MayExecute(thisBrain))
        return HandleAbleTag.Yes;
      return flag ? HandleAbleTag.Later : HandleAbleTag.No;
    }

    public override void HandleCommand(ActorBrain thisBrain, Command command)
    {
      if (StringExtensions.EqualsIgnoreCase(command.Name, "egg"))
        this.SetState(new BrainScriptBase.State(this.HurtNeighborState));
      else if (StringExtensions.EqualsIgnoreCase(command.Name, "pingpong"))
        this.SetState(new BrainScriptBase.State(this.GoToPingPongState));
      else
      {
        if (!StringExtensions.EqualsIgnoreCase(command.Name, "sun"))
          return;
        this.SetState(new BrainScriptBase.State(this.WaitForOlgaMatState));
      }
    }

    protected override void OnEnable()
    {
      if (!Application.isPlaying)
        return;
      Debug.Log("LevelFucius: OlgaBrainscript.OnEnable()");
      if (this._startInIdleState)
        this.Initialize(false, new BrainScriptBase.State(this.IdleState));
      else
        this.Initialize(false, new BrainScriptBase.State(this.InitState));
    }

    protected override void InitState(ActorBrain theBrain)
    {
      if ((UnityEngine.Object) this.logic == (UnityEngine.Object) null)
        this.logic = LogicController.Instance;
      this.AssignCachedItems();
      this.startSpriteLayer = theBrain.Entity.SpriteOrderLayer;
      this.SetState(new BrainScriptBase.State(this.GoToOlgaMatState));
    }

    private void GoToOlgaMatState(ActorBrain theBrain)
    {
      theBrain.SetMoveType(MoveType.Walk);
      GameEntity parentEntity = theBrain.Entity.ParentEntity;
      if ((UnityEngine.Object) parentEntity == (UnityEngine.Object) this.thePingPongGuarded || (UnityEngine.Object) parentEntity == (UnityEngine.Object) this.thePingPongEggGuarded)
      {
        ActionScript actionScript = new ActionScript(theBrain);
        actionScript.AddLeave(parentEntity);
        actionScript.AddSwitchObject(parentEntity, (GameEntity) this.thePingPong);
        actionScript.Execute((BrainScriptBase.State) null);
      }
      else
      {
        Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.theOlgaMat, this.theOlgaMatGuarded) as Item;
        theBrain.Entity.SpriteOrderLayer = this.startSpriteLayer;
        if (BrainScriptBase.MovingToObject(theBrain, firstExistingEntity, (BrainScriptBase.EnterObjectCB) null))
          return;
        if ((UnityEngine.Object) firstExistingEntity == (UnityEngine.Object) this.theOlgaMat)
        {
          this.logic.RemoveEntityFromWorld((GameEntity) this.theOlgaMat);
          this.logic.AddEntityToWorld((GameEntity) this.theOlgaMatGuarded);
        }
        BrainScriptBase.EnteringObject(theBrain, (GameEntity) this.theOlgaMatGuarded);
      }
    }

    private void WaitForOlgaMatState(ActorBrain theBrain)
    {
      theBrain.AddJob(BrainScriptBase.CreateSetBrainScriptStateCBJob(theBrain, new BrainScriptBase.State(this.GoToOlgaMatState)));
      theBrain.AddJob(WaitJob.CreateSecs(2.5f));
    }

    private void GoToPingPongState(ActorBrain theBrain)
    {
      if ((UnityEngine.Object) theBrain.Entity.ParentEntity == (UnityEngine.Object) this.theOlgaMatGuarded)
      {
        ActionScript actionScript = new ActionScript(theBrain);
        actionScript.AddAction((GameEntity) this.theOlgaMatGuarded, "wakeup");
        actionScript.AddLeave((GameEntity) this.theOlgaMatGuarded);
        actionScript.AddSwitchObject((GameEntity) this.theOlgaMatGuarded, (GameEntity) this.theOlgaMat);
        actionScript.Execute((BrainScriptBase.State) null);
      }
      else
      {
        Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.thePingPong, this.thePingPongEgg, this.thePingPongGuarded, this.thePingPongEggGuarded) as Item;
        if (BrainScriptBase.MovingToObject(theBrain, firstExistingEntity, (BrainScriptBase.EnterObjectCB) null))
          return;
        if ((UnityEngine.Object) firstExistingEntity == (UnityEngine.Object) this.thePingPong)
        {
          this.logic.RemoveEntityFromWorld((GameEntity) this.thePingPong);
          this.logic.AddEntityToWorld((GameEntity) this.thePingPongGuarded);
          firstExistingEntity = (Item) this.thePingPongGuarded;
        }
        else if ((UnityEngine.Object) firstExistingEntity == (UnityEngine.Object) this.thePingPongEgg)
        {
          this.logic.RemoveEntityFromWorld((GameEntity) this.thePingPongEgg);
          this.logic.AddEntityToWorld((GameEntity) this.thePingPongEggGuarded);
          firstExistingEntity = (Item) this.thePingPongEggGuarded;
        }
        BrainScriptBase.EnteringObject(theBrain, (GameEntity) firstExistingEntity);
      }
    }

    private void HurtNeighborState(ActorBrain theBrain)
    {
      if ((UnityEngine.Object) theBrain.Entity.ParentEntity != (UnityEngine.Object) null)
      {
        GameEntity parentEntity = theBrain.Entity.ParentEntity;
        ActionScript actionScript = new ActionScript(theBrain);
        actionScript.AddLeave(parentEntity);
        actionScript.AddSwitchObject(parentEntity, (UnityEngine.Object) parentEntity == (UnityEngine.Object) this.theOlgaMatGuarded ? (GameEntity) this.theOlgaMat : (GameEntity) this.thePingPong);
        actionScript.Execute((BrainScriptBase.State) null);
      }
      else
      {
        theBrain.SetMoveType(MoveType.Run);
        theBrain.Entity.SpriteOrderLayer = this.theNeighbor.SpriteOrderLayer + 1;
        this.FightActor(theBrain, (Actor) this.theNeighbor, new BrainScriptBase.State(this.GoToOlgaMatState));
      }
    }

    private void AssignCachedItems()
    {
      if ((UnityEngine.Object) this.theOlgaMat == (UnityEngine.Object) null)
        this.theOlgaMat = this.logic.GetItemByName("beachright/mat");
      if ((UnityEngine.Object) this.theOlgaMatGuarded == (UnityEngine.Object) null)
        this.theOlgaMatGuarded = this.logic.GetItemByName("beachright/mat_guarded");
      if ((UnityEngine.Object) this.thePingPongGuarded == (UnityEngine.Object) null)
        this.thePingPongGuarded = this.logic.GetItemByName("beachright/pingpong_guarded");
      if ((UnityEngine.Object) this.thePingPongEggGuarded == (UnityEngine.Object) null)
        this.thePingPongEggGuarded = this.logic.GetItemByName("beachright/pingpong_egg_guarded");
      if ((UnityEngine.Object) this.thePingPong == (UnityEngine.Object) null)
        this.thePingPong = this.logic.GetItemByName("beachright/pingpong");
      if ((UnityEngine.Object) this.thePingPongEgg == (UnityEngine.Object) null)
        this.thePingPongEgg = this.logic.GetItemByName("beachright/pingpong_egg");
      if ((UnityEngine.Object) this.theKid == (UnityEngine.Object) null)
        this.theKid = this.logic.GetActorByName("kid");
      if (!((UnityEngine.Object) this.theNeighbor == (UnityEngine.Object) null))
        return;
      this.theNeighbor = this.logic.GetActorByName("neighbor");
    }
  }
}
