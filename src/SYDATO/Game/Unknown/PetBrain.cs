/*
 * Runs a pet actor as a state machine. Unless forceBarkState is set, it starts in SleepState,
 * hidden. A "run" or "wakeup" command unhides it and enters WakeupState, which startles woody when
 * both share a room, plays "wakeup" and then moves to BarkState. BarkState barks toward the
 * player's side and sends the neighbor a "run" trigger. If the player is elsewhere, the pet whines
 * when the neighbor is in its room, or else falls asleep. isBarking is shared between these
 * states.
 */
using UnityEngine;
using SYDATO.Game.Logic;
using SYDATO.Core;

namespace SYDATO.Game.Unknown
{
    public class PetBrain : BrainScriptBase
    {
        [SerializeField] private bool forceBarkState = false;
        [System.NonSerialized]
        bool isBarking;

        [System.NonSerialized]
        private Actor woodyActor;

        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                Debug.Log("PetBrain: Brainscript.OnEnable()");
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

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            if (cmd.Name.EqualsIgnoreCase("run") || cmd.Name.EqualsIgnoreCase("wakeup"))
            {
                theBrain.Entity.IsHidden = false;
                SetState(new State(WakeupState));
            }
            else
            {
                cmd.Execute(theBrain);
            }
        }

        /// <summary>
        /// Only the two commands that HandleCommand treats specially are accepted. Every other
        /// command gets No.
        /// </summary>
        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            if (cmd.Name.EqualsIgnoreCase("run") || cmd.Name.EqualsIgnoreCase("wakeup"))
            {
                return HandleAbleTag.Yes;
            }
            else
            {
                return HandleAbleTag.No;
            }
        }

        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null)
            {
                logic = LogicController.Instance;
            }

            // Looked up by name once here and used without a null check in WakeupState, so the
            // actor must exist.
            woodyActor = theBrain.Logic.GetActorByName("woody");

            isBarking = false;

            if (forceBarkState)
            {
                SetState(new State(BarkState));
            }
            else
            {
                SetState(new State(SleepState));
            }
        }

        void SleepState(ActorBrain theBrain)
        {
            theBrain.Entity.IsHidden = true;
        }

        void WakeupState(ActorBrain theBrain)
        {
            if (theBrain.Entity.CurrentRoom == woodyActor.CurrentRoom)
            {
                logic.TheTriggerHandler.CauseTrigger("startle_woody", woodyActor.Brain, theBrain.Entity);
            }

            ActionScript action = new ActionScript(theBrain);
            action.AddAction(theBrain.Entity, "wakeup");
            action.Execute(new State(BarkState), true);
        }

        void BarkState(ActorBrain theBrain)
        {
            Actor player = logic.GetPlayer();
            Actor neighbor = logic.GetActorByName("neighbor");

            // forceBarkState makes the pet bark even when the player is in another room. The
            // animation choice depends only on whether the player is left of the pet on x.
            if (forceBarkState || player.CurrentRoom == theBrain.CurrentRoom)
            {
                ActionScript action = new ActionScript(theBrain);
                action.AddStoppableAction(theBrain.Entity, (player.Position.x < theBrain.Entity.Position.x) ? "bark3" : "bark1");
                action.Execute(null, true);

                if (neighbor != null)
                {
                    logic.TheTriggerHandler.CauseTrigger("run", neighbor.Brain, theBrain.Entity);
                }
                isBarking = true;
            }
            else if (neighbor != null && neighbor.CurrentRoom == theBrain.CurrentRoom)
            {
                SetState(new State(WhineState));
            }
            else if (neighbor == null || !isBarking)
            {
                SetState(new State(FallAsleepState));
            }
        }

        void WhineState(ActorBrain theBrain)
        {
            Actor neighbor = logic.GetActorByName("neighbor");
            isBarking = false;

            if (neighbor.CurrentRoom == theBrain.CurrentRoom)
            {
                ActionScript action = new ActionScript(theBrain);
                action.AddStoppableAction(theBrain.Entity, (neighbor.Position.x < theBrain.Entity.Position.x) ? "whine3" : "whine1");
                action.Execute(null, true);
            }
            else
            {
                SetState(new State(FallAsleepState));
            }
        }

        void FallAsleepState(ActorBrain theBrain)
        {
            isBarking = false;
            ActionScript action = new ActionScript(theBrain);
            action.AddAction(theBrain.Entity, "fallasleep");
            action.Execute(null, true);
            // The sleep state is set straight after starting "fallasleep", with no next state
            // passed to Execute.
            SetState(new State(SleepState));
        }
    }
}
