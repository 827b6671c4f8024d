/*
 * Shows a modal tutorial whose text comes from a localization key, chosen by tutorial ID and by
 * whether mouse control is active. The screen subscribes to UI input while enabled and
 * unsubscribes when disabled. A Cancel action, or a click on any child button, asks the game UI to
 * hide the tutorial. On disable it turns off a trick cam that the caller recorded as inactive
 * beforehand. Device changes switch the Continue button's label key and show its first child only
 * for a gamepad.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;

using SYDATO.Game.Logic;

namespace SYDATO.Game.UI
{
  /// <summary>
  /// This class handles the alert that dismisses the game world and presents a modal tutorial.
  /// </summary>
  public class TutorialScreen : ScreenHandler
  {
    [Header("TutorialScreen specific")]
    [SerializeField]
    private TextMeshProUGUI contentTextLabel;
    [SerializeField]
    private Button continueButton;

    private LocalizedTextMeshPro contentLocalizer;
    private TutorialID id;

    #region MonoBehaviour implementation
    protected override void Awake()
    {
      // Set before base.Awake() so the flag is already true when base setup runs.
      _hasCaption = true;
      base.Awake();

      if (contentTextLabel == null || continueButton == null)
      {
        Debug.LogError("TutorialScreen: some inspector assignements are missing...");
      }

      caption.richText = true;
      contentLocalizer = contentTextLabel.GetComponent<LocalizedTextMeshPro>();
      // The localizer stays off until SetTutorial gives it a key.
      contentLocalizer.enabled = false;
    }

    protected override void OnEnable()
    {
      base.OnEnable();

      // We do this here instead of OnInput() so that our input signal will be generated first...
      //
      if (InputController.HasInstance)
      {
        // Removing before adding keeps the handler subscribed only once.
        InputController.Instance.OnUIStateInput -= HandleInputAction;
        InputController.Instance.OnUIStateInput += HandleInputAction;
      }

    }

    protected override void Start()
    {
      base.Start();

      foreach (var btn in GetComponentsInChildren<Button>(true))
      {
        // Inactive buttons are included, and every one of them closes the tutorial.
        btn.onClick.AddListener(() => HandleButtonClicked());
      }
    }

    protected override void OnDisable()
    {
      base.OnDisable();

      // Dispose of event handler reference...
      //
      if (InputController.HasInstance)
      {
        InputController.Instance.OnUIStateInput -= HandleInputAction;
      }

      // Test for TrickCam and disable it...
      //
      if (WasTrickCamActive == false && LogicController.HasInstance && LogicController.Instance.TheGameCam.IsTrickCamActive)
      {
        LogicController.Instance.DeactivateTrickCam();
      }
    }
    #endregion

    #region Public API
    public override bool IsBlocking
    {
      // Whether the screen blocks depends on the tutorial currently set.
      get { return TutorialManager.IsBlocking(id); }
    }

    public bool WasTrickCamActive { get; set; }

    public void SetTutorial(TutorialID newId)
    {
      // Create localization key...
      //
      contentLocalizer.LocalizedKey = TutorialManager.GetLocalizedKey(newId, InputController.IsMouseControlled);
      contentLocalizer.enabled = true;
      // The text is refreshed at once only when the ID differs from the last one set. Setting the
      // same ID again changes the key without forcing a refresh.
      if (LanguageManager.HasInstance && id != newId)
      {
        contentLocalizer.OnChangeLanguage(LanguageManager.Instance);
      }

      id = newId;
    }
    #endregion

    #region Event Handling
    private void HandleInputAction(InputAction act)
    {
      if (act == InputAction.Cancel)
      {
        HandleButtonClicked();
      }
    }

    private void HandleButtonClicked()
    {
      LogicController.Instance.TheGameUI.HideTutorialScreen();
    }
    #endregion

    #region HandleInputDeviceChanged override
    public override void HandleInputDeviceChanged(InputDevice newDevice)
    {
      base.HandleInputDeviceChanged(newDevice);

      // On the tutorial screen the only stock button is the "Continue" button, so we need to do a few special overrides here...
      //
      if (continueButton != null)
      {
        if (continueButton.TryGetComponent<LocalizedTextMeshPro>(out var localizer))
        {
          // With mouse and keyboard, the Continue label uses its alternative key and is
          // re-localized immediately.
          localizer.UseAlternativeKey = newDevice == InputDevice.MouseKeyboard;
          if (LanguageManager.HasInstance)
          {
            localizer.OnChangeLanguage(LanguageManager.Instance);
          }
        }

        if (continueButton.transform.childCount > 0)
        {
          // The first child of the button is shown only for a gamepad.
          continueButton.transform.GetChild(0).gameObject.SetActive(newDevice == InputDevice.GamePad);
        }
      }
    }
    #endregion
  }
}
