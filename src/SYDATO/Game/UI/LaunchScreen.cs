/*
 * Extends ScreenHandler with input-device handling for the launch screen. While enabled and not
 * blocked by PersistentData.BlockInputDetection, Update makes the last active input device the
 * current one each frame, and a gamepad confirm press during that switch goes straight to the menu
 * screen. Any UI button press can engage the user on the platform, and Start swaps the caption to
 * the standalone title key. OnDisable syncs the device once more, re-enables input for the current
 * device and clears the block flag.
 */
using UnityEngine;
using UnityEngine.Assertions;

using SYDATO.Game.Logic;

using SmartLocalization;

namespace SYDATO.Game.UI
{
    public class LaunchScreen : ScreenHandler
    {
        [Header("Platform specific")]
        [SerializeField]
        private bool engageUserOnAnyButton = true;

        [SerializeField]
        private string titleKeyConsole = "UI|LaunchScreen|Title";

        [SerializeField]
        private string titleKeyStandalone = "UI|LaunchScreen|TitleStandalone";

        [SerializeField]
        private bool autoSwitchInputDevice = true;

        protected override void OnEnable()
        {
            base.OnEnable();

            if (InputController.HasInstance)
            {
                // Removing before adding keeps a re-enable from subscribing the handler twice.
                InputController.Instance.OnUIStateInput -= HandleInputAction;
                InputController.Instance.OnUIStateInput += HandleInputAction;
            }

            if (autoSwitchInputDevice && (!PersistentData.BlockInputDetection))
            {
                InputController.EnableInputDevices(true, InputDevice.None);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (InputController.HasInstance)
            {
                InputController.Instance.OnUIStateInput -= HandleInputAction;
            }

            // One more sync here covers a device change that Update didn't apply before the screen
            // was disabled.
            if (autoSwitchInputDevice && (!PersistentData.BlockInputDetection) &&
                (InputController.CurrentInputDevice != InputController.LastActiveInputDevice))
            {
                // Something's fishy with our update mechanism... do again?
                InputController.SetCurrentInputDevice(InputController.LastActiveInputDevice);
            }
            InputController.EnableInputDevices(true, InputController.CurrentInputDevice);
            // The block flag is cleared on every disable, whether or not auto switching is on.
            PersistentData.BlockInputDetection = false;
        }

        protected override void Start()
        {
            base.Start();

            if ((caption != null) && LanguageManager.HasInstance)
            {
                // Activate standalone-specific title
                if (caption.TryGetComponent<LocalizedTextMeshPro>(out var labelizer))
                {
                    labelizer.LocalizedKey = titleKeyStandalone;
                    // Calling OnChangeLanguage with the current manager applies the new key right
                    // away instead of waiting for a language change.
                    labelizer.OnChangeLanguage(LanguageManager.Instance);
                }
            }
        }

        private void Update()
        {
            if (autoSwitchInputDevice && (!PersistentData.BlockInputDetection))
            {
                InputDevice lastInputDevice = InputController.LastActiveInputDevice;
                if (InputController.CurrentInputDevice != lastInputDevice)
                {
                    // A bit clumsy here; we want to go to the main menu when the last input device was
                    // the gamepad and its "X" was pressed.
                    bool shouldAutoAccept = (lastInputDevice == InputDevice.GamePad) && InputController.Instance.WasConfirmButtonPressed;                    
                    InputController.SetCurrentInputDevice(lastInputDevice);

                    if (shouldAutoAccept)
                    {
                        // Only a switch to the gamepad with its confirm button pressed skips ahead
                        // to the menu; a switch to any other device just updates the current
                        // device.
                        LaunchUI.Instance.ShowMenuScreen();
                    }
                }
            }
        }

        private void HandleInputAction(InputAction act)
        {
            if (!engageUserOnAnyButton)
            {
                return;
            }

            if (act == InputAction.AnyButtonUI)
            {
                // Platform may be null, in which case the press does nothing.
                PlatformController.Platform?.EngageUser(true);
            }
        }
    }
}
