/*
 * Checks that the shared Steam platform is initialized on creation. Starting the client must
 * settle at once without error and yield a signed-in, named user that matches Steam's own ID, and
 * rich presence must round-trip as the enum's name.
 */
using Assets.Platforms.Dalvevio.Platform.Commons;
using Assets.Platforms.Dalvevio.Promises;
using Xunit;

namespace Game.Tests
{
    [Collection("Platform")]
    public class SteamPlatformTests : IClassFixture<SaveFolder>
    {
        public SteamPlatformTests(SaveFolder saveFolder)
        {
            saveFolder.Use();
        }

        [Fact]
        public void StartsClientAndReportsUserAndPresence()
        {
            var platform = SteamPlatform.Instance;
            Assert.True(platform.SteamManager.Initialized);

            IPromise<Nothing> started = platform.StartClient();

            Assert.True(started.HasFinished);
            Assert.Null(started.Error);
            Assert.True(platform.IsClientStarted);
            Assert.True(platform.HasUser);
            Assert.True(platform.ActiveUser.IsSignedIn);
            Assert.False(string.IsNullOrEmpty(platform.ActiveUser.Name));
            Assert.Equal(new Dalvevio.Platform.SteamUser(Steamworks.SteamUser.GetSteamID()), platform.ActiveUser);

            // Presence is stored as the enum member's name, so reading it back gives that text.
            platform.CurrentPresence = RichPresence.LEVEL_PIANO.ToString();
            Assert.Equal("LEVEL_PIANO", platform.CurrentPresence);
        }
    }
}
