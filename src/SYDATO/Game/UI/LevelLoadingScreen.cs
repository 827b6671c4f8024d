/*
 * Shows a level's details while it loads: icon, title, briefing, high score, coin counts and a
 * progress bar. The level data comes from a DescriptionHandler, which is added at runtime if the
 * object lacks one. Title and briefing are refreshed through that handler's OnDescriptionChanged
 * event. Every enable resets the screen to "not ready", which hides the start button. The caller
 * sets IsLevelReadyToStart to true once loading finishes, and only then does a submit raise
 * OnStartGameButtonPressed. Cancel raises OnScreenCanceled.
 */
using SYDATO.Game.Localization;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

namespace SYDATO.Game.UI
{
    public class LevelLoadingScreen : ScreenHandler, IDescribable
    {
        public Action OnStartGameButtonPressed;

        public Action OnScreenCanceled;

        [SerializeField]
        private Image levelIcon;

        [SerializeField]
        private ScoreCaptionHandler scoreCaption;

        [SerializeField]
        private TextMeshProUGUI highScoreLabel;

        [SerializeField]
        private TextMeshProUGUI levelTitle;
        [SerializeField]
        private TextMeshProUGUI levelBriefing;

        [SerializeField]
        private Button startButton;

        private ProgressBarHandler progressBar;

        private DescriptionHandler descriptionHandler;

        protected override void Awake()
        {
            base.Awake();

            if (levelIcon == null ||
                highScoreLabel == null ||
                levelTitle == null ||
                levelBriefing == null ||
                startButton == null)
            {
                Debug.LogError("LevelLoadingScreen: missing some UI-element assignements...");
            }

            // This search includes inactive children. The check above does not cover the progress
            // bar, yet the ready setter, Show and SetLoadingProgress all use it without a null
            // check.
            progressBar = GetComponentInChildren<ProgressBarHandler>(true);

            descriptionHandler = GetComponent<DescriptionHandler>();
            if (descriptionHandler == null)
            {
                // Adding the handler here guarantees that a description handler exists for the
                // rest of the screen's life.
                descriptionHandler = gameObject.AddComponent<DescriptionHandler>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each time the screen is enabled, the start button is hidden and made
            // non-interactable, and the progress caption is shown again.
            IsLevelReadyToStart = false;
            if (descriptionHandler != null)
            {
                // Removing the handler before adding it keeps a single subscription across
                // repeated enables.
                descriptionHandler.OnDescriptionChanged -= HandleDescriptionChanged;
                descriptionHandler.OnDescriptionChanged += HandleDescriptionChanged;
            }
        }
        protected override void OnDisable()
        {
            if (descriptionHandler != null)
            {
                descriptionHandler.OnDescriptionChanged -= HandleDescriptionChanged;
            }
            base.OnDisable();
        }

        public bool IsLevelReadyToStart
        {
            get
            {
                // Both conditions must hold. A button that is set interactable but sits under an
                // inactive parent still reads as not ready.
                return startButton.interactable && startButton.isActiveAndEnabled;
            }
            set
            {
                // make the button interactable or not ... 
                progressBar.IsCaptionVisible = !value;
                startButton.interactable = value;
                startButton.gameObject.SetActive(value);

                // update canvas so button gets activated and deactivated properly
                Canvas.ForceUpdateCanvases();
            }
        }

        private void SetIconSprite(Sprite iconSprite)
        {
            if (levelIcon != null)
            {
                levelIcon.sprite = iconSprite;
                // The icon object is hidden whenever no sprite is assigned, so an empty image slot
                // is never shown.
                levelIcon.gameObject.SetActive(levelIcon.sprite != null);
            }
        }

        public void SetScreenScoreValues(int highScore, int achievedCoins, bool showPerfect = false)
        {
            highScoreLabel.text = highScore.ToString();
            if(scoreCaption != null)
            {
                // The second count comes from the current description's IntegerData, so a
                // description must already be set before this call.
                scoreCaption.SetCoinCounts(achievedCoins, descriptionHandler.Description.IntegerData);
                scoreCaption.ShowBonusImage = showPerfect;
            }
        }

        public void SetDescription(DescriptionRecord newDescription)
        {
            if (descriptionHandler != null)
            {
                // Title and briefing are updated indirectly, through HandleDescriptionChanged,
                // when the handler raises OnDescriptionChanged.
                descriptionHandler.SetDescription(newDescription);
                SetIconSprite(newDescription.IconSprite);
            }
        }

        public void SetLoadingProgress(float progress)
        {
            progressBar.SetProgress(progress);
        }

        public override void Show()
        {
            base.Show();
            if (levelIcon != null && levelIcon.sprite == null)
            {
                SetIconSprite(null);  // make sure icon-slot is hidden unless an actual sprite is there
            }
            // Every Show restarts the bar at 0 progress.
            progressBar.SetProgress(0);
        }

        public DescriptionRecord Description
        {
            get
            {
                return (descriptionHandler != null) ? descriptionHandler.Description : null;
            }
        }

        /// <summary>
        /// The level name is simply the logic name.
        /// </summary>
        public string GetLevelName()
        {
            return GetLogicName();
        }
        public string GetLogicName()
        {
            var levelDescr = this.Description;
            // When no description is set, the name falls back to the GameObject's name converted
            // with ToUIKey.
            return (levelDescr == null) ? LocalizedKeyProvider.ToUIKey(gameObject.name) : levelDescr.LogicName;
        }

        public void HandleDescriptionChanged(DescriptionHandler dh)
        {
            // Change events from any other DescriptionHandler are ignored.
            if (dh == descriptionHandler)
            {
                levelTitle.text = Description.LevelTitle;
                levelBriefing.text = Description.BriefingText;
            }
        }

        public override void OnCancel(BaseEventData evt)
        {
            base.OnCancel(evt);
            // Only events the base handler left unused reach the cancel callback.
            if (!evt.used)
            {
                HandleCancelEvent();
            }
        }
        public void HandleSubmitEvent()
        {
            Debug.Log("LevelLoadingScreen: Submit Event received");
            // A submit before loading finishes, or with no subscriber, is logged but otherwise
            // ignored.
            if (IsLevelReadyToStart && OnStartGameButtonPressed != null)
            {
                OnStartGameButtonPressed();
            }
        }

        public void HandleCancelEvent()
        {
            Debug.Log("LevelLoadingScreen: Cancel Event received");
            if (OnScreenCanceled != null)
            {
                OnScreenCanceled();
            }
        }
    }
}
