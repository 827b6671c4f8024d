/*
 * Queues a combine action for an actor. Execute builds a job that first reaches the combination
 * site and then runs the combine CommandJob, and wraps it in a PlayerActionJob with the action
 * text and sneak flag. GetDestinationRoom follows the same choice of target, so a brain can decide
 * whether to interrupt its jobs for it.
 */
using UnityEngine;
using SYDATO.Game.Logic;
using SYDATO.Core;

namespace SYDATO.Game.Logic
{
public class CombineObjectsCommand : Command
{
  #region private vars

  private ICombinable itemA;
  private ICombinable itemB;
  private string actionText;
  private Vector3 resultPosition;
  private bool enableSneak;

  #endregion

  #region constructors

  private CombineObjectsCommand(string cmdName, ICombinable itemA, ICombinable itemB, Vector3 position, string actionText, bool sneaking) : base(cmdName)
  {
    this.itemA = itemA;
    this.itemB = itemB;
    this.resultPosition = position;

    this.actionText = actionText;
    this.enableSneak = sneaking;
  } //CombineObjectsCommand

  public static CombineObjectsCommand Create(ICombinable itemA, ICombinable itemB, Vector3 position, string actionText = null, bool sneaking = false)
  {
    return new CombineObjectsCommand("combine", itemA, itemB, position, actionText, sneaking);
  } //Create

  #endregion

  public override bool Execute(ActorBrain theBrain)
  {
    // A room as the second item means walking to that room before combining. Otherwise the actor
    // walks to item A if it is an entity, else to item B. With neither an entity, the combine job
    // runs in place.
    LevelRoom roomToCombine = itemB as LevelRoom;
    CommandJob cj = CommandJob.CreateCombineCommandJob(itemA, itemB, resultPosition);

    JobBase combJob = null;

    if (roomToCombine != null)
    {
      LevelRoom lr = itemB as LevelRoom;
      MultiJob mj = MultiJob.Create(true);
      mj.AddJob(GotoRoomJob.Create(lr));
      mj.AddJob(cj);
      combJob = mj;
    }
    else
    {
      if (itemA != null && itemA is GameEntity)
      {
        combJob = GotoObjectJob.Create(itemA as GameEntity, cj, true);
      }
      else if (itemB != null && itemB is GameEntity)
      {
        combJob = GotoObjectJob.Create(itemB as GameEntity, cj, true);
      }
      else
      {
        combJob = cj;
      }
    }

    PlayerActionJob paJob = PlayerActionJob.Create(combJob, actionText, enableSneak, false);
    theBrain.AddJob(paJob);

    return true;
  } //Execute

  public override LevelRoom GetDestinationRoom()
  {
    LogicController logic = LogicController.Instance;

    // Uses the same priority as Execute: room B, then entity A, then entity B. Returns null when
    // none applies.
    LevelRoom roomToCombine = itemB as LevelRoom;

    if (roomToCombine != null) return roomToCombine;

    GameEntity itemEntity = null;

    if (itemA != null)
    {
      itemEntity = itemA as GameEntity; ;
    }
    if (itemEntity == null && itemB != null)
    {
      itemEntity = itemB as GameEntity;
    }

    return itemEntity != null ? itemEntity.CurrentRoom : null;
  } //GetDestinationRoom
} //CombineObjectsCommand
} //namespace SYDATO.Game.Logic
