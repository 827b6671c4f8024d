/*
 * Builds a one-room level with Woody, a neighbour actor and a sofa whose "sit" action references
 * the level's first trick, then runs the game loop to check trick scoring, winning and losing.
 * Each test starts the level, either plays the scripted trick or ends the game directly, and steps
 * the host until the expected state appears or a step cap runs out. Xunit creates a new instance
 * for each test, so every fact gets its own level from the constructor.
 */
using Game.Tests.Level;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tricks
{
    // The neighbour walks into a trick; score → HUD, won/lost → level end screen.
    public class TrickJobTests
    {
        readonly LevelBuilder level;
        readonly ActorBrain neighbor;
        readonly Item sofa;
        readonly LevelTrick trick;

        public TrickJobTests()
        {
            level = new LevelBuilder();
            var hall = level.Room("hall");
            level.Woody(hall, 5f);
            TrickLevel.Action(level.Player.GetComponent<GameEntity>(), "triumph", "woody", 0.2f);
            neighbor = level.Actor("neighbor", hall, 15f);
            sofa = level.Item(hall, "sofa", 12f);
            // Index 0 needs the builder to have created at least one level trick by now; the sofa
            // action below is the one that plays it.
            trick = level.Root.LevelData.LevelTricks[0];
            // The actor name matches the neighbour created above, so the neighbour's script can
            // run this 0.5 s action.
            TrickLevel.Action(sofa, "sit", "neighbor", 0.5f, trick);
        }

        // As a neighbour brain state scripts it: trick begin (trick cam), the sofa action, trick end.
        void PlayTrick()
        {
            var script = new ActionScript(neighbor);
            script.AddTrickBegin(true);
            script.AddAction(sofa, "sit");
            script.AddTrickEnd(true);
            script.Execute();
        }

        [Fact]
        public void NeighbourSittingOnTheTrickSofaScoresTheTrick()
        {
            level.Start();
            var score = level.Logic.TheGameScore;
            PlayTrick();
            LevelBuilder.Step(3);
            Assert.True(level.Player.IsPaused, "woody waits while the trick cam shows the trick");

            // Steps at most 300 frames and stops once a trick counts as done; if none does, the
            // asserts below fail instead of the loop running forever.
            for (int i = 0; i < 300 && score.TricksDoneCount == 0; i++) Host.Step();

            Assert.Equal(1, level.Logic.TheTrickManager.TricksDoneCount);
            Assert.Equal(1, score.CoinCount);
            Assert.True(score.RageLevel > 0);
            // Passing true also finds an inactive CoinPanel, so its count is checked even when the
            // panel is hidden.
            Assert.Equal(1, level.UI.GetComponentInChildren<CoinPanel>(true).CoinCount);
        }

        [Fact]
        public void DoingEveryTrickWinsAndShowsTheLevelEndScreen()
        {
            level.Start();
            PlayTrick();
            LevelEndScreen screen = null;
            // Without the true argument only an active screen is found, so the loop ends when the
            // end screen is shown or after 900 steps.
            for (int i = 0; i < 900 && screen == null; i++)
            {
                Host.Step();
                screen = level.UI.GetComponentInChildren<LevelEndScreen>();
            }

            Assert.NotNull(screen);
            // Get reads the screen's field by name, here the results panel object.
            Assert.True(LevelBuilder.Get<GameObject>(screen, "resultsPanel").activeSelf);
            Assert.Equal("1", LevelBuilder.Get<TMPro.TextMeshProUGUI>(screen, "coinsCountLabel").text);
            Assert.True(level.Logic.IsPaused);
            // Two more steps check that the screen stays up while the logic is paused.
            LevelBuilder.Step(2);
            Assert.True(screen.isActiveAndEnabled);
        }

        [Fact]
        public void LosingShowsTheFailedPanel()
        {
            level.Start();
            // Ends the game as lost without playing any trick.
            level.Logic.EndGame(false);
            LevelBuilder.Step(2);

            // Including inactive children finds the screen even when hidden; the next assert then
            // checks that it is shown.
            var screen = level.UI.GetComponentInChildren<LevelEndScreen>(true);
            Assert.True(screen.isActiveAndEnabled, "shown");
            Assert.True(LevelBuilder.Get<GameObject>(screen, "failedPanel").activeSelf);
            Assert.False(LevelBuilder.Get<GameObject>(screen, "resultsPanel").activeSelf);
        }
    }
}
