using System.IO;
using System.Text;
using SYDATO.Game;
using SYDATO.Game.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Start
{
    // Options, language and input device on the start's menu, by typed presses: setup holds the language, game setup,
    // audio setup, controller help and reset; extras end with reset save games.
    [Collection("Host")]
    public class OptionsMenuTests : StartSession
    {
        static GameOptions SavedOptions() =>
            new GameOptions(File.ReadAllText(Path.Combine(Flow.FlowWorld.SaveDir, PlatformController.SettingsFileName + ".json"), Encoding.Unicode));

        [Fact]
        public void J21_AudioAndGameSetupChangesAreSavedOnLeavingTheirPanels()
        {
            OpenMenu();
            Type("MenuNavStickY -1", "MenuConfirm");
            Down(2);
            // Audio setup: mute the master, go to its slider and lower it a step.
            Type("MenuConfirm", "MenuConfirm", "MenuNavStickX 1", "MenuNavStickX -1");
            Assert.True(GameAudioPlayer.IsMasterMixerMuted);
            Assert.Equal(0.5f, GameAudioPlayer.MasterVolume, 3);
            Type("MenuCancel");
            Assert.True(SavedOptions().MasterMute);
            Assert.Equal(0.5f, SavedOptions().MasterVolume, 3);

            // Game setup: the trick cam off.
            Type("MenuNavStickY 1", "MenuConfirm", "MenuConfirm", "MenuCancel");
            Assert.False(SavedOptions().AutoTrickCam);
            Assert.True(SavedOptions().MasterMute);
        }

        [Fact]
        public void J21_TheResetPromptRestoresDefaultOptionsOnlyOnOk()
        {
            OpenMenu();
            UserDataController.Instance.CurrentOptions.MusicVolume = 0.1f;
            UserDataController.Instance.SaveGameOptions();
            Type("MenuNavStickY -1", "MenuConfirm");
            Down(4);
            Type("MenuConfirm");
            AssertPrompt("Reset setup", "Restore the default settings?");
            Type("MenuCancel");
            Assert.False(UIControllerBase.IsAnyMessageBoxOpen);
            Assert.Equal(0.1f, SavedOptions().MusicVolume);

            Type("MenuConfirm", "MenuConfirm");
            Assert.False(UIControllerBase.IsAnyMessageBoxOpen);
            Assert.Equal(new GameOptions().MusicVolume, UserDataController.Instance.CurrentOptions.MusicVolume);
            Assert.Equal(new GameOptions().MusicVolume, SavedOptions().MusicVolume);
        }

        // OK resets the save; the one press does not also press the entry selected again behind the box.
        [Fact]
        public void J21_ResetSaveGamesAsksFirstAndOkStartsANewSave()
        {
            OpenMenu();
            UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro = true;
            Down(2);
            Type("MenuConfirm");
            Down(2);
            Type("MenuConfirm");
            AssertPrompt("Reset save games", "Delete all progress and start a new save game?");
            Type("MenuCancel");
            Assert.False(UIControllerBase.IsAnyMessageBoxOpen);
            Assert.True(UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro);

            Type("MenuConfirm", "MenuConfirm");
            Assert.False(UIControllerBase.IsAnyMessageBoxOpen);
            Assert.False(UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro);
            Restart();
            OpenMenu();
            Assert.False(UserDataController.Instance.CurrentSaveGameData.HasWatchedIntro);
        }

        [Fact]
        public void J28_ALanguageChosenOnSetupRelabelsTheMenuAndIsSaved()
        {
            var menu = OpenMenu();
            Type("MenuNavStickY -1", "MenuConfirm", "MenuNavStickX 1");
            Assert.Equal("Deutsch", Object.FindObjectOfType<LanguageButtonHandler>().GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Contains(menu.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), label => label.text == "Abbrechen");
            // Reset setup asks in German.
            Down(4);
            Type("MenuConfirm");
            AssertPrompt("Einstellungen zurücksetzen", "Die Standardeinstellungen wiederherstellen?");
            Type("MenuCancel");

            Type("MenuCancel");
            Assert.Equal("de", SavedOptions().LanguageCode);
        }

        // With the host's pad beside the keyboard, game setup offers the switch; OK goes back to the launch screen.
        [Fact]
        public void J29_SwitchingControlsAsksThenShowsTheLaunchScreen()
        {
            OpenMenu();
            Type("MenuNavStickY -1", "MenuConfirm", "MenuNavStickY -1", "MenuConfirm");
            Down(2);
            Type("MenuConfirm");
            Assert.True(UIControllerBase.IsAnyMessageBoxOpen);
            AssertPrompt("Switch controls", "Switch the controls and return to the launch screen?");

            Type("MenuConfirm");
            Assert.False(UIControllerBase.IsAnyMessageBoxOpen);
            Assert.True(LaunchUI.Instance.IsLaunchScreenVisible);
            Assert.False(LaunchUI.Instance.IsMenuScreenVisible);
        }
    }
}
