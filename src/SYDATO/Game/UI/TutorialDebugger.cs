/*
 * Debug helper that steps through tutorials. Each cycleAction hides a visible tutorial screen and
 * triggers the next TutorialID, wrapping past the highest value back to Alert. Input is ignored
 * while the game is paused unless a tutorial screen is showing. Closing a tutorial screen starts a
 * real-time cooldown during which EnforceTutorials returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game.UI
{
	public class TutorialDebugger : MonoBehaviour
	{
		[ReadOnly]
		[SerializeField] InputAction cycleAction;

		[SerializeField] bool enforceTutorials = false;

		[SerializeField] float coolDownDelay = 1.0f;

		#region fields
		private TutorialID currentId;
		private TutorialID maxId;
		private bool coolingDown;
		#endregion

		#region MonoBehaviour
		private void Awake()
		{
			currentId = TutorialID.None;
			// The highest enum value is the wrap point, so tutorials added to the enum are
			// included automatically.
			maxId = Enum.GetValues(typeof(TutorialID)).Cast<TutorialID>().Max();
		}
		private void OnEnable()
		{
			if (UIControllerBase.HasInstance)
			{
				UIControllerBase.Instance.OnScreenClosed -= HandleScreenClosed;
				UIControllerBase.Instance.OnScreenClosed += HandleScreenClosed;
			}

			if (InputController.HasInstance)
				InputController.Instance.OnUIStateInput += HandleUIStateInput;
		}
		private void OnDisable()
		{
			if (UIControllerBase.HasInstance)
			{
				UIControllerBase.Instance.OnScreenClosed -= HandleScreenClosed;
			}

			// Cleared so re-enabling starts with EnforceTutorials following the serialized flag.
			coolingDown = false;

			if (InputController.HasInstance)
				InputController.Instance.OnUIStateInput -= HandleUIStateInput;
		}
		#endregion


		public bool EnforceTutorials
		{
			get { return enforceTutorials && !coolingDown; }
		}

		void HandleUIStateInput(InputAction act)
		{
			if (!isActiveAndEnabled)
				return;

			LogicController logicCtrl = LogicController.Instance;
			if (logicCtrl == null)
				return;

			if (act == cycleAction)
			{
				// A visible tutorial is hidden and the next one triggers even while paused. The
				// pause check only applies when no tutorial is showing.
				if (logicCtrl.TheGameUI.IsTutorialScreenVisible)
				{
					logicCtrl.TheGameUI.HideTutorialScreen();
				}
				else if (logicCtrl.IsPaused)
					return;

				currentId++;
				if (currentId > maxId)
					currentId = TutorialID.Alert;

				LogicController.Instance.TriggerTutorial(currentId, false);
			}
		}

		private void HandleScreenClosed(ScreenHandler screen)
		{
			// Each close starts its own coroutine, so overlapping cooldowns can run, and the first
			// one to finish clears the flag.
			if (screen is TutorialScreen && coolDownDelay > 0.0f)
				StartCoroutine(CoolDownCoroutine());
		}

		private IEnumerator CoolDownCoroutine()
		{
			coolingDown = true;
			// Real-time waiting means a paused timeScale does not stretch the cooldown.
			yield return new WaitForSecondsRealtime(coolDownDelay);

			coolingDown = false;
		}
	}
}
