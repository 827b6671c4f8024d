/*
 * Drives the neighbor through a fixed loop: lie on the beach mat, drink a beer, check the pond
 * rake, go to the sea, react to a submarine or shark sent offshore, cross the pond bridge, then
 * return to the mat. Each state picks which variant of a prop is present. For a tampered variant
 * it runs a scripted trick with a shout, a trick event, a repair and a switch back to the plain
 * prop. Moving states return early while MovingToObject reports true, so the rest runs only after
 * the neighbor reaches the target. The trick-camera flag set in GoToWaterState is carried to
 * ShoutAtSharkState, which ends the trick and clears it. The sub's trip ashore is queued on the
 * kid's brain.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelCovert
{
    public class NeighborBrain : NeighborSYDATO2
    {
        [NonSerialized]
        private Item theMat;

        [NonSerialized]
        private Item theMatGuarded;

        [NonSerialized]
        private Item theMatCrayfish;

        [NonSerialized]
        private Item theMatCrayfishGuarded;
        
        [NonSerialized]
        private Item theRake;

        [NonSerialized]
        private Item theRakeGround;

        [NonSerialized]
        private Item theRakeWeed;

        [NonSerialized]
        private Item theOcean;

        [NonSerialized]
        private Item theOceanShark;

        [NonSerialized]
        private Item theSub;

        [NonSerialized]
        private Item theSubOffshore;

        [NonSerialized]
        private Item theShark;

        [NonSerialized]
        private Item theSharkOffshore;

        [NonSerialized]
        private Item theBridge;

        [NonSerialized]
        private Item theBridgeDamaged;

        [NonSerialized]
        private Item thePondEel;
        
        [NonSerialized]
        private Actor theKid;


        /// <summary>
        /// Falls back to the brain's own logic when none is set. Lookups are cached before any
        /// state runs. The trick flag is cleared so ShoutAtSharkState only ends a trick camera
        /// turned on after this start.
        /// </summary>
        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null)
            {
                logic = theBrain.Logic;
            }
            AssignCachedItems();
            didEnableTrickCam = false;
            SetState(GoToMatState);
        }

        private void GoToMatState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theMat.Icon);
            if (MovingToObject(theBrain, theMat))
            {
                return;
            }
            // Plain and crayfish mats are checked before their guarded forms. If a guarded form is
            // already in the world on arrival, it is used as it is.
            Item item = GetFirstExistingEntity(new GameEntity[]
            {
                theMat,
                theMatGuarded,
                theMatCrayfish,
                theMatCrayfishGuarded
            }) as Item;
            // The swap keeps the manipulated state. A crayfish mat becomes the guarded crayfish
            // mat, not the plain guarded one, and both go into beachright.
            if (item == theMat)
            {
                logic.RemoveEntityFromWorld(theMat);
                logic.AddEntityToWorld(theMatGuarded, logic.GetRoomByName("beachright"));
                item = theMatGuarded;
            }
            else if (item == theMatCrayfish)
            {
                logic.RemoveEntityFromWorld(theMatCrayfish);
                logic.AddEntityToWorld(theMatCrayfishGuarded, logic.GetRoomByName("beachright"));
                item = theMatCrayfishGuarded;
            }
            // The neighbor lies on the mat for sunTimeSeconds converted to logic ticks (10 seconds
            // by default), then DrinkBeerState takes over.
            EnterObjectForWhile(theBrain, item, logic.ConvertSecondsToLogicTicks(sunTimeSeconds), DrinkBeerState);
        }

        private void DrinkBeerState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, "beer");
            // Only one guarded variant is expected here: the one GoToMatState entered.
            Item item = GetFirstExistingEntity(new GameEntity[]
            {
                theMatGuarded,
                theMatCrayfishGuarded
            }) as Item;
            // Waits while the enter step is still in progress.
            if (EnteringObject(theBrain, item))
            {
                return;
            }
            // The neighbor is made visible again before the script runs; GoToWaterState hides him
            // again in the sea.
            theBrain.Entity.IsHidden = false;
            ActionScript actionScript = new ActionScript(theBrain);
            actionScript.AddAction(item, "use", false);
            actionScript.AddLeave(item);
            // On the crayfish mat the beer becomes a trick: a light shout, a trick event and a
            // repair come before the switch.
            if (item == theMatCrayfishGuarded)
            {
                actionScript.AddShout(ShoutCategory.Light, false, true);
                actionScript.AddMakeTrick(TrickCallbackFlag.None);
                actionScript.AddAction(item, "repair", false);
            }
            // Both branches switch to theMat. After a crayfish trick the mat returns to its plain
            // form, and the next GoToMatState finds theMat.
            actionScript.AddSwitchObject(item, theMat);
            actionScript.Execute(GoToRakeState);
        }

        private void GoToRakeState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, "goswim");
            // With no weed or ground rake in the pond, the neighbor goes straight to the sea; the
            // plain theRake triggers nothing.
            if (IsEntityPresent(theRakeWeed) || IsEntityPresent(theRakeGround))
            {
                // The weed variant is checked before the ground one, so it wins if both exist.
                Item item = GetFirstExistingEntity(new GameEntity[]
                {
                    theRakeWeed,
                    theRakeGround
                }) as Item;
                if (MovingToObject(theBrain, item))
                {
                    return;
                }
                ActionScript actionScript = new ActionScript(theBrain);
                // The weed rake makes him crash and shout, while the ground rake only plays "use".
                // Either way a trick is counted, the rake is repaired, and it is switched to the
                // plain rake.
                if (item == theRakeWeed)
                {
                    actionScript.AddAction(theRakeWeed, "crash", false);
                    actionScript.AddShout(ShoutCategory.Light, false, true);
                }
                else
                {
                    actionScript.AddAction(theRakeGround, "use", false);
                }
                actionScript.AddMakeTrick(TrickCallbackFlag.None);
                actionScript.AddAction(item, "repair", false);
                actionScript.AddSwitchObject(item, theRake);
                actionScript.Execute(GoToWaterState);
                return;

            }
            else
            {
                SetState(GoToWaterState);
            }
        }

        private void GoToWaterState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, "goswim");
            if (MovingToObject(theBrain, theOcean))
            {
                return;
            }
            theBrain.Entity.IsHidden = true;
            // The sub is checked before the shark. Only the shark path turns on the trick camera,
            // following the game option, and queues a trick-begin job.
            if (IsEntityPresent(theSubOffshore))
            {
				SetState(StartSubState);
            }
            else if (IsEntityPresent(theSharkOffshore))
            {
                didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                theBrain.AddJob(CreateTrickBeginCBJob(didEnableTrickCam));
                SetState(StartSubState);
            }
            else
            {
				// With neither offshore item present, the state does not change. He plays
				// "waitsea" and checks again on the next run, until OlgaBrain switches an item to
				// the "sub" or "shark" name looked up here.
				theBrain.Entity.PlayAnimByName("waitsea");
            }
        }

        private void StartSubState(ActorBrain theBrain)
        {
            if (IsEntityPresent(theSubOffshore))
            {
                // These jobs go to the kid's brain, not the neighbor's. The MultiJob chains three
                // steps: the dive, the switch of the offshore item to theSub at theSub's sprite
                // layer, and the run ashore.
                MultiJob multiJob = MultiJob.Create(false);
                multiJob.AddJob(ActionJob.Create(theSubOffshore, "dive", false, false));
                multiJob.AddJob(CreateSwitchObjectCBJob(theSubOffshore, theSub, theSub.SpriteOrderLayer, "inv"));
                multiJob.AddJob(ActionJob.Create(theSub, "run_ashore", false, false));
                theKid.Brain.AddJob(multiJob);
                SetState(SubAttackState);
            }
            else if (IsEntityPresent(theSharkOffshore))
            {
                MultiJob multiJob = MultiJob.Create(false);
                // The ocean is first swapped for its shark variant, so SharkAttackState enters
                // that variant.
                logic.RemoveEntityFromWorld(theOcean);
                logic.AddEntityToWorld(theOceanShark, logic.GetRoomByName("beachright"));
                multiJob.AddJob(ActionJob.Create(theSharkOffshore, "dive", false, false));
                multiJob.AddJob(CreateSwitchObjectCBJob(theSharkOffshore, theSub, theSub.SpriteOrderLayer, "inv"));
                multiJob.AddJob(ActionJob.Create(theSub, "run_ashore", false, false));
                theKid.Brain.AddJob(multiJob);
                SetState(SharkAttackState);
            }
        }

        private void SubAttackState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, "goswim");
            // The length of the "seesub" animation, converted to ticks, sets how long he stays in
            // the ocean before GoToPondState.
            int time = logic.ConvertSecondsToLogicTicks(theBrain.Entity.GetAnimByName("seesub").Length);
            EnterObjectForWhile(theBrain, theOcean, time, GoToPondState, true, true, "inactive");
        }

        private void SharkAttackState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, "goswim");
            // Same timing rule using "seeshark", followed by ShoutAtSharkState.
            int time = logic.ConvertSecondsToLogicTicks(theBrain.Entity.GetAnimByName("seeshark").Length);
            EnterObjectForWhile(theBrain, theOceanShark, time, ShoutAtSharkState, true, true, "inactive");
        }

        private void ShoutAtSharkState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, "goswim");
            ActionScript actionScript = new ActionScript(theBrain);
            // Leaves the ocean item only if he is still inside something.
            if (theBrain.Entity.ParentEntity != null)
            {
                actionScript.AddLeave(theBrain.Entity.ParentEntity);
            }
            actionScript.AddShout(ShoutCategory.Medium, false, true);
            // Ends the trick with the flag captured in GoToWaterState, then clears it so a later
            // shark trick starts from false.
            actionScript.AddTrickEnd(didEnableTrickCam);
            didEnableTrickCam = false;
            // Restores the plain ocean, so the next sea visit enters theOcean.
            actionScript.AddSwitchObject(theOceanShark, theOcean);
            actionScript.Execute(GoToPondState);
        }

        private void GoToPondState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theBridge.Icon);
            if (MovingToObject(theBrain, theBridge))
            {
                return;
            }
            // The intact bridge is checked first.
            Item item = GetFirstExistingEntity(new GameEntity[]
            {
                theBridge,
                theBridgeDamaged
            }) as Item;
            ActionScript actionScript = new ActionScript(theBrain);
            // On the damaged bridge he crashes. If the eel is in the pond, he is also electrified
            // and gives a heavy shout; otherwise the shout is medium. A trick, a repair and a
            // switch to the intact bridge follow. On an intact bridge he only looks.
            if (item == theBridgeDamaged)
            {
                actionScript.AddAction(theBridgeDamaged, "crash", false);
                if (IsEntityPresent(thePondEel))
                {
                    actionScript.AddAction(theBridgeDamaged, "electrify", false);
                    actionScript.AddAction(theBridgeDamaged, "leave", false);
                    actionScript.AddShout(ShoutCategory.Heavy, false, true);
                }
                else
                {
                    actionScript.AddAction(theBridgeDamaged, "leave", false);
                    actionScript.AddShout(ShoutCategory.Medium, false, true);
                }
                actionScript.AddMakeTrick(TrickCallbackFlag.None);
                actionScript.AddAction(theBridgeDamaged, "repair", false);
                actionScript.AddSwitchObject(theBridgeDamaged, theBridge);
            }
            else
            {
                actionScript.AddAction(theBridge, "look", false);
            }
            // Going back to GoToMatState closes the loop.
            actionScript.Execute(GoToMatState);
        }

        private void AssignCachedItems()
        {
            // The null checks keep each lookup to once per instance, even if InitState runs again.
            if (theMat == null)
            {
                theMat = (logic.GetItemByName("beachright/mat_hn"));
            }
            if (theMatGuarded == null)
            {
                theMatGuarded = (logic.GetItemByName("beachright/mat_hn_guarded"));
            }
            if (theMatCrayfish == null)
            {
                theMatCrayfish = (logic.GetItemByName("beachright/mat_hn_manip"));
            }
            if (theMatCrayfishGuarded == null)
            {
                theMatCrayfishGuarded = (logic.GetItemByName("beachright/mat_hn_guarded_manip"));
            }
            if (theRake == null)
            {
                theRake = (logic.GetItemByName("pond/rake"));
            }
            if (theRakeGround == null)
            {
                theRakeGround = (logic.GetItemByName("pond/rake_ground"));
            }
            if (theRakeWeed == null)
            {
                theRakeWeed = (logic.GetItemByName("pond/rake_ground_weed"));
            }
            if (theOcean == null)
            {
                theOcean = (logic.GetItemByName("beachright/theocean"));
            }
            if (theOceanShark == null)
            {
                theOceanShark = (logic.GetItemByName("beachright/theocean_shark"));
            }
            if (theSub == null)
            {
                theSub = (logic.GetItemByName("beachleft/sub"));
            }
            if (theSubOffshore == null)
            {
                // The offshore sub and shark use bare names with no room prefix, the same names
                // OlgaBrain switches to.
                theSubOffshore = (logic.GetItemByName("sub"));
            }
            if (theShark == null)
            {
                theShark = (logic.GetItemByName("beachleft/shark"));
            }
            if (theSharkOffshore == null)
            {
                theSharkOffshore = (logic.GetItemByName("shark"));
            }
            if (theBridge == null)
            {
                theBridge = (logic.GetItemByName("pond/bridge"));
            }
            if (theBridgeDamaged == null)
            {
                theBridgeDamaged = (logic.GetItemByName("pond/bridge_damaged"));
            }
            if (thePondEel == null)
            {
                thePondEel = (logic.GetItemByName("pond/pond_eel"));
            }
            if (theKid == null)
            {
                theKid = (logic.GetActorByName("kid"));
            }
        }

        /// <summary>
        /// Set in the inspector: the seconds the neighbor lies on the mat before the beer.
        /// </summary>
        [SerializeField]
        [Header("Level Parameters")]
        private float sunTimeSeconds = 10f;
    }
}
