/*
 * Runs the in-level pause menu. On enable it loads localized texts for its confirmation dialogs.
 * On start it wires every child button, including inactive ones, to one click dispatcher. On show
 * it refreshes the level title and whether finishing is allowed. The dispatcher picks its action
 * by which button was clicked: finish ends the game once the minimum coins are reached, options
 * swaps to the options screen, restart and quit open a confirmation box, and any other button
 * hides the pause screen.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

using SmartLocalization;

using SYDATO.Game.Logic;

namespace SYDATO.Game.UI
{
    public class LevelPauseScreen : ScreenHandler
    {
        [Space]
        [SerializeField]
        private Button resumeButton;

        [SerializeField]
        private Button optionsButton;

        [SerializeField]
        private Button restartLevelButton;

        [SerializeField]
        private Button finishGameButton;

        [SerializeField]
        private Button quitButton;

        [SerializeField]
        private TextMeshProUGUI levelNameText;

        [Header("Localization")]
        [SerializeField]
        private string restartPanelHeaderKey = "UI|PausePanel|Restart";
        [SerializeField]
        private string confirmationPanelBodyKey = "UI|PausePanel|Confirm";
        [SerializeField]
        private string quitPanelHeaderKey = "UI|PausePanel|Quit";

        [Header("Localization Buttons")]
        [SerializeField]
        private string okButtonKey = "GENERIC|STRING|mb_yes";
        [SerializeField]
        private string cancelButtonKey = "GENERIC|STRING|mb_no";

        /// <summary>
        /// Fallback texts, replaced in OnEnable by the values looked up with the keys above.
        /// </summary>
        private string okButtonText = "OK";
        private string cancelButtonText = "Cancel";
        private string restartPanelHeader = "Restart";
        private string quitPanelHeader = "Quit";
        private string confirmationPanelBody = "Are you sure?";

        /// <summary>
        /// Last confirmation box opened by the restart or quit button.
        /// </summary>
        private MessageBox currMessageBox;

        /// <summary>
        /// Cached in Start; HandleButtonClicked and both message box handlers call through it.
        /// </summary>
        private LogicController logic;

        private Action<InputAction> uiStateInputDelegate;

        protected override void Awake()
        {
            // Set before base.Awake runs, and the next lines expect caption to be assigned once
            // base.Awake returns.
            _hasCaption = true;

            base.Awake();

            caption.richText = true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The texts are fetched again on every enable, so a language change between pauses
            // shows up the next time the menu opens.
            LanguageManager lm = LanguageManager.Instance;

            okButtonText = lm.GetTextValue(okButtonKey);
            cancelButtonText = lm.GetTextValue(cancelButtonKey);
            restartPanelHeader = lm.GetTextValue(restartPanelHeaderKey);
            quitPanelHeader = lm.GetTextValue(quitPanelHeaderKey);
            confirmationPanelBody = lm.GetTextValue(confirmationPanelBodyKey);
        }

        protected override void Start()
        {
            base.Start();

            // Passing true includes inactive buttons, so buttons hidden at Start still get a
            // listener.
            Button[] buttons = GetComponentsInChildren<Button>(true);
            for(int i = 0; i < buttons.Length; i++)
            {
                Button btn = buttons[i];
                // btn is declared inside the loop, so each lambda captures its own button instead
                // of one shared variable.
                btn.onClick.AddListener(() => { HandleButtonClicked(btn); });
            }

            logic = LogicController.Instance;
        }

        public override void Show()
        {
            base.Show();

            // Finish is clickable only once the minimum coin count is met; HandleButtonClicked
            // checks the same condition again before ending the game.
            finishGameButton.interactable = LogicController.Instance.TheGameScore.HasAchievedMinCoins;

            levelNameText.text = LogicController.Instance.CurrentLevel.Description.LevelTitle;
        }


        public override void OnCancel(BaseEventData evt)
        {
            base.OnCancel(evt);

            // If the base handler marked the event as used, nothing else happens; otherwise Cancel
            // acts like Resume, which falls through to the last branch and hides the screen.
            if(!evt.used)
            {
                HandleButtonClicked(resumeButton);
            }
        }

        /// <summary>
        /// Matches the clicked button by reference against the serialized fields; resumeButton and
        /// any child button not listed here reach the final else.
        /// </summary>
        private void HandleButtonClicked(Button btn)
        {
            if(btn == finishGameButton)
            {
                if(logic.TheGameScore.HasAchievedMinCoins)
                {
                    logic.TheGameUI.HideLevelPauseScreen();

                    logic.EndGame(true);
                }
            }
            else if(btn == optionsButton)
            {
                logic.TheGameUI.HideLevelPauseScreen();

                logic.TheGameUI.ShowLevelPauseOptionsScreen();
            }
            else if(btn == restartLevelButton)
            {
                // The callback acts only on Ok, so any other answer leaves the pause screen open.
                currMessageBox = ShowMessageBox(restartPanelHeader, confirmationPanelBody, okButtonText, cancelButtonText, MessageType.Info, HandleRestartMessageBox);
            }
            else if(btn == quitButton)
            {
                currMessageBox = ShowMessageBox(quitPanelHeader, confirmationPanelBody, okButtonText, cancelButtonText, MessageType.Info, HandleQuitMessageBox);
            }
            else
            {
                logic.TheGameUI.HideLevelPauseScreen();
            }
        }

        private void HandleRestartMessageBox(MessageBox msgBox, MessageBoxEvent evt, bool willClose)
        {
            if(evt == MessageBoxEvent.Ok)
            {
                // Hides the screen, terminates the running game, then reloads the current level
                // scene, in that order.
                logic.TheGameUI.HideLevelPauseScreen();

                logic.TerminateGame();

                SceneController.Instance.ReloadCurrentLevelScene();
            }
        }

        private void HandleQuitMessageBox(MessageBox msgBox, MessageBoxEvent evt, bool willClose)
        {
            if(evt == MessageBoxEvent.Ok)
            {
                // Unlike restart, this path does not hide the pause screen before loading the
                // startup scene.
                logic.TerminateGame();

                SceneController.Instance.LoadStartupScene();
            }
        }
    }
}
