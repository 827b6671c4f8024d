/*
 * A panel whose buttons and zoom toggle turn clicks into queued InputController mouse actions for
 * trick cam, open menu and zoom cam.
 */
using UnityEngine;
using UnityEngine.UI;

using SYDATO.Game.Logic;

namespace SYDATO.Game.UI
{
    /// <summary>
    /// Provides support for UI as it pertains to the optional GamePad mouse.
    /// </summary>
    public class MouseControlPanel : PanelHandlerBase
    {
        [SerializeField]
        private Toggle zoomCamToggle = null;

        [SerializeField]
        private Button trickCamButton = null;
        [SerializeField]
        private Button pauseButton = null;

		
		protected override void Awake()
		{
            base.Awake();

            if ((trickCamButton == null) || (zoomCamToggle == null) || (pauseButton == null))
            {
                Debug.LogError("MouseControlPanel: missing some Button assignments...");
            }
        }
		
		protected override void Start()
		{
            base.Start();
            
            // Hook up all the button actions in one go...
            Button[] buttons = GetComponentsInChildren<Button>(true);
            for (int i = 0; i < buttons.Length; ++i)
            {
                Button btn = buttons[i];
                // Each iteration's local btn is captured, so every listener passes its own button.
                // Buttons other than the trick cam and pause ones are wired too, but
                // HandleButtonClicked ignores them.
                btn.onClick.AddListener(() => { HandleButtonClicked(btn); });
            }

            // Same for the toggles...
            zoomCamToggle.SetIsOnWithoutNotify(LogicController.Instance.TheGameCam.IsZoomed);
            // The toggle was set to the camera's zoom state without notifying, so startup queues
            // no action. The listener ignores the new value because the action it queues toggles
            // the zoom rather than setting it.
            zoomCamToggle.onValueChanged.AddListener((bool e) => { HandleToggleChanged(zoomCamToggle); });
        }
        
        public void SetZoomCamToggleOn(bool flag)
        {
            // Setting isOn fires onValueChanged when the value changes, so this also queues a
            // ToggleZoomCam action.
            zoomCamToggle.isOn = flag;
        }

        private void HandleButtonClicked(Button btn)
        {
            if (btn == trickCamButton)
            {
                InputController.Instance.EnqeueMouseAction(InputAction.ToggleTrickCam);
            }
            else if (btn == pauseButton)
            {
                InputController.Instance.EnqeueMouseAction(InputAction.OpenMenu);
            }
        }

        private void HandleToggleChanged(Toggle toggle)
        {
            if (toggle == zoomCamToggle)
            {
                // Deselecting clears the toggle's selected state after a click.
                zoomCamToggle.OnDeselect(null);
                InputController.Instance.EnqeueMouseAction(InputAction.ToggleZoomCam);
            }
        }

    }

}
