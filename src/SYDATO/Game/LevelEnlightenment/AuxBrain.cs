/*
 * Drains the pool once during play. On enable in play mode the brain starts in either the idle
 * state or the init state. The init state caches the pool items and room by name, then hands over
 * to a polling state. That state waits until the valve helper is present and the full-pool ladder
 * is unlocked. It then swaps the water and ladder for their empty versions, runs a flush script
 * and parks the brain in a state that does nothing.
 */
using System;
using UnityEngine;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelEnlightenment
{
    public class AuxBrain : BrainScriptBase
    {
        [NonSerialized] private Item theFullPoolLadder;
        [NonSerialized] private Item theEmptyPoolLadder;
        [NonSerialized] private Item thePoolValveHelp;
        [NonSerialized] private Item thePoolValveOctopus;
        [NonSerialized] private Item thePoolWater;
        [NonSerialized] private Item thePoolNoWater;

        [NonSerialized] private LevelRoom thePoolRoom;

        protected override void OnEnable() 
        {
            // The state machine is only set up in play mode, so enabling the component in the
            // editor does nothing.
            if (Application.isPlaying)
            {
                Debug.Log("AuxActor: Brainscript.OnEnable()");
                if (_startInIdleState) Initialize(false, new State(IdleState));
                else Initialize(false, new State(InitState));
            }
		}
		
        /// <summary>
        /// init brain
        /// </summary>
        protected override void InitState(ActorBrain theBrain)
        {
            if (logic == null) logic = LogicController.Instance;
            theFullPoolLadder = logic.GetItemByName("pool/pool");
            theEmptyPoolLadder = logic.GetItemByName("pool/pool_empty");
            thePoolWater = logic.GetItemByName("pool/fullpool");
            thePoolNoWater = logic.GetItemByName("pool/emptypool");
            thePoolValveHelp = logic.GetItemByName("beachleft/poolvalve_help");
            thePoolValveOctopus = logic.GetItemByName("beachleft/octopus");
            thePoolRoom = logic.GetRoomByName("pool");            
            // All lookups finish before polling starts, since the polling state reads these fields
            // without null checks.
            SetState(new State(CheckPoolValveState));
        }

        /// <summary>
        /// Drain the pool when the valve has been turned
        /// </summary>
        private void CheckPoolValveState(ActorBrain theBrain)
        {
            if (IsEntityPresent(thePoolValveHelp) && !theFullPoolLadder.IsLocked)
            {
                logic.RemoveEntityFromWorld(thePoolWater);
                logic.RemoveEntityFromWorld(theFullPoolLadder);
                logic.AddEntityToWorld(thePoolNoWater);
                logic.AddEntityToWorld(theEmptyPoolLadder);                
                ActionScript script = new ActionScript(theBrain);
                script.AddAction(thePoolValveHelp, "flush");
                script.AddSwitchObject(thePoolValveHelp, thePoolValveOctopus);
                // Ending in the empty state keeps the drain from repeating on later calls.
                script.Execute(new State(DoNothingState));
            }
        }

        private void DoNothingState(ActorBrain theBrain)
        {
        }
    }       
}
