/*
 * Drives the actor who rests on the mat and is sent by command either to the ping-pong table, to
 * fight the neighbor, or back to the mat. MayHandleCommand accepts three command names, and
 * HandleCommand maps each one to a state. States first leave any object she is inside and switch
 * it back to its plain variant, then a later run does the walking. Her turning the plain mat and
 * table into their guarded variants is what NeighborBrain's ping-pong branches react to, since
 * both look up the same named items.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelFucius
{
  public class OlgaBrain : BrainScriptBase
  {
    /// <summary>
    /// The wait before she returns to the mat after the sun command.
    /// </summary>
    [NonSerialized] private const float PingPongWaitSeconds = 2.5f;
    [NonSerialized] private Item thePingPongGuarded;
    [NonSerialized] private Item thePingPongEggGuarded;
    [NonSerialized] private Item thePingPong;
    [NonSerialized] private Item thePingPongEgg;
    [NonSerialized] private Item theOlgaMat;
    [NonSerialized] private Item theOlgaMatGuarded;
    [NonSerialized] private Actor theKid;
    [NonSerialized] private Actor theNeighbor;
    /// <summary>
    /// Her sprite layer at start. HurtNeighborState raises it above the neighbor, and
    /// GoToOlgaMatState puts it back.
    /// </summary>
    [NonSerialized] private int startSpriteLayer;

    /// <summary>
    /// Names are compared ignoring case. A matching command that MayExecute allows gives Yes, a
    /// matching one it refuses gives Later, and any other name gives No.
    /// </summary>
    public override HandleAbleTag MayHandleCommand(ActorBrain thisBrain, Command cmd)
    {
      bool isOwnCommand = StringExtensions.EqualsIgnoreCase(cmd.Name, "egg") || StringExtensions.EqualsIgnoreCase(cmd.Name, "pingpong") || StringExtensions.EqualsIgnoreCase(cmd.Name, "sun");
      if (isOwnCommand && cmd.MayExecute(thisBrain))
        return HandleAbleTag.Yes;
      return isOwnCommand ? HandleAbleTag.Later : HandleAbleTag.No;
    }

    /// <summary>
    /// Command names other than the three matched here are ignored.
    /// </summary>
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

    /// <summary>
    /// Does nothing outside play mode. _startInIdleState chooses whether she starts idle or runs
    /// InitState.
    /// </summary>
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

    /// <summary>
    /// logic may still be null at this point, so it falls back to LogicController.Instance before
    /// the name lookups.
    /// </summary>
    protected override void InitState(ActorBrain theBrain)
    {
      if (this.logic == null)
        this.logic = LogicController.Instance;
      this.AssignCachedItems();
      this.startSpriteLayer = theBrain.Entity.SpriteOrderLayer;
      this.SetState(new BrainScriptBase.State(this.GoToOlgaMatState));
    }

    private void GoToOlgaMatState(ActorBrain theBrain)
    {
      theBrain.SetMoveType(MoveType.Walk);
      GameEntity parentEntity = theBrain.Entity.ParentEntity;
      // Sitting on either guarded table variant, she leaves it and switches it to the plain
      // thePingPong, egg variant included. No next state is given, so a later run of this state
      // takes the other branch and walks to the mat.
      if (parentEntity == this.thePingPongGuarded || parentEntity == this.thePingPongEggGuarded)
      {
        ActionScript actionScript = new ActionScript(theBrain);
        actionScript.AddLeave(parentEntity);
        actionScript.AddSwitchObject(parentEntity, this.thePingPong);
        actionScript.Execute(null);
      }
      else
      {
        Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.theOlgaMat, this.theOlgaMatGuarded) as Item;
        theBrain.Entity.SpriteOrderLayer = this.startSpriteLayer;
        if (BrainScriptBase.MovingToObject(theBrain, firstExistingEntity, null))
          return;
        // Occupying the plain mat swaps it for the guarded variant before she enters it.
        if (firstExistingEntity == this.theOlgaMat)
        {
          this.logic.RemoveEntityFromWorld(this.theOlgaMat);
          this.logic.AddEntityToWorld(this.theOlgaMatGuarded);
        }
        BrainScriptBase.EnteringObject(theBrain, this.theOlgaMatGuarded);
      }
    }

    private void WaitForOlgaMatState(ActorBrain theBrain)
    {
      // Queues a callback back to GoToOlgaMatState and a 2.5-second wait.
      theBrain.AddJob(BrainScriptBase.CreateSetBrainScriptStateCBJob(theBrain, new BrainScriptBase.State(this.GoToOlgaMatState)));
      theBrain.AddJob(WaitJob.CreateSecs(PingPongWaitSeconds));
    }

    private void GoToPingPongState(ActorBrain theBrain)
    {
      // On the mat, she wakes, leaves and restores the plain mat first. The walk to the table
      // happens on a later run.
      if (theBrain.Entity.ParentEntity == this.theOlgaMatGuarded)
      {
        ActionScript actionScript = new ActionScript(theBrain);
        actionScript.AddAction(this.theOlgaMatGuarded, "wakeup");
        actionScript.AddLeave(this.theOlgaMatGuarded);
        actionScript.AddSwitchObject(this.theOlgaMatGuarded, this.theOlgaMat);
        actionScript.Execute(null);
      }
      else
      {
        Item firstExistingEntity = BrainScriptBase.GetFirstExistingEntity(this.thePingPong, this.thePingPongEgg, this.thePingPongGuarded, this.thePingPongEggGuarded) as Item;
        if (BrainScriptBase.MovingToObject(theBrain, firstExistingEntity, null))
          return;
        // Plain or egg table is replaced by its guarded counterpart and she enters that. This is
        // the change NeighborBrain.GoToPingPongState waits for.
        if (firstExistingEntity == this.thePingPong)
        {
          this.logic.RemoveEntityFromWorld(this.thePingPong);
          this.logic.AddEntityToWorld(this.thePingPongGuarded);
          firstExistingEntity = this.thePingPongGuarded;
        }
        else if (firstExistingEntity == this.thePingPongEgg)
        {
          this.logic.RemoveEntityFromWorld(this.thePingPongEgg);
          this.logic.AddEntityToWorld(this.thePingPongEggGuarded);
          firstExistingEntity = this.thePingPongEggGuarded;
        }
        BrainScriptBase.EnteringObject(theBrain, firstExistingEntity);
      }
    }

    private void HurtNeighborState(ActorBrain theBrain)
    {
      // Inside an object, she first leaves it and restores it. The guarded mat becomes the plain
      // mat, and any other parent becomes thePingPong.
      if (theBrain.Entity.ParentEntity != null)
      {
        GameEntity parentEntity = theBrain.Entity.ParentEntity;
        ActionScript actionScript = new ActionScript(theBrain);
        actionScript.AddLeave(parentEntity);
        actionScript.AddSwitchObject(parentEntity, parentEntity == this.theOlgaMatGuarded ? this.theOlgaMat : this.thePingPong);
        actionScript.Execute(null);
      }
      else
      {
        theBrain.SetMoveType(MoveType.Run);
        // Drawn one layer above the neighbor during the fight. GoToOlgaMatState later restores
        // startSpriteLayer.
        theBrain.Entity.SpriteOrderLayer = this.theNeighbor.SpriteOrderLayer + 1;
        this.FightActor(theBrain, this.theNeighbor, new BrainScriptBase.State(this.GoToOlgaMatState));
      }
    }

    /// <summary>
    /// Same null-guarded lookup as NeighborBrain, with the neighbor found under the name
    /// "neighbor".
    /// </summary>
    private void AssignCachedItems()
    {
      if (this.theOlgaMat == null)
        this.theOlgaMat = this.logic.GetItemByName("beachright/mat");
      if (this.theOlgaMatGuarded == null)
        this.theOlgaMatGuarded = this.logic.GetItemByName("beachright/mat_guarded");
      if (this.thePingPongGuarded == null)
        this.thePingPongGuarded = this.logic.GetItemByName("beachright/pingpong_guarded");
      if (this.thePingPongEggGuarded == null)
        this.thePingPongEggGuarded = this.logic.GetItemByName("beachright/pingpong_egg_guarded");
      if (this.thePingPong == null)
        this.thePingPong = this.logic.GetItemByName("beachright/pingpong");
      if (this.thePingPongEgg == null)
        this.thePingPongEgg = this.logic.GetItemByName("beachright/pingpong_egg");
      if (this.theKid == null)
        this.theKid = this.logic.GetActorByName("kid");
      if (this.theNeighbor != null)
        return;
      this.theNeighbor = this.logic.GetActorByName("neighbor");
    }
  }
}
