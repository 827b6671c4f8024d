/*
 * Each test resets the host and calls Use on its own SaveFolder, which Dispose releases after a
 * second reset. It then launches the data controllers with FlowWorld.Launch and checks files,
 * loaded values, unlocks and the achievement lines that FlowWorld.Log captures. A further
 * Host.Reset and Launch inside a test stands for the next start, reading back what was written.
 * Level and Won build the LevelRoot and GameScore that ApplyGameEndScore takes.
 */
using System;
using System.IO;
using SYDATO.Game;
using SYDATO.Game.Logic;
using UnityEngine;
using Xunit;
using static Game.Tests.Flow.FlowWorld;
using static Game.Tests.Level.LevelBuilder;

namespace Game.Tests.Flow
{
    // Options and save loaded or created at start, the level end score saved and the locks refreshed,
    // and the achievements' rule side (UserDataController decides which ones a finished level earns).
    public class SaveFlowTests : IDisposable
    {
        readonly SaveFolder folder = new SaveFolder();

        public SaveFlowTests()
        {
            Host.Reset();
            folder.Use();
        }

        public void Dispose()
        {
            Host.Reset();
            folder.Dispose();
        }

        static LevelRoot Level(string name)
        {
            var go = new GameObject(name);
            // Left inactive, so LevelRoot's own start-up code never runs; ApplyGameEndScore gets
            // just its LevelName.
            go.SetActive(false);
            var root = go.AddComponent<LevelRoot>();
            root.LevelName = name;
            return root;
        }

        // The master scene's LogicController converts the score's logic ticks into seconds.
        static GameScore Won(int coins, int maxCoins)
        {
            new GameObject("logic").AddComponent<LogicController>();
            // Coins equal to MaxCoins make the win perfect, as level_b's 10 of 10 against
            // level_a's 8 of 10 shows below.
            var score = new GameScore { MaxCoins = maxCoins, GameTimeTicks = 1000 };
            score.CoinCount = coins;
            return score;
        }

        [Fact]
        public void StartCreatesOptionsAndSaveFilesAndTheNextStartReadsThemBack()
        {
            var seq = TwoSeasons();
            // With no files yet, the launch writes both and starts a save with one stats entry per
            // level, 3 here; the first set, needing 0 and 0, is open and the second is not.
            var udc = Launch(seq);
            Assert.True(udc.IsLoadingFinished);
            Assert.True(File.Exists(Path.Combine(SaveDir, "SYDATOSettings.json")));
            Assert.True(File.Exists(Path.Combine(SaveDir, "savegame.sav")));
            Assert.Equal(3, udc.CurrentSaveGameData.LevelStatsCount);
            Assert.True(seq.FirstSeason.IsUnlocked);
            Assert.False(seq.SecondSeason.IsUnlocked);

            udc.CurrentOptions.MusicVolume = 0.25f;
            udc.SaveGameOptions();
            udc.CurrentSaveGameData.HasWatchedIntro = true;
            udc.CurrentSaveGameData.CheckTutorialCompleted(TutorialID.Collect, true);
            udc.SaveSaveGameData();
            // A frame runs after the saves, before the reset that stands for quitting.
            Host.Step();

            Host.Reset();
            // A fresh sequence, so the checks below come from the files alone.
            udc = Launch(seq = TwoSeasons());
            Assert.True(udc.IsLoadingFinished);
            Assert.Equal(0.25f, udc.CurrentOptions.MusicVolume);
            Assert.True(udc.CurrentSaveGameData.HasWatchedIntro);
            Assert.True(udc.CurrentSaveGameData.CheckTutorialCompleted(TutorialID.Collect, false));
        }

        [Serializable]
        class NotASaveGame
        {
            /// <summary>
            /// The OnDeserialized callback below sets this static flag only if a formatter builds
            /// an instance.
            /// </summary>
            [NonSerialized] public static bool WasMade;
            [System.Runtime.Serialization.OnDeserialized]
            void Made(System.Runtime.Serialization.StreamingContext context) => WasMade = true;
        }

        // A save file holding another type makes none of it, and a new save is started.
        [Fact]
        public void ASaveFileOfAnotherTypeIsNotLoaded()
        {
            Directory.CreateDirectory(SaveDir);
            using (var file = File.Create(Path.Combine(SaveDir, "savegame.sav")))
#pragma warning disable SYSLIB0011
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new NotASaveGame());
#pragma warning restore SYSLIB0011
            // Cleared here, as a static flag outlives earlier tests.
            NotASaveGame.WasMade = false;
            var udc = Launch(TwoSeasons());
            Assert.True(udc.IsLoadingFinished);
            // The file's object is never deserialized, and a new save with all 3 level entries
            // takes its place.
            Assert.False(NotASaveGame.WasMade);
            Assert.Equal(3, udc.CurrentSaveGameData.LevelStatsCount);
        }

        [Fact]
        public void ASettingsFileHoldingNoOptionsLoadsTheDefaults()
        {
            Directory.CreateDirectory(SaveDir);
            // The file holds the JSON literal null as UTF-16 bytes, so no options object comes
            // from it and the default MusicVolume of 0.75 is used.
            File.WriteAllBytes(Path.Combine(SaveDir, "SYDATOSettings.json"), System.Text.Encoding.Unicode.GetBytes("null"));
            var udc = Launch(TwoSeasons());
            Assert.True(udc.IsLoadingFinished);
            Assert.Equal(0.75f, udc.CurrentOptions.MusicVolume);
        }

        [Fact]
        public void ClearingTutorialsBeforeAnySaveDataClearsTheSessionOnes()
        {
            // Woken but not yet started, the controller has no save data; clearing tutorials then clears the session's.
            var go = new GameObject("data");
            go.SetActive(false);
            var udc = go.AddComponent<UserDataController>();
            Set(udc, "_levelSetSequence", TwoSeasons());
            go.SetActive(true);
            udc.CheckTutorialCompleted(TutorialID.Alert, true);
            udc.ClearCompletedTutorials();
            Assert.False(udc.CheckTutorialCompleted(TutorialID.Alert, false));
        }

        [Fact]
        public void AWonLevelIsSavedAndUnlocksTheNextSeason()
        {
            var seq = TwoSeasons();
            var udc = Launch(seq);
            string log = Log(() =>
            {
                // The two wins bring 18 coins, past the second set's 15, and the unlock below
                // shows the score reaching its 100 too; level_c is not won, so AllThatsWell is not
                // earned.
                udc.ApplyGameEndScore(Level("level_a"), Won(8, 10), true);
                udc.ApplyGameEndScore(Level("level_b"), Won(10, 10), true);
                Host.Step();
            });

            Assert.True(seq.SecondSeason.IsUnlocked);
            Assert.True(seq.IsLevelUnlocked("level_c"));
            Assert.Contains("triggering achievement 'Pilot'", log);
            Assert.Contains("triggering achievement 'SecondSeason'", log);
            Assert.Contains("triggering achievement 'FirstStrike'", log);
            Assert.Contains("triggering achievement 'Finale'", log);
            Assert.DoesNotContain("AllThatsWell", log);

            // What was written is what the next start reads.
            Host.Reset();
            // A fresh sequence again, so IsUnlocked below is set from the loaded save.
            udc = Launch(seq = TwoSeasons());
            var b = udc.GetPlayedLevelStats("level_b");
            Assert.Equal(1, b.TimesSolved);
            Assert.Equal(1, b.TimesPerfect);
            Assert.Equal(10, b.MaxCoinsAchieved);
            Assert.Equal(0, udc.GetPlayedLevelStats("level_a").TimesPerfect);
            Assert.True(seq.SecondSeason.IsUnlocked);
        }

        [Fact]
        public void ALostLevelCountsAsPlayedOnlyAndEarnsNothing()
        {
            var seq = TwoSeasons();
            var udc = Launch(seq);
            // The empty GameScore and false win flag add one play only: no solve, no first-level
            // completion and no achievement line.
            string log = Log(() => udc.ApplyGameEndScore(Level("level_a"), new GameScore(), false));
            var a = udc.GetPlayedLevelStats("level_a");
            Assert.Equal(1, a.TimesPlayed);
            Assert.Equal(0, a.TimesSolved);
            Assert.False(udc.IsFirstLevelCompleted);
            Assert.DoesNotContain("triggering achievement", log);
        }

        [Fact]
        public void WinningTheLastLevelOfAllSeasonsEarnsTheFinalAchievements()
        {
            // Four one-level sets, each needing 0 coins and 0 score, so every win unlocks the next
            // set in turn.
            var seq = Sequence((new[] { "level_a" }, 0, 0), (new[] { "level_b" }, 0, 0), (new[] { "level_c" }, 0, 0), (new[] { "level_d" }, 0, 0));
            var udc = Launch(seq);
            string log = Log(() =>
            {
                foreach (string l in new[] { "level_a", "level_b", "level_c", "level_d" })
                    udc.ApplyGameEndScore(Level(l), Won(1, 1), true);
            });
            Assert.True(udc.IsLastLevelCompleted);
            // Winning every level of every set logs the later season and strike achievements along
            // with the final ones.
            foreach (string a in new[] { "ThirdSeason", "FourthSeason", "SecondStrike", "ThirdStrike", "HomeRun", "AllThatsWell", "PrankMaster" })
                Assert.Contains("triggering achievement '" + a + "'", log);
        }
    }
}
