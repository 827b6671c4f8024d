/*
 * Runs a bar-keeper actor that waits in WaitState until the bar whiskey item is present in the
 * world. It then swaps the guarded bucket for the unguarded bar bucket, queues a "drink" action
 * and moves to an empty drunk state. The three items are looked up by name once, in InitState.
 * They are cached in non-serialized fields, and `logic` must be set before that lookup runs.
 */
using System;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelDarling
{
    public class BarKeeperBrain : BrainScriptBase
    {
        /// <summary>
        /// Not serialized by Unity, so it is filled at runtime by the name lookups in
        /// AssignCachedItems.
        /// </summary>
        [NonSerialized]
        private Item theBucketBar;

        [NonSerialized]
        private Item theBucketBarGuarded;

        [NonSerialized]
        private Item theBarWhiskey;

        protected override void OnEnable()
        {
            // OnEnable can also run outside play mode, so the state machine is only initialized
            // while the game is playing.
            if (Application.isPlaying)
            {
                Debug.Log("BarKeeperActor: Brainscript.OnEnable()");
                // Starting in IdleState skips InitState, so in that case this class neither
                // assigns `logic` nor fills the cached items.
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
            // Every command is refused, so the bar keeper acts only through its own states.
            return HandleAbleTag.No;
        }

        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null)
            {
                logic = LogicController.Instance;
            }
            AssignCachedItems();
            SetState(new State(WaitState));
        }

        private void WaitState(ActorBrain theBrain)
        {
            // The swap happens at most once, because the state changes straight away. The guarded
            // bucket is removed before the unguarded one is added.
            if (IsEntityPresent(theBarWhiskey))
            {
                logic.RemoveEntityFromWorld(theBucketBarGuarded);
                logic.AddEntityToWorld(theBucketBar);
                theBrain.AddJob(ActionJob.Create(theBrain.Entity, "drink", showProgress: false, stop: false));
                SetState(new State(BeDrunkState));
            }
        }

        /// <summary>
        /// Empty: once drunk, no transition leaves this state in this class.
        /// </summary>
        private void BeDrunkState(ActorBrain theBrain)
        {
        }

        private void AssignCachedItems()
        {
            // Each lookup runs only while its field is null, so calling this again keeps the
            // references already found.
            if (theBucketBar == null)
            {
                theBucketBar = logic.GetItemByName("bar/bucket_bar");
            }
            if (theBucketBarGuarded == null)
            {
                theBucketBarGuarded = logic.GetItemByName("bar/bucket_guarded");
            }
            if (theBarWhiskey == null)
            {
                theBarWhiskey = logic.GetItemByName("bar/bar_whiskey");
            }
        }
    }
}
