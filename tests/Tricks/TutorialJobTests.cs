/*
 * Checks that a tutorial request shows the tutorial screen, pauses the game and is closed by its
 * button, and how the TutorialLevel option decides whether a tutorial shows. With level 1 a
 * tutorial shows once; with level 2 it shows again each time; the second test expects no tutorial
 * from the option's value before it sets one.
 */
using Game.Tests.Level;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tricks
{
    // LogicController.TriggerTutorial → UserDataController's tutorial level (off/once/always) →
    // GameUI.ShowTutorialScreen → game paused → the screen's button closes it → game unpaused.
    public class TutorialJobTests
    {
        readonly LevelBuilder level;

        public TutorialJobTests()
        {
            level = new LevelBuilder();
            level.Woody(level.Room("hall"), 5f);
        }

        /// <summary>
        /// Queries active children on each read, so it returns null after the screen closes.
        /// </summary>
        TutorialScreen Screen => level.UI.GetComponentInChildren<TutorialScreen>();

        [Fact]
        public void TutorialShowsOncePausesAndItsButtonResumes()
        {
            // Set before Start so the level starts with the show-once setting.
            UserDataController.Instance.CurrentOptions.TutorialLevel = 1;
            level.Start();

            Assert.True(level.Logic.TriggerTutorial(TutorialID.Collect));
            LevelBuilder.Step(2);
            Assert.NotNull(Screen);
            var content = Screen.GetComponentInChildren<SmartLocalization.LocalizedTextMeshPro>(true).GetComponent<TMPro.TextMeshProUGUI>();
            // The localized text is expected to hold TutorialManager's fallback text for Collect.
            Assert.Equal(TutorialManager.GetFallbackText(TutorialID.Collect), content.text);
            Assert.True(level.Logic.IsPaused);
            // A time scale of 0 shows that the pause also stops Unity time.
            Assert.Equal(0f, Time.timeScale);

            // Invokes the button's click handlers directly, as a click would.
            Screen.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            LevelBuilder.Step(2);
            Assert.Null(Screen);
            Assert.False(level.Logic.IsPaused);
            // Under level 1 the same tutorial cannot be shown a second time.
            Assert.False(level.Logic.TriggerTutorial(TutorialID.Collect));
        }

        [Fact]
        public void TutorialLevelOffShowsNoneAndAlwaysShowsAgain()
        {
            level.Start();
            Assert.False(level.Logic.TriggerTutorial(TutorialID.Goal));

            // Changed after Start; the next trigger already uses it.
            UserDataController.Instance.CurrentOptions.TutorialLevel = 2;
            Assert.True(level.Logic.TriggerTutorial(TutorialID.Goal));
            Assert.True(level.Logic.TriggerTutorial(TutorialID.Goal));
        }
    }
}
