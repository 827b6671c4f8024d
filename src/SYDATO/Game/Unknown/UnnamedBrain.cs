/*
 * Runs a plain actor brain. When play starts it enters IdleState or InitState, and InitState
 * fetches the LogicController if it is missing and switches to RunState, whose body is empty.
 * Every command is executed directly, and MayHandleCommand leaves the decision to the base class.
 */
using UnityEngine;
using SYDATO.Game.Logic;
using SYDATO.Core;

namespace SYDATO.Game.Unknown
{
    public class UnnamedBrain : BrainScriptBase
    {
        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                Debug.Log("UnnamedActor: Brainscript.OnEnable()");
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
            return base.MayHandleCommand(theBrain, cmd);
        }

        /// <summary>
        /// Unlike MayHandleCommand, this does not consult the base class; each command is executed
        /// on the given brain.
        /// </summary>
        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            cmd.Execute(theBrain);
        }

        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null)
            {
                logic = LogicController.Instance;
            }

            SetState(new State(RunState));
        }

        void RunState(ActorBrain theBrain)
        {
        }

    }
}
