/*
 * Edits master, effects and music audio settings, pushing each change live to GameAudioPlayer.
 * Awake builds panelOptions from the current options. OnEnable subscribes to external option
 * changes and copies panelOptions into the controls. OnDisable unsubscribes and writes the control
 * state back into panelOptions before base.OnDisable runs. Each volume slider is found as a child
 * of its mute toggle, and both handlers set hasBeenModified.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
	public class AudioOptionsPanel : OptionsPanel
	{
		[SerializeField] Toggle masterVolumeControl;
		[SerializeField] Toggle effectsVolumeControl;
		[SerializeField] Toggle musicVolumeControl;

		#region MonoBehaviour implementation
		protected override void Awake()
		{
			base.Awake();

			// The panel's working options are built from the controller's current options at
			// Awake. Later edits go into panelOptions, which RefreshOptionsFromPanel updates on
			// disable.
			panelOptions = new GameOptions(UserDataController.Instance.CurrentOptions);

			// assign event handlers from code ...
			if (masterVolumeControl.onValueChanged.GetPersistentEventCount() == 0)
				masterVolumeControl.onValueChanged.AddListener(a => { HandleMuteToggled(masterVolumeControl); });

			// Listeners are added from code only when none are wired in the inspector, so a
			// handler is not called twice per change.
			if (effectsVolumeControl.onValueChanged.GetPersistentEventCount() == 0)
				effectsVolumeControl.onValueChanged.AddListener(a => { HandleMuteToggled(effectsVolumeControl); });

			if (musicVolumeControl.onValueChanged.GetPersistentEventCount() == 0)
				musicVolumeControl.onValueChanged.AddListener(a => { HandleMuteToggled(musicVolumeControl); });


			// Includes inactive children, so a hidden slider still gets a listener.
			// HandleSliderMoved ignores any slider that is not one of the three volume sliders.
			var volSliders = GetComponentsInChildren<Slider>(true);
			foreach (var volSlider in volSliders)
			{
				if (volSlider.onValueChanged.GetPersistentEventCount() == 0)
					volSlider.onValueChanged.AddListener(a => { HandleSliderMoved(volSlider); });
			}
		}
		protected override void OnEnable()
		{
			base.OnEnable();

			// listen to externals options changes
			if (UserDataController.HasInstance)
			{
				UserDataController.Instance.OnGameOptionsChanged -= HandleGameOptionsChanged;
				// Removing before adding keeps repeated enable cycles from stacking duplicate
				// subscriptions.
				UserDataController.Instance.OnGameOptionsChanged += HandleGameOptionsChanged;

				// Setting isOn and value here fires the listeners, which run the mute and slider
				// handlers and set hasBeenModified. That is why the flag is reset afterwards.
				RefreshPanelFromOptions(panelOptions);
			}

			// clear state
			hasBeenModified = false;
		}
		protected override void OnDisable()
		{
			// listening not necessary while hidden
			if (UserDataController.HasInstance)
			{
				UserDataController.Instance.OnGameOptionsChanged -= HandleGameOptionsChanged;
			}

			// do last from panel / make sure to refresh options state
			RefreshOptionsFromPanel();
			// Runs after RefreshOptionsFromPanel, so the slider and toggle values are read before
			// the base class handles the disable.
			base.OnDisable();
		}
		#endregion

		#region other slider accessors
		protected Slider MasterSlider
		{
			// The slider is searched for on every access, and the volume toggle must have a Slider
			// beneath it or callers get null.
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
		#endregion

		public void HandleMuteToggled(Toggle toggle)
		{
			if (toggle == masterVolumeControl)
			{
				// While muted, the slider's target graphic is hidden; it reappears when unmuted.
				MasterSlider.targetGraphic.enabled = !toggle.isOn;
				if (GameAudioPlayer.HasInstance)
					GameAudioPlayer.IsMasterMixerMuted = toggle.isOn;
			}
			else if (toggle == effectsVolumeControl)
			{
				EffectsSlider.targetGraphic.enabled = !toggle.isOn;
				if (GameAudioPlayer.HasInstance)
					GameAudioPlayer.IsSfxMixerMuted = toggle.isOn;
			}
			else if (toggle == musicVolumeControl)
			{
				MusicSlider.targetGraphic.enabled = !toggle.isOn;
				if (GameAudioPlayer.HasInstance)
					GameAudioPlayer.IsMusicMixerMuted = toggle.isOn;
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
					// Only the effects slider plays a test sound, and not while isInitialStart is
					// set, so the initial fill of the panel stays silent.
					GameAudioPlayer.SFXVolume = slider.value;
					// test sound if not the first time setting volumes of panel
					if (!isInitialStart)
						GameAudioPlayer.Instance.PlayTestSound();
				}
				else if (slider == MusicSlider)
				{
					GameAudioPlayer.MusicVolume = slider.value;
				}
			}

			hasBeenModified = true;
		}

		/// <summary>
		/// Setting Toggle.isOn raises onValueChanged only when the value actually changes.
		/// </summary>
		public void SetMasterMute(bool flag) { masterVolumeControl.isOn = flag; }
		public void SetEffectsMute(bool flag) { effectsVolumeControl.isOn = flag; }
		public void SetMusicMute(bool flag) { musicVolumeControl.isOn = flag; }

		public void ToggleMasterMute() { masterVolumeControl.isOn = !masterVolumeControl.isOn; }
		public void ToggleEffectsMute() { effectsVolumeControl.isOn = !effectsVolumeControl.isOn; }
		public void ToggleMusicMute() { musicVolumeControl.isOn = !musicVolumeControl.isOn; }

		public void SetMasterVolume(float volume) { MasterSlider.value = volume; }
		public void SetEffectsVolume(float volume) { EffectsSlider.value = volume; }
		public void SetMusicVolume(float volume) { MusicSlider.value = volume; }


		protected override void HandleGameOptionsChanged(GameOptions newOptions)
		{
			base.HandleGameOptionsChanged(newOptions);

			// refresh panel state
			RefreshPanelFromOptions(newOptions);
		}

		private void RefreshPanelFromOptions(GameOptions newOptions)
		{
			if (newOptions != null)
			{
				SetMasterMute(newOptions.MasterMute);
				// The graphic is set directly because SetMasterMute fires no callback when the
				// toggle already holds that value.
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
		private void RefreshOptionsFromPanel()
		{
			// RefreshOptionsFromPanel may run before panelOptions exists, so CreatePanelOptions
			// supplies it first.
			if (panelOptions == null)
				CreatePanelOptions();

			panelOptions.MasterVolume = MasterSlider.value;
			panelOptions.EffectsVolume = EffectsSlider.value;
			panelOptions.MusicVolume = MusicSlider.value;

			panelOptions.MasterMute = masterVolumeControl.isOn;
			panelOptions.EffectsMute = effectsVolumeControl.isOn;
			panelOptions.MusicMute = musicVolumeControl.isOn;
		}
	}
}
