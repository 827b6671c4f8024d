/*
 * Runs a mother actor that loops between sunbathing on the deck chair and swimming in the pool.
 * While the neighbor is in the "pool" room she keeps to the chair, and she goes to swim only once
 * he has left. A "run" command interrupts whatever she is doing with KillWoodyState and remembers
 * the interrupted state. She returns to that state once the player is no longer in her room. A
 * "crash" command sends her to fight the neighbor and then back to the deck chair.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelDarling
{
    public class MotherBrain : BrainScriptBase
    {
        /// <summary>
        /// Durations are kept in seconds and turned into logic ticks each time a stay begins, so
        /// editing them in the inspector changes the next stay.
        /// </summary>
        [SerializeField]
        [Header("Level Parameters")]
        private float sunTimeSeconds = 20f;

        [SerializeField]
        private float swimTimeSeconds = 17f;

        [NonSerialized]
        private Item theDeckChair;

        [NonSerialized]
        private Item thePool;

        [NonSerialized]
        private Actor theNeighbor;

        [NonSerialized]
        private Actor thePlayer;

        /// <summary>
        /// Holds the state that was active when "run" arrived, so KillWoodyState can restore it.
        /// </summary>
        [NonSerialized]
        private State preKillWoodyState;

        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                Debug.Log("MotherActor: Brainscript.OnEnable()");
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
            // The names are read before Execute, and the state switch follows the command's own
            // execution.
            bool isRunCommand = cmd.Name.EqualsIgnoreCase("run");
            bool isCrashCommand = cmd.Name.EqualsIgnoreCase("crash");
            cmd.Execute(theBrain);
            if (isRunCommand)
            {
                // MayHandleCommand defers "run" while KillWoodyState is already active. This stops
                // KillWoodyState itself from being stored here, which would leave nothing to
                // return to.
                preKillWoodyState = GetState();
                SetState(new State(KillWoodyState));
            }
            if (isCrashCommand)
            {
                SetState(new State(HurtNeighborState));
            }
        }

        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            bool isFightCommand = cmd.Name.EqualsIgnoreCase("fight");
            bool isRunCommand = cmd.Name.EqualsIgnoreCase("run");
            bool isCrashCommand = cmd.Name.EqualsIgnoreCase("crash");
            State state = GetState();
            // Until InitState has run, or while idle, every command is refused, including ones
            // that could execute.
            if (state == new State(InitState) || state == new State(IdleState))
            {
                return HandleAbleTag.No;
            }
            else if (cmd.MayExecute(theBrain))
            {
                // Examples: "fight" or "crash" gives Yes, and so does "run" outside
                // KillWoodyState. "run" during KillWoodyState gives Later, as does any other
                // executable command. A command that cannot execute gives No.
                if (isFightCommand || isCrashCommand || (isRunCommand && state != new State(KillWoodyState)))
                {
                    return HandleAbleTag.Yes;
                }
                else
                {
                    return HandleAbleTag.Later;
                }
            }
            else
            {
                return HandleAbleTag.No;
            }
        }

        protected override void InitState(ActorBrain thisBrain)
        {
            if (logic == null)
            {
                logic = LogicController.Instance;
            }
            AssignCachedItems();
            SetState(new State(GoToDeckChairState));
        }

        private void GoToDeckChairState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theDeckChair.Icon);
            // Stays in the chair for sunTimeSeconds worth of ticks, 20 by default, and then
            // continues with WaitForSwimState.
            EnterObjectForWhile(theBrain, theDeckChair, logic.ConvertSecondsToLogicTicks(sunTimeSeconds), new State(WaitForSwimState), showProgress: true, allowStop: true, "sleep");
        }

        private void WaitForSwimState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theDeckChair.Icon);
            // She keeps returning to the chair while the neighbor is in the pool room. Once he is
            // elsewhere she heads for the pool.
            if (theNeighbor.CurrentRoom == logic.GetRoomByName("pool"))
            {
                if (!MovingToObject(theBrain, theDeckChair))
                {
                    // If she is inside another entity while the chair shows its "crash" animation,
                    // the chair is set to "awake" instead of being re-entered.
                    if (theBrain.Entity.ParentEntity != null && theDeckChair.CurrentAnimName.EqualsIgnoreCase("crash"))
                    {
                        theDeckChair.PlayAnimByName("awake");
                    }
                    else
                    {
                        EnteringObject(theBrain, theDeckChair);
                    }
                }
            }
            else
            {
                SetState(new State(GoToPoolState));
            }
        }

        private void GoToPoolState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, thePool.Icon);
            // After swimTimeSeconds, 17 by default, she returns to GoToDeckChairState, which
            // closes the sun-and-swim loop.
            EnterObjectForWhile(theBrain, thePool, logic.ConvertSecondsToLogicTicks(swimTimeSeconds), new State(GoToDeckChairState), showProgress: true, allowStop: true, "inactive");
        }

        private void HurtNeighborState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, "m_hurt_n");
            // Her sprite order is set one above the neighbor's, so she is drawn in front of him
            // during the fight.
            theBrain.Entity.SpriteOrderLayer = theNeighbor.SpriteOrderLayer + 1;
            FightActor(theBrain, theNeighbor, new State(GoToDeckChairState));
        }

        private void KillWoodyState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, "hit_woody");
            // She stays in this state while the player shares her room, and restores the
            // remembered state as soon as he leaves.
            if (thePlayer.CurrentRoom != theBrain.Entity.CurrentRoom)
            {
                SetState(preKillWoodyState);
            }
        }

        private void AssignCachedItems()
        {
            // Each lookup runs only while its field is null, so repeated initialization reuses the
            // references already found.
            if (theDeckChair == null)
            {
                theDeckChair = logic.GetItemByName("pool/deckchair");
            }
            if (thePool == null)
            {
                thePool = logic.GetItemByName("pool/pool");
            }
            if (theNeighbor == null)
            {
                theNeighbor = logic.GetActorByName("neighbor");
            }
            if (thePlayer == null)
            {
                thePlayer = logic.GetPlayer();
            }
        }
    }
}
