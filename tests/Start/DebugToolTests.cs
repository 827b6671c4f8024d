/*
 * Builds a level with woody and the neighbour, turns tutorials on and adds a TutorialDebugger
 * bound to the view action. Press taps the view button once, checks that a tutorial screen shows
 * over a paused level and returns the screen's localized key. Two presses must show different
 * tutorials.
 */
using Game.Tests.Level;
using SYDATO.Game;
using SYDATO.Game.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Start
{
    // The TutorialDebugger: the pad's view button shows each tutorial in turn over a running level.
    [Collection("Host")]
    public class DebugToolTests
    {
        [Fact]
        public void TutorialDebuggerCyclesTheTutorialsOnTheViewButton()
        {
            var level = new LevelBuilder();
            var hall = level.Room("hall");
            level.Woody(hall, 5f);
            // Some tutorials turn the camera on the neighbour.
            level.Neighbor(level.Room("yard", 40f), 10f);
            UserDataController.Instance.CurrentOptions.TutorialLevel = 1;
            level.Start();
            var debugger = new GameObject("debug");
            // The GameObject stays inactive while the component is added, so cycleAction is set
            // before the component wakes up on activation.
            debugger.SetActive(false);
            LevelBuilder.Set(debugger.AddComponent<TutorialDebugger>(), "cycleAction", InputAction.View);
            debugger.SetActive(true);

            string Press()
            {
                LevelBuilder.Press(RewiredConsts.Action.MenuView, held: 1);
                Assert.True(level.UI.IsTutorialScreenVisible);
                Assert.True(level.Logic.IsPaused);
                return level.UI.GetComponentInChildren<TutorialScreen>().GetComponentInChildren<SmartLocalization.LocalizedTextMeshPro>().LocalizedKey;
            }
            string first = Press();
            Assert.NotEqual(first, Press());
        }
    }
}
