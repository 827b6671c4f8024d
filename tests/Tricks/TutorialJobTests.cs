using System;
using Game.Tests.Level;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tricks
{
    // J27: LogicController.TriggerTutorial → UserDataController's tutorial level (off/once/always) →
    // GameUI.ShowTutorialScreen → game paused → the screen's button closes it → game unpaused.
    public class TutorialJobTests : IDisposable
    {
        readonly SaveFolder folder = new SaveFolder();
        readonly LevelBuilder level;

        public TutorialJobTests()
        {
            folder.Use();
            level = new LevelBuilder();
            TrickLevel.Screens(level.UI);
            level.Woody(level.Room("hall"), 5f);
        }

        public void Dispose()
        {
            Host.Reset();
            folder.Dispose();
        }

        TutorialScreen Screen => level.UI.GetComponentInChildren<TutorialScreen>();

        [Fact]
        public void TutorialShowsOncePausesAndItsButtonResumes()
        {
            TrickLevel.UserData("level_test", 1);
            level.Start();

            Assert.True(level.Logic.TriggerTutorial(TutorialID.Collect));
            LevelBuilder.Step(2);
            Assert.NotNull(Screen);
            Assert.True(level.Logic.IsPaused);
            Assert.Equal(0f, Time.timeScale);

            Screen.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            LevelBuilder.Step(2);
            Assert.Null(Screen);
            Assert.False(level.Logic.IsPaused);
            Assert.False(level.Logic.TriggerTutorial(TutorialID.Collect));
        }

        [Fact]
        public void TutorialLevelOffShowsNoneAndAlwaysShowsAgain()
        {
            var userData = TrickLevel.UserData("level_test", 0);
            level.Start();
            Assert.False(level.Logic.TriggerTutorial(TutorialID.Goal));

            userData.CurrentOptions.TutorialLevel = 2;
            Assert.True(level.Logic.TriggerTutorial(TutorialID.Goal));
            Assert.True(level.Logic.TriggerTutorial(TutorialID.Goal));
        }
    }
}
