using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Platforms.Dalvevio.Platform.Commons;
using SYDATO.Game;
using SYDATO.Game.Logic;
using SYDATO.Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Start
{
    // J4, J5, J24, J25, J26 through the start's launch and master scenes: the menu is clicked as a
    // mouse player clicks it, and Rewired actions are fed as the pad sends them.
    [Collection("Host")]
    public class MenuFlowTests : IDisposable
    {
        readonly SaveFolder folder = new SaveFolder();
        readonly Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);

        public MenuFlowTests()
        {
            folder.Use();
            Restart();
        }

        public void Dispose()
        {
            Host.Reset();
            Application.productName = null;
            folder.Dispose();
        }

        // A fresh session as the player starts one; the save folder stays.
        void Restart()
        {
            Host.Reset();
            PersistentData.Reset();
            SteamPlatform.ClearSteamStarted();
            VideoScreen.OnVideoFinished = null;
            Application.productName = "SYDATO";
        }

        MenuScreen OpenMenu()
        {
            global::Start.Scenes.Register();
            Host.Run(60);
            Press(RewiredConsts.Action.MenuConfirm);
            Assert.True(LaunchUI.Instance.IsMenuScreenVisible);
            return UnityEngine.Object.FindObjectOfType<MenuScreen>();
        }

        void Press(int action)
        {
            pad.SetButton(action, true);
            Host.Run(1);
            pad.SetButton(action, false);
            Host.Run(30);
        }

        static void Click(string name, int frames = 30)
        {
            EventSystem.current.SendPointerClick(UnityEngine.Object.FindObjectsOfType<MenuEventTrigger>().Single(b => b.name == name).gameObject);
            Host.Run(frames);
        }

        static SubMenuPanel Panel(MenuScreen menu, string name) =>
            menu.GetComponentsInChildren<SubMenuPanel>(true).Single(p => p.name == name);

        [Fact]
        public void J4_ExtrasOpensItsPanelAndCancelBacksUpToTheMainMenu()
        {
            var menu = OpenMenu();
            Click("Extras");
            Assert.True(Panel(menu, "ExtrasPanel").IsVisible);
            Assert.False(Panel(menu, "MainMenuPanel").IsVisible);

            Press(RewiredConsts.Action.MenuCancel);
            Assert.True(Panel(menu, "MainMenuPanel").IsVisible);
            Assert.False(Panel(menu, "ExtrasPanel").IsVisible);
        }

        [Fact]
        public void J25_CreditsScrollThenCloseBackToExtras()
        {
            var menu = OpenMenu();
            Click("Extras");
            Click("Credits");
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
            Click("Extras");
            Click("Intro", 0);
            Assert.True(VideoScreen.IsPlaying);
            Assert.True(Panel(menu, "VideoPanel").IsVisible);

            // The intro's clip runs 3 s.
            Host.Run(210);
            Assert.False(VideoScreen.IsPlaying);
            Assert.False(Panel(menu, "VideoPanel").IsVisible);
            Assert.True(Panel(menu, "ExtrasPanel").IsVisible);
        }

        [Fact]
        public void J24_QuitAsksFirstAndQuitsOnOk()
        {
            OpenMenu();
            Application.Quit();
            Host.Run(30);
            Assert.False(Host.QuitRequested);
            Assert.True(UIControllerBase.IsAnyMessageBoxOpen);

            Press(RewiredConsts.Action.MenuConfirm);
            Assert.True(Host.QuitRequested);
        }

        // J24's notifications: the platform raises two errors; the first shows at once in the launch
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

            Press(RewiredConsts.Action.MenuConfirm);
            Assert.Equal(new[] { PlatformError.StorageCorrupted }, confirmed);
            Assert.True(UIControllerBase.IsAnyMessageBoxOpen);

            Press(RewiredConsts.Action.MenuConfirm);
            Assert.Equal(new[] { PlatformError.StorageCorrupted, PlatformError.SavegameError }, confirmed);
            Assert.False(UIControllerBase.IsAnyMessageBoxOpen);
            Assert.False(PlatformController.Instance.IsPlatformNotificationVisible());
        }

        // J5 and J26's first start: the first level's scene is found by name, loaded beside the master
        // scene and its root moved there; starting it first plays the intro, which is saved as watched.
        [Fact]
        public void J5_StartGameLoadsTheFirstLevelAndItsFirstStartPlaysTheIntroOnce()
        {
            global::Start.Scenes.Register();
            SceneManager.RegisterScene("level_aboard", () =>
            {
                var go = new GameObject("level_aboard");
                go.AddComponent<LevelRoot>().LevelName = "level_aboard";
            });
            OpenMenu();
            Click("StartGame");
            Host.Run(60);

            Assert.Equal(global::Start.Scenes.MasterScene, SceneManager.GetActiveScene().name);
            Assert.Single(SceneManager.GetActiveScene().GetRootGameObjects(), go => go.GetComponent<LevelRoot>() != null);
            Assert.False(SceneManager.GetSceneByName("level_aboard").isLoaded);
            var loading = UnityEngine.Object.FindObjectOfType<LevelLoadingScreen>();
            Assert.True(loading.IsVisible);
            Assert.False(UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro);

            loading.OnStartGameButtonPressed();
            Assert.True(VideoScreen.IsPlaying);

            Restart();
            OpenMenu();
            Assert.True(UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro);
        }
    }
}
