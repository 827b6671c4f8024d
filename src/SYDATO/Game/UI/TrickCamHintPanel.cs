using UnityEngine;
using UnityEngine.EventSystems;

using SYDATO.Game.Logic;

namespace SYDATO.Game.UI
{
  /// <summary>
  /// This class implements the right-hand contextsensitive buttons on the SYDATO HUD...
  /// </summary>
	public class TrickCamHintPanel : PanelHandlerBase
	{
    [SerializeField]
    private CanvasRenderer recBlinkRenderer;

    [SerializeField]
    private float initialBlinkDelay = 2f;
    [SerializeField]
    private float blinkDelay = 1f;
    [Space]
    [SerializeField]
    private Transform _neighborHeadRoot;

    private const string BlinkerMethodName = nameof(Blink);

    #region Monobehaviour implementation
    protected override void OnEnable()
    {
      base.OnEnable();
      StartRecordBlinking();
    }

    protected override void OnDisable()
    {
      StopRecordBlinking();

      base.OnDisable();
    }
    #endregion

    #region Event Handling
    public override void OnCancel(BaseEventData evt)
    {
      base.OnCancel(evt);
      if (evt.used || InputController.Instance.IsUIStateActive) return;

      // The B button is seen as Cancel...
      //
      // We use TriggerControlStateEvent() (instead of RequestTrickCamToggle()) in order to put LogicController into a state where BtnCancel is relased...
      //
      if (LogicController.HasInstance)
      {
        LogicController.Instance.TriggerControlStateEvent(ControlState.StateEventType.GamePadEast, 0f);
      }
    }
    #endregion

    #region Public API
    public Transform NeighborHeadRoot
    {
      get
      {
        return _neighborHeadRoot != null ? _neighborHeadRoot : transform;
      }
    }

    public void StartRecordBlinking()
    {
      StopRecordBlinking();
      InvokeRepeating(BlinkerMethodName, initialBlinkDelay, blinkDelay);
    }

    public void StopRecordBlinking()
    {
      CancelInvoke(BlinkerMethodName);

      recBlinkRenderer.cull = false;
    }
    #endregion

    #region Private helpers
    private void Blink()
    {
      recBlinkRenderer.cull = !recBlinkRenderer.cull;
    }
    #endregion
  }
}
