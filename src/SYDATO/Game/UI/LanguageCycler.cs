/*
 * Switches the game language. Start applies startLanguage when it is set and supported, and shows
 * an overlay naming it. Each cycleLanguageAction input moves to the next code in the list and
 * wraps around. The overlay is created on a root screen-space canvas. It then runs a DOTween
 * sequence tagged with this component's ID that fades it in, holds it, fades it out and destroys
 * it. Input-driven cycling calls ChangeLanguage directly and shows no overlay.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using DG.Tweening;
using SmartLocalization;

namespace SYDATO.Game.UI
{
	public class LanguageCycler : MonoBehaviour
	{
		[SerializeField] TextMeshProUGUI overlayPrefab;

		[SerializeField] string startLanguage;

		[Tooltip("Leave Empty to cycle through all available Languages")]
		[SerializeField] string[] languageCodes;

		[SerializeField] InputAction cycleLanguageAction = InputAction.View;

		#region fields
		private TextMeshProUGUI currentOverlay;
		int DOTweenID;
		#endregion

		#region MonoBehaviour
		private void Awake()
		{
			// The instance ID is unique per component, so DOTween.Kill(DOTweenID) stops only this
			// cycler's tweens.
			DOTweenID = GetInstanceID();
		}
		private void OnEnable()
		{
			if (InputController.HasInstance)
				InputController.Instance.OnUIStateInput += HandleUIStateInput;
		}
		private void OnDisable()
		{
			if (InputController.HasInstance)
				InputController.Instance.OnUIStateInput -= HandleUIStateInput;
		}
		private void Start()
		{
			if (!string.IsNullOrEmpty(startLanguage))
				SetLanguage(startLanguage);
		}
		#endregion

		private void HandleUIStateInput(InputAction act)
		{
			if (!isActiveAndEnabled)
				return;

			if (act == cycleLanguageAction)
			{
				if (LanguageManager.HasInstance)
				{
					LanguageManager langMgr = LanguageManager.Instance;

					// custom, fixed list
					// if none, take all from LanguageManager 
					var langCodes = languageCodes.Length > 0
						? new List<string>(languageCodes)
						: langMgr.GetSupportedLanguages().Select(lc => lc.languageCode).ToList();

					// With [en, de, fr] and "fr" loaded, idx is 2, and Count 3 <= 3 resets it to 0
					// ("en"). A current code missing from the list also starts at index 0. An
					// empty list throws at langCodes[0].
					int idx = langCodes.FindIndex(0, c => c.Equals(langMgr.CurrentlyLoadedCulture.languageCode));

					if (idx < 0 || langCodes.Count <= (idx+1))
						idx = 0;
					else
						idx++;
					
					langMgr.ChangeLanguage(langCodes[idx]);
				}
			}
		}

		private void SetLanguage(string code)
		{
			if (LanguageManager.HasInstance && LanguageManager.Instance.IsCultureSupported(code))
			{
				LanguageManager.Instance.ChangeLanguage(code);

				Debug.Log("LanguageManager: language changed to " + LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);

				if (overlayPrefab != null) ShowLanguageCodeOverlay(LanguageManager.Instance);
			}
		}

		private void ShowLanguageCodeOverlay(LanguageManager langMgr)
		{
			// Killing the previous sequence keeps its OnComplete from destroying an overlay that
			// is being shown again.
			DOTween.Kill(DOTweenID);

			if (currentOverlay == null && overlayPrefab != null)
			{
				// Uses the first root canvas found that is not world-space. If none exists, no
				// overlay is created and nothing is shown.
				Canvas rootCanvas = FindObjectsOfType<Canvas>().FirstOrDefault(c => c.isRootCanvas && !(c.renderMode == RenderMode.WorldSpace));

				if (rootCanvas != null)
				{
					currentOverlay = Instantiate(overlayPrefab, rootCanvas.transform);
					currentOverlay.rectTransform.anchoredPosition = Vector2.zero;
				}
			}

			if (currentOverlay != null)
			{
				currentOverlay.alpha = 0.0f;
				currentOverlay.text = string.Format("Language '{0}' ", langMgr.CurrentlyLoadedCulture.englishName); ;

				var seq = DOTween.Sequence();
				seq.SetAutoKill();

				// The sequence fades in for 0.1 s, holds for 3 s and fades out for 0.1 s, about
				// 3.2 s in all.
				seq.Append(currentOverlay.DOFade(1.0f, 0.1f)).SetId(DOTweenID);
				seq.AppendInterval(3.0f).SetId(DOTweenID);
				seq.Append(currentOverlay.DOFade(0.0f, 0.1f)).SetId(DOTweenID);

				// Clearing the reference makes the next call instantiate a fresh overlay.
				seq.OnComplete(() =>
				{
					if (currentOverlay != null)
						Destroy(currentOverlay.gameObject);

					currentOverlay = null;
				});
			}
		}
	}
}
