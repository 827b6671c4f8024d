/*
 * Drives a scrollable level-select screen. Awake indexes every child LevelSelectButton by level
 * name and routes each click through HandleLevelButtonClicked, which resolves a scene path and
 * raises OnLevelSceneClicked. Each OnEnable recomputes which buttons are interactable and fills
 * the per-set coin captions from the save data, then subscribes to UI state input at the end of
 * the frame. Selection and hover scroll the view to center the button's group. While the mouse
 * controls input, hovering near the top or bottom edge tweens the scroll position. All scroll
 * tweens share one id, so OnDisable can stop them together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SYDATO.Core;

namespace SYDATO.Game.UI
{
    public class LevelSelectScreen : ScreenHandler
    {
        public Action OnSubmitButtonPressed;
        public Action OnCancelButtonPressed;
        /// <summary>
        /// Receives the resolved scene path and the clicked button's Description. OnDisable clears
        /// it, so subscribers must register again each time the screen is enabled.
        /// </summary>
        public Action<string, DescriptionRecord> OnLevelSceneClicked;

        [Header("LevelSelectScreen specific")]
        [SerializeField] private LevelSelectButton levelButtonPrefab;
        /// <summary>
        /// When set, RefreshButtonStates keeps every level but the first locked until the save data
        /// reports the first level completed.
        /// </summary>
        [SerializeField] private bool autoLockLevelsTillFirstSolved;
        [Space]
        [SerializeField] private ScoreCaptionHandler[] totalCoinsScoreCaptions;
        [Header("Layout Helpers")]
        [SerializeField] private RectTransform[] buttonGroups;

        [Header("Editor/DevMode Only:")]
        [ExpandableSO]
        [SerializeField] private LevelSetSequence levelSetSequence;
        [SerializeField] private Toggle devModeUnlockToggle;


        [SerializeField] private float edgeScrollDuration = 0.5f;
        /// <summary>
        /// Passed as the edge-region thickness to GameCamHandler.GetScreenEdgeValue.
        /// </summary>
        [SerializeField] private float edgeRegionThickness = 0.1f;

        [SerializeField] private bool preventMouseDragging = true;
        [SerializeField] private bool autoSelectHighlighted = true;
        [SerializeField] private bool playUISelectSound = true;

        [HideInInspector]
        [Range(1, 1.5f)]
        [SerializeField] private float zoomFactor = 1.2f;




        private LevelSelectButton firstLevelButton;
        private Selectable previousSelected;
        private int sceneIndex;
        private ScrollRect scrollRect;
        /// <summary>
        /// The ScrollRect's instance id, set on every scroll tween so DOTween.Kill in OnDisable
        /// stops all of them.
        /// </summary>
        private int DOTweenID;

        Dictionary<string, LevelSelectButton> levelBtnDict;

        protected override void Awake()
        {
            base.Awake();

            if (levelButtonPrefab == null)
            {
                Debug.LogError($"{nameof(LevelSelectScreen)}: no LevelButton prefab assigned ...");
            }

            // Inactive children are included here and in the dictionary built below. ToDictionary
            // throws if two buttons report the same level name ignoring case, so level names must
            // be unique.
            firstLevelButton = GetComponentInChildren<LevelSelectButton>(true);

            // cache the level button dictionary
            levelBtnDict = GetComponentsInChildren<LevelSelectButton>(true)
                .ToDictionary(lsb => lsb.GetLevelName(), StringComparer.InvariantCultureIgnoreCase);

            // assign to all button Onclick events
            foreach (LevelSelectButton lsb in levelBtnDict.Values)
                lsb.SetOnClickHandler(() => HandleLevelButtonClicked(lsb));

            scrollRect = GetComponentInChildren<ScrollRect>();

            // A child ScrollRect is required, because scrollRect is used here without a null
            // check.
            DOTweenID = scrollRect.GetInstanceID();

            if (preventMouseDragging && scrollRect.content.GetComponent<ConsumeDragEvent>() == null)
                scrollRect.gameObject.AddComponent<ConsumeDragEvent>();

            // Applies the current language once at startup, since the change subscription is only
            // made in OnEnable. The title update itself waits until the end of the frame.
            if (LanguageManager.HasInstance)
                HandleLanguageChanged(LanguageManager.Instance);
        }

        protected override void OnEnable()
        {
            if (LanguageManager.HasInstance)
                LanguageManager.Instance.OnChangeLanguage += HandleLanguageChanged;

            base.OnEnable();
            
            // Runs on every enable, so lock and coin states reflect any progress saved while the
            // screen was hidden.
            RefreshButtonStates();

            // Subscribes to OnUIStateInput at the end of the frame. OnDisable removes the handler
            // again.
            SetUIStateDelegateNextFrame();
        }

        protected override void OnDisable()
        {
            // clear out any vestigial callbacks
            OnLevelSceneClicked = null;
            
            base.OnDisable();

            if (InputController.HasInstance)
                InputController.Instance.OnUIStateInput -= HandleUIStateInput;

            if (LanguageManager.HasInstance)
                LanguageManager.Instance.OnChangeLanguage -= HandleLanguageChanged;

            DOTween.Kill(DOTweenID);
        }

        private void Update()
        {
            if (InputController.IsMouseControlled)
            {
                // Handle screen edge
                var screenEdgeOffsetFactor = GameCamHandler.GetScreenEdgeValue(_panelCanvas.worldCamera,
                    Input.mousePosition, edgeRegionThickness);
                
                // Only the vertical edge value is used, so the left and right edges never scroll.
                var edgeHighlight = screenEdgeOffsetFactor.y;
                // The IsTweening check lets a new step start only after the previous one ends.
                // Example: with 5 groups and an edge value of 1, the step is 2*1/4 = 0.5 of the
                // normalized range. With one group, Max keeps the divisor at 1.
                if (edgeHighlight != 0 && !DOTween.IsTweening(scrollRect))
                {
                    scrollRect.DOVerticalNormalizedPos(
                        scrollRect.verticalNormalizedPosition + 2f*edgeHighlight/Mathf.Max(1, buttonGroups.Length - 1),
                        edgeScrollDuration
                    ).SetId(DOTweenID);
                }            
            }
        }

        public override void OnPointerEnteredChild(Selectable newHighlighted)
        {
            base.OnPointerEnteredChild(newHighlighted);

            if (InputController.IsMouseControlled)
            {
                // Without auto-select, the hovered element is only scrolled into view and is not
                // selected.
                if (autoSelectHighlighted)
                {
                    newHighlighted.Select();
                }
                else
                {
                    RectTransform btnGroup = null;
                    // The first group that contains the element wins. If no group contains it, the
                    // element's own RectTransform is centered.
                    foreach (RectTransform group in buttonGroups)
                    {
                        if (newHighlighted.transform.IsChildOf(group))
                        {
                            btnGroup = group;
                            break;
                        }
                    }
                    scrollRect.ScrollToCenter(
                        btnGroup != null ? btnGroup : newHighlighted.transform as RectTransform).SetId(DOTweenID);
                }
            }
        }

        public override void OnChildSelectionChanged(Selectable newSelected)
        {
            base.OnChildSelectionChanged(newSelected);

            if (playUISelectSound)
                UIControllerBase.PlaySelectSound();

            // A null selection causes no scroll but is still recorded as previousSelected.
            if (newSelected != null)
            {
                RectTransform btnGroup = null;
                foreach (RectTransform group in buttonGroups)
                {
                    if (newSelected.transform.IsChildOf(group))
                    {
                        btnGroup = group;
                        break;
                    }
                }
                scrollRect.ScrollToCenter(btnGroup != null ? btnGroup : newSelected.transform as RectTransform)
                    .SetId(DOTweenID);
            }

            // Replayed after a language change to re-center the view and play the sound again.
            previousSelected = newSelected;
        }

        public override void Show()
        {
            base.Show();
            SetCaption(string.Empty);
        }

        public void SelectButtonByLevelName(string levelName)
        {
            LevelSelectButton lsb = GetButtonByLevelName(levelName);
            if (lsb != null)
            {
                // Selection waits in a coroutine until the event system is no longer
                // mid-selection. An unknown level name is ignored.
                StartCoroutine(DelayedSelection(lsb.Selectable));
            }
        }

        /// <summary>
        /// Refreshes the Button States and updates the score captions.
        /// </summary>
        public void RefreshButtonStates()
        {
            // All three must be present. Otherwise every button is unlocked and all captions are
            // hidden.
            if (UserDataController.HasInstance 
                && UserDataController.Instance.LevelSetSequence != null
                && UserDataController.Instance.CurrentSaveGameData != null)
            {
                LevelSetSequence lvSetSequence = UserDataController.Instance.LevelSetSequence;

                // Chain-locking path: every button is locked, then only the sequence's first level
                // is unlocked. If that level has no button, the first value the dictionary
                // enumerates is unlocked instead. Button score captions are not updated in this
                // branch.
                if (autoLockLevelsTillFirstSolved && !UserDataController.Instance.IsFirstLevelCompleted)
                {
                    // chain-locking till first level solved....
                    RefreshButtonLockStates(true);

                    //select the first
                    if (levelBtnDict.TryGetValue(lvSetSequence.FirstLevelName, out var lsb))
                        lsb.SetInteractable(true);
                    else
                        levelBtnDict.Values.ToList()[0].SetInteractable(true);
                }
                else
                {
                    // Refresh the Lock state for all buttons
                    foreach (LevelSelectButton lockBtn in levelBtnDict.Values)
                        lockBtn.SetInteractable(lvSetSequence.IsLevelUnlocked(lockBtn.GetLevelName()));

                    // Refresh the solved states for all buttons that have stats entries
                    foreach (PlayedLevelStats stats in UserDataController.Instance.CurrentSaveGameData.GetLevelStats())
                    {
                        // Stats for levels that have no button on this screen are skipped.
                        if (levelBtnDict.TryGetValue(stats.LevelName, out LevelSelectButton btn))
                        {
                            // The second argument is true once the level has been completed
                            // perfectly at least once.
                            btn.UpdateScoreCaption(stats.MaxCoinsAchieved, stats.TimesPerfect > 0);
                        }
                    }

                }

                // refresh the scorecaptions
                foreach (ScoreCaptionHandler scoreCaption in totalCoinsScoreCaptions)
                {
                    LevelSelectButton btn =
                        scoreCaption.transform.parent.GetComponentInChildren<LevelSelectButton>();

                    // Any level name from a set finds that set, so the sibling button's name is
                    // enough.
                    LevelSet ls = lvSetSequence.GetLevelSet(btn.GetLevelName()); //test with each level name

                    // Captions for locked sets, or for sets that are not found, are hidden.
                    if (ls != null && ls.IsUnlocked)
                    {
                        scoreCaption.gameObject.SetActive(true);

                        int totalAchievableCoins = ls.GetTotalAchievableCoins();
                        UserDataController.Instance.CurrentSaveGameData.GetCoinsAndScoreSumsForLevels(
                            out int totalAchieved, out _, ls.LevelNames);

                        // For the last set, the two-argument overload hides the required label.
                        // Otherwise the caption also shows the coins needed to unlock the next
                        // set.
                        if (ls.NextLevelSet == null)
                        {
                            //no next level set available, do not display ...
                            scoreCaption.SetCoinCounts(totalAchieved, totalAchievableCoins); //set totalCoins Captions
                        }
                        else
                        {
                            scoreCaption.SetCoinCounts(ls.NextLevelSet.GetMinCoinsToUnlock(), totalAchieved, totalAchievableCoins); //set totalCoins Captions
                        }
                    }
                    else
                    {
                        scoreCaption.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // user data not available... just refresh the buttons to unsolved...
                RefreshButtonLockStates(false);
                //disable all scorecaptions ...
                foreach (ScoreCaptionHandler scoreCaption in totalCoinsScoreCaptions)
                    scoreCaption.gameObject.SetActive(false);

                if (levelBtnDict != null)
                    foreach (LevelSelectButton btn in levelBtnDict.Values)
                        btn.SetScoreCaptionVisible(false);
            }
        }

        /// <summary>
        /// True makes every button non-interactable; false makes every button interactable. Neither
        /// touches score captions.
        /// </summary>
        public void RefreshButtonLockStates(bool lockedFlag)
        {
            if (levelBtnDict == null)
                return;

            foreach (LevelSelectButton btn in levelBtnDict.Values)
            {
                btn.SetInteractable(!lockedFlag);
            }
        }

        /// <summary>
        /// The lookup ignores case. Unknown names return null, but a null levelName makes
        /// TryGetValue throw.
        /// </summary>
        public LevelSelectButton GetButtonByLevelName(string levelName)
        {
            if (levelBtnDict != null
                && levelBtnDict.Count > 0
                && levelBtnDict.TryGetValue(levelName, out var btn))
                return btn;

            return null;
        }

        public void HandleSubmitEvent()
        {
            Debug.Log($"{nameof(LevelSelectScreen)}: Submit Event received");
            OnSubmitButtonPressed?.Invoke();
        }

        public override void OnCancel(BaseEventData evt)
        {
            Debug.Log($"{nameof(LevelSelectScreen)}: Cancel Event received");
            base.OnCancel(evt);

            // Raised only when the base handler left the event unused.
            if (!evt.used && OnCancelButtonPressed != null)
                OnCancelButtonPressed?.Invoke();
        }

        /// <summary>
        /// On unlocks every level. Off recomputes the locks from the save data. The toggle's text
        /// is shown only while it is on.
        /// </summary>
        public void HandleDevUnlockToggleChanged(Toggle toggle)
        {
            toggle.GetComponent<TMPro.TextMeshProUGUI>().enabled = toggle.isOn;

            if (toggle.isOn)
            {
                RefreshButtonLockStates(false);
            }
            else
            {
                RefreshButtonStates();
            }
        }

        private void HandleLevelButtonClicked(LevelSelectButton btn)
        {
            // If no scene path is found, nothing is raised.
            string scenePath = SceneController.FindLevelScenePath(btn.SceneName);

            if (!string.IsNullOrEmpty(scenePath))
            {
                // The doubled braces survive interpolation as {0} and {1}, which LogFormat then
                // fills with the scene name and path.
                Debug.LogFormat($"{nameof(LevelSelectScreen)}: LevelScene found '{{0}}' at [{{1}}]", btn.SceneName, scenePath);
                OnLevelSceneClicked?.Invoke(scenePath, btn.Description);
            }
        }

        private void HandleLanguageChanged(LanguageManager langMgr)
        {
            StartCoroutine(UpdateLevelTitlesCoroutine());
        }

        private void SetUIStateDelegateNextFrame()
        {
            StartCoroutine(SetUIStateInputDelegateCoroutine());
        }

        protected override void HandleUIStateInput(InputAction act)
        {

        }

        private IEnumerator SetUIStateInputDelegateCoroutine()
        {
            if (InputController.HasInstance)
            {
                // If no InputController exists when this starts, the handler is never subscribed.
                yield return new WaitForEndOfFrame();
                {
                    // Removing before adding keeps repeated enables from stacking duplicate
                    // subscriptions.
                    InputController.Instance.OnUIStateInput -= HandleUIStateInput;
                    InputController.Instance.OnUIStateInput += HandleUIStateInput;
                }
            }
        }

        IEnumerator UpdateLevelTitlesCoroutine()
        {
            yield return new WaitForEndOfFrame();

            UpdateLevelTitles();

            // Re-runs selection handling so the view re-centers after the labels change.
            OnChildSelectionChanged(previousSelected);
        }

        /// <summary>
        /// Buttons are fetched fresh here rather than from levelBtnDict. A null override is passed
        /// through to each button unchanged.
        /// </summary>
        void UpdateLevelTitles(string titleOverride = null)
        {
            // update the LevelButton labels
            foreach (LevelSelectButton lsb in GetComponentsInChildren<LevelSelectButton>(true))
                lsb.UpdateLevelTitle(titleOverride);

        }

        IEnumerator DelayedSelection(Selectable newSelected)
        {
            if (InputController.HasInstance)
            {
                // wait until the event system is ready...
                yield return new WaitUntil(() => !InputController.CurrentEventSystem.alreadySelecting);

                // If the screen was hidden while waiting, the selection is dropped.
                if (IsVisible)
                {
                    InputController.SetSelected(newSelected != null ? newSelected.gameObject : null);

                    OnChildSelectionChanged(newSelected);
                }
            }
        }
    }
}
