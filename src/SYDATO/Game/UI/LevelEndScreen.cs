/*
 * Displays the end-of-level result. On a loss, only the failed panel and the failure caption are
 * shown. On a win, the results panel shows counts and scores for each category and a caption
 * chosen by bonus, then perfect, then plain success. Captions are re-localized in each OnEnable,
 * so results shown after enabling use the current language. The two buttons and the submit and
 * cancel events all go through HandleButtonClicked, which hides the screen through GameUI and then
 * either reloads the level or opens level select.
 */
using SYDATO.Game.Localization;
using SYDATO.Game.Logic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace SYDATO.Game.UI
{
    public class LevelEndScreen : ScreenHandler
    {
        [Header("Localization Keys")]
        [SerializeField]
        private string PerfectLocalizedKey = "GENERIC|GAMEOVER|perfect";
        [SerializeField]
        private string BonusLocalizedKey = "GENERIC|GAMEOVER|bonus";
        [SerializeField]
        private string SuccessLocalizedKey = "GENERIC|GAMEOVER|success";
        [SerializeField]
        private string FailureLocalizedKey = "GENERIC|GAMEOVER|failed";

        [SerializeField]
        private GameObject resultsPanel;
        [SerializeField]
        private GameObject failedPanel;

        /// <summary>
        /// Built-in captions are used until OnEnable replaces them, which only happens when a
        /// LanguageManager exists; they use the same colors as the localized versions.
        /// </summary>
        private string perfectCaption = UIColors.Colorize("PERFECT", "#F9CE1E");
        private string bonusCaption = UIColors.Colorize("BONUS", "#FEA321");
        private string successCaption = UIColors.Colorize("PASSED", "#58CD24");
        private string failureCaption = UIColors.Colorize("FAILED", "#F52421");


        [Space]
        [SerializeField]
        private TextMeshProUGUI coinsCountLabel;
        [SerializeField]
        private TextMeshProUGUI coinsScoreLabel;
        [SerializeField]
        private TextMeshProUGUI bonusCountLabel;
        [SerializeField]
        private TextMeshProUGUI bonusScoreLabel;
        [SerializeField]
        private TextMeshProUGUI perfectCountLabel;
        [SerializeField]
        private TextMeshProUGUI perfectScoreLabel;
        [SerializeField]
        private TextMeshProUGUI timeValueLabel;
        [SerializeField]
        private TextMeshProUGUI timeScoreLabel;
        [SerializeField]
        private TextMeshProUGUI lifesCountLabel;
        [SerializeField]
        private TextMeshProUGUI lifesScoreLabel;
        [SerializeField]
        private TextMeshProUGUI totalScoreLabel;

        [SerializeField]
        private Button continueButton;
        [SerializeField]
        private Button restartButton;

        public enum ResultMode
        {
            Perfect,
            Success,
            Failure
        }

        protected override void Awake()
        {
            // This is set before base.Awake() so the value is already in place while the base
            // initialization runs.
            _hasCaption = true;
            base.Awake();

            // A missing label is only logged here and Awake carries on; the first later write to
            // that label in DisplayResult would throw a NullReferenceException.
            if (coinsCountLabel == null || coinsScoreLabel == null ||
                bonusCountLabel == null || bonusScoreLabel == null ||
                perfectCountLabel == null || perfectScoreLabel == null ||
                timeValueLabel == null || timeScoreLabel == null ||
                lifesCountLabel == null || lifesScoreLabel == null ||
                totalScoreLabel == null)
            {
                Debug.LogError("LevelEndScreen: some TextField assignements are missing ....");
            }

            if (continueButton == null || restartButton == null)
            {
                Debug.LogError("LevelEndScreen: some Button assignements are missing ....");
            }

            // enable rich text for the caption
            caption.richText = true;
        }

        protected override void Start()
        {
            base.Start();

            // Each lambda passes the button field itself, so HandleButtonClicked can tell the
            // buttons apart by reference, just as the keyboard submit and cancel paths do.
            continueButton.onClick.AddListener(() => { HandleButtonClicked(continueButton); });
            restartButton.onClick.AddListener(() => { HandleButtonClicked(restartButton); });
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // load the captions so they are up to date in case localization is switched
            if (LanguageManager.HasInstance)
            {
                var langMgr = LanguageManager.Instance;
                // Every caption is colorized with the same hex color as its field default, so only
                // the text changes when the language is switched.
                perfectCaption = UIColors.Colorize(langMgr.GetTextValue(PerfectLocalizedKey), "#F9CE1E");
                bonusCaption = UIColors.Colorize(langMgr.GetTextValue(BonusLocalizedKey), "#FEA321");
                successCaption = UIColors.Colorize(langMgr.GetTextValue(SuccessLocalizedKey), "#58CD24");
                failureCaption = UIColors.Colorize(langMgr.GetTextValue(FailureLocalizedKey), "#F52421");
            }
        }

        /// <summary>
        /// When the player did not win, the method returns before any score label is written, so
        /// the labels keep whatever values they had from an earlier display.
        /// </summary>
        public void DisplayResult(GameScore score, bool hasWon)
        {
            if (!hasWon)
            {
                failedPanel.SetActive(true);
                resultsPanel.SetActive(false);
                SetCaption(failureCaption);
                return;
            }

            failedPanel.SetActive(false);
            resultsPanel.SetActive(true);

            // set title caption
            if (score.HasAchievedBonus)
            {
                // Bonus is checked before perfect, so a score with both flags shows the bonus
                // caption, while the perfect count label below still reads 1.
                SetCaption(bonusCaption);
            }
            else if (score.HasAchievedPerfect)
            {
                SetCaption(perfectCaption);
            }
            else
            {
                SetCaption(successCaption);
            }

            coinsCountLabel.text = score.CoinCount.ToString();
            coinsScoreLabel.text = score.CoinScore.ToString();
            bonusCountLabel.text = score.BonusCount.ToString();
            bonusScoreLabel.text = score.BonusScore.ToString();
            // Perfect is a flag rather than a counter, so its count label is always either "1" or
            // "0".
            perfectCountLabel.text = score.HasAchievedPerfect ? "1" : "0";
            perfectScoreLabel.text = score.PerfectScore.ToString();
            // Game time is stored as logic ticks and is formatted by the LogicController
            // singleton, so that controller must exist when results are shown.
            timeValueLabel.text = LogicController.Instance.ConvertLogicTicksToTimeString(score.GameTimeTicks);
            timeScoreLabel.text = score.TimeScore.ToString();
            lifesCountLabel.text = score.LivesCount.ToString();
            lifesScoreLabel.text = score.LivesScore.ToString();

            totalScoreLabel.text = score.TotalScore.ToString();
        }

        /// <summary>
        /// When the base handler leaves the event unused, submit acts like pressing continue.
        /// </summary>
        public override void OnSubmit(BaseEventData evt)
        {
            base.OnSubmit(evt);
            if (!evt.used)
            {
                // select default
                HandleButtonClicked(continueButton);
            }
        }
        /// <summary>
        /// When the base handler leaves the event unused, cancel acts like pressing restart.
        /// </summary>
        public override void OnCancel(BaseEventData evt)
        {
            base.OnCancel(evt);
            if (!evt.used)
            {
                // select default
                HandleButtonClicked(restartButton);
            }
        }

        /// <summary>
        /// Any button other than these two is ignored. Both branches hide the screen before they
        /// change the scene.
        /// </summary>
        private void HandleButtonClicked(Button btn)
        {
            if (btn == restartButton)
            {
                // hide the level end screen and restart the level
                GameUI.Instance.HideLevelEndScreen();
                SceneController.Instance.ReloadCurrentLevelScene();
            }
            else if (btn == continueButton)
            {
                // hide the level end screen and open the level select screen
                GameUI.Instance.HideLevelEndScreen();
                // The next level that is both unsolved and unlocked is preferred. If that name is
                // null or empty, the plain next level name is used, so the level select opens with
                // that level highlighted.
                string levelSelectKey = SceneController.Instance.NextUnsolvedAndUnlockedLevelName;
                if (string.IsNullOrEmpty(levelSelectKey))
                {
                    levelSelectKey = SceneController.Instance.NextLevelName;
                }
                SceneController.Instance.ShowLevelSelect(levelSelectKey);
            }
        }
    }
}
