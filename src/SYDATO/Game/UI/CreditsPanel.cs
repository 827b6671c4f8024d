/*
 * Shows a scrolling credits text inside a ScrollRect, taken from a "credits" text asset in
 * Resources or, when that asset is absent, from a localized string. Awake loads and colours the
 * text once. Show resets the view and starts a coroutine that waits, fades the viewport in, and
 * then runs one DOTween sequence: scroll to the bottom, pause, fade out. When closing is enabled,
 * the sequence's completion closes the panel through the parent MenuScreen. Submit input switches
 * the running sequence between normal and faster playback, and OnDisable kills every tween tagged
 * with this instance's ID.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using SYDATO.Core;

namespace SYDATO.Game.UI
{
	public class CreditsPanel : SubMenuPanel {

		[SerializeField] private Color defaultTextColor = Color.black;

		[SerializeField] private float scrollSpeed = 100f;
		[SerializeField] private float scrollSpeedUp = 3f;
		[SerializeField] private bool closePanelAfterFinish = true;
		[SerializeField, ConditionalHide("closePanelAfterFinish", true)]
		private float hideDelay = 2f;


		[Header("CreditsPanel specific")]
		[SerializeField] private string CreditsTextLocalizedKey;
		[Space]
		[SerializeField]
		private float delayUntilScrollStarts;

		private string creditsText;

		private TextAsset credits;

		private ScrollRect scrollRect;
		private CanvasGroup vpCanvasGroup;

		private Sequence scrollSequence;
		/// <summary>
		/// All tweens and the sequence are tagged with the instance ID, so several credits panels
		/// can kill only their own tweens.
		/// </summary>
		private int DOTweenID;
		private bool firstRun;

		private const string CreditsAssetName = "credits";

		protected override void Awake() {
			base.Awake();

			DOTweenID = GetInstanceID();

			// The Resources asset takes priority; the localized key is read only when no asset
			// named "credits" exists.
			credits = Resources.Load<TextAsset>(CreditsAssetName);
			if (credits != null) {
				creditsText = credits.text;
			}
			else if (SmartLocalization.LanguageManager.HasInstance && 
				SmartLocalization.LanguageManager.Instance.HasKey(CreditsTextLocalizedKey)	) {
				creditsText = SmartLocalization.LanguageManager.Instance.GetTextValue(CreditsTextLocalizedKey);
			}
			

			scrollRect = GetComponentInChildren<ScrollRect>(true);
			vpCanvasGroup = scrollRect.viewport.GetComponentInChildren<CanvasGroup>(true);

			var content = scrollRect.content.GetComponent<TextMeshProUGUI>();
			if (content == null) {
				content = scrollRect.content.gameObject.AddComponent<TextMeshProUGUI>();
			}

			if (!string.IsNullOrEmpty(creditsText)) {
				// The whole text is wrapped in the default colour as a hex string without alpha,
				// for example black gives "#000000".
				content.text = UIColors.Colorize(creditsText,"#" + ColorUtility.ToHtmlStringRGB(defaultTextColor));
			}

			
		}

		protected override void OnEnable() {

			base.OnEnable();

			if (InputController.HasInstance) {
				// Removing the handler before adding it keeps it registered once when the panel is
				// enabled several times.
				InputController.Instance.OnUIStateInput -= HandleUIInputAction;
				InputController.Instance.OnUIStateInput += HandleUIInputAction;
			}
		}

		protected override void OnDisable() {

			base.OnDisable();

			if (InputController.HasInstance) {
				InputController.Instance.OnUIStateInput -= HandleUIInputAction;
			}

			// Passing true completes the tweens before killing them, so their end values are
			// applied.
			DOTween.Kill(DOTweenID, true);
			if (scrollSequence != null) {
				scrollSequence.Kill(true);
			}
		}

		public override void Show() {
			
			base.Show();

			vpCanvasGroup.alpha = 0f;
			// A value above 1 places the content slightly above its top position, so the first
			// lines scroll into view.
			scrollRect.verticalNormalizedPosition = 1.075f; //that may sound weird but give the feeling of a smoother transition with the max delay of 2 sec whether we are on small or big resolutions.
			StartCoroutine(StartCreditsScrollAfterDelay(delayUntilScrollStarts));
		}

		private IEnumerator StartCreditsScrollAfterDelay(float delay) {
			
			// Stops earlier tagged tweens without completing them, then resets the alpha and
			// position again in case Show ran again before the previous run ended.
			DOTween.Kill(DOTweenID,false);
			vpCanvasGroup.alpha = 0f;
			scrollRect.verticalNormalizedPosition = 1.075f;
			
			yield return new WaitForSecondsRealtime(delay);

			vpCanvasGroup.DOFade(1f, 2);

			if (scrollSequence != null && scrollSequence.IsPlaying()) {
				scrollSequence.Kill();
			}

			// Scroll duration is content height divided by speed, with the speed clamped to at
			// least 1. A 3000-unit-high text at speed 100 scrolls for 30 seconds, then waits
			// hideDelay and fades out over hideDelay.
			scrollSequence = DOTween.Sequence().SetId(DOTweenID);
			scrollSequence
				.Append(scrollRect.DOVerticalNormalizedPos(0f, scrollRect.content.rect.height / Mathf.Max(scrollSpeed, 1f), false).SetEase(Ease.Linear).SetId(DOTweenID))
				.AppendInterval(hideDelay).SetId(DOTweenID)
				.Append(vpCanvasGroup.DOFade(0f, hideDelay).SetId(DOTweenID))
				.Play()
				.OnComplete(() => {
					// The active check keeps the coroutine from starting on a panel that was
					// disabled while the sequence ran.
					if (closePanelAfterFinish && isActiveAndEnabled) {
						StartCoroutine(ClosePanelAfterDelay());
					}
				});
		}

		private IEnumerator ClosePanelAfterDelay(float delay = 0.5f) {
			yield return new WaitForSecondsRealtime(delay);
			// Closing goes through the parent MenuScreen's cancel path, as if the player had
			// pressed cancel.
			GetComponentInParent<MenuScreen>().OnCancel(new BaseEventData(InputController.CurrentEventSystem));
		}

		void HandleUIInputAction(InputAction act) {

			if (act == InputAction.Submit) {
				if (scrollSequence != null && scrollSequence.IsPlaying()) {
					// Each Submit toggles between 1 and scrollSpeedUp. With a speed-up of 3, the
					// 30-second scroll above takes 10 seconds.
					scrollSequence.timeScale = scrollSequence.timeScale > 1f ? 1f : scrollSpeedUp;
				}
			}
		}

	}
}
