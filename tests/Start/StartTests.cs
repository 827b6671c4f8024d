using System;
using System.IO;
using SYDATO.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests.Start
{
    // The start's scenes run as the player runs them: scene 0 loads, the data is loaded or created,
    // the launch screen comes up, and a submit fed to Rewired opens the menu.
    [Collection("Host")]
    public class StartTests : IDisposable
    {
        readonly SaveFolder folder = new SaveFolder();

        public StartTests()
        {
            folder.Use();
            Host.Reset();
            PersistentData.Reset();
            SteamPlatform.ClearSteamStarted();
            Application.productName = "SYDATO";
        }

        public void Dispose()
        {
            Host.Reset();
            Application.productName = null;
            folder.Dispose();
        }

        [Fact]
        public void LaunchWritesOptionsAndSaveAndSubmitOpensTheMenu()
        {
            global::Start.Scenes.Register();
            Host.Run(60);

            string saves = Path.Combine(folder.Path, "SYDATO");
            Assert.True(File.Exists(Path.Combine(saves, PlatformController.SettingsFileName + ".json")));
            Assert.True(File.Exists(Path.Combine(saves, PlatformController.ProperSaveGameFileName + ".sav")));
            Assert.True(LaunchUI.Instance.IsLaunchScreenVisible);
            Assert.False(LaunchUI.Instance.IsMenuScreenVisible);

            var player = Rewired.ReInput.players.GetPlayer(0);
            player.SetButton(RewiredConsts.Action.MenuConfirm, true);
            Host.Run(1);
            player.SetButton(RewiredConsts.Action.MenuConfirm, false);
            Host.Run(30);

            Assert.True(LaunchUI.Instance.IsMenuScreenVisible);
            Assert.False(LaunchUI.Instance.IsLaunchScreenVisible);
        }
    }
}
