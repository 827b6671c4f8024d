/*
 * Shows a submit node and a cancel node, the first two children of this object, according to a
 * NavPanelStyle. It also forwards UI Submit and Cancel actions to the nearest PanelHandlerBase
 * above its parent as ExecuteEvents calls. In pointer mode the submit prompt can be dropped from
 * the style, and clicks on child buttons turn into the same Submit or Cancel actions. While a
 * message box is open, actions are forwarded only when that box is the receiver.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SYDATO.Game.UI
{
	public class SubmitCancelPanel : PanelHandlerBase
	{
    [Header("PanelTweaks")]
    [SerializeField]
    private NavPanelStyle style = NavPanelStyle.SubmitCancel; 
    [SerializeField]
    private bool pointerModeHidesSubmit = true;

    private Transform _submitNode;
    private Transform _cancelNode;

    /// <summary>
    /// Found once in Awake, so it does not follow later reparenting.
    /// </summary>
    private PanelHandlerBase receiverPanel;

    #region MonoBehaviour implementation
    protected override void Awake()
    {
      base.Awake();

      receiverPanel = FindReceiverPanel();
    }

    protected override void OnEnable()
    {
      base.OnEnable();

      // We do this here instead of OnInput() so that our input signal will be generated first...
      //
      if (InputController.HasInstance)
      {
        // Removing before adding keeps the handler subscribed once across repeated enables.
        InputController.Instance.OnUIStateInput -= HandleInputAction;
        InputController.Instance.OnUIStateInput += HandleInputAction;
      }
    }

    protected override void OnDisable()
    {
      if (InputController.HasInstance)
      {
        InputController.Instance.OnUIStateInput -= HandleInputAction;
      }

      base.OnDisable();
    }

    protected override void Start()
    {
      base.Start();

      ConfigureChildNodes();
    }
    #endregion


    #region Public API
    public Transform SubmitNode
    {
      get { return _submitNode; }
    }

    public Transform CancelNode
    {
      get { return _cancelNode; }
    }

    /// <summary>
    /// The stored style is kept unchanged; only the displayed one is stripped. Each node is
    /// activated when the stripped style includes it.
    /// </summary>
    public void SetComboStyle(NavPanelStyle newStyle)
    {
      if (_submitNode == null || _cancelNode == null)
      {
        // Child nodes are resolved on demand because this can be called before Start.
        ConfigureChildNodes();
      }

      style = newStyle;
      var shownStyle = StripStyle(newStyle);

      _submitNode.gameObject.SetActive(shownStyle == NavPanelStyle.Submit || shownStyle == NavPanelStyle.SubmitCancel);
      _cancelNode.gameObject.SetActive(shownStyle == NavPanelStyle.Cancel || shownStyle == NavPanelStyle.SubmitCancel);
    }

    public override void HandleInputDeviceChanged(InputDevice newDevice)
    {
      if (handleInputDeviceChanges == false) return;

      if (_submitNode == null || _cancelNode == null)
      {
        ConfigureChildNodes();
      }

      if (_submitNode != null && _submitNode.TryGetComponent<Button>(out var submitBtn))
      {
        // The node buttons respond to clicks only with mouse and keyboard.
        submitBtn.enabled = newDevice == InputDevice.MouseKeyboard;
      }

      if (_cancelNode != null && _cancelNode.TryGetComponent<Button>(out var cancelBtn))
      {
        cancelBtn.enabled = newDevice == InputDevice.MouseKeyboard;
      }

      SetComboStyle(style);

      // Without true, only buttons in active objects are found. Because this runs after
      // SetComboStyle, a node that was just deactivated is skipped.
      foreach (var btn in GetComponentsInChildren<Button>())
      {
        if (btn != null)
        {
          // RemoveAllListeners clears only listeners added at runtime; listeners set in the
          // inspector stay.
          btn.onClick.RemoveAllListeners();

          // The submit/cancel nodes can also ignore mouse buttuon clicks by disabling their onClick handling...
          //
          if (newDevice == InputDevice.MouseKeyboard)
          {
            btn.onClick.AddListener(() => HandleButtonClicked(btn));
          }
        }
      }
    }
    #endregion

    #region Private helpers
    /// <summary>
    /// Example: with both flags set and mouse control, SubmitCancel becomes Cancel and Submit
    /// becomes Empty. Otherwise the style passes through unchanged.
    /// </summary>
    private NavPanelStyle StripStyle(NavPanelStyle styleToStrip)
    {
      if (handleInputDeviceChanges && pointerModeHidesSubmit && InputController.IsMouseControlled)
      {
        if (styleToStrip == NavPanelStyle.SubmitCancel) return NavPanelStyle.Cancel;
        if (styleToStrip == NavPanelStyle.Submit) return NavPanelStyle.Empty;
      }

      return styleToStrip;
    }

    private void HandleInputAction(InputAction act)
    {
      if (isActiveAndEnabled && receiverPanel != null && InputController.HasInstance)
      {
        // Make sure that we only send to our childPanel if it's the message box
        //
        if (UIControllerBase.IsAnyMessageBoxOpen && UIControllerBase.Instance.CurrentMessageBox != receiverPanel)
        {
          return;
        }

        var evt = new BaseEventData(InputController.CurrentEventSystem);

        if (act == InputAction.Submit)
        {
          ExecuteEvents.Execute<ISubmitHandler>(receiverPanel.gameObject, evt, ExecuteEvents.submitHandler);
        }

        if (act == InputAction.Cancel)
        {
          ExecuteEvents.Execute<ICancelHandler>(receiverPanel.gameObject, evt, ExecuteEvents.cancelHandler);
        }

        // The event is marked used only after dispatch. The receiver's own used check, as in
        // MenuScreen.OnCancel, therefore still sees it unused.
        evt.Use();
      }
    }

    private void HandleButtonClicked(Button btn)
    {
      // IsChildOf also returns true for the node itself, so a Button on the node counts as well.
      if (btn.transform.IsChildOf(_submitNode))
			{
        HandleInputAction(InputAction.Submit);
			}
      else if (btn.transform.IsChildOf(_cancelNode))
			{
        HandleInputAction(InputAction.Cancel);
			}
    }

    private PanelHandlerBase FindReceiverPanel()
    {
      // The parent panel is the one that should be sent OnSubmit or OnCancel

      if (transform.parent != null)
      {
        // Starting at the parent skips this object, which is itself a PanelHandlerBase and would
        // otherwise be found first.
        return transform.parent.GetComponentInParent<PanelHandlerBase>();
      }

      return null;
    }

    private void ConfigureChildNodes()
    {
      if (transform.childCount < 2)
      {
        Debug.LogError("SubmitCancelPanel: required number of child nodes (2) not found");
      }

      // The order of the children is fixed: index 0 is submit and index 1 is cancel.
      _submitNode = transform.GetChild(0);
      _cancelNode = transform.GetChild(1);
    }
    #endregion
  }
}
