using System;
using System.IO;
using System.Text;
using SYDATO.Game;
using SYDATO.Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Flow.FlowWorld;
using static Game.Tests.Level.LevelBuilder;

namespace Game.Tests.Flow
{
    // J21: options changed on the audio panel are saved when the panel closes; the reset prompt's OK restores defaults.
    public class OptionsFlowTests : IDisposable
    {
        readonly SaveFolder folder = new SaveFolder();
        readonly UserDataController udc;

        public OptionsFlowTests()
        {
            Host.Reset();
            folder.Use();
            udc = Launch(TwoSeasons());
        }

        public void Dispose()
        {
            Host.Reset();
            folder.Dispose();
        }

        static GameOptions SavedOptions() =>
            new GameOptions(File.ReadAllText(Path.Combine(SaveDir, PlatformController.SettingsFileName + ".json"), Encoding.Unicode));

        [Fact]
        public void AVolumeMovedOnTheAudioPanelIsWrittenWhenThePanelCloses()
        {
            var go = new GameObject("audio");
            go.SetActive(false);
            var panel = go.AddComponent<AudioOptionsPanel>();
            Set(panel, "hideAtStart", false);
            Slider music = null;
            foreach (string name in new[] { "master", "effects", "music" })
            {
                var toggle = Child(go, name).AddComponent<Toggle>();
                var slider = Child(toggle.gameObject, "slider").AddComponent<Slider>();
                slider.targetGraphic = slider.gameObject.AddComponent<Image>();
                Set(panel, name + "VolumeControl", toggle);
                music = slider;
            }
            go.SetActive(true);
            Host.Step();
            Assert.Equal(udc.CurrentOptions.MusicVolume, music.value);

            music.value = 0.3f;
            panel.Hide();

            Assert.Equal(0.3f, udc.CurrentOptions.MusicVolume);
            Assert.Equal(0.3f, SavedOptions().MusicVolume);
        }

        [Fact]
        public void TheResetPromptRestoresDefaultOptionsOnlyOnOk()
        {
            MessageBoxUI();
            udc.CurrentOptions.MusicVolume = 0.1f;
            udc.SaveGameOptions();

            Cancel(udc.DisplayResetOptionsPrompt());
            Assert.Equal(0.1f, SavedOptions().MusicVolume);

            GameOptions announced = null;
            udc.OnGameOptionsChanged += o => announced = o;
            Submit(udc.DisplayResetOptionsPrompt());
            Assert.Equal(new GameOptions().MusicVolume, udc.CurrentOptions.MusicVolume);
            Assert.Same(udc.CurrentOptions, announced);
            Assert.Equal(new GameOptions().MusicVolume, SavedOptions().MusicVolume);
        }
    }
}
