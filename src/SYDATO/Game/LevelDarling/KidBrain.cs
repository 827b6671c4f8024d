/*
 * Runs a kid actor that accepts every command and executes it. For the "revenge" and "tongue"
 * commands it also queues a "tongue" action job. InitState only ensures `logic` is set and then
 * parks the kid in an empty state.
 */
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelDarling
{
    public class KidBrain : BrainScriptBase
    {
        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                Debug.Log("KidActor: Brainscript.OnEnable()");
                if (_startInIdleState)
                {
                    Initialize(false, new State(IdleState));
                }
                else
                {
                    Initialize(false, new State(InitState));
                }
            }
        }

        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            // Every command is accepted at once, whatever the current state.
            return HandleAbleTag.Yes;
        }

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            cmd.Execute(theBrain);
            // The name match ignores case, so "Tongue" also triggers the extra job. The job is
            // queued after the command itself has executed.
            if (cmd.Name.EqualsIgnoreCase("revenge") || cmd.Name.EqualsIgnoreCase("tongue"))
            {
                theBrain.AddJob(ActionJob.Create(theBrain.Entity, "tongue", showProgress: false, stop: true));
            }
        }

        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null)
            {
                logic = LogicController.Instance;
            }
            // DoNothingState is empty, so the kid has no self-driven behaviour after
            // initialization.
            SetState(new State(DoNothingState));
        }

        private void DoNothingState(ActorBrain thisBrain)
        {
        }
    }
}
