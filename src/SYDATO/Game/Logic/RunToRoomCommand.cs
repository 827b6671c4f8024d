/*
 * Reacts to a trigger by sending the brain toward a room: the subject's current room for a
 * GameEntity, or the subject itself for a LevelRoom. With a room found it plays the alarm jingle
 * and a noise bubble. A neighbor then gets a MultiJob that first leaves its parent entity, if it
 * has one, and then hunts the room. Any other brain only leaves its parent entity.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class RunToRoomCommand : TriggerCommand
    {
        public RunToRoomCommand(string name, ITriggerSubject subject, TriggerFlag flags) :
            base(name, subject, flags)
        {
        }

        public static RunToRoomCommand Create(string behName, ITriggerSubject subject, TriggerFlag flags)
        {
            return new RunToRoomCommand(behName, subject, flags);
        }
        
        public override bool Execute(ActorBrain theBrain)
        {
            base.Execute(theBrain);

            LevelRoom targetRoom = null;
            GameEntity entity = triggerSubject as GameEntity;
            if (entity != null)
            {
                targetRoom = entity.CurrentRoom;
            }
            else
            {
                // Any other subject type yields null here, which skips the alarm and all jobs.
                targetRoom = triggerSubject as LevelRoom;
            }
            
            if (targetRoom != null)
            {
                theBrain.Logic.PlaySoundFx(JingleType.Alarm);
                theBrain.Logic.SetActorBubble(theBrain, "noise");
                
                // Only neighbors hunt; a non-neighbor without a parent entity gets the alarm and
                // bubble but no job.
                if (theBrain.IsNeighbor)
                {
                    MultiJob multiJob = MultiJob.Create(true);
                    if (theBrain.Entity.ParentEntity != null)
                    {
                        multiJob.AddJob(LeaveJob.Create(theBrain.Entity.ParentEntity, "leave"));
                    }
                    multiJob.AddJob(HunterJob.Create(targetRoom, 20));
                    theBrain.AddJob(multiJob);
                }
                else if (theBrain.Entity.ParentEntity != null)
                {
                    theBrain.AddJob(LeaveJob.Create(theBrain.Entity.ParentEntity, "leave"));
                }
            }

            return true;
        }
        
        public override bool MayExecute(ActorBrain theBrain)
        {
            // An inactive brain is refused even when the base rule would allow it.
            return base.MayExecute(theBrain) && !theBrain.IsInactive;
        }
    }
}
