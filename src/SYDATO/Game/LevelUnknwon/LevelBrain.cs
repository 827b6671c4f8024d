/*
 * A level brain that starts its state machine only in play mode, either idle or through InitState.
 * Its InitState just fetches the LogicController instance when none is set yet.
 */
using UnityEngine;
using SYDATO;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelUnknwon
{
        public class LevelBrain : Logic.BrainScriptBase
        {
                protected override void OnEnable()
                {
                        if (Application.isPlaying)
                        {
                                Debug.Log("LevelUnknwon: LevelScript.OnEnable()");
                                
                                // _startInIdleState picks the first state, and Initialize receives
                                // false as its first argument in both cases.
                                if (_startInIdleState)
                                        Initialize(false, new BrainScriptBase.State(IdleState));
                                else
                                        Initialize(false, new BrainScriptBase.State(InitState));
                        }
                }

                protected override void InitState(Logic.ActorBrain thisBrain)
                {
                        // Grab a reference to the Logic Manager
                        if (logic == null)
                                logic = SYDATO.Game.Logic.LogicController.Instance;
                }
                
        }
}
