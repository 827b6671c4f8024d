/*
 * Drives one achievement from trigger to Steam's stored stats through the shared Steam platform.
 * The test starts the client, builds savegame and achievement storage, waits on the storage's
 * initialize promise, then creates the achievement system by reflection from those two storages.
 * Triggering the pilot achievement and running one platform update raises the pilot stat by one,
 * read back after a fresh stats request. Last, a second system of the same type is loaded over an
 * empty achievements file and synced.
 */
using System;
using Assets.Platforms.Dalvevio.Achievements;
using Assets.Platforms.Dalvevio.Platform.Commons;
using Assets.Platforms.Dalvevio.Time;
using Assets.Platforms.Dalvevio.Timing;
using Xunit;

namespace Game.Tests
{
    [Collection("Platform")]
    public class AchievementTests : IClassFixture<SaveFolder>
    {
        public AchievementTests(SaveFolder saveFolder)
        {
            // Points XDG_CONFIG_HOME at this class's own folder, so the save paths the game
            // derives from ApplicationData resolve inside it.
            saveFolder.Use();
        }

        [Fact]
        public void TriggeredAchievementReachesSteamStoredStats()
        {
            var platform = SteamPlatform.Instance;
            platform.StartClient();
            var savegames = platform.CreateSavegameStorage(new UpdateDispatcher(true));
            var storage = platform.CreateAchievementStorage();
            bool initialized = false;
            // The promise settles inside Initialize here, so the flag is already set when the next
            // line checks it.
            storage.Initialize().Then(_ => initialized = true);
            Assert.True(initialized);
            Assert.True(storage.IsEnabled);

            // AchievementSystem is internal to the game; PlatformController builds it the same way.
            var system = (IAchievementSystem)Activator.CreateInstance(
                typeof(AnAchievement).Assembly.GetType("Assets.Platforms.Dalvevio.Achievements.AchievementSystem"), storage, savegames);
            system.Load();
            var pilot = new PilotAchievement(storage);
            Assert.Equal(AchievementState.InProgress, storage.GetAchievementState(pilot));
            Steamworks.SteamUserStats.GetStat(pilot.SteamStatName, out int before);

            system.TriggerAchievement(AchievementShort.Pilot);
            platform.Update(new DeltaTime(0f, 0f));

            // Fetch the stats again, as Steam would after a restart, to read what was stored.
            Assert.True(Steamworks.SteamUserStats.RequestCurrentStats());
            Assert.True(Steamworks.SteamUserStats.GetStat(pilot.SteamStatName, out int after));
            Assert.Equal(before + 1, after);

            // With an achievements file saved, loading it and then syncing on going online does not throw.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Assets.Platforms.Dalvevio.Platform.Steam.Platform.SavegameStoragePath, "Achievements.json"), "{}");
            var loaded = (IAchievementSystem)Activator.CreateInstance(system.GetType(), storage, savegames);
            loaded.Load();
            loaded.UpdateAllAchievements();
        }
    }
}
