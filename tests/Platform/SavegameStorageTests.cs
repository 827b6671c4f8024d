/*
 * Runs one savegame through the Steam platform's file storage: setup, write, read back, list and
 * delete. Each promise here settles before the assertion that follows it, so plain flags and
 * locals capture the results.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Platforms.Dalvevio.Platform.Commons;
using Assets.Platforms.Dalvevio.Timing;
using Xunit;

namespace Game.Tests
{
    [Collection("Platform")]
    public class SavegameStorageTests : IClassFixture<SaveFolder>
    {
        readonly SaveFolder mSaveFolder;

        public SavegameStorageTests(SaveFolder saveFolder)
        {
            mSaveFolder = saveFolder;
            // Sets XDG_CONFIG_HOME to the fixture's folder; the check that the storage path starts
            // with that folder relies on this.
            saveFolder.Use();
        }

        [Fact]
        public void WritesReadsListsAndDeletesASavegame()
        {
            ISavegameStorage storage = SteamPlatform.Instance.CreateSavegameStorage(new UpdateDispatcher(true));
            Assert.IsType<FileSavegameStorage>(storage);
            Assert.StartsWith(mSaveFolder.Path, Assets.Platforms.Dalvevio.Platform.Steam.Platform.SavegameStoragePath);

            bool ready = false;
            // User storage is initialized only after Instantiate has settled, and ready flips only
            // when both have.
            storage.Instantiate().Then(_ => storage.InitializeUserStorage().Then(__ => ready = true));
            Assert.True(ready);

            // Includes 250 so that a byte above 127 must also survive the round trip.
            var bytes = new byte[] { 1, 2, 3, 250 };
            bool written = false;
            storage.Write(new StorageParams { Path = "slot1", Title = "Savegame" }, new MemoryStream(bytes)).Then(_ => written = true);
            Assert.True(written);
            Assert.True(storage.Exists("slot1"));

            byte[] read = null;
            storage.Read("slot1").Then(p =>
            {
                using (var stream = p.Value)
                using (var copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    read = copy.ToArray();
                }
            });
            Assert.Equal(bytes, read);

            IEnumerable<string> listed = null;
            storage.GetAvailableSavegames().Then(p => listed = p.Value);
            // The listing holds full paths, so only the file names are compared; the storage keeps
            // slot1 as slot1.jars.
            Assert.Equal(new[] { "slot1.jars" }, listed.Select(Path.GetFileName));

            bool deleted = false;
            storage.Delete("slot1").Then(_ => deleted = true);
            Assert.True(deleted);
            Assert.False(storage.Exists("slot1"));
            // The listing is requested again after the delete, so an empty result reflects the
            // state after it.
            storage.GetAvailableSavegames().Then(p => listed = p.Value);
            Assert.Empty(listed);
        }
    }
}
