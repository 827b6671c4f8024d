/*
 * Turns a trigger whose subject is an Actor into a mutual fight. Execute raises the base trigger
 * event, shows a bubble, locks the two brains onto each other's entity and queues a FightJob aimed
 * at the target's brain. MayExecute decides whether that may happen. It refuses when this brain
 * already fights, or when either side is paused, inactive or a respawning player. Otherwise it
 * allows only pairs whose locks are free or already point at each other.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class FightCommand : TriggerCommand
    {
        public FightCommand( string name, ITriggerSubject subject, TriggerFlag flags) :
            base(name, subject, flags)
        {
        }

        public static FightCommand Create(string behaviorName, ITriggerSubject subject, TriggerFlag flags)
        {
            return new FightCommand(behaviorName, subject, flags);
        }

        public override bool Execute(ActorBrain theBrain)
        {
            // The base call raises OnTriggerExecute before the null check, so listeners are
            // notified even when the brain is null.
            base.Execute(theBrain);

            if (theBrain == null)
            {
                return false;
            }

            theBrain.Logic.SetActorBubble(theBrain, "hit_woody");
            Actor target = triggerSubject as Actor;
            
            if (target != null)
            {
                theBrain.LockingEntity = target;
                // Locking both sides makes MayExecute accept only this same pair later: if A is
                // locked on B, a third actor C trying to fight A fails, because A's LockingEntity
                // is B's entity, not C's.
                target.Brain.LockingEntity = theBrain.Entity;

                theBrain.IsFighting = true;
                FightJob fight = FightJob.Create(target.Brain);
                theBrain.AddJob(fight);
            }
            else
            {
                Debug.LogError("FightCommand: target is no Actor...");
            }
            
            // Returns true even when the subject is not an Actor, so a logged failure looks like a
            // started fight to the caller.
            return true;
        }

        public override bool MayExecute(ActorBrain thisBrain)
        {
            if (thisBrain == null)
            {
                return false;
            }

            Actor target = triggerSubject as Actor;
            if (target != null)
            {
                bool playerIsRespawning = thisBrain.IsPlayer && thisBrain.IsRespawning;
                bool otherPlayerIsRespawning = target.Brain.IsPlayer && target.Brain.IsRespawning;
                bool noLockingEntity = thisBrain.LockingEntity == null;
                bool otherNoLockingEntity = target.Brain.LockingEntity == null;

                if (thisBrain.IsFighting || thisBrain.IsPaused || target.Brain.IsPaused || playerIsRespawning || otherPlayerIsRespawning || thisBrain.IsInactive || target.Brain.IsInactive)
                {
                    return false;
                }
                // Each side must be unlocked or already locked onto the other.
                return (noLockingEntity || thisBrain.LockingEntity == target.Brain.Entity) 
                    && (otherNoLockingEntity || target.Brain.LockingEntity == thisBrain.Entity);
            }
            Debug.LogError("FightCommand.MayExecute(): target is no Actor...");
            return false;
        }
    
    }
}
