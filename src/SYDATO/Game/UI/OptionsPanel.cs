using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using SmartLocalization;

namespace SYDATO.Game.UI
{
  /// <summary>
  /// This class represents the OptionsPanel. This panel is currently usesd by the Setup menu screen...
  /// </summary>
  public class OptionsPanel : SubMenuPanel
  {
    #region Private members
    protected string languageCodeAtStart;
    protected static bool hasBeenModified = false;
    protected static GameOptions panelOptions;
    #endregion

    private Button resetButton;

    #region MonoBehaviour implementation
    protected override void Awake()
    {
      base.Awake();

      foreach (var btn in GetComponentsInChildren<Button>(true))
      {
        if (btn.TryGetComponent<MenuEventTrigger>(out var trigger) && trigger.ID == MenuScreen.ButtonID.ResetSetup)
        {
          resetButton = btn;
        }
      }

      if (resetButton != null && resetButton.onClick.GetPersistentEventCount() == 0)
      {
        resetButton.onClick.AddListener(() => HandleButtonClicked(resetButton));
      }
    }

    protected override void OnEnable()
    {
      base.OnEnable();

      // Prime the pump...
      //
      hasBeenModified = false;
      //
      // Remember our current language setting...
      //
      languageCodeAtStart = LanguageManager.HasInstance ? LanguageManager.Instance.CurrentlyLoadedCulture.languageCode : LanguageManager.DefaultLanguage;

      // A situation may arise (NFW -> NFA after a keyboard remap) where UserData has been reset by loading a user options
      // profile, but we have never delivered up an options object yet. Which will be the case for any UI graphcis except the
      // image for Normal Zoom...
      //
      if (UserDataController.HasInstance)
      {
        UserDataController.Instance.OnGameOptionsChanged -= HandleGameOptionsChanged;
        UserDataController.Instance.OnGameOptionsChanged += HandleGameOptionsChanged;
      }
      else
      {
        resetButton.interactable = false;
      }

      CreatePanelOptions();
    }

    protected override void OnDisable()
    {
      if (UserDataController.HasInstance)
      {
        UserDataController.Instance.OnGameOptionsChanged -= HandleGameOptionsChanged;
        // Check for language change...
        //
        if (LanguageManager.HasInstance && languageCodeAtStart != LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)
        {
          panelOptions.LanguageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
          hasBeenModified = true;
        }

        if (hasBeenModified)
        {
          UserDataController.Instance.CurrentOptions.CloneFrom(panelOptions);
          Debug.Log("OptionsPanel: saving modified options ");
          UserDataController.Instance.SaveGameOptions();
        }
      }

      base.OnDisable();
    }
    #endregion

    #region Public API
    public void RefreshLanguageButton()
    {
      // Force a refresh of the LanguageButtonHandler...
      //
      var btn = GetComponentInChildren<LanguageButtonHandler>(true);
      if (btn != null)
      {
        btn.Refresh();
      }
    }

    #region UI Callbacks - Responding to events from Options Panel
    public void HandleToggleValueChanged(Toggle toggle)
    {
      hasBeenModified = true;
    }

    public void HandleButtonClicked(Button btn)
    {

    }
    #endregion

    #endregion

    #region Private helpers
    protected virtual void HandleGameOptionsChanged(GameOptions newOptions)
    {
      if (newOptions != null)
      {
        panelOptions.CloneFrom(newOptions);

        RefreshLanguageButton();
      }
    }

    protected GameOptions CreatePanelOptions()
    {
      panelOptions = new GameOptions(UserDataController.Instance.CurrentOptions);

      // Check that the language entry is assigned correctly. If not we will get a crash above...
      //
      panelOptions.LanguageCode = LanguageManager.HasInstance ? LanguageManager.Instance.CurrentlyLoadedCulture.languageCode : LanguageManager.DefaultLanguage;

      return panelOptions;
    }
    #endregion
  }
}
