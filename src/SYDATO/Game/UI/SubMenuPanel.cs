using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace SYDATO.Game.UI
{
  /// <summary>
  /// This is the class that derived scripts should inherit from to get at the base behaviors of panel display.
  /// </summary>
  public class SubMenuPanel : PanelHandlerBase
  {
    [Space]
    public PanelHandlerBase parentPanel;
    public NavPanelStyle NavPanelStyle;

    #region MonoBehaviour implementation
    protected override void OnEnable()
    {
      base.OnEnable();

      // Because Unity doesn't have a way to select no objects, there are times when a Selectable will be selected
      // when a panel becomes re-activated...
      //
      GameObject mouseHover = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
      foreach (var sel in GetComponentsInChildren<Selectable>())
      {
        if (sel.gameObject != mouseHover)
        {
          sel.OnDeselect(null);
        }
      }
    }
    #endregion
  }
}
