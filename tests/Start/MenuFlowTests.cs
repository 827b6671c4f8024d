using System.Collections.Generic;
using System.Linq;
using Assets.Platforms.Dalvevio.Platform.Commons;
using SYDATO.Game;
using SYDATO.Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Start
{
    // The main menu, entering the master scene, the platform, credits and the intro through the
    // start's launch and master scenes, by typed presses as the start feeds them (the menu opens
    // with "start game" selected; moves go down the list).
    [Collection("Host")]
    public class MenuFlowTests : StartSession
    {
        static SubMenuPanel Panel(MenuScreen menu, string name) =>
            menu.GetComponentsInChildren<SubMenuPanel>(true).Single(p => p.name == name);

        [Fact]
        public void J4_ExtrasOpensItsPanelAndCancelBacksUpToTheMainMenu()
        {
            var menu = OpenMenu();
            Down(2);
            Type("MenuConfirm");
            Assert.True(Panel(menu, "ExtrasPanel").IsVisible);
            Assert.False(Panel(menu, "MainMenuPanel").IsVisible);

            Type("MenuCancel");
            Assert.True(Panel(menu, "MainMenuPanel").IsVisible);
            Assert.False(Panel(menu, "ExtrasPanel").IsVisible);
        }

        [Fact]
        public void J25_CreditsScrollThenCloseBackToExtras()
        {
            var menu = OpenMenu();
            Down(2);
            Type("MenuConfirm", "MenuConfirm");
            var credits = Panel(menu, "CreditsPanel");
            Assert.True(credits.IsVisible);

            var scroll = credits.GetComponent<UnityEngine.UI.ScrollRect>();
            Host.Run(120);
            Assert.InRange(scroll.verticalNormalizedPosition, 0.01f, 1f);

            Host.Run(900);
            Assert.Equal(0f, scroll.verticalNormalizedPosition);
            Assert.False(credits.IsVisible);
            Assert.True(Panel(menu, "ExtrasPanel").IsVisible);
        }

        [Fact]
        public void J26_IntroFromExtrasPlaysTheVideoAndReturnsToExtras()
        {
            var menu = OpenMenu();
            Down(2);
            Type("MenuConfirm", "MenuNavStickY -1", "MenuConfirm");
            Assert.True(VideoScreen.IsPlaying);
            Assert.True(Panel(menu, "VideoPanel").IsVisible);

            // The intro clip runs 3 s.
            Host.Run(180);
            Assert.False(VideoScreen.IsPlaying);
            Assert.False(Panel(menu, "VideoPanel").IsVisible);
            Assert.True(Panel(menu, "ExtrasPanel").IsVisible);
        }

        // Exit to desktop asks first and cancel stays; the host's quit asks too; OK quits.
        [Fact]
        public void J24_ExitAsksFirstAndQuitsOnlyOnOk()
        {
            OpenMenu();
            Down(3);
            Type("MenuConfirm");
            Assert.True(UIControllerBase.IsAnyMessageBoxOpen);
            AssertPrompt("Exit to desktop", "Do you really want to quit the game?");
            Type("MenuCancel");
            Assert.False(UIControllerBase.IsAnyMessageBoxOpen);

            Application.Quit();
            Host.Run(30);
            Assert.True(UIControllerBase.IsAnyMessageBoxOpen);
            Type("MenuCancel");
            Assert.False(Host.QuitRequested);

            Type("MenuConfirm", "MenuConfirm");
            Assert.True(Host.QuitRequested);
        }

        // The user switch: the launch screen comes back while the user's data loads again, and leads to the menu.
        [Fact]
        public void J24_AUserSwitchShowsTheLaunchScreenAndReloadsTheUsersData()
        {
            OpenMenu();
            string log = Flow.FlowWorld.Log(() =>
            {
                PlatformController.Instance.SwitchUser(true);
                Host.Run(60);
            });
            Assert.True(LaunchUI.Instance.IsLaunchScreenVisible);
            Assert.Contains("UserDataController: loaded SaveGameData", log);
            Assert.True(UserDataController.Instance.IsLoadingFinished);
            Type("MenuConfirm");
            Assert.True(LaunchUI.Instance.IsMenuScreenVisible);
        }

        // The platform's notifications: the platform raises two errors; the first shows at once in the launch
        // scene, the second waits in the queue until Ok closes the first, then the next Update shows it.
        [Fact]
        public void J24_PlatformNotificationsQueueAndOkConfirmsEachInTurn()
        {
            OpenMenu();
            var confirmed = new List<PlatformError>();
            PlatformController.Platform.ShowNotification(PlatformError.StorageCorrupted, () => confirmed.Add(PlatformError.StorageCorrupted));
            PlatformController.Platform.ShowNotification(PlatformError.SavegameError, () => confirmed.Add(PlatformError.SavegameError));
            Host.Run(1);
            Assert.True(PlatformController.Instance.IsPlatformNotificationVisible());
            Assert.Same(LaunchUI.Instance, UIControllerBase.Instance);
            Assert.True(UIControllerBase.IsAnyMessageBoxOpen);

            Type("MenuConfirm");
            Assert.Equal(new[] { PlatformError.StorageCorrupted }, confirmed);
            Assert.True(UIControllerBase.IsAnyMessageBoxOpen);

            Type("MenuConfirm");
            Assert.Equal(new[] { PlatformError.StorageCorrupted, PlatformError.SavegameError }, confirmed);
            Assert.False(UIControllerBase.IsAnyMessageBoxOpen);
            Assert.False(PlatformController.Instance.IsPlatformNotificationVisible());
        }

        // The first start: the first level's scene is found by name, loaded beside the master
        // scene and its root moved there; starting it first plays the intro for its clip's length,
        // then the level starts; the intro is saved as watched.
        [Fact]
        public void J5_StartGameLoadsTheFirstLevelAndItsFirstStartPlaysTheIntroOnce()
        {
            SceneManager.RegisterScene("level_aboard", () => new GameObject("level_aboard").AddComponent<LevelRoot>().LevelName = "level_aboard");
            OpenMenu();
            Type("MenuConfirm");
            Host.Run(60);

            Assert.Equal(global::Start.Scenes.MasterScene, SceneManager.GetActiveScene().name);
            Assert.Single(SceneManager.GetActiveScene().GetRootGameObjects(), go => go.GetComponent<LevelRoot>() != null);
            Assert.False(SceneManager.GetSceneByName("level_aboard").isLoaded);
            var loading = Object.FindObjectOfType<LevelLoadingScreen>();
            Assert.True(loading.IsVisible);
            Assert.False(UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro);

            Type("MenuConfirm");
            Assert.True(VideoScreen.IsPlaying);
            Host.Run(140);
            Assert.True(VideoScreen.IsPlaying);
            string log = Flow.FlowWorld.Log(() => Host.Run(20));
            Assert.False(VideoScreen.IsVisible);
            Assert.Contains("SceneController: Player started Level level_aboard", log);

            Restart();
            OpenMenu();
            Assert.True(UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro);
        }
    }
}
