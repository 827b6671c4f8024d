/*
 * Turns main menu button submissions into panel switches inside the menu screen. The current
 * sub-panel is kept in one field: ShowSubMenuPanel hides it, shows the new one, swaps the
 * background sprite, selects the new panel's default control and sets the footer submit/cancel
 * style. OnCancel climbs one level through each panel's parentPanel and reselects the button that
 * opened the level being left. On the main panel, cancel and StartGame raise the screen-level
 * events instead. Reset and exit prompts are owned by a panel, and a message box event brings its
 * owner panel back into view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using DG.Tweening;

namespace SYDATO.Game.UI
{
  /// <summary>
  /// This class is responsible for converting the button events initiated on the main screen into the corresponding panel transition requests.
  /// </summary>
  public class MenuScreen : ScreenHandler
  {
    #region Types
    /// <summary>
    /// Values identify MenuEventTrigger buttons. Invalid is the first member, so a trigger whose ID
    /// was never set carries it and is logged in HandleMenuSubmit.
    /// </summary>
    public enum ButtonID
    {
      Invalid,
      StartGame,
      Extras,
      Setup,
      ControllerHelp,
      AudioSetup,
      Language,
      ControlsLock,
      TrickCam,
      Tutorials,
      ResetSetup,
      MasterVolume,
      EffectsVolume,
      MusicVolume,
      Credits,
      Intro,
      Outro,
      ResetSaveGames,
      GameSetup,
      ExitToDesktop,
      SwitchInputDevice,
    }
    #endregion

    /// <summary>
    /// Invoked with a null argument, and only by HandleScreenSubmit while the main panel is
    /// current.
    /// </summary>
    public System.Action<BaseEventData> OnScreenSubmitPressed;
    /// <summary>
    /// Invoked with a null argument, and only by HandleScreenCancel while the main panel is
    /// current, which means a cancel on the main menu.
    /// </summary>
    public System.Action<BaseEventData> OnScreenCancelPressed;

    [Header("MenuScreen specific")]
    [SerializeField]
    private TextMeshProUGUI profileNameLabel;
    [SerializeField]
    private SubMenuPanel mainMenuPanel;
    [SerializeField]
    private SubMenuPanel extrasPanel;
    [SerializeField]
    private SubMenuPanel controllerPanel;
    [SerializeField]
    private CreditsPanel creditsPanel;
    [SerializeField]
    private VideoPanel videoPanel;
    [SerializeField]
    private OptionsPanel optionsPanel;
    [SerializeField]
    private GameOptionsPanel gameOptionsPanel;
    [SerializeField]
    private AudioOptionsPanel audioOptionsPanel;
    [SerializeField]
    private SubmitCancelPanel submitCancelPanel;
    [Header("MouseControl specific")]
    [SerializeField]
    private List<Selectable> mouseModeHiddenSelectables;

    /// <summary>
    /// Null until the first ShowSubMenuPanel call. It keeps its value while the screen is disabled,
    /// so it survives a disable/enable cycle.
    /// </summary>
    private SubMenuPanel currentPanel;
    private SubMenuPanel previousPanel;

    /// <summary>
    /// Selected object recorded at the last submit. OnCancel reselects it after backing out, so
    /// focus returns to the button that opened the panel.
    /// </summary>
    private GameObject prevPanelButton;

    #region MonoBehaviour implementation
    protected override void Awake()
    {
      base.Awake();

      // Deal with components that can be assigned programmatically...
      //
      if (submitCancelPanel == null)
      {
        // Passing true also finds the panel while it is inactive.
        submitCancelPanel = GetComponentInChildren<SubmitCancelPanel>(true);
      }

      if (profileNameLabel == null || mainMenuPanel == null || creditsPanel == null || videoPanel == null || audioOptionsPanel == null || optionsPanel == null || extrasPanel == null || submitCancelPanel == null)
      {
        Debug.LogError("MenuScreen: one or more sub-component assignments are missing...");
      }
    }

    protected override void OnEnable()
    {
      base.OnEnable();

      // Before we show our main panel we need to calculate the outro button interactibility, based on our game progression...
      //
      if (UserDataController.HasInstance)
      {
        // The outro button is set before the main panel is shown, so it can be pressed only once
        // the last level is completed.
        SetOutroButtonInteractable(UserDataController.Instance.IsLastLevelCompleted);
      }
      else
      {
        SetOutroButtonInteractable(false);
      }

      // If currentPanel is still mainMenuPanel from an earlier enable, ShowSubMenuPanel does
      // nothing beyond switching input to the UI state.
      ShowSubMenuPanel(mainMenuPanel);
    }
    #endregion

    #region Public members
    /// <summary>
    /// Input is set to the UI state on every call, even when the panel does not change. All other
    /// work runs only when the target differs from currentPanel.
    /// </summary>
    public void ShowSubMenuPanel(SubMenuPanel newPanel)
    {
      // Switch out of world input mode to allow unrestricted UI navigation...
      //
      InputController.Instance.SetState(InputState.UI);

      // Deal with potential null argument...
      //
      if (newPanel == null)
      {
        // A null target falls back to the main panel. This is how OnCancel returns to the main
        // menu when a panel's parentPanel is unset or is not a SubMenuPanel.
        newPanel = mainMenuPanel;
      }

      if (newPanel != currentPanel)
      {
        previousPanel = currentPanel;

        // Setting the panel sprite allows us to reflect a change in the profile selected, or the game controller input...
        //
        if (panelBackground != null)
        {
          PanelSpriteProvider spriteProvider;
          // With a provider, its Background is used only when non-null; otherwise the current
          // sprite stays. Without a provider, the sprite recorded at start is restored.
          if (newPanel.TryGetComponent<PanelSpriteProvider>(out spriteProvider))
          {
            if (spriteProvider.Background != null)
            {
              panelBackground.sprite = spriteProvider.Background;
            }
          }
          else if (panelBackground.sprite != backgroundSpriteAtStart)
          {
            panelBackground.sprite = backgroundSpriteAtStart;
          }
        }


        // Finally we can initiate transition to the new panel...
        //
        if (currentPanel != null)
        {
          currentPanel.Hide();
        }
        newPanel.Show();
        currentPanel = newPanel;

        // Handle extra ui elements
        profileNameLabel.canvasRenderer.cull = currentPanel != mainMenuPanel;

        profileNameLabel.text = "";

        // Selection is skipped when the new panel is not active in the hierarchy, so nothing gets
        // selected inside a hidden panel.
        if (currentPanel.gameObject.activeInHierarchy)
        {
          InputController.SetSelected(currentPanel.DefaultSelected, true);
        }

        // The footer shows the submit and cancel prompts that the new panel's NavPanelStyle asks
        // for.
        submitCancelPanel.SetComboStyle(currentPanel.NavPanelStyle);
      }

    }

    public void Update()
    {
      profileNameLabel.text = "";
    }

    /// <summary>
    /// Most cases store evt.selectedObject before acting, which OnCancel uses later. The
    /// currentPanel checks make a repeated submit on the same panel harmless.
    /// </summary>
    public void HandleMenuSubmit(ButtonID id, BaseEventData evt)
    {
      switch (id)
      {
        case ButtonID.StartGame:
          prevPanelButton = evt.selectedObject;
          // StartGame has an effect only from the main panel, because HandleScreenSubmit checks
          // currentPanel.
          HandleScreenSubmit();
          break;
        case ButtonID.Setup:
          prevPanelButton = evt.selectedObject;
          if (currentPanel != optionsPanel)
          {
            ShowSubMenuPanel(optionsPanel);
          }
          break;
        case ButtonID.Extras:
          prevPanelButton = evt.selectedObject;
          if (currentPanel != extrasPanel)
          {
            ShowSubMenuPanel(extrasPanel);
          }
          break;
        case ButtonID.ControllerHelp:
          prevPanelButton = evt.selectedObject;
          if (currentPanel != controllerPanel)
          {
            ShowSubMenuPanel(controllerPanel);

          }
          break;
        case ButtonID.AudioSetup:
          prevPanelButton = evt.selectedObject;
          if (currentPanel != audioOptionsPanel)
          {
            ShowSubMenuPanel(audioOptionsPanel);
          }
          break;
        case ButtonID.GameSetup:
          prevPanelButton = evt.selectedObject;
          if (currentPanel != gameOptionsPanel)
          {
            ShowSubMenuPanel(gameOptionsPanel);
          }
          break;
        case ButtonID.ResetSetup:
          prevPanelButton = evt.selectedObject;
          if (UserDataController.HasInstance)
          {
           // The prompt is owned by optionsPanel, so HandleMessageBoxEvent returns to the options
           // panel when the box reports an event.
           UserDataController.Instance.DisplayResetOptionsPrompt(optionsPanel, HandleMessageBoxEvent);
          }
          break;
        case ButtonID.Credits:
          prevPanelButton = evt.selectedObject;
          if (currentPanel != creditsPanel)
          {
            ShowSubMenuPanel(creditsPanel);
          }
          break;
        case ButtonID.Intro:
          prevPanelButton = evt.selectedObject;
          if (currentPanel != videoPanel)
          {
            ShowSubMenuPanel(videoPanel);
          }
          // PlayIntro is called even when the video panel is already current, so a repeated press
          // starts playback again.
          videoPanel.PlayIntro();
          break;
        case ButtonID.Outro:
          prevPanelButton = evt.selectedObject;
          if (currentPanel != videoPanel)
          {
            ShowSubMenuPanel(videoPanel);
          }
          videoPanel.PlayOutro();
          break;
        case ButtonID.ResetSaveGames:
          prevPanelButton = evt.selectedObject;
          if (UserDataController.HasInstance)
          {
            UserDataController.Instance.DisplayResetSaveGamesPrompt(extrasPanel, HandleMessageBoxEvent);
          }
          break;
        case ButtonID.ExitToDesktop:
          prevPanelButton = evt.selectedObject;
          // The exit prompt is owned by the main panel.
          PlatformController.DisplayExitApplicationPrompt(mainMenuPanel);
          break;
        case ButtonID.SwitchInputDevice:
          // The panel being switched away from is never displayed again. So there is no reason to preserve it...
          //
          InputController.DisplaySwitchControlsPrompt(null);
          break;
        //
        // Obsolete buttons...
        //
        case ButtonID.Language:
        case ButtonID.ControlsLock:
        case ButtonID.TrickCam:
        case ButtonID.Tutorials:
        case ButtonID.MasterVolume:
        case ButtonID.EffectsVolume:
        case ButtonID.MusicVolume:
          // These IDs are accepted and ignored.
          break;
        case ButtonID.Invalid:
          Debug.LogErrorFormat("MenuScreen: received invalid ButtonID from GameObject [{0}]", evt.selectedObject);
          break;
      }
    }
    #endregion

    #region Receive event handlers
    public override void OnCancel(BaseEventData evt)
    {
      base.OnCancel(evt);
      // Stops here if base handling already consumed the cancel.
      if (evt.used) return;

      // The first cancel while the main menu screen is displayed is used to quit the app...
      //
      if (currentPanel == null || currentPanel == mainMenuPanel)
      {
        HandleScreenCancel();
        return;
      }

      // Leaving the video panel stops any visible video and resumes the music before the screen
      // climbs back up.
      if (currentPanel == videoPanel)
      {
        if (VideoScreen.IsVisible)
        {
          VideoScreen.Stop();
          VideoScreen.IsVisible = false;
        }

        if (GameAudioPlayer.HasInstance)
        {
          GameAudioPlayer.Instance.UnPauseMusic();
        }
      }

      // If we've navigated deeper into the menu hierarchy we should back up by one level 
      // for a cancel, otherwise we'll revert to the main menu...
      //
      ShowSubMenuPanel(currentPanel.parentPanel as SubMenuPanel);
      // This overrides the default selection made by ShowSubMenuPanel. Example: Setup pressed on
      // the main panel opens optionsPanel; if that panel's parentPanel is mainMenuPanel, cancel
      // shows the main panel and selects the Setup button again.
      InputController.SetSelected(prevPanelButton, false);
    }
    #endregion

    #region Public API
    public void HandleScreenSubmit()
    {
      if (currentPanel == mainMenuPanel)
      {
        OnScreenSubmitPressed?.Invoke(null);
      }
    }

    public void HandleScreenCancel()
    {
      if (currentPanel == mainMenuPanel)
      {
        OnScreenCancelPressed?.Invoke(null);
      }
    }

    public override void HandleInputDeviceChanged(InputDevice newDevice)
    {
      // Runs only when device handling is enabled and the list has entries; otherwise the
      // selectables are left as they are.
      if (handleInputDeviceChanges && mouseModeHiddenSelectables != null && mouseModeHiddenSelectables.Count > 0)
			{
        foreach (var sel in mouseModeHiddenSelectables)
				{
          sel.gameObject.SetActive(newDevice != InputDevice.MouseKeyboard);
				}
			}
    }

    public void SetOutroButtonInteractable(bool flag)
    {
      // The search is limited to the extras panel subtree, where the Outro button lives.
      SetMenuButtonInteractable(ButtonID.Outro, flag, extrasPanel.transform);
    }
    #endregion

    #region Private helpers
    /// <summary>
    /// Inactive objects are searched too, and the first trigger with a matching ID wins. If no
    /// trigger matches or it has no Selectable, nothing changes.
    /// </summary>
    void SetMenuButtonInteractable(ButtonID id, bool flag, Transform startNode = null)
    {
      if (startNode == null)
      {
        // Start from topmost...
        //
        startNode = transform;
      }

      // Requires the MenuEventTrigger to be placed on a button, and at least on a second level of GameObjects...
      //
      var btn = startNode.GetComponentsInChildren<MenuEventTrigger>(true).FirstOrDefault(t => t.ID == id);
      if (btn != null && btn.TryGetComponent<Selectable>(out var sel))
      {
        sel.interactable = flag;
      }
    }

    /// <summary>
    /// The event type and willClose are ignored: any event from a box owned by a SubMenuPanel shows
    /// that panel.
    /// </summary>
    private void HandleMessageBoxEvent(MessageBox msgBox, MessageBoxEvent evt, bool willClose)
    {
      if (msgBox.Owner is SubMenuPanel panel)
      {
        ShowSubMenuPanel(panel);
      }
    }
    #endregion
  }
}
