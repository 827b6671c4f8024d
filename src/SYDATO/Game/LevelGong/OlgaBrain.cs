/*
 * Drives Olga, who sits in the rickshaw until a "hurt_neighbor" command sends her to fight the
 * neighbor, then walks back and re-enters once the plain rickshaw exists again. She stays parented
 * to whichever rickshaw variant exists. During the fight she is drawn just above the neighbor, and
 * afterwards she returns to her recorded layer.
 */
using System;
using UnityEngine;
using SYDATO.Game.Logic;
using SYDATO.Core;

namespace SYDATO.Game.LevelGong
{
    public class OlgaBrain : BrainScriptBase
    {
        [NonSerialized]
        private Item theRickshaw;
        [NonSerialized]
        private Item theRickshawManip;
        [NonSerialized]
        private Actor theNeighbor;
        [NonSerialized]
        private int launchSpriteLayer;

        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                Debug.Log("LevelGong: OlgaBrainscript.OnEnable()");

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

        /// <summary>
        /// Only "hurt_neighbor" is acted on, and the base handler is not called.
        /// </summary>
        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            if (cmd.Name.EqualsIgnoreCase("hurt_neighbor"))
            {
                SetState(HurtNeighborState, false);
            }
        }

        /// <summary>
        /// A "hurt_neighbor" command is Yes when it may execute and Later otherwise; any other
        /// command is refused.
        /// </summary>
        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            bool handlesCmd = cmd.Name.EqualsIgnoreCase("hurt_neighbor");
            if (cmd.MayExecute(theBrain) &&
                handlesCmd)
            {
                return HandleAbleTag.Yes;
            }
            else if (handlesCmd)
            {
                return HandleAbleTag.Later;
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

            // Unlike the cached fields in the other brains, these are looked up again on every
            // InitState. The current sprite layer is stored so it can be restored after the fight.
            theRickshaw = logic.GetItemByName("groundleft/rickshaw");
            theRickshawManip = logic.GetItemByName("groundleft/rickshaw_manip");
            theNeighbor = logic.GetActorByName("neighbor");
            theBrain.ResetBrainOnDisable = false;
            launchSpriteLayer = theBrain.Entity.SpriteOrderLayer;
            SetState(EnterRickshawState, false);
        }
        private void EnterRickshawState(ActorBrain theBrain)
        {
            theBrain.SetMoveType(MoveType.Walk);
            Item item = GetFirstExistingEntity(theRickshaw, theRickshawManip) as Item;
            // When unparented, she enters only the plain rickshaw and does nothing while the manip
            // one exists. When parented, she is re-attached to whichever variant exists, so a swap
            // between the two keeps her seated.
            if (theBrain.Entity.ParentEntity == null)
            {
                if (item == theRickshaw)
                {
                    EnteringObject(theBrain, item);
                }
            }
            else
            {
                theBrain.Entity.SetParentEntity(item);
            }
        }

        private void HurtNeighborState(ActorBrain theBrain)
        {
            // One layer above the neighbor, for example 7 when the neighbor is on 6, so she draws
            // in front during the fight.
            theBrain.Entity.SpriteOrderLayer = theNeighbor.SpriteOrderLayer + 1;

            if (theBrain.Entity.ParentEntity == theRickshaw)
            {
                theBrain.Entity.SetParentEntity(theRickshawManip);
            }
            theBrain.SetMoveType(MoveType.Run);
            FightActor(theBrain, theNeighbor, WaitForRepairedRickshawState);
        }

        private void WaitForRepairedRickshawState(ActorBrain theBrain)
        {
            theBrain.SetMoveType(MoveType.Walk);
            // Walks to the plain rickshaw's out anchor for her name. Once there, she re-enters
            // only if the plain rickshaw exists again, and otherwise keeps checking on later
            // calls.
            bool isLaunching = MovingToObject(theBrain, theRickshaw, theRickshaw.GetOutAnchorByTargetName(theBrain.Entity.WorldObjectName));
            if (!isLaunching)
            {
                Item currentRickshaw = GetFirstExistingEntity(theRickshaw, theRickshawManip) as Item;
                if (currentRickshaw == theRickshaw)
                {
                    theBrain.Entity.SpriteOrderLayer = launchSpriteLayer;
                    SetState(EnterRickshawState, false);
                }
            }
        }
    }
}
