using System.IO;
using SYDATO.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests.Start
{
    // The start's scenes run as the player runs them: scene 0 loads, the data is loaded or created,
    // the launch screen comes up; a submit opens the menu, a cancel there goes back.
    [Collection("Host")]
    public class StartTests : StartSession
    {
        [Fact]
        public void LaunchWritesOptionsAndSaveAndSubmitAndCancelMoveBetweenLaunchAndMenu()
        {
            string log = Flow.FlowWorld.Log(() => Host.Run(60));
            Assert.DoesNotContain("no BusyIndicator found", log);
            Assert.NotNull(LaunchUI.Instance.GetComponentInChildren<SYDATO.Game.UI.BusyIndicator>(true));

            string saves = Path.Combine(Folder.Path, "SYDATO");
            Assert.True(File.Exists(Path.Combine(saves, PlatformController.SettingsFileName + ".json")));
            Assert.True(File.Exists(Path.Combine(saves, PlatformController.ProperSaveGameFileName + ".sav")));
            Assert.True(LaunchUI.Instance.IsLaunchScreenVisible);
            Assert.False(LaunchUI.Instance.IsMenuScreenVisible);

            Type("MenuConfirm");
            Assert.True(LaunchUI.Instance.IsMenuScreenVisible);
            Assert.False(LaunchUI.Instance.IsLaunchScreenVisible);

            Type("MenuCancel");
            Assert.True(LaunchUI.Instance.IsLaunchScreenVisible);
            Assert.False(LaunchUI.Instance.IsMenuScreenVisible);

            Type("MenuConfirm");
            Assert.True(LaunchUI.Instance.IsMenuScreenVisible);
        }
    }
}
