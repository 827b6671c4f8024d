/*
 * Debug-build helper in which triggerAction opens a test message box when none is showing and
 * otherwise closes the current one. Awake destroys the component immediately in non-debug builds.
 */
using SYDATO.Core;
using UnityEngine;

namespace SYDATO.Game.UI
{
	public class MessageBoxDebugger : MonoBehaviour
	{
		[SerializeField] InputAction triggerAction;

		#region fields
		private UIControllerBase uiCtrl;
		#endregion

		#region MonoBehaviour
		private void Awake()
		{
			if (!Debug.isDebugBuild)
			{
				Debug.Log("MessageBoxDebugger: release build detected, self destroy ...");
				DestroyImmediate(this);
			}

		}
		private void OnEnable()
		{
			// The UI controller is cached while enabled and cleared on disable. The handler
			// ignores input when it is null.
			uiCtrl = UIControllerBase.Instance;
			if (InputController.HasInstance)
				InputController.Instance.OnUIStateInput += HandleUIStateInput;
		}
		private void OnDisable()
		{
			uiCtrl = null;

			if (InputController.HasInstance)
				InputController.Instance.OnUIStateInput -= HandleUIStateInput;
		}
		#endregion

		private void HandleUIStateInput(InputAction act)
		{
			// Every UI input is logged, even when it is ignored below.
			Debug.Log("MessageBoxDebugger: UIStateInput " + act);

			if (!isActiveAndEnabled || uiCtrl == null)
				return;

			if (act == triggerAction)
			{
				if (uiCtrl.CurrentMessageBox == null)
				{
					uiCtrl.OpenMessageBox("Canvas Sorting Test",
										"If you can read this the Message obscures everything currently on Screen",
										"OK",
										null,
										MessageType.Info);
				}
				else
					uiCtrl.CloseMessageBox();
			}
		}
	}
}
