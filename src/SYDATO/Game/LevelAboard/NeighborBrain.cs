/*
 * Drives the neighbor through a looping chain of states that visit the hat, the buffet, a puddle
 * and the reling, reacting to whichever variant of each item is present. Each state sets a thought
 * bubble and walks to its target through MovingToObject. Once that returns false, the state builds
 * an ActionScript whose completion callback names the next state. Damaged or manipulated variants
 * branch into trick sequences, a wait on olgaFightEvent, and repair states that rejoin the loop.
 * didEnableTrickCam carries the flag from each AddTrickBegin to the matching AddTrickEnd.
 */
using System;
using SYDATO.Core;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelAboard
{
    public class NeighborBrain : NeighborSYDATO2
    {
        [NonSerialized] private Item theHat;
        [NonSerialized] private Item theHatManipulated;
        [NonSerialized] private Item thePuddleClosed;
        [NonSerialized] private Item theWaterPuddle;
        [NonSerialized] private Item theSoapPuddle;
        [NonSerialized] private Item theSpaghettiCar;
        [NonSerialized] private Item theSpaghettiCarClosed;
        [NonSerialized] private Item theSpaghettiLadle;
        [NonSerialized] private Item theBuffet;
        [NonSerialized] private Item theBuffetDamaged;
        [NonSerialized] private Item theRelingClosed;
        [NonSerialized] private Item theRelingOpened;
        [NonSerialized] private Item theEntry;
        [NonSerialized] private Actor theOlga;

        /// <summary>
        /// Takes logic from the brain only when none is set yet and fills the item cache. It clears
        /// any leftover trick-cam flag so a stale true cannot reach a later AddTrickEnd, then
        /// starts the loop at the hat.
        /// </summary>
        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null) logic = theBrain.Logic;

            AssignCachedItems();

            didEnableTrickCam = false;
            SetState(GoToHatState);
        }

        private void GoToHatState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theHat.Icon);
            // The arrival branch runs only when MovingToObject returns false; otherwise the state
            // does nothing further this time.
            if (!MovingToObject(theBrain, theHat)) {
                // object exists?
                Item item = GetFirstExistingEntity(new GameEntity[] {theHat, theHatManipulated}) as Item;

                ActionScript script = new ActionScript(theBrain);
                script.AddAction(theBrain.Entity, "lookaround");
                script.AddAction(item, "use");
                // With the manipulated hat he switches it back to the plain one, shouts and scores
                // a trick; with the plain hat he only looks around and uses it. Both paths
                // continue to the buffet.
                if (item == theHatManipulated) {
                    script.AddSwitchObject(item, theHat);
                    script.AddShout(ShoutCategory.Medium, false, true);
                    script.AddMakeTrick();
                }
                script.Execute(GoToBuffetState);
            }
        }

        private void GoToBuffetState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theOlga.Icon);
            if (!MovingToObject(theBrain, theBuffet)) {
                // object exists?
                Item item = GetFirstExistingEntity(new GameEntity[] {theBuffet, theBuffetDamaged}) as Item;

                ActionScript script = new ActionScript(theBrain);
                script.AddAction(item, "flirt");
                // A damaged buffet begins a trick with the camera enabled only if AutoTrickCam is
                // on. That value is kept for the AddTrickEnd in WaitForOlgaState. The ladle is
                // added in the damaged buffet's room at its own sort layer with "fall" before the
                // crash.
                if (item == theBuffetDamaged) {
                    didEnableTrickCam = logic.TheGameOptions.AutoTrickCam;
                    script.AddTrickBegin(didEnableTrickCam);
                    script.AddAddObject(theSpaghettiLadle, theBuffetDamaged.CurrentRoom, theSpaghettiLadle.SpriteOrderLayer, "fall");
                    script.AddAction(theBuffetDamaged, "crash");
                    script.Execute(WaitForOlgaState);
                }
                else {
                    script.Execute(GoToPuddleState);
                }
            }
        }

        private void WaitForOlgaState(ActorBrain theBrain)
        {
            // He is marked inactive every time this state runs and stays here until
            // olgaFightEvent.CheckAndReset returns true.
            theBrain.IsInactive = true;
            logic.SetActorBubble(theBrain, "o_hurt_n");

            if (olgaFightEvent.CheckAndReset()) {
                theBrain.IsInactive = false;

                ActionScript script = new ActionScript(theBrain);
                script.AddShout(ShoutCategory.Standard, false, true);
                // Closes the trick with the flag saved when it began, then clears it so the next
                // trick starts fresh.
                script.AddTrickEnd(didEnableTrickCam);
                didEnableTrickCam = false;
                script.Execute(RepairBuffetState);
            }
        }

        private void RepairBuffetState(ActorBrain theBrain)
        {
            // The repair helper turns the damaged buffet back into the intact one, then the route
            // goes on to the puddle.
            RunRepairObjectActions(theBrain, theBuffetDamaged, theBuffet, "repair", GoToPuddleState);
        }

        private void GoToPuddleState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theRelingClosed.Icon);
            if (!MovingToObject(theBrain, theWaterPuddle)) {
                // object exists?
                Item item = GetFirstExistingEntity(new GameEntity[] {theWaterPuddle, thePuddleClosed, theSoapPuddle}) as Item;

                ActionScript script = new ActionScript(theBrain);
                // There are three outcomes. Soap with the open reling present runs the long crash
                // as a trick and leaves through ReEnterFromRelingState. Soap with the reling
                // closed runs the short crash, shouts and scores a trick at once. A water or
                // closed puddle only makes him slip. Every soap path turns the soap puddle back
                // into water.
                if (item == theSoapPuddle) {
                    if (IsEntityPresent(theRelingOpened)) {
                        didEnableTrickCam = theBrain.Logic.TheGameOptions.AutoTrickCam;
                        script.AddTrickBegin(didEnableTrickCam);
                        script.AddAction(theSoapPuddle, "crash_long");
                        script.AddSwitchObject(theSoapPuddle, theWaterPuddle);
                        script.Execute(ReEnterFromRelingState);
                    }
                    else {
                        script.AddAction(theSoapPuddle, "crash_short");
                        script.AddSwitchObject(theSoapPuddle, theWaterPuddle);
                        script.AddShout(ShoutCategory.Medium, false, true);
                        script.AddMakeTrick();
                        script.Execute(GoToRelingState);
                    }
                }
                else {
                    script.AddAction(item, "slip");
                    script.Execute(GoToRelingState);
                }
            }
        }

        private void GoToRelingState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theRelingClosed.Icon);
            if (!MovingToObject(theBrain, theRelingClosed)) {
                // Unlike the other states, this one queues one look job directly and switches
                // state in the same step instead of waiting for an ActionScript callback.
                logic.SetActorBubble(theBrain, "seaview");
                ActionJob job = ActionJob.Create(theRelingClosed, "look");
                theBrain.AddJob(job);
                SetState(GoBackToPuddleState);
            }
        }

        private void GoBackToPuddleState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theHat.Icon);
            Anchor anchor = theWaterPuddle.GetAnchorByTargetName("neighborleft");
            if (!MovingToObject(theBrain, theWaterPuddle, anchor)) {
                // object exists?
                Item item = GetFirstExistingEntity(new GameEntity[] {theWaterPuddle, thePuddleClosed, theSoapPuddle}) as Item;

                ActionScript script = new ActionScript(theBrain);
                // Soap found on the way back is replaced with water without a slip or trick.
                if (item == theSoapPuddle) {
                    script.AddSwitchObject(theSoapPuddle, theWaterPuddle);
                }
                else {
                    script.AddAction(item, "slipleft");
                }
                script.Execute(GoToHatState);
            }
        }

        private void ReEnterFromRelingState(ActorBrain theBrain)
        {
            logic.ClearActorBubble(theBrain);

            Actor player = logic.GetPlayer();
            // While a trick cam this brain enabled is still active and the player is in the
            // entry's room, he stays away. A job passing false to the trick-cam helper and a 5
            // second wait run before the state calls itself again. Only when the check fails is he
            // placed at the "neighbor_entry" anchor in the entry's room and set to run.
            if (didEnableTrickCam && logic.TheGameCam.IsTrickCamActive && player.CurrentRoom == theEntry.CurrentRoom) {
                ActionScript script = new ActionScript(theBrain);
                script.AddJob(CreateActivateTrickCamCBJob(false));
                script.AddJob(WaitJob.CreateSecs(5f));
                script.Execute(ReEnterFromRelingState);
            }
            else {
                theBrain.Entity.SetPosition(theEntry.GetAnchorOrEntityPositionByTargetName("neighbor_entry"));
                theBrain.Entity.SetCurrentRoom(theEntry.CurrentRoom);

                theBrain.SetMoveType(MoveType.Run);
                SetState(ShoutAfterReEnterState);
            }
        }

        private void ShoutAfterReEnterState(ActorBrain theBrain)
        {
            logic.ClearActorBubble(theBrain);

            if (!MovingToObject(theBrain, theEntry, theEntry.GetAnchorByTargetName("neighbor_shout"))) {
                // On reaching the "neighbor_shout" anchor he drops back to walking, wheezes and
                // gives a heavy shout.
                theBrain.SetMoveType(MoveType.Walk);

                ActionScript script = new ActionScript(theBrain);
                script.AddAction(theBrain.Entity, "wheeze");
                script.AddShout(ShoutCategory.Heavy, false, true);
                // Ends the trick begun in GoToPuddleState with the same saved flag.
                script.AddTrickEnd(didEnableTrickCam);
                didEnableTrickCam = false;
                script.Execute(RepairRelingState);
            }
        }

        private void RepairRelingState(ActorBrain theBrain)
        {
            // Turns the opened reling back into the closed one, then resumes the loop at the
            // reling.
            RunRepairObjectActions(theBrain, theRelingOpened, theRelingClosed, "repair", GoToRelingState);
        }

        private void AssignCachedItems()
        {
            // Each reference is looked up by its prefixed name only while still null, so rerunning
            // InitState reuses earlier lookups.
            if (theHat == null) theHat = logic.GetItemByName("topleft/captncap");
            if (theHatManipulated == null) theHatManipulated = logic.GetItemByName("topleft/captncap_manip");
            if (theSpaghettiCar == null) theSpaghettiCar = logic.GetItemByName("topleft/spaghetticar");
            if (theSpaghettiCarClosed == null) theSpaghettiCarClosed = logic.GetItemByName("topleft/spaghetticar_closed");
            if (theSpaghettiLadle == null) theSpaghettiLadle = logic.GetItemByName("topleft/ladle");
            if (thePuddleClosed == null) thePuddleClosed = logic.GetItemByName("topright/waterpuddle_closed");
            if (theWaterPuddle == null) theWaterPuddle = logic.GetItemByName("topright/waterpuddle");
            if (theSoapPuddle == null) theSoapPuddle = logic.GetItemByName("topright/soappuddle");
            if (theBuffet == null) theBuffet = logic.GetItemByName("topleft/buffet");
            if (theBuffetDamaged == null) theBuffetDamaged = logic.GetItemByName("topleft/buffet_damaged");
            if (theEntry == null) theEntry = logic.GetItemByName("entry");
            if (theRelingClosed == null) theRelingClosed = logic.GetItemByName("topright/reling");
            if (theRelingOpened == null) theRelingOpened = logic.GetItemByName("topright/reling_open");
            if (theOlga == null) theOlga = logic.GetActorByName("olga");
        }
    }
}
