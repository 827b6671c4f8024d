/*
 * Drives a shop chef who, while the neighbor is elsewhere, alternates between wearing and putting
 * down a pair of glasses, and who is replaced by a blind chef actor when the glasses are gone. The
 * script may run on either chef actor, and InitState decides which one keeps it.
 * WaitForNeighborState counts logic ticks down and at zero either puts the glasses down or tries
 * to take them back. When the neighbor shares the chef's room, the chef takes the glasses and
 * switches to ProvideSushiState until the neighbor leaves.
 */
using System;
using UnityEngine;
using SYDATO.Game.Logic;
using SYDATO.Core;

namespace SYDATO.Game.LevelFucius
{
    public class ChefBrain : BrainScriptBase
    {
        /// <summary>
        /// Both are turned into tick counts by ConvertSecondsToLogicTicks: BlindSeconds is the wait
        /// after the glasses are put down or a take fails, and SeeSeconds is the wait while they
        /// are worn.
        /// </summary>
        private const float BlindSeconds = 10f;
        private const float SeeSeconds = 5f;

        [NonSerialized]
        private Item theGlasses;
        [NonSerialized]
        private Item theGlassesGuarded;
        [NonSerialized]
        private Actor theChef;
        [NonSerialized]
        private Actor theChefBlind;
        [NonSerialized]
        private Actor theNeighbor;
        [NonSerialized]
        private int waitTicks;
        [NonSerialized]
        private bool isWearingGlasses;

        protected override void OnEnable()
        {
            if (Application.isPlaying)
            {
                Debug.Log("LevelFucius: ChefBrainscript.OnEnable()");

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

        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null)
            {
                logic = theBrain.Logic;
            }
            AssignCachedItems();
            // Starts in the wearing phase, so the first countdown ends with the glasses being put
            // down.
            waitTicks = logic.ConvertSecondsToLogicTicks(SeeSeconds);
            isWearingGlasses = true;
            // Only one of the two chef actors keeps this script: the blind chef drops its copy
            // while the regular chef still has one, and otherwise the regular chef removes the
            // blind chef's copy.
            if (theBrain.Entity == theChefBlind && theChef.Brain.HasBrainScript)
            {
                theBrain.RemoveBrainScript(false);
                return;
            }
            if (theChefBlind.Brain.HasBrainScript)
            {
                theChefBlind.Brain.RemoveBrainScript(false);
            }
            SetState(WaitForNeighborState);
        }
        private void WaitForNeighborState(ActorBrain theBrain)
        {
            // While the neighbor is in the same room the countdown pauses, and a chef already
            // wearing the glasses just stays in this state.
            if (theBrain.Entity.CurrentRoom == theNeighbor.CurrentRoom)
            {
                if (!isWearingGlasses)
                {
                    isWearingGlasses = TryEquipGlasses(theBrain);
                    // Set after the take attempt whatever its result, including when
                    // TryEquipGlasses has swapped in the blind chef.
                    SetState(ProvideSushiState);
                }
            }
            else
            {
                // Zero is checked before decrementing, so a count of 3 is spent over three calls
                // and the fourth call acts.
                if (waitTicks == 0)
                {
                    if (!isWearingGlasses)
                    {
                        isWearingGlasses = TryEquipGlasses(theBrain);
                        waitTicks = isWearingGlasses ? logic.ConvertSecondsToLogicTicks(SeeSeconds) : logic.ConvertSecondsToLogicTicks(BlindSeconds);
                    }
                    else
                    {
                        // The guarded glasses are added to the "shop" room, then the put action
                        // switches them for the plain glasses item that TryEquipGlasses checks
                        // for.
                        logic.AddEntityToWorld(theGlassesGuarded, logic.GetRoomByName("shop"), theGlassesGuarded.SpriteOrderLayer, "inv");
                        var action = new ActionScript(theBrain);
                        action.AddAction(theGlassesGuarded, "put");
                        action.AddSwitchObject(theGlassesGuarded, theGlasses);
                        action.Execute();
                        isWearingGlasses = false;
                        waitTicks = logic.ConvertSecondsToLogicTicks(BlindSeconds);
                    }
                }
                else
                {
                    waitTicks -= 1;
                }
            }
        }
        private void ProvideSushiState(ActorBrain theBrain)
        {
            if (theBrain.Entity.CurrentRoom != theNeighbor.CurrentRoom)
            {
                SetState(WaitForNeighborState);
            }
        }

        /// <summary>
        /// Returns true only if the plain glasses are present and unlocked, after swapping them for
        /// the guarded copy and removing it as the take action runs. Locked glasses return false
        /// with nothing changed, and missing glasses replace the chef with the blind chef, who is
        /// given a search job.
        /// </summary>
        private bool TryEquipGlasses(ActorBrain theBrain)
        {
            if (IsEntityPresent(theGlasses))
            {
                if (theGlasses.IsLocked)
                {
                    return false;
                }
                logic.RemoveEntityFromWorld(theGlasses);
                logic.AddEntityToWorld(theGlassesGuarded);
                var action = new ActionScript(theBrain);
                action.AddAction(theGlassesGuarded, "take");
                action.AddRemoveObject(theGlassesGuarded);
                action.Execute();
                return true;
            }
            else
            {
                logic.RemoveEntityFromWorld(theChef);
                logic.AddEntityToWorld(theChefBlind);
                theChefBlind.Brain.AddJob(ActionJob.Create(theChefBlind, "search"));
                SetState(WaitForNeighborState);
                return false;
            }
        }

        /// <summary>
        /// Each lookup runs only while its field is null, so later InitState calls reuse the cached
        /// references.
        /// </summary>
        private void AssignCachedItems()
        {
            if (theGlasses == null)
            {
                theGlasses = logic.GetItemByName("shop/glasses");
            }
            if (theGlassesGuarded == null)
            {
                theGlassesGuarded = logic.GetItemByName("shop/glasses_guarded");
            }
            if (theChef == null)
            {
                theChef = logic.GetActorByName("shop/chef");
            }
            if (theChefBlind == null)
            {
                theChefBlind = logic.GetActorByName("shop/chef_blind");
            }
            if (theNeighbor == null)
            {
                theNeighbor = logic.GetActorByName("neighbor");
            }
        }
    }
}
