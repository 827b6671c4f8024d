/*
 * Sends the brain toward a trigger's subject: a GameEntity gets a GotoObjectJob, a LevelRoom gets
 * a GotoRoomJob, and any other subject only logs and queues nothing.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class GotoObjectCommand : TriggerCommand
    {
        public GotoObjectCommand(string name, ITriggerSubject subject, TriggerFlag flags) :
            base(name, subject, flags)
        {
        }

        public static GotoObjectCommand Create(string behName, ITriggerSubject subject, TriggerFlag flags)
        {
            return new GotoObjectCommand(behName, subject, flags);
        }

        public override bool Execute(ActorBrain theBrain)
        {
            base.Execute(theBrain);
            
            JobBase gotoObjJob = null;
            GameEntity entity = triggerSubject as GameEntity;
            if (entity != null)
            {
                gotoObjJob = GotoObjectJob.Create(entity, true);
            }
            else if (triggerSubject is LevelRoom)
            {
                gotoObjJob = GotoRoomJob.Create(triggerSubject as LevelRoom);

            }
            else
            {
                Debug.Log("GotoObjectCommand:  target is no LevelRoom or GameEntity..");
            }
            if (gotoObjJob != null)
            {
                theBrain.AddJob(gotoObjJob);
            }

            // Reports success whatever the subject type, so an unsupported subject still counts as
            // executed, with only a log line to show for it.
            return true;
        }
    }
}
