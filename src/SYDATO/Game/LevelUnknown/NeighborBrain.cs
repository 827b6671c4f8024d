/*
 * A level-specific actor brain in which every entry point leads to an empty state. InitState parks
 * the actor in StartStateDummy. The microwave, toilet and antenna overrides point their
 * after-repair states at that same dummy before running the base behaviour. Because the dummy has
 * an empty body, the actor stays there until something else changes its state.
 */
using UnityEngine;
using System;
using Rewired;
using SYDATO;
using SYDATO.Game.Logic;

namespace SYDATO.Game.LevelUnknown
{
        public class NeighborBrain : NeighborSYDATO1
        {
                [NonSerialized]
                private Item theCachedItem;

                protected override void InitState(ActorBrain theBrain)
                {
                        base.InitState(theBrain);
                        AssignCachedItems();

                        // Items are cached before the state is set, so they are ready before any
                        // state runs.
                        SetState(new BrainScriptBase.State(StartStateDummy));
                }

                private void StartStateDummy(ActorBrain theBrain) { }

                protected override void GoToDirtyMicrowaveState(ActorBrain theBrain)
                {
                        // Both branches assign the same dummy state, so the facing direction does
                        // not change the outcome.
                        if (theBrain.GetMoveDir() == MoveDir.Right)
                                postRepairMicroWaveState = new State(StartStateDummy);
                        else
                                postRepairMicroWaveState = new State(StartStateDummy);

                        base.GoToDirtyMicrowaveState(theBrain);
                }

                protected override void GoToStuffedToiletState(ActorBrain theBrain)
                {
                        // As in the microwave override, both branches here set the same dummy
                        // state, so the direction test has no effect.
                        if (theBrain.GetMoveDir() == MoveDir.Left)
                                postRepairToiletState = new State(StartStateDummy);
                        else
                                postRepairToiletState = new State(StartStateDummy);

                        base.GoToStuffedToiletState(theBrain);
                }

                protected override void DiscoverTwistedAntennaState(ActorBrain theBrain)
                {
                        // The follow-up state is set before the base call, as in the other two
                        // overrides.
                        postRepairAntennaState = new State(StartStateDummy);

                        base.DiscoverTwistedAntennaState(theBrain);
                }

                private void AssignCachedItems()
                {
                        if (theCachedItem == null)
                                theCachedItem = logic.GetItemByName("CachedItem");
                }
        }
}
