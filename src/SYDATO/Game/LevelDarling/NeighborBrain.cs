/*
 * Drives the neighbor through a fixed loop of beach-resort stops: pool, bar, elephant, Olga's mat,
 * the kid's sandcastle, his own mat to sleep, then back to the pool. Each state acts only once
 * MovingToObject returns false for its target. The state then queues an ActionScript and passes
 * the next state to Execute. The variants of a spot (board or broken spring, shell or crayfish
 * shell, mat or hedgehog mat) are told apart with GetFirstExistingEntity or IsEntityPresent, and
 * that choice picks the branch. didEnableTrickCam is shared between the state that begins a trick
 * and the one that ends it. The fight-wait states poll until the mother or Olga signals, and
 * OlgaBrain plays the castle animation that WaitForOlgaDefendKidState waits for.
 */
#pragma warning disable 414

using System;
using UnityEngine;
using SYDATO;
using SYDATO.Game;
using SYDATO.Game.Logic;


namespace SYDATO.Game.LevelDarling
{
    public class NeighborBrain : SYDATO.Game.Logic.NeighborSYDATO2
    {
        /// <summary>
        /// Length of the sleep on the guarded mat; GoToMatState converts it with
        /// ConvertSecondsToLogicTicks before passing it to EnterObjectForWhile.
        /// </summary>
        [SerializeField]
        private float matSleepSeconds = 10.0f;

        /// <summary>
        /// Several of these items are alternate forms of one spot, exchanged by switch, add and
        /// remove actions. All are looked up by name in AssignCachedItems rather than serialized.
        /// </summary>
        [NonSerialized]
        private Item theMat;
        [NonSerialized]
        private Item theHedgehogMat;
        [NonSerialized]
        private Item theMatGuarded;
        [NonSerialized]
        private Item theSandCastle;
        [NonSerialized]
        private Item theCrayfishCastle;
        [NonSerialized]
        private Item theDestroyedCastle;
        [NonSerialized]
        private Item theDivingBoard;
        [NonSerialized]
        private Item theDivingBoardSpring;
        [NonSerialized]
        private Item theBillBoard;
        [NonSerialized]
        private Item thePool;
        [NonSerialized]
        private Item theOlgaMat;
        [NonSerialized]
        private Item theOlgaMatGuarded;
        [NonSerialized]
        private Item theDeckChair;
        [NonSerialized]
        private Item theAwning;
        [NonSerialized]
        private Item theAwningClosed;
        [NonSerialized]
        private Item theAwningPole;
        [NonSerialized]
        private Item theHandle;
        [NonSerialized]
        private Item theElephant;
        [NonSerialized]
        private Item theBucketElephantWater;
        [NonSerialized]
        private Item theBucketElephantEmpty;
        [NonSerialized]
        private Item theShell;
        [NonSerialized]
        private Item theShellCrayfish;
        [NonSerialized]
        private Item theSpringAtThePool;
        [NonSerialized]
        private Item theBarWhiskey;

        /// <summary>
        /// Actors looked up by name in AssignCachedItems; theMother's position is checked at the
        /// pool, and the bar keeper and kid are walk targets.
        /// </summary>
        [NonSerialized]
        private Actor theMother;
        [NonSerialized]
        private Actor theBarKeep;
        [NonSerialized]
        private Actor theKid;

        /// <summary>
        /// Items are cached before the first state is set because GoToPoolState reads
        /// theDivingBoard at once. The trick flag is cleared so no AddTrickEnd acts on a value left
        /// from an earlier run.
        /// </summary>
        protected override void InitState(ActorBrain theBrain)
        {
            base.InitState(theBrain);

            AssignCachedItems();

            didEnableTrickCam = false;

            SetState(GoToPoolState, false);
        }

        /// <summary>
        /// The branch depends on which diving-board form is in the world and, for the broken
        /// spring, on which awning form is.
        /// </summary>
        private void GoToPoolState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theDivingBoard.Icon);
            if(!MovingToObject(theBrain, theDivingBoard, null))
            {
                Item itemAtPool = GetFirstExistingEntity(theDivingBoard, theDivingBoardSpring) as Item;

                // While the mother is active and not seated in the deck chair, the state returns
                // without a script. It is therefore retried on each later pass until she sits down
                // or leaves the world.
                if(theMother.IsActiveInWorld && theMother.ParentEntity != theDeckChair)
                {
                    theBrain.Entity.PlayAnimByName("wait"); // because the neighbor can't jump right into the pool while the mother is still there.
                    return;
                }

                ActionScript script = new ActionScript(theBrain);

                // The broken spring makes every dive go wrong; the awning form decides whether he
                // lands on the deck chair or hits the awning pole.
                if(itemAtPool == theDivingBoardSpring)
                {
                    Item theAwningAtSwimmingPool = GetFirstExistingEntity(theAwning, theAwningPole, theAwningClosed) as Item;
                    // Closed awning: he lands on the mother's deck chair. The trick keeps the
                    // mother running (DontPauseMother) so she can fight, and the brain goes
                    // inactive before WaitForMotherFightState takes over.
                    if(theAwningAtSwimmingPool == theAwningClosed)
                    {
                        didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                        script.AddTrickBegin(didEnableTrickCam, TrickCallbackFlag.DontPauseMother | TrickCallbackFlag.FocusRoom);
                        script.AddAction(itemAtPool, "dive", false);
                        script.AddEnter(theDeckChair);
                        script.AddLeave(theDeckChair);

                        theBrain.IsInactive = true;
                        script.Execute(WaitForMotherFightState, true);

                        return;
                    }

                    // Open awning or bare pole: the handle is put into the pool room and falls,
                    // the pole crashes, and he drops into the pool. Without the AddRemoveObject
                    // the handle would stay in the room after the pole gets it back.
                    script.AddAction(itemAtPool, "dive", false);
                    script.AddAddObject(theHandle, logic.GetRoomByName("pool"), theHandle.SpriteOrderLayer, "inv");
                    // If the awning is still intact it is first exchanged for the bare pole, so
                    // the "nohandle" and "crash" steps below always act on the pole.
                    if (theAwningAtSwimmingPool != theAwningPole)
                    {
                        script.AddSwitchObject(theAwning, theAwningPole);
                        script.AddPlayAnim(theAwningPole, "nohandle");
                        script.AddPlayAnim(theHandle, "fall");
                    }
                    else
                    {
                        script.AddPlayAnim(theHandle, "ms");
                    }
                    script.AddPlayAnim(theAwningPole, "nohandle");
                    script.AddAction(theAwningPole, "crash");
                    script.AddRemoveObject(theHandle);
                    script.AddPlayAnim(theAwningPole, "handle");
                    script.AddEnter(thePool);
                    script.AddLeave(thePool);
                    script.AddShout();
                    script.AddMakeTrick(TrickCallbackFlag.DontPauseMother | TrickCallbackFlag.FocusRoom);

                    script.Execute(RepairDivingBoardKeepSpringState, true);
                }
                else
                {
                    // Intact board: a normal dive with no trick, going straight on to the bar.
                    script.AddAction(itemAtPool, "dive", false);
                    script.AddEnter(thePool);

                    script.Execute(GoToBarState, true);
                }
            }
        }

        /// <summary>
        /// Keeps the brain inactive and the hurt bubble shown on every pass until
        /// motherFightEvent.CheckAndReset() returns true. Then it ends the trick with the same flag
        /// passed to AddTrickBegin and clears that flag before the repair.
        /// </summary>
        void WaitForMotherFightState(ActorBrain theBrain) // Mother will perform it all in the fight method
        {
            theBrain.IsInactive = true;
            logic.SetActorBubble(theBrain, "m_hurt_n");

            if (motherFightEvent.CheckAndReset())
            {
                theBrain.IsInactive = false;
                ActionScript script = new ActionScript(theBrain);
                script.AddShout(ShoutCategory.Light);
                script.AddTrickEnd(didEnableTrickCam);
                didEnableTrickCam = false;
                script.Execute(RepairDivingBoardState, true);
            }
        }

        /// <summary>
        /// Repairs the spring back into the intact diving board, then goes to the bar.
        /// </summary>
        void RepairDivingBoardState(ActorBrain theBrain)
        {
            RunRepairObjectActions(theBrain, theDivingBoardSpring, theDivingBoard, "repair", GoToBarState, true);
        }
        /// <summary>
        /// Repair after the awning-pole crash: the board is made whole again, but a loose spring is
        /// also added to the pool room, so the broken spring leaves a visible trace.
        /// </summary>
        void RepairDivingBoardKeepSpringState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theDivingBoardSpring.Icon);
            if (!MovingToObject(theBrain, theDivingBoardSpring, null))
            {
                ActionScript script = new ActionScript(theBrain);
                script.AddAction(theDivingBoardSpring, "repair", false);
                script.AddSwitchObject(theDivingBoardSpring, theDivingBoard);

                script.AddAddObject(theSpringAtThePool, logic.GetRoomByName("pool"), theSpringAtThePool.SpriteOrderLayer);

                script.Execute(GoToBarState, true);
            }
        }

        /// <summary>
        /// Walks to the bar keeper; the order animation is the drunken one when the whiskey item is
        /// in the world.
        /// </summary>
        void GoToBarState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theBarWhiskey.Icon);
            if (!MovingToObject(theBrain, theBarKeep, null))
            {
                ActionScript script = new ActionScript(theBrain);

                if (IsEntityPresent(theBarWhiskey))
                    script.AddAction(theBarKeep, "order_drink_drunken", false);
                else
                    script.AddAction(theBarKeep, "order_drink", false);

                script.Execute(GoToElephantState, true);
            }
        }
        /// <summary>
        /// If the player has already placed the water bucket, the elephant spits at the neighbor.
        /// The bucket is switched to the empty one and a trick is scored; otherwise the elephant
        /// only spits at itself.
        /// </summary>
        void GoToElephantState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theElephant.Icon);
            if (!MovingToObject(theBrain, theElephant, null))
            {
                ActionScript script = new ActionScript(theBrain);

                if (IsEntityPresent(theBucketElephantWater))  // if the player already gave it, spit at it
                {
                    script.AddAction(theElephant, "spit_at_neighbor_1", false);
                    script.AddPlayAnim(theBucketElephantWater, "hide");
                    script.AddAction(theElephant, "spit_at_neighbor_2", false);
                    script.AddSwitchObject(theBucketElephantWater, theBucketElephantEmpty, -1, null);
                    script.AddPlayAnim(theElephant, "ms");
                    script.AddPlayAnim(theBrain.Entity, "ms1");

                    script.AddShout();
                    script.AddMakeTrick();
                }
                else
                {
                    script.AddAction(theElephant, "spit_at_elefant", false);
                }

                script.Execute(GoToOlgaMatState, true);
            }
        }

        /// <summary>
        /// Swaps the shell at Olga's mat, whichever form of it is there.
        /// </summary>
        void GoToOlgaMatState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theShell.Icon);
            if (!MovingToObject(theBrain, theOlgaMat, null))
            {
                ActionScript script = new ActionScript(theBrain);

                Item itemAtBeach = GetFirstExistingEntity(theShell, theShellCrayfish) as Item;
                Item olgaMatAtBeach = GetFirstExistingEntity(theOlgaMat, theOlgaMatGuarded) as Item;
                // The picked-up shell leaves the world at once, not as a script step, so it is
                // gone before any queued action runs.
                logic.RemoveEntityFromWorld(itemAtBeach);
                theBrain.Entity.PlayAnimByName("inv");

                // A crayfish shell starts a trick whose end is deferred to WaitForOlgaFightState,
                // which reads didEnableTrickCam.
                if(itemAtBeach == theShellCrayfish)
                {
                    didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                    script.AddTrickBegin(didEnableTrickCam);

                    theOlgaMat.PlayAnimByName("shell_crayfish");
                    script.AddAction(theOlgaMatGuarded, "shell_crayfish", false);
                }
                else
                {
                    theOlgaMat.PlayAnimByName("shell");
                    script.AddAction(theOlgaMatGuarded, "shell", false);
                }

                // The plain shell is always put back on the right beach, so a crayfish shell taken
                // here returns as an ordinary shell.
                script.AddAddObject(theShell, logic.GetRoomByName("beachright"), theShell.SpriteOrderLayer);
                script.AddPlayAnim(olgaMatAtBeach, "sun");

                // Crayfish case: he waits for Olga's fight; plain case: no reaction, straight to
                // the kid.
                if (itemAtBeach == theShellCrayfish)
                {
                    script.AddPlayAnim(theBrain.Entity, "fear");

                    script.Execute(WaitForOlgaFightState, true);
                }
                else
                {
                    script.AddPlayAnim(theBrain.Entity, "ms0");

                    script.Execute(GoToKidState, true);
                }
            }

        }

        /// <summary>
        /// Same pattern as WaitForMotherFightState, but it waits for olgaFightEvent and continues
        /// to the kid.
        /// </summary>
        void WaitForOlgaFightState(ActorBrain theBrain) // Olga performs fights
        {
            theBrain.IsInactive = true;
            logic.SetActorBubble(theBrain, "o_hurt_n");

            if (olgaFightEvent.CheckAndReset())
            {
                theBrain.IsInactive = false;
                ActionScript script = new ActionScript(theBrain);
                script.AddShout(ShoutCategory.Light);
                script.AddTrickEnd(didEnableTrickCam);
                didEnableTrickCam = false;
                script.Execute(GoToKidState, true);
            }

        }

        /// <summary>
        /// Once the castle is destroyed there is nothing to do at the kid, so the state skips
        /// straight to the mat.
        /// </summary>
        void GoToKidState(ActorBrain theBrain)
        {
            if (IsEntityPresent(theDestroyedCastle))
            {
                SetState(GoToMatState, false);
                return;
            }

            logic.SetActorBubble(theBrain, theSandCastle.Icon);
            if (!MovingToObject(theBrain, theKid, null))
            {
                Item castleAtBeach = GetFirstExistingEntity(theSandCastle, theCrayfishCastle) as Item;
                ActionScript script = new ActionScript(theBrain);
                script.AddAction(theBrain.Entity, "lookaround", false);

                // Plain castle: the kid only splashes and no trick is made.
                if (castleAtBeach == theSandCastle)
                {
                    script.AddAction(theKid, "splash", false);
                    script.Execute(GoToMatState, true);
                    return;
                }
                else if (castleAtBeach == theCrayfishCastle)
                {
                    // Crayfish castle: he steps into it (n_foot), and the outcome depends on
                    // whether the hedgehog mat is lying on the left beach.
                    castleAtBeach.PlayAnimByName("n_foot");

                    // The brain goes inactive and the trick stays open; WaitForOlgaDefendKidState
                    // ends it after Olga's reaction. The hedgehog mat is switched to the plain mat
                    // here, so GoToMatState later finds theMat.
                    if (IsEntityPresent(theHedgehogMat)) // olga has put her mat there and will now defend the kid
                    {
                        theBrain.IsInactive = true;
                        didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                        script.AddTrickBegin(didEnableTrickCam, TrickCallbackFlag.FocusRoom);

                        script.AddAction(theKid, "splash_crayfish_hedgehog", false);
                        script.AddSwitchObject(theCrayfishCastle, theDestroyedCastle);
                        script.AddSwitchObject(theHedgehogMat, theMat);
                        script.AddAction(theDestroyedCastle, "fall", false);

                        script.Execute(WaitForOlgaDefendKidState, true);
                    }
                    else
                    {
                        // The landing spot is the mat's anchor for this actor. It is taken before
                        // the script runs, so the position job moves him onto the left-beach mat
                        // after the splash.
                        Vector3 posOfMatAtMatLeft = theMat.GetAnchorOrEntityPositionByTargetName(theBrain.Entity.WorldObjectName);
                        script.AddAction(theKid, "splash_crayfish", false);
                        script.AddJob(CreateSetPositionCBJob(posOfMatAtMatLeft));

                        // The castle returns to its plain form, so this trick can only happen once
                        // per crayfish placement.
                        script.AddSwitchObject(theCrayfishCastle, theSandCastle);
                        script.AddShout(ShoutCategory.Light);
                        script.AddMakeTrick();

                        script.Execute(GoToMatState, true);
                    }
                }
            }
        }

        /// <summary>
        /// Polls until OlgaBrain's DefendKidState has set the destroyed castle to "n_lift". The
        /// re-activation runs as a job inside the script because the brain was made inactive in
        /// GoToKidState.
        /// </summary>
        void WaitForOlgaDefendKidState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, "o_hurt_n");

            if (theDestroyedCastle.CurrentAnimName == "n_lift")
            {
                ActionScript script = new ActionScript(theBrain);
                script.AddEnter(theBillBoard);
                script.AddLeave(theBillBoard);
                script.AddShout(ShoutCategory.Heavy);

                script.AddJob(CreateActivateActorCBJob(theBrain));

                script.AddTrickEnd(didEnableTrickCam);
                didEnableTrickCam = false;

                script.Execute(GoToMatState, true);
            }
        }
        /// <summary>
        /// A hedgehog mat hurts him, is repaired and switched back to the plain mat. That branch
        /// calls Execute without a next state and returns before the sleep.
        /// </summary>
        void GoToMatState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theMat.Icon);
            if (!MovingToObject(theBrain, theMat, null))
            {
                Item itemAtMatLeft = GetFirstExistingEntity(theMat, theHedgehogMat) as Item;

                if (itemAtMatLeft == theHedgehogMat)
                {
                    ActionScript script = new ActionScript(theBrain);
                    script.AddAction(theHedgehogMat, "laydown", false);
                    script.AddAction(theBrain.Entity, "hurt_low", false);
                    script.AddShout(ShoutCategory.Light);
                    script.AddMakeTrick();
                    script.AddAction(theHedgehogMat, "repair", false);
                    script.AddSwitchObject(theHedgehogMat, theMat);
                    script.Execute();
                    return;
                }
                else if (itemAtMatLeft == theMat)
                {
                    // The plain mat is replaced by the guarded one he lies on; LeaveMatState swaps
                    // them back.
                    logic.RemoveEntityFromWorld(theMat);
                    logic.AddEntityToWorld(theMatGuarded, null);
                }

                // With the default 10 seconds he sleeps for ConvertSecondsToLogicTicks(10) logic
                // ticks, then LeaveMatState runs.
                EnterObjectForWhile(theBrain, theMatGuarded, logic.ConvertSecondsToLogicTicks(matSleepSeconds), LeaveMatState, true, true, "sleep");
            }
        }
        /// <summary>
        /// If he is still inside the guarded mat he leaves it and restores the plain mat before
        /// looping to the pool; if he has no parent there is nothing to undo.
        /// </summary>
        void LeaveMatState(ActorBrain theBrain)
        {
            if (theBrain.Entity.ParentEntity != null)
            {
                ActionScript script = new ActionScript(theBrain);
                script.AddLeave(theBrain.Entity.ParentEntity);
                script.AddSwitchObject(theMatGuarded, theMat);
                script.Execute(GoToPoolState, true);
            }
            else
            {
                SetState(GoToPoolState, false);
            }
        }

        /// <summary>
        /// Each field is looked up only while null, so repeated calls keep existing references.
        /// Names are room/object paths for items; the bar keeper is looked up as "bar/keeper".
        /// </summary>
        void AssignCachedItems()
        {
            if (theMat == null) { theMat = logic.GetItemByName("beachleft/mat"); }
            if (theHedgehogMat == null) { theHedgehogMat = logic.GetItemByName("beachleft/mat_hedgehog"); }
            if (theMatGuarded == null) { theMatGuarded = logic.GetItemByName("beachleft/mat_guarded"); }
            if (theSandCastle == null) { theSandCastle = logic.GetItemByName("beachleft/sandcastle"); }
            if (theCrayfishCastle == null) { theCrayfishCastle = logic.GetItemByName("beachleft/sandcastle_crayfish"); }
            if (theDestroyedCastle == null) { theDestroyedCastle = logic.GetItemByName("beachleft/sandcastle_destroyed"); }
            if (theDivingBoard == null) { theDivingBoard = logic.GetItemByName("pool/divingboard"); }
            if (theDivingBoardSpring == null) { theDivingBoardSpring = logic.GetItemByName("pool/divingboard_spring"); }
            if (theBillBoard == null) { theBillBoard = logic.GetItemByName("beachleft/bill"); }
            if (thePool == null) { thePool = logic.GetItemByName("pool/pool"); }
            if (theOlgaMat == null) { theOlgaMat = logic.GetItemByName("beachright/mat"); }
            if (theOlgaMatGuarded == null) { theOlgaMatGuarded = logic.GetItemByName("beachright/mat_guarded"); }
            if (theDeckChair == null) { theDeckChair = logic.GetItemByName("pool/deckchair"); }
            if (theAwning == null) { theAwning = logic.GetItemByName("pool/awning"); }
            if (theAwningClosed == null) { theAwningClosed = logic.GetItemByName("pool/awning_closed"); }
            if (theAwningPole == null) { theAwningPole = logic.GetItemByName("pool/awning_pole"); }
            if (theHandle == null) { theHandle = logic.GetItemByName("pool/awning_handle"); }
            if (theElephant == null) { theElephant = logic.GetItemByName("bar/elefant"); }
            if (theBucketElephantWater == null) { theBucketElephantWater = logic.GetItemByName("bar/bucket_water"); }
            if (theBucketElephantEmpty == null) { theBucketElephantEmpty = logic.GetItemByName("bar/bucket_empty"); }
            if (theShell == null) { theShell = logic.GetItemByName("beachright/shell"); }
            if (theShellCrayfish == null) { theShellCrayfish = logic.GetItemByName("beachright/shell_crayfish"); }
            if (theSpringAtThePool == null) { theSpringAtThePool = logic.GetItemByName("pool/spring"); }
            if (theBarWhiskey == null) { theBarWhiskey = logic.GetItemByName("bar/bar_whiskey"); }

            if (theMother == null) { theMother = logic.GetActorByName("mother"); }
            if (theBarKeep == null) { theBarKeep = logic.GetActorByName("bar/keeper"); }
            if (theKid == null) { theKid = logic.GetActorByName("kid"); }
        }
    }
}
