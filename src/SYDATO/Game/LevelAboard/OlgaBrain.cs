/*
 * Keeps Olga eating at the buffet until a "buffet_crash" command arrives. She then plays the crash
 * on the damaged buffet, runs to fight the neighbor and returns to eating. Her sprite layer is
 * saved in InitState, raised above the neighbor for the fight and restored when she is back at the
 * buffet.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelAboard
{
    public class OlgaBrain : BrainScriptBase
    {
        [NonSerialized] private Item theBuffet;
        [NonSerialized] private Item theBuffetDamaged;
        [NonSerialized] private Actor theNeighbor;
        [NonSerialized] private Int32 startSpriteLayer;

        #region handle commands

        public override void HandleCommand(ActorBrain thisBrain, Command command)
        {
            if (command.Name.EqualsIgnoreCase("buffet_crash")) {
                SetState(BuffetCrashState);
            }
        }

        public override HandleAbleTag MayHandleCommand(ActorBrain thisBrain, Command command)
        {
            // The answer is Yes only for "buffet_crash" once the command may execute. A
            // "buffet_crash" that cannot execute yet gets Later, and any other name gets No.
            bool expected = command.Name.EqualsIgnoreCase("buffet_crash");
            if (expected && command.MayExecute(thisBrain)) return HandleAbleTag.Yes;
            return expected ? HandleAbleTag.Later : HandleAbleTag.No;
        }

        #endregion

        protected override void OnEnable()
        {
            // Initialisation happens only in play mode, and _startInIdleState chooses IdleState
            // over InitState as the first state.
            if (Application.isPlaying) {
                Debug.Log("LevelAboard: OlgaBrainscript.OnEnable()");

                if (_startInIdleState) {
                    Initialize(false, IdleState);
                }
                else {
                    Initialize(false, InitState);
                }
            }
        }

        protected override void InitState(ActorBrain theBrain)
        {
            // Unlike the neighbor's brain, this takes logic from LogicController.Instance when it
            // is unset.
            if (logic == null) logic = LogicController.Instance;

            AssignCachedItems();

            startSpriteLayer = theBrain.Entity.SpriteOrderLayer;
            SetState(GoToBuffetState);
        }

        private void GoToBuffetState(ActorBrain theBrain)
        {
            theBrain.SetMoveType(MoveType.Walk);
            if (!MovingToObject(theBrain, theBuffet)) {
                // Restores the layer saved in InitState, undoing the raise from HurtNeighborState.
                theBrain.Entity.SpriteOrderLayer = startSpriteLayer;
                theBrain.Entity.PlayAnimByName("ms0");

                // object exists?
                Item item = GetFirstExistingEntity(new GameEntity[] {theBuffet, theBuffetDamaged}) as Item;

                theBrain.AddAndRunJob(ActionJob.Create(item, "eat", false, true));
            }
        }

        private void BuffetCrashState(ActorBrain theBrain)
        {
            theBrain.AddJob(ActionJob.Create(theBuffetDamaged, "crash"));
            SetState(HurtNeighborState);
        }

        private void HurtNeighborState(ActorBrain theBrain)
        {
            theBrain.SetMoveType(MoveType.Run);
            // Draws her one layer above the neighbor, for example neighbor at 5 puts her at 6.
            // FightActor then returns her to GoToBuffetState.
            theBrain.Entity.SpriteOrderLayer = theNeighbor.SpriteOrderLayer + 1;
            FightActor(theBrain, theNeighbor, GoToBuffetState);
        }

        private void AssignCachedItems()
        {
            if (theBuffet == null) theBuffet = logic.GetItemByName("topleft/buffet");
            if (theBuffetDamaged == null) theBuffetDamaged = logic.GetItemByName("topleft/buffet_damaged");
            if (theNeighbor == null) theNeighbor = logic.GetActorByName("neighbor");
        }
    }
}
