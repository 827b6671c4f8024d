/*
 * Options screen that holds volume sliders, mute toggles, a trick-camera toggle and a reset
 * button. Start wires every child button and toggle, including inactive ones, to one click handler
 * and one toggle handler. RefreshDisplayedValues pushes a GameOptions object into the controls.
 * Only the trick-camera toggle writes back into the game options.
 */
using UnityEngine;
using UnityEngine.UI;
using SYDATO.Game.Logic;
using TMPro;

namespace SYDATO.Game.UI
{
	public class GameOptionScreen : ScreenHandler {


		[Space]
		[SerializeField] private VolumeSliderHandler masterSlider;
		[SerializeField] private VolumeSliderHandler effectsSlider;
		[SerializeField] private VolumeSliderHandler musicSlider;

		[SerializeField] private Toggle masterMuteToggle;
		[SerializeField] private Toggle musicMuteToggle;
		[SerializeField] private Toggle trickCamToggle;

		[SerializeField] private Button resetButton;


		private LogicController logic;

		protected override void Awake() {

			// Set before base.Awake so that the flag is already true when the base setup runs.
			_hasCaption = true;
			base.Awake();
			//this is so the locked/completed states of the buttons are colorized properly 
			caption.richText = true;

			if(resetButton == null) {
				Debug.LogError("GameOptionScreen: missing some Button assignments...");
			}
		}

		protected override void Start() {

			base.Start();

			//listen to every buttons
			var btns = GetComponentsInChildren<Button>(true);
			for(var i=0; i<btns.Length; i++) {
				// Copying into a local gives each lambda its own button; capturing i would not.
				Button btn = btns[i];
				btn.onClick.AddListener(() => HandleButtonClicked(btn));
			}

			//liten to every toggles
			var toggles = GetComponentsInChildren<Toggle>(true);
			for(var i=0; i<toggles.Length; i++) {
				Toggle toggle = toggles[i];
				toggle.onValueChanged.AddListener((a) => HandleToggleChanged(toggle));
			}
		}

		public override void Show() {
			base.Show();
		}

		public void RefreshDisplayedValues(GameOptions newOptions) {


			masterSlider.SetVolume(newOptions.MasterVolume);
			effectsSlider.SetVolume(newOptions.EffectsVolume);
			musicSlider.SetVolume(newOptions.MusicVolume);

			masterMuteToggle.isOn = newOptions.MasterMute;
			musicMuteToggle.isOn = newOptions.MusicMute;

			// Setting isOn raises onValueChanged when the value changes, which reaches
			// HandleToggleChanged and writes the same value back to AutoTrickCam.
			trickCamToggle.isOn = newOptions.AutoTrickCam;
		}

		private void HandleButtonClicked(Button btn) {
			if (btn == resetButton) {
				new GameOptions();
			} else {
				logic.TheGameUI.HideLevelPauseScreen();
			}
		}

		private void HandleToggleChanged(Toggle toggle) {
			if (toggle == trickCamToggle) {
				logic.TheGameOptions.AutoTrickCam = toggle.isOn;
			}  
		}
	}
}
