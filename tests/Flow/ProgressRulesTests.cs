/*
 * Each test builds plain objects (PlayedLevelStats, SaveGameData or TwoSeasons' sets) and checks
 * one rule by direct calls; level names match without regard to case, as the upper-case names
 * show.
 */
using SYDATO.Game;
using SYDATO.Game.Logic;
using UnityEngine;
using Xunit;
using static Game.Tests.Flow.FlowWorld;
using static Game.Tests.Level.LevelBuilder;

namespace Game.Tests.Flow
{
    // The rules the save and level-select jobs rest on: best values, sums, tutorial marks, set locks.
    public class ProgressRulesTests
    {
        public ProgressRulesTests()
        {
            Host.Reset();
        }

        [Fact]
        public void LevelStatsKeepOnlyTheBestValues()
        {
            var s = new PlayedLevelStats("level_a");
            // The setters keep the best value: coins and score only rise, and the solve time only
            // falls and ignores zero, so 7, 900 and 60 remain.
            s.MaxCoinsAchieved = 7;
            s.MaxCoinsAchieved = 3;
            s.MaxScoreAchieved = 900;
            s.MaxScoreAchieved = 100;
            s.MinSolveTime = 60f;
            s.MinSolveTime = 0f;
            s.MinSolveTime = 90f;
            Assert.Equal(7, s.MaxCoinsAchieved);
            Assert.Equal(900, s.MaxScoreAchieved);
            Assert.Equal(60f, s.MinSolveTime);

            var other = new PlayedLevelStats("LEVEL_A");
            other.IncreaseTimesPlayed();
            other.IncreaseTimesPlayed();
            other.MinSolveTime = 30f;
            // RefreshFrom takes LEVEL_A as the same level and returns true, giving TimesPlayed 2
            // and time 30 while coins stay 7; stats of another level give false.
            Assert.True(s.RefreshFrom(other));
            Assert.Equal(2, s.TimesPlayed);
            Assert.Equal(30f, s.MinSolveTime);
            Assert.Equal(7, s.MaxCoinsAchieved);
            Assert.False(s.RefreshFrom(new PlayedLevelStats("level_b")));
        }

        [Fact]
        public void SaveDataSumsOnlyTheNamedLevelsAndReplacesStatsByName()
        {
            var data = new SaveGameData();
            foreach (var (name, c, sc) in new[] { ("level_a", 5, 100), ("level_b", 7, 200), ("level_c", 9, 400) })
            {
                var s = new PlayedLevelStats(name) { MaxCoinsAchieved = c, MaxScoreAchieved = sc };
                data.SetPlayedLevelData(s);
            }
            // Stats named LEVEL_C replace level_c's entry, so there are still 3 entries and
            // level_c's coins and score are now 0.
            data.SetPlayedLevelData(new PlayedLevelStats("LEVEL_C"));
            Assert.Equal(3, data.LevelStatsCount);

            // Only the named levels count, level_a 5 + level_c 0 coins and 100 + 0 score, while
            // the totals take all three: 5 + 7 + 0 = 12 and 100 + 200 + 0 = 300.
            data.GetCoinsAndScoreSumsForLevels(out int coins, out int score, "level_a", "level_c");
            Assert.Equal(5, coins);
            Assert.Equal(100, score);
            data.GetTotalCoinsAndScore(out coins, out score);
            Assert.Equal(12, coins);
            Assert.Equal(300, score);
        }

        [Fact]
        public void ATutorialIsReportedCompletedOnlyAfterItWasMarked()
        {
            var data = new SaveGameData();
            // With false the call only reads; with true it marks and returns the earlier state, so
            // the first marking gives false and the next true.
            Assert.False(data.CheckTutorialCompleted(TutorialID.Collect, false));
            Assert.False(data.CheckTutorialCompleted(TutorialID.Collect, true));
            Assert.True(data.CheckTutorialCompleted(TutorialID.Collect, true));
            Assert.Single(data.GetCompletedTutorials());
            data.ClearCompletedTutorials();
            Assert.False(data.CheckTutorialCompleted(TutorialID.Collect, false));
        }

        [Fact]
        public void ASetUnlocksOnlyWithBothEnoughCoinsAndEnoughScore()
        {
            var seq = TwoSeasons();
            var second = seq.SecondSeason;
            // TwoSeasons' second set needs 15 coins and 100 score: 15 and 99 fails on score, 14
            // and 100 fails on coins, and only 15 and 100 unlocks.
            second.RefreshLockedState(15, 99);
            Assert.False(seq.IsLevelUnlocked("level_c"));
            second.RefreshLockedState(14, 100);
            Assert.False(seq.IsLevelUnlocked("level_c"));
            second.RefreshLockedState(15, 100);
            Assert.True(seq.IsLevelUnlocked("LEVEL_C"));
            Assert.False(seq.IsLevelUnlocked("level_x"));
            Assert.Equal(new[] { "level_c" }, seq.GetAllUnlockedLevelNames());
        }

        [Fact]
        public void TheNextLevelCrossesIntoTheNextSetAndEndsAfterTheLast()
        {
            var seq = TwoSeasons();
            // Null gives the first level, level_b leads into the next set, and the last level has
            // no next.
            Assert.Equal("level_a", seq.GetNextLevelName(null));
            Assert.Equal("level_c", seq.GetNextLevelName("LEVEL_B"));
            Assert.Null(seq.GetNextLevelName("level_c"));
            Assert.Equal("level_c", seq.LastLevelName);
            Assert.Same(seq.SecondSeason, seq.GetLevelSet("level_c"));
            // Level_Sofa_Night sanitizes to level_sofa: lower-cased, with its _Night part dropped.
            Assert.True(seq.FirstSeason.TrySanitizeSceneName("Level_Sofa_Night", out string scene));
            Assert.Equal("level_sofa", scene);
        }
    }
}
