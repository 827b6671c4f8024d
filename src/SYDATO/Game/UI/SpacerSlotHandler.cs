/*
 * An empty element in the inventory slot row whose width is SlotCount slots of SlotWidth each. The
 * inventory panel sets the counts of a front and a tail spacer so that the focused slot stays in
 * the middle; a negative count moves the row to the left.
 */
using UnityEngine;

namespace SYDATO.Game.UI
{
    public class SpacerSlotHandler : MonoBehaviour
    {
        private float slotWidth;
        private int slotCount;

        public float SlotWidth
        {
            get => slotWidth;
            set
            {
                slotWidth = value;
                RefreshWidth();
            }
        }

        public int SlotCount
        {
            get => slotCount;
            set
            {
                slotCount = value;
                RefreshWidth();
            }
        }

        public void MakeFirstSibling()
        {
            transform.SetAsFirstSibling();
        }

        public void MakeLastSibling()
        {
            transform.SetAsLastSibling();
        }

        private void RefreshWidth()
        {
            if (transform is RectTransform rectTransform)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, slotCount * slotWidth);
            }
        }
    }
}
