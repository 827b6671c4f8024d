/*
 * A trigger command that lets the triggering actor make this brain's actor die. MayExecute
 * requires both brains to be unpaused, active and not respawning under IsWoody, the victim not
 * fighting, and neither side locked onto a third entity. Execute then locks the two onto each
 * other and queues a DieJob.
 */
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.Logic
{
public class DieCommand : TriggerCommand
{
  public DieCommand(string name, ITriggerSubject subject, TriggerFlag flags) : base(name, subject, flags) { }

  public static DieCommand Create(string behName, ITriggerSubject subject, TriggerFlag flags)
  {
    return new DieCommand(behName, subject, flags);
  } //Create

  public override bool Execute(ActorBrain theBrain)
  {
    base.Execute(theBrain);

    if (theBrain == null) return false;

    Actor attacker = triggerSubject as Actor;

    // Locks the victim onto the attacker, or onto null if the subject is no Actor, and the
    // attacker back onto the victim. MayExecute accepts a pair only while neither side is locked
    // onto someone else.
    theBrain.LockingEntity = attacker;
    if (attacker != null)
    {
      attacker.Brain.LockingEntity = theBrain.Entity;
      theBrain.IsFighting = true;
      DieJob dj = DieJob.Create(attacker.Brain);
      theBrain.AddJob(dj);
    }
    else
    {
      Debug.LogError("DieCommand: triggerSource is no Actor...");
    }

    return true;
  } //Execute

  public override bool MayExecute(ActorBrain theBrain)
  {
    if (theBrain == null) return false;

    Actor attacker = triggerSubject as Actor;

    if (attacker != null)
    {
      bool isWoodyResurrected = theBrain.IsWoody && theBrain.IsRespawning;
      bool isOtherWoodyResurrected = attacker.Brain.IsWoody && attacker.Brain.IsRespawning;

      if (theBrain.IsPaused || attacker.Brain.IsPaused || isWoodyResurrected || isOtherWoodyResurrected || theBrain.IsInactive || attacker.Brain.IsInactive) return false;
      if (theBrain.IsFighting) return false;

      return (theBrain.LockingEntity == null || theBrain.LockingEntity == attacker.Brain.Entity)
             && (attacker.Brain.LockingEntity == null || attacker.Brain.LockingEntity == theBrain.Entity);
    }
    else
    {
      Debug.LogError("DieCommand.MayExecute: attacker is no Actor...");
    }

    return false;
  } //MayExecute
} //DieCommand
} //namespace SYDATO.Game.Logic
