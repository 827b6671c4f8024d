/*
 * Brain script for a crayfish item that hides whenever an actor named woody, neighbor, olga or
 * mother is in its room, and comes out again once none is there. OnEnable picks the starting
 * state. InitState looks up and caches the crayfish, its room and its three animations, then
 * switches to BaseRunState. BaseRunState waits for any running animation to finish before it swaps
 * between the hide and unhide animations.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class AuxBrainSYDATO2 : BrainScriptBase
    {
        #region Level Parameters

        [Header("Level Parameters")]
        [SerializeField]
        protected string crayfishName = "beachleft/crayfish";

        #endregion

        #region Variables

        /// <summary>
        /// Caches filled at runtime by AssignCachedItems and InitState. Each field is looked up
        /// only while it is still null.
        /// </summary>
        [System.NonSerialized]
        protected Item theCrayfish;
        [System.NonSerialized]
        protected Actor theWoody;
        [System.NonSerialized]
        protected Actor theNeighbor;
        [System.NonSerialized]
        protected Actor theOlga;
        [System.NonSerialized]
        protected Actor theMother;

        [System.NonSerialized]
        protected LevelRoom crayfishRoom;
        [System.NonSerialized]
        protected EntityAnimation animMS;
        [System.NonSerialized]
        protected EntityAnimation animHide;
        [System.NonSerialized]
        protected EntityAnimation animUnhide;

        #endregion

        #region Basic Callbacks

        /// <summary>
        /// Only runs in play mode. _startInIdleState selects whether Initialize begins in IdleState
        /// or InitState.
        /// </summary>
        protected override void OnEnable()
        {
            if (Application.isPlaying == true)
            {
                Debug.Log("AuxActorSYDATO2: Brainscript.OnEnable()");
                if (_startInIdleState == true)
                {
                    Initialize(false, new State(IdleState));
                }
                else
                {
                    Initialize(false, new State(InitState));
                }
            }
        }

        /// <summary>
        /// The crayfish must be found by name, because its room and animations are read from it
        /// directly afterwards.
        /// </summary>
        protected override void InitState(ActorBrain thisBrain)
        {
            if (logic == null)
            {
                logic = LogicController.Instance;
            }
            AssignCachedItems();
            crayfishRoom = theCrayfish.CurrentRoom;
            animMS = theCrayfish.GetAnimByName("ms");
            animHide = theCrayfish.GetAnimByName("hide");
            animUnhide = theCrayfish.GetAnimByName("unhide");

            SetState(new State(BaseRunState), false);
        }

        protected void BaseRunState(ActorBrain thisBrain)
        {
            if (theCrayfish.IsActiveInWorld == false)
            {
                return;
            }
            // Does nothing while an animation is partway through, so hide and unhide always play
            // to the end before the next swap.
            if (theCrayfish.CurrentAnim != null && theCrayfish.CurrentAnimTime > 0.0f && theCrayfish.CurrentAnimTime < theCrayfish.CurrentAnim.Length)
            {
                return;
            }
            // Hides only from the standing (ms) or unhide animation, and unhides only from hide.
            // Any other current animation is left alone.
            if (IsAnyOtherActorInMyRoom() == true)
            {
                if (theCrayfish.CurrentAnim == animMS || theCrayfish.CurrentAnim == animUnhide)
                {
                    theCrayfish.PlayAnim(animHide);
                }
            }
            else if (theCrayfish.CurrentAnim == animHide)
            {
                theCrayfish.PlayAnim(animUnhide);
            }
        }

        /// <summary>
        /// The room is taken from the crayfish on first use if it was not cached. Actors without a
        /// brain and hidden actors are skipped.
        /// </summary>
        private bool IsAnyOtherActorInMyRoom()
        {
            if (crayfishRoom == null)
            {
                crayfishRoom = theCrayfish.CurrentRoom;
            }
            if (crayfishRoom == null)
            {
                return false;
            }
            foreach (var actor in crayfishRoom.GetActors(true))
            {
                if (actor.Brain == null || actor.IsHidden == true)
                {
                    continue;
                }
                if (actor.Brain.IsWoody == true || actor.Brain.IsOlga == true || actor.Brain.IsNeighbor == true || actor.Brain.IsMother == true)
                {
                    return true;
                }
            }
            return false;
        }

        private void AssignCachedItems()
        {
            if (theCrayfish == null)
            {
                theCrayfish = logic.GetItemByName(crayfishName);
            }
            if (theWoody == null)
            {
                theWoody = logic.GetActorByName("woody");
            }
            if (theNeighbor == null)
            {
                theNeighbor = logic.GetActorByName("neighbor");
            }
            if (theOlga == null)
            {
                theOlga = logic.GetActorByName("olga");
            }
            if (theMother == null)
            {
                theMother = logic.GetActorByName("mother");
            }
        }
        #endregion
    }
}
