/*
 * Lets Olga in the occupied level act only on shout commands: InitState sets a null state, so she
 * has no routine of her own. OnEnable, only in play mode, starts her idle or through InitState
 * depending on _startInIdleState.
 */
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelOccupied
{
	public class OlgaBrain : BrainScriptBase
	{
        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                Debug.Log("LevelOccupied: OlgaBrainscript.OnEnable()");
                if (_startInIdleState)
                {
                    Initialize(false, IdleState);
                }
                else
                {
                    Initialize(false, InitState);
                }
            }
        }

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            if (cmd.Name.EqualsIgnoreCase("shout"))
            {
                // Queues shout_trigger and then shout as two ActionJobs in one MultiJob.
                MultiJob multiJob = MultiJob.Create(false, new JobBase[] {
                    ActionJob.Create(theBrain.Entity, "shout_trigger", false, false),
                    ActionJob.Create(theBrain.Entity, "shout", false, false)
                });
                theBrain.AddJob(multiJob);
            }
        }

        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            // A shout she cannot execute yet is answered Later rather than No; any other command
            // is No.
            bool isShout = cmd.Name.EqualsIgnoreCase("shout");
            if (isShout && cmd.MayExecute(theBrain))
            {
                return HandleAbleTag.Yes;
            }
            if (isShout)
            {
                return HandleAbleTag.Later;
            }
            return HandleAbleTag.No;
        }

        protected override void InitState(ActorBrain theBrain)
        {
            SetState(null);
        }
	}
}
