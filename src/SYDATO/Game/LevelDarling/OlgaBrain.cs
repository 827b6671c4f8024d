/*
 * Runs Olga: she walks to her right-beach mat, swaps it for the guarded form and lies on it until
 * a command comes. "kid_cry" wakes her and sends her running to the destroyed castle to play
 * "n_lift", which NeighborBrain polls for. "crayfish" first gets her off the mat, then she fights
 * the neighbor; both paths end back at the mat.
 */
#pragma warning disable 414
#pragma warning disable 219

using System;
using UnityEngine;
using SYDATO;
using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelDarling
{
    public class OlgaBrain : BrainScriptBase
    {
        [NonSerialized]
        private Item theDestroyedCastle;
        [NonSerialized]
        private Item theOlgaMat;
        [NonSerialized]
        private Item theOlgaMatGuarded;

        [NonSerialized]
        private Actor theKid;

        /// <summary>
        /// Starting in IdleState or InitState is chosen by _startInIdleState, and only in play
        /// mode.
        /// </summary>
        protected override void OnEnable()
        {
            if(Application.isPlaying)
            {
                Debug.Log("OlgaActor: Brainscript.OnEnable()");
                if (_startInIdleState)
                    Initialize(false, IdleState);
                else
                    Initialize(false, InitState);
            }
        }

        /// <summary>
        /// Only "kid_cry" and "crayfish" are accepted, compared without case. Such a command that
        /// MayExecute rejects yet gets Later instead of No; any other name gets No.
        /// </summary>
        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            bool isExecutableCmd = cmd.Name.EqualsIgnoreCase("crayfish") || cmd.Name.EqualsIgnoreCase("kid_cry");

            if (cmd.MayExecute(theBrain) & isExecutableCmd)
                return HandleAbleTag.Yes;
            else if (isExecutableCmd)
                return HandleAbleTag.Later;

            return HandleAbleTag.No;
        }

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            if (cmd.Name.EqualsIgnoreCase("kid_cry"))
            {
                SetState(LetKidCryState, false);
            }
            else if (cmd.Name.EqualsIgnoreCase("crayfish"))
            {
                SetState(HurtNeighborState, false);
            }
        }

        /// <summary>
        /// logic falls back to LogicController.Instance before AssignCachedItems, which reads it
        /// for every lookup.
        /// </summary>
        protected override void InitState(ActorBrain theBrain)
        {
            if (this.logic == null)
                this.logic = LogicController.Instance;

            AssignCachedItems();

            SetState(GoToOlgaMatState, false);
        }

        void GoToOlgaMatState(ActorBrain theBrain)
        {
            if (!MovingToObject(theBrain, theOlgaMat, null))
            {
                Item itemAtMat = GetFirstExistingEntity(theOlgaMat, theOlgaMatGuarded) as Item;
                if (itemAtMat == theOlgaMat)
                {
                    logic.RemoveEntityFromWorld(theOlgaMat);
                    logic.AddEntityToWorld(theOlgaMatGuarded, null);
                }

                // She enters the guarded mat only when she has no parent, so repeated passes do
                // not queue a second EnterJob.
                if (theBrain.Entity.ParentEntity == null)
                    theBrain.AddJob(EnterJob.Create(theOlgaMatGuarded));
            }
        }

        /// <summary>
        /// The kid weeps at once; if she is asleep on the mat she wakes, leaves and restores the
        /// plain mat before running.
        /// </summary>
        void LetKidCryState(ActorBrain theBrain)
        {
            theKid.PlayAnimByName("weep");
            ActionScript script = new ActionScript(theBrain);

            if(theBrain.Entity.ParentEntity == theOlgaMatGuarded)
            {
                script.AddAction(theOlgaMatGuarded, "wakeup", false);
                script.AddLeave(theOlgaMatGuarded);
                script.AddSwitchObject(theOlgaMatGuarded, theOlgaMat);
            }

            script.Execute(DefendKidState, true);
        }

        /// <summary>
        /// She runs to the castle, returns to walking speed on arrival and plays "n_lift" before
        /// going back to her mat.
        /// </summary>
        void DefendKidState(ActorBrain theBrain)
        {
            theBrain.SetMoveType(MoveType.Run);
            if (!MovingToObject(theBrain, theDestroyedCastle, null))
            {
                theBrain.SetMoveType(MoveType.Walk);

                ActionScript script = new ActionScript(theBrain);
                script.AddAction(theDestroyedCastle, "n_lift", false);
                script.Execute(GoToOlgaMatState, true);
            }
        }

        /// <summary>
        /// On the mat she only gets up here. Execute gets no next state, so the fight branch can
        /// follow only if this state runs again once she is off the mat.
        /// </summary>
        void HurtNeighborState(ActorBrain theBrain)
        {
            if (theBrain.Entity.ParentEntity == theOlgaMatGuarded)
            {
                ActionScript script = new ActionScript(theBrain);
                script.AddLeave(theOlgaMatGuarded);
                script.AddSwitchObject(theOlgaMatGuarded, theOlgaMat);
                script.Execute();
            }
            else
            {
                Actor neighbor = logic.GetActorByName("neighbor");
                FightActor(theBrain, neighbor, GoToOlgaMatState);
            }
        }


        void AssignCachedItems()
        {
            if (theDestroyedCastle == null) { theDestroyedCastle = logic.GetItemByName("beachleft/sandcastle_destroyed"); }
            if (theOlgaMat == null) { theOlgaMat = logic.GetItemByName("beachright/mat"); }
            if (theOlgaMatGuarded == null) { theOlgaMatGuarded = logic.GetItemByName("beachright/mat_guarded"); }

            if (theKid == null) { theKid = logic.GetActorByName("kid"); }
        }
    }
}
