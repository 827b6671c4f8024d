/*
 * Checks GameScore's coin, rage, bonus and lives rules and its paused notifications, then how
 * TrickManager counts tricks. Each score test uses a fresh GameScore, and the trick tests build
 * LevelTrick assets in code through Trick.
 */
using System.Collections.Generic;
using SYDATO.Game;
using SYDATO.Game.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rules
{
    // The score and trick rules that a played trick (ActionJob.DoTricks) and the level end rest on.
    public class ScoreRulesTests
    {
        public ScoreRulesTests()
        {
            Host.Reset();
        }

        [Fact]
        public void CoinSetterCapsAtMaximumWhileTrickCoinsAddUp()
        {
            var score = new GameScore();
            score.CoinCount = 5;
            // MaxCoins is still at its start value here, and the setter caps 5 to it, giving 0.
            Assert.Equal(0, score.CoinCount);

            score.MaxCoins = 3;
            score.MinCoins = 2;
            // Two coins meet MinCoins = 2 but not MaxCoins = 3, so there is no perfect score yet.
            score.IncreaseCoinCount(2);
            Assert.True(score.HasAchievedMinCoins);
            Assert.False(score.HasAchievedPerfect);
            Assert.Equal(0, score.PerfectScore);

            score.IncreaseCoinCount();
            Assert.True(score.HasAchievedPerfect);
            // At 3 of 3 coins the perfect score is 5000, and the coin score counts 1000 per coin:
            // 3 × 1000 = 3000.
            Assert.Equal(5000, score.PerfectScore);
            Assert.Equal(3000, score.CoinScore);
        }

        [Fact]
        public void RageDecreaseFloorsAtZeroWithoutNotifying()
        {
            var score = new GameScore();
            int notified = 0;
            score.OnScoreChanged += s => notified++;

            score.RageLevel = 150000;
            Assert.Equal(1, notified);
            // Normalized rage is the level over 100000, so 150000 gives 1.5 and the value can
            // exceed 1.
            Assert.Equal(1.5f, score.RageLevelNormalized);

            score.DecreaseRageLevel(50000);
            Assert.Equal(100000, score.RageLevel);
            // Taking 200000 from 100000 stops at 0, and neither decrease raises OnScoreChanged.
            score.DecreaseRageLevel(200000);
            Assert.Equal(0, score.RageLevel);
            Assert.Equal(1, notified);
        }

        [Fact]
        public void BonusAndLivesCountIntoTheirScores()
        {
            var score = new GameScore();
            Assert.False(score.HasAchievedBonus);
            score.IncreaseBonusCount();
            score.IncreaseBonusCount();
            Assert.True(score.HasAchievedBonus);
            Assert.Equal(2000, score.BonusScore);
            // Lives start at LifesMax and count 1000 each, as bonuses do: 2 bonuses give 2000.
            Assert.Equal(GameScore.LifesMax * 1000, score.LivesScore);
        }

        [Fact]
        public void PausedChangesAreNotReplayedUntilUnpausedWithNotify()
        {
            var score = new GameScore();
            var seen = new List<int>();
            score.OnScoreChanged += s => seen.Add(s.CoinCount);

            score.PauseNotifications();
            score.MaxCoins = 4;
            score.IncreaseCoinCount(2);
            score.UnPauseNotifications();
            // Changes made while paused are dropped on a plain unpause, not replayed.
            Assert.Empty(seen);

            score.PauseNotifications();
            score.IncreaseCoinCount();
            score.UnPauseNotifications(true);
            // Unpausing with true sends a single notification carrying the current state of 3
            // coins, not one per paused change.
            Assert.Equal(new[] { 3 }, seen);
        }

        static LevelTrick Trick(string name, int coins) => ScriptableObject.CreateInstance<LevelTrick>().Initialize(name, coins, 1000);

        [Fact]
        public void TrickCountsOnceAndItsPlaysCapAtThree()
        {
            var soap = Trick("soap", 2);
            var manager = new TrickManager(new List<LevelTrick> { soap, Trick("banana", 3) });
            Assert.Equal(2, manager.TrickCount);
            Assert.Equal(5, manager.CoinCountMax);
            // CoinCountMax is the sum of the tricks' coins, 2 + 3 = 5, and lookup by name ignores
            // case.
            Assert.Same(soap, manager.GetTrickByName("SOAP"));

            for (int i = 0; i < 5; i++) manager.IncreaseTrickCount(soap);
            Assert.Equal(1, manager.TricksDoneCount);
            // Five plays of one trick count it as done only once, and its play count stops at
            // PerTrickPlayCountMax.
            Assert.Equal(TrickManager.PerTrickPlayCountMax, soap.TimesPlayed);

            manager.Reset();
            Assert.Equal(0, manager.TricksDoneCount);
            Assert.Equal(0, soap.TimesPlayed);
        }

        [Fact]
        public void DummyTrickIsPlayedButNotCounted()
        {
            var dummy = ScriptableObject.CreateInstance<DummyTrick>().Initialize("laugh");
            var manager = new TrickManager(new List<LevelTrick> { dummy });
            manager.IncreaseTrickCount(dummy);
            // A dummy trick's plays are tracked, but it never adds to TricksDoneCount.
            Assert.Equal(0, manager.TricksDoneCount);
            Assert.Equal(1, dummy.TimesPlayed);
        }
    }
}
