/*
 * Queues a walk to a target entity for an actor. Execute wraps a GotoObjectJob for the target in a
 * PlayerActionJob that carries the optional action text and the sneak flag. GetDestinationRoom
 * reports the target's current room, so a brain can judge whether to act on the command.
 */
using UnityEngine;
using SYDATO.Game.Logic;
using SYDATO.Core;

namespace SYDATO.Game.Logic
{
public class ApproachObjectCommand : Command
{
  #region private vars

  private GameEntity targetEntity;
  private string actionText;
  private bool shouldSneak;

  #endregion

  #region constructors

  private ApproachObjectCommand(string cmdName, GameEntity target, string actionText, bool sneak) : base(cmdName)
  {
    targetEntity = target;
    this.actionText = actionText;
    this.shouldSneak = sneak;
  } //ApproachObjectCommand

  /// <summary>
  /// Both factories use the command name "approachobj". This overload never sneaks and leaves the
  /// action text null unless one is given.
  /// </summary>
  public static ApproachObjectCommand Create(GameEntity target, string text = null)
  {
    return new ApproachObjectCommand("approachobj", target, text, false);
  } //Create

  public static ApproachObjectCommand Create(GameEntity target, string text, bool sneak)
  {
    return new ApproachObjectCommand("approachobj", target, text, sneak);
  } //Create

  #endregion

  public override bool Execute(ActorBrain theBrain)
  {
    PlayerActionJob actJob = PlayerActionJob.Create(GotoObjectJob.Create(targetEntity, true), actionText, shouldSneak, false);
    theBrain.AddJob(actJob);

    return true;
  } //Execute

  public override LevelRoom GetDestinationRoom()
  {
    return targetEntity != null ? targetEntity.CurrentRoom : null;
  } //GetDestinationRoom
} //ApproachObjectCommand
} //namespace SYDATO.Game.Logic
