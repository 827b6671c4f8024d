/*
 * Runs two scripted background actors whose behaviour is driven by a state callback set through
 * SetState. AuxBrain is the first. On enable it enters its idle or init state. The init state
 * looks up the wheel, parrot and throne items by room path, then switches to RunState. Each time
 * RunState runs, it matches the wheel variant to the throne variant and may play the parrot
 * sequence. MotherBrain caches a statue and a red bull and then cycles between them forever, with
 * each state handing the other to its action script as the state to enter next.
 */
using System;
using SYDATO.Game.Logic;
using UnityEngine;

namespace SYDATO.Game.LevelAction
{
    public class AuxBrain : BrainScriptBase
    {
        #region Parrot
        [NonSerialized]
        private Item theWheel;

        [NonSerialized]
        private Item theWheelTurning;

        [NonSerialized]
        private Item theParrot;

        [NonSerialized]
        private Item theParrotManip;

        [NonSerialized]
        private Item theParrotShit;

        [NonSerialized]
        private Item theThroneEmpty;

        [NonSerialized]
        private Item theThroneHalf;

        [NonSerialized]
        private Item theThroneHalf2;

        [NonSerialized]
        private Item theThroneHalfRight;

        [NonSerialized]
        private Item theThroneFull;

        /// <summary>
        /// Reports No for every command, whatever the brain or command.
        /// </summary>
        public override HandleAbleTag MayHandleCommand(ActorBrain brain, Command cmd)
        {
            return HandleAbleTag.No;
        }

        protected override void OnEnable()
        {
            // Initialization happens only in play mode; otherwise OnEnable does nothing.
            if (Application.isPlaying) {
                Debug.Log("AuxActor: Brainscript.OnEnable()");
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
            // Falls back to the LogicController singleton because every lookup below dereferences
            // logic.
            if (logic == null) {
                logic = LogicController.Instance;
            }
            // Each visual variant, such as the still and turning wheel or the throne stages, is a
            // separate item. The states below swap these items in and out of the world rather than
            // altering one item.
            theWheel = logic.GetItemByName("topright/wheel");
            theWheelTurning = logic.GetItemByName("topright/wheel_turning");
            theParrot = logic.GetItemByName("bottomright/parrot");
            theParrotManip = logic.GetItemByName("bottomright/parrot_manip");
            theParrotShit = logic.GetItemByName("bottomright/parrot_shit");
            theThroneEmpty = logic.GetItemByName("topright/throne_empty");
            theThroneHalf = logic.GetItemByName("topright/throne_half");
            theThroneHalf2 = logic.GetItemByName("topright/throne_half_2");
            theThroneHalfRight = logic.GetItemByName("topright/throne_half_right");
            theThroneFull = logic.GetItemByName("topright/throne_full");
            SetState(RunState, false);
        }

        private void RunState(ActorBrain theBrain)
        {
            HandleThrone(theBrain);
            HandleParrot(theBrain);
        }

        private void HandleThrone(ActorBrain theBrain)
        {
            // Only a match with theThroneEmpty matters, so any other returned throne stage counts
            // as occupied. For example, if throne_half_2 is returned, the else branch runs.
            Item throneItem = GetFirstExistingEntity(theThroneEmpty, theThroneHalf, theThroneHalf2, theThroneFull, theThroneHalfRight) as Item;
            Item wheelItem = GetFirstExistingEntity(theWheel, theWheelTurning) as Item;
            // Swaps only on a mismatch, so later runs with the wheel already in the right variant
            // change nothing.
            if (throneItem == theThroneEmpty) {
                if (wheelItem == theWheelTurning) {
                    logic.RemoveEntityFromWorld(theWheelTurning);
                    logic.AddEntityToWorld(theWheel);
                }
            }
            else {
                if (wheelItem == theWheel) {
                    logic.RemoveEntityFromWorld(theWheel);
                    logic.AddEntityToWorld(theWheelTurning);
                }
            }
        }

        private void HandleParrot(ActorBrain theBrain)
        {
            // The script adds theParrotShit, so later runs find it present and skip the sequence
            // while it stays in the world.
            if (IsEntityPresent(theParrotManip) && !IsEntityPresent(theParrotShit)) {
                ActionScript script = new ActionScript(theBrain);
                script.AddAction(theParrotManip, "use");
                // Places theParrotShit in the "bottomright" room at its own sprite layer.
                script.AddAddObject(theParrotShit, logic.GetRoomByName("bottomright"), theParrotShit.SpriteOrderLayer, "ms");
                script.AddPlayAnim(theParrotManip, "ms");
                // Passes null where the other scripts in this document pass the next state.
                script.Execute(null);
            }
        }
        #endregion
    }

    /// <summary>
    /// Accepts a command whenever the command itself says it may execute; otherwise it loops
    /// between the red bull and the statue.
    /// </summary>
    public class MotherBrain : BrainScriptBase
    {
        [NonSerialized]
        private Item theStatue;

        [NonSerialized]
        private Item theRedBull;

        [NonSerialized]
        private int startSpriteLayer;

        public override void HandleCommand(ActorBrain theBrain, Command cmd)
        {
            cmd.Execute(theBrain);
        }

        public override HandleAbleTag MayHandleCommand(ActorBrain theBrain, Command cmd)
        {
            // Maps MayExecute to Yes or No; this brain never answers Later.
            return cmd.MayExecute(theBrain) ? HandleAbleTag.Yes : HandleAbleTag.No;
        }

        protected override void OnEnable()
        {
            if (Application.isPlaying) {
                Debug.Log("MotherActor: Brainscript.OnEnable()");
                if (_startInIdleState)
                    Initialize(false, IdleState);
                else
                    Initialize(false, InitState);
            }
        }

        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null) logic = LogicController.Instance;
            theStatue = logic.GetItemByName("midright/statue_hideout");
            theRedBull = logic.GetItemByName("midleft/red_bull");
            // Records the actor's sprite layer as it was at init time.
            startSpriteLayer = theBrain.Entity.SpriteOrderLayer;
            SetState(GoToBullState, false);
        }

        private void GoToBullState(ActorBrain theBrain)
        {
            // The bubble is set before the movement check, so it shows the target's icon while the
            // actor walks.
            logic.SetActorBubble(theBrain, theRedBull.Icon);
            // Until MovingToObject returns false, this state only updates the bubble; after that
            // it builds the script.
            if (!MovingToObject(theBrain, theRedBull)) {
                ActionScript script = new ActionScript(theBrain);
                // The script's follow-up is GoToStatueState, and the statue state passes
                // GoToBullState back, so the two states alternate endlessly.
                script.AddStoppableAction(theRedBull, "use");
                script.Execute(new State(GoToStatueState));
            }
        }

        private void GoToStatueState(ActorBrain theBrain)
        {
            logic.SetActorBubble(theBrain, theStatue.Icon);
            if (!MovingToObject(theBrain, theStatue)) {
                ActionScript script = new ActionScript(theBrain);
                script.AddStoppableAction(theStatue, "use");
                script.Execute(new State(GoToBullState));
            }
        }
    }
}
