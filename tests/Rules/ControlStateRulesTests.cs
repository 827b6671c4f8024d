/*
 * Builds a small control state graph and checks how ControlStateMachine moves through it on
 * notifications. The constructor makes a fresh machine for each test over five states: MENU is the
 * parent of START and WALK, INVENTORY has no parent, and the special previous state is added too.
 * Each test sends events with Notify and asserts the active state, while switches records every
 * state change by name.
 */
using System.Collections.Generic;
using SYDATO.Game;
using SYDATO.Game.Logic;
using UnityEngine;
using Xunit;
using Evt = SYDATO.Game.Logic.ControlState.StateEventType;
using Cond = SYDATO.Game.Logic.ControlState.StateCondition;
using Act = SYDATO.Game.Logic.ControlState.StateAction;

namespace Game.Tests.Rules
{
    // The player's control state graph (a ControlStateSet asset) as ControlStateMachine walks it on notifications.
    public class ControlStateRulesTests
    {
        readonly ControlState start, walk, inventory, menu;
        readonly ControlStateMachine machine;
        readonly List<string> switches = new List<string>();

        public ControlStateRulesTests()
        {
            Host.Reset();
            var woody = new GameObject("woody");
            woody.AddComponent<Actor>();
            var brain = woody.AddComponent<ActorBrain>();

            // MENU is created first because START and WALK take it as their parent.
            menu = ControlState.Create("MENU", null);
            menu.AddEvent(Evt.B, Cond.True, Act.None, "START");
            menu.AddEvent(Evt.Y, Cond.True, Act.None, "MENU");
            start = ControlState.Create("START", menu);
            start.AddEvent(Evt.A, Cond.True, Act.None, "WALK");
            // X carries a false condition, so it never fires; GamePadNorth names a state that is
            // not in the set.
            start.AddEvent(Evt.X, Cond.False, Act.None, "WALK");
            start.AddEvent(Evt.GamePadNorth, Cond.True, Act.None, "NOWHERE");
            walk = ControlState.Create("WALK", menu);
            walk.AddEvent(Evt.TriggerLeft, Cond.True, Act.None, "INVENTORY");
            inventory = ControlState.Create("INVENTORY", null);
            inventory.AddEvent(Evt.Canceled, Cond.True, Act.None, "PREVSTATE");

            var set = ScriptableObject.CreateInstance<ControlStateSet>();
            set.Initialize(new[] { menu, start, walk, inventory, ControlState.CreateThePreviousSpecialState() });
            machine = new ControlStateMachine(brain, set, InputDevice.MouseKeyboard);
            // Subscribed after construction, so only the switches made by the tests' notifications
            // are recorded.
            machine.OnActiveStateChanged += s => switches.Add(s.StateName);
        }

        [Fact]
        public void StartEventEntersTheStartStateAndEventsFollowTheGraph()
        {
            machine.Notify(Evt.A);
            // Before the Start event there is no active state, and other events are ignored rather
            // than entering one.
            Assert.Null(machine.ActiveState);

            machine.Notify(Evt.Start);
            Assert.Same(start, machine.ActiveState);
            machine.Notify(Evt.A);
            Assert.Same(walk, machine.ActiveState);
            Assert.Equal(new[] { "START", "WALK" }, switches);
        }

        [Fact]
        public void FailedConditionOrUnknownTargetKeepsTheState()
        {
            machine.Notify(Evt.Start);
            machine.Notify(Evt.X);
            machine.Notify(Evt.GamePadNorth);
            machine.Notify(Evt.TriggerRight);
            Assert.Same(start, machine.ActiveState);
        }

        [Fact]
        public void EventsAreInheritedFromTheParentState()
        {
            machine.Notify(Evt.Start);
            machine.Notify(Evt.A);
            // WALK has no B event of its own; MENU's B to START applies through the parent link.
            machine.Notify(Evt.B);
            Assert.Same(start, machine.ActiveState);

            // A parent's event that names the parent itself keeps the child state.
            machine.Notify(Evt.Y);
            Assert.Same(start, machine.ActiveState);
        }

        [Fact]
        public void PrevStateReturnsToTheStateBefore()
        {
            machine.Notify(Evt.Start);
            machine.Notify(Evt.A);
            machine.Notify(Evt.TriggerLeft);
            Assert.Same(inventory, machine.ActiveState);
            // Canceled targets PREVSTATE, which resolves to WALK, the state that was active before
            // INVENTORY.
            machine.Notify(Evt.Canceled);
            Assert.Same(walk, machine.ActiveState);
        }

        [Fact]
        public void ShutDownMachineIgnoresNotifications()
        {
            machine.Notify(Evt.Start);
            machine.ShutDown();
            machine.Notify(Evt.A);
            Assert.Null(machine.ActiveState);
            // After ShutDown even lookups by name return null.
            Assert.Null(machine.GetState("WALK"));
        }
    }
}
