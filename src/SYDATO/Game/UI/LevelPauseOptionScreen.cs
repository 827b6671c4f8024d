/*
 * Drives the pause-menu options panel: an auto trick cam toggle, plus three mute toggles that each
 * have a volume slider beneath them. Toggle and slider changes are applied live to
 * GameAudioPlayer's static mixer settings, and each one marks the panel as modified. OnEnable
 * subscribes to UserDataController's option changes and fills the panel from the current options.
 * On disable, a modified panel is turned into a new GameOptions and saved. Cancel returns to the
 * pause screen.
 */
using SYDATO.Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
    public class LevelPauseOptionScreen : ScreenHandler
    {
        [Space]
        [SerializeField]
        private Toggle trickCamToggle;

        [SerializeField]
        private Toggle masterVolumeControl;

        [SerializeField]
        private Toggle effectsVolumeControl;

        [SerializeField]
        private Toggle musicVolumeControl;

        private bool hasBeenModified;

        /// <summary>
        /// The slider is looked up on every access, including inactive children under the toggle,
        /// and the first match is returned.
        /// </summary>
        protected Slider MasterSlider
        {
            get { return masterVolumeControl.GetComponentInChildren<Slider>(true); }
        }
        protected Slider EffectsSlider
        {
            get { return effectsVolumeControl.GetComponentInChildren<Slider>(true); }
        }
        protected Slider MusicSlider
        {
            get { return musicVolumeControl.GetComponentInChildren<Slider>(true); }
        }


        protected override void Awake()
        {
            base.Awake();

            // subscribe to value changes of our toggle fields
            if (masterVolumeControl.onValueChanged.GetPersistentEventCount() == 0)
            {
                // Code listeners are only added when the Inspector has no persistent listener on
                // the event, so one change is not handled twice.
                masterVolumeControl.onValueChanged.AddListener((bool a) => HandleToggleValueChanged(masterVolumeControl));
            }

            if (effectsVolumeControl.onValueChanged.GetPersistentEventCount() == 0)
            {
                effectsVolumeControl.onValueChanged.AddListener((bool a) => HandleToggleValueChanged(effectsVolumeControl));
            }

            if (musicVolumeControl.onValueChanged.GetPersistentEventCount() == 0)
            {
                musicVolumeControl.onValueChanged.AddListener((bool a) => HandleToggleValueChanged(musicVolumeControl));
            }

            // Every Slider under this screen is wired up, including inactive ones.
            // HandleSliderMoved matches the three volume sliders and only marks the panel modified
            // for any other slider.
            var volSliders = GetComponentsInChildren<Slider>(true);
            foreach (var volSlider in volSliders)
            {
                if (volSlider.onValueChanged.GetPersistentEventCount() == 0)
                {
                    // Each lambda captures the slider from its own loop iteration, so it reports
                    // the slider that actually moved.
                    volSlider.onValueChanged.AddListener((float a) => HandleSliderMoved(volSlider));
                }
            }

            if (trickCamToggle.onValueChanged.GetPersistentEventCount() == 0)
            {
                trickCamToggle.onValueChanged.AddListener((bool a) => HandleToggleValueChanged(trickCamToggle));
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // let the panel listen for changes so we can update it from anywhere
            if (UserDataController.HasInstance)
            {
                UserDataController.Instance.OnGameOptionsChanged -= RefreshPanelFromOptions;
                UserDataController.Instance.OnGameOptionsChanged += RefreshPanelFromOptions;
                // The panel is filled immediately so it shows the stored options as soon as it
                // opens.
                RefreshPanelFromOptions(UserDataController.Instance.CurrentOptions);
            }

            // This reset comes after the refresh, because setting toggles and sliders there can
            // fire the change handlers, which set the flag.
            hasBeenModified = false;
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            // stop listening for option changes
            if (UserDataController.HasInstance)
            {
                // The screen stops listening before the panel's values are written back to
                // CurrentOptions below.
                UserDataController.Instance.OnGameOptionsChanged -= RefreshPanelFromOptions;

                // make sure to store the values in the gamesettings if something changed within the panel
                if (hasBeenModified)
                {
                    // Options are only rebuilt and saved when some toggle or slider changed while
                    // the panel was open.
                    UserDataController.Instance.CurrentOptions = CreateOptionsFromPanel();
                    UserDataController.Instance.SaveGameOptions();
                }
            }
        }

        /// <summary>
        /// A toggle that is on means that channel is muted. Setting isOn runs the change handler,
        /// which updates the mixer.
        /// </summary>
        public void SetMasterMute(bool flag)
        {
            masterVolumeControl.isOn = flag;
        }

        public void SetEffectsMute(bool flag)
        {
            effectsVolumeControl.isOn = flag;
        }

        public void SetMusicMute(bool flag)
        {
            musicVolumeControl.isOn = flag;
        }

        public void ToggleMasterMute()
        {
            masterVolumeControl.isOn = !masterVolumeControl.isOn;
        }

        public void ToggleEffectsMute()
        {
            effectsVolumeControl.isOn = !effectsVolumeControl.isOn;
        }

        public void ToggleMusicMute()
        {
            musicVolumeControl.isOn = !musicVolumeControl.isOn;
        }

        public void SetMasterVolume(float volume)
        {
            MasterSlider.value = volume;
        }

        public void SetEffectsVolume(float volume)
        {
            EffectsSlider.value = volume;
        }

        public void SetMusicVolume(float volume)
        {
            MusicSlider.value = volume;
        }

        /// <summary>
        /// Muting a channel hides its slider's target graphic and sets the matching mixer mute flag
        /// when an audio player exists. Every toggle, including the trick cam toggle, marks the
        /// panel as modified.
        /// </summary>
        public void HandleToggleValueChanged(Toggle toggle)
        {
            if (toggle == masterVolumeControl)
            {
                MasterSlider.targetGraphic.enabled = !toggle.isOn;
                if (GameAudioPlayer.HasInstance)
                {
                    GameAudioPlayer.IsMasterMixerMuted = toggle.isOn;
                }
            }
            else if (toggle == effectsVolumeControl)
            {
                EffectsSlider.targetGraphic.enabled = !toggle.isOn;
                if (GameAudioPlayer.HasInstance)
                {
                    GameAudioPlayer.IsSfxMixerMuted = toggle.isOn;
                }
            }
            else if (toggle == musicVolumeControl)
            {
                MusicSlider.targetGraphic.enabled = !toggle.isOn;
                if (GameAudioPlayer.HasInstance)
                {
                    GameAudioPlayer.IsMusicMixerMuted = toggle.isOn;
                }
            }
            else if (toggle == trickCamToggle)
            {
                hasBeenModified = true;
            }
            hasBeenModified = true;
        }

        public void HandleSliderMoved(Slider slider)
        {
            if (GameAudioPlayer.HasInstance)
            {
                if (slider == MasterSlider)
                {
                    GameAudioPlayer.MasterVolume = slider.value;
                }
                else if (slider == EffectsSlider)
                {
                    GameAudioPlayer.SFXVolume = slider.value;
                    // Moving the effects slider plays a test sound so the new level can be heard,
                    // but not while isInitialStart is set.
                    if (!isInitialStart)
                    {
                        GameAudioPlayer.Instance.PlayTestSound();
                    }
                }
                else if (slider == MusicSlider)
                {
                    GameAudioPlayer.MusicVolume = slider.value;
                }
            }
            // The panel is marked modified even when no GameAudioPlayer exists, so the new value
            // is still saved on disable.
            hasBeenModified = true;
        }

        public override void OnCancel(UnityEngine.EventSystems.BaseEventData evt)
        {
            base.OnCancel(evt);
            // An unused cancel closes these options and reopens the pause screen, but only when
            // GameUI exists.
            if (!evt.used)
            {
                Debug.Log("LevelPauseOptionScreen: OnCancel Event received");
                if (GameUI.HasInstance)
                {
                    // hide this screen and open up the pause-screen again
                    GameUI.Instance.HideLevelPauseOptionsScreen();
                    GameUI.Instance.ShowLevelPauseScreen();
                }
            }
        }

        private void RefreshPanelFromOptions(GameOptions newOptions)
        {
            if (newOptions != null)
            {
                // The setters below can fire the change handlers, which push the mute and volume
                // values to GameAudioPlayer.
                trickCamToggle.isOn = newOptions.AutoTrickCam;

                SetMasterMute(newOptions.MasterMute);
                // The slider graphic is also set directly because the toggle handler may not run
                // when isOn already holds the stored value.
                MasterSlider.targetGraphic.enabled = !newOptions.MasterMute;

                SetEffectsMute(newOptions.EffectsMute);
                EffectsSlider.targetGraphic.enabled = !newOptions.EffectsMute;

                SetMusicMute(newOptions.MusicMute);
                MusicSlider.targetGraphic.enabled = !newOptions.MusicMute;

                SetMasterVolume(newOptions.MasterVolume);
                SetEffectsVolume(newOptions.EffectsVolume);
                SetMusicVolume(newOptions.MusicVolume);
            }
        }

        private GameOptions CreateOptionsFromPanel()
        {
            // The new options start from a GameOptions built from CurrentOptions, and the seven
            // fields this panel controls are then overridden.
            return new GameOptions(UserDataController.Instance.CurrentOptions)
            {
                AutoTrickCam = this.trickCamToggle.isOn,

                MasterVolume = this.MasterSlider.value,
                EffectsVolume = this.EffectsSlider.value,
                MusicVolume = this.MusicSlider.value,

                MasterMute = this.masterVolumeControl.isOn,
                EffectsMute = this.effectsVolumeControl.isOn,
                MusicMute = this.musicVolumeControl.isOn
            };
        }
    }



}
