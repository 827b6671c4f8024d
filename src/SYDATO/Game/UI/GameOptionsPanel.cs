/*
 * Options panel for trick-camera and tutorial toggles plus a control-switch button. OnEnable
 * records the tutorial toggle, subscribes to option changes and loads the toggles from
 * panelOptions. OnDisable unsubscribes, may clear completed tutorials, and writes the toggle
 * states, current language and a reset preferred input back into panelOptions. The control-switch
 * button is shown on every enable and is interactable only when another input device is available.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
	public class GameOptionsPanel : OptionsPanel {
		[SerializeField] private Toggle trickCamToggle;
		[SerializeField] private Toggle tutorialsToggle;

		[Header("Hidden on Consoles")]
		[SerializeField] private Button switchControlsButton;

		private bool wereTutorialsEnabledAtLaunch = false;
		
		protected override void Awake() {

			base.Awake();

			if(trickCamToggle == null || tutorialsToggle == null || switchControlsButton == null) {
				Debug.LogError("GameOptionsPanel: some inspector assignements are missing ...");
			}
		}

		protected override void Start() {

			base.Start();

			// prevent double assignment of calls
			if (trickCamToggle.onValueChanged.GetPersistentEventCount() == 0) {
				trickCamToggle.onValueChanged.AddListener((a) => HandleToggleValueChanged(trickCamToggle));
			}

			if (tutorialsToggle.onValueChanged.GetPersistentEventCount() == 0) {
				tutorialsToggle.onValueChanged.AddListener((a) => HandleToggleValueChanged(tutorialsToggle));
			}

			if (switchControlsButton.onClick.GetPersistentEventCount() == 0) {
				switchControlsButton.onClick.AddListener(()=>HandleButtonClicked(switchControlsButton));
			}

			handleInputDeviceChanges = true;
		}

		protected override void OnEnable() {
			
			base.OnEnable();

			hasBeenModified = false;

			// Captured before the toggles are refreshed from options, so it holds the toggle state
			// at the moment of enabling.
			wereTutorialsEnabledAtLaunch = tutorialsToggle.isOn;
			// in case we were on keyboard and changed back to a gamepad, or if we changed OS language
			switchControlsButton.gameObject.SetActive(true);
			HandleInputDeviceChanged(InputController.CurrentInputDevice);
		  
			if (UserDataController.HasInstance) {
				UserDataController.Instance.OnGameOptionsChanged -= HandleGameOptionsChanged;
				UserDataController.Instance.OnGameOptionsChanged += HandleGameOptionsChanged;


				RefreshPanelFromOptions(panelOptions);
				// When every tutorial is already completed, the toggle is forced off and the panel
				// is marked modified.
				if (UserDataController.Instance.AreAllTutorialsCompleted) {
					tutorialsToggle.isOn = false;
					hasBeenModified = true;
				}
			}

		  
		}

		protected override void OnDisable() {

			InputController.OnInputDeviceChanged -= HandleInputDeviceChanged;

			if (UserDataController.HasInstance) {
				UserDataController.Instance.OnGameOptionsChanged -= HandleGameOptionsChanged;

				// Completed tutorials are cleared only when the player turned tutorials on during
				// this visit after they were off at enable.
				if (hasBeenModified && !wereTutorialsEnabledAtLaunch  && tutorialsToggle.isOn) {
					UserDataController.Instance.ClearCompletedTutorials();
				}

			}
			RefreshOptionsFromPanel();

			base.OnDisable();
		}

		public override void HandleInputDeviceChanged (InputDevice newDevice) {
			base.HandleInputDeviceChanged(newDevice);

			switchControlsButton.interactable = InputController.HasOtherInputDevice;
		}

		protected override void HandleGameOptionsChanged(GameOptions newOptions) {
			base.HandleGameOptionsChanged(newOptions);
			RefreshPanelFromOptions(newOptions);
		}

		void RefreshPanelFromOptions(GameOptions newOptions) {
			if(newOptions != null) {
				trickCamToggle.isOn = newOptions.AutoTrickCam;
				tutorialsToggle.isOn = newOptions.TutorialLevel>0;
			}
		}

		void RefreshOptionsFromPanel() {
			if (panelOptions==null) {
				CreatePanelOptions();
			}
			
			panelOptions.AutoTrickCam = trickCamToggle.isOn;
			// The toggle maps to a tutorial level of 1 or 0; RefreshPanelFromOptions reads any
			// level above 0 as on.
			panelOptions.TutorialLevel = tutorialsToggle.isOn ? 1 : 0;

			// Falls back to the default language when no LanguageManager instance exists.
			panelOptions.LanguageCode = SmartLocalization.LanguageManager.HasInstance ? SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode : LanguageManager.DefaultLanguage;
			panelOptions.SetPreferredInput(InputDevice.None);
		}
	}
}
