/*
 * Queues a PlayerActionJob that walks the brain to a target entity and then runs a use-item job on
 * it. The job carries the action text, the sneaking flag and whether a stop sound plays. Create
 * sets the sound flag to the inverse of silent.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class UseObjectCommand : Command
    {
        private GameEntity targetEntity;
        private string actionText;
        private bool enableSneaking;
        /// <summary>
        /// Stays true unless Create is told silent or Execute meets a portal, hideout, container or
        /// level exit. The reset in Execute stays on the instance, so later Executes also skip the
        /// sound.
        /// </summary>
        private bool playStopSound = true;
        
        private UseObjectCommand(string cmdName, GameEntity target, string actionText, bool sneaking) : base(cmdName)
        {
            this.targetEntity = target;
            this.actionText = actionText;
            this.enableSneaking = sneaking;
        }

        public static UseObjectCommand Create(GameEntity target, string text, bool sneaking, bool silent = false)
        {
            return new UseObjectCommand("use_object", target, text, sneaking) { playStopSound = !silent };
        }
        
        public override bool Execute( ActorBrain theBrain)
        {
            // With no target there is nothing to walk to or use, so no job is queued.
            if (targetEntity == null)
            {
                return false;
            }

            if (targetEntity.IsPortal || targetEntity.IsHideout || targetEntity.IsContainer || targetEntity.IsLevelExit)
            {
                playStopSound = false;
            }
            CommandJob jobclip = CommandJob.CreateUseItemCommandJob(targetEntity);
            PlayerActionJob actionJob = PlayerActionJob.Create(GotoObjectJob.Create(targetEntity, jobclip, true), actionText, enableSneaking, playStopSound);
            theBrain.AddJob(actionJob);

            return true;
        }

        public override LevelRoom GetDestinationRoom()
        {
            if (targetEntity != null)
            {
                return targetEntity.CurrentRoom;
            }
            return null;
        }
    }
}
