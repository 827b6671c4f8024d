using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace SYDATO.Game.UI
{
    /// <summary>
    /// A class that implements handling of dynamic toggling sprites when the active input device changes.
    /// Drives a child PanelHandlerBase to show the overlay for a while.
    /// </summary>
    public class InputDeviceHintOverlay : MonoBehaviour
    {
        [Header("HintOverlay specific")]
        [SerializeField]
        private float stayDuration = 3f;

        [SerializeField]
        private Sprite mouseInputSprite = null;
        [SerializeField]
        private Sprite gamepadInputSprite = null;


        private Image deviceImage;
        private PanelHandlerBase panel;

        // Save some garbaaaaaaaaage
        private const string HideOverlayMethodName = "HideOverlay";

		
		protected void Awake()
		{
            deviceImage = GetComponentInChildren<Image>(true);
            panel = GetComponentInChildren<PanelHandlerBase>(true);

            // Hidden here, the panel first starts when the first switch shows it: its Start must not hide it again.
            panel.SetHideAtStart(false);
            panel.Hide();
		}
		
		protected void OnEnable()
		{
            InputController.OnInputDeviceChanged -= HandleInputDeviceChanged;
            InputController.OnInputDeviceChanged += HandleInputDeviceChanged;
        }

		protected void OnDisable()
		{
            CancelInvoke(HideOverlayMethodName);
            panel.Hide(0f);

            InputController.OnInputDeviceChanged -= HandleInputDeviceChanged;
        }

        public void HandleInputDeviceChanged(InputDevice newDevice)
        {
            // Set sprite
            deviceImage.sprite = newDevice == InputDevice.MouseKeyboard ? mouseInputSprite : gamepadInputSprite;

            // Display overlay
            ShowOverlay();
        }

        private void ShowOverlay()
        {
            if (IsInvoking(HideOverlayMethodName))
            {
                CancelInvoke(HideOverlayMethodName);
            }

            // Show overlay
            panel.IsVisible = true;

            // Reschedule hiding of overlay
            Invoke(HideOverlayMethodName, stayDuration);
        }

        private void HideOverlay()
        {
            if (IsInvoking(HideOverlayMethodName))
            {
                CancelInvoke(HideOverlayMethodName);
            }

            panel.IsVisible = false;
        }

    }

}
