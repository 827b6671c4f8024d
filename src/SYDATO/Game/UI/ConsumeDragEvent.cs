/*
 * Keeps the mouse from dragging a ScrollRect. Placed on the content, it takes the drag events of
 * the content and its children before they reach the ScrollRect above, and does nothing with
 * them. Scrolling by wheel or code still works.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SYDATO.Game.UI
{
    public class ConsumeDragEvent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
