using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game.MiniGames
{
    /// <summary>
    /// Implements the data and functionality of a Slot belonging to SearchMiniGame.
    /// Slots provide rendering capability
    /// </summary>
    public class SearchMiniGameSlot : MonoBehaviour
    {

        //
        // NOTE: structure is always T M B in visual order
        //

        #region SerializedFields
        [SerializeField]
        private SpriteRenderer topSlot, midSlot, bottomSlot, overlay;
        [SerializeField]
        private GameObject focusRenderer;
        #endregion SerializedFields

        public List<int> IconIndices;
        public int CurrentIndex;

        private void Awake()
        {

        }

        public int ItemCount
        {
            get
            {
                if (IconIndices == null)
                {
                    return 0;
                }
                else
                {
                    return IconIndices.Count;
                }
            }
        }



        /// <summary>
        /// Enables or Disables drawing of the focus frame
        /// </summary>
        /// <param name="focusFlag"></param>
        public void SetFocused(bool focusFlag)
        {
            if (focusRenderer != null)
            {
                focusRenderer.SetActive(focusFlag);
            }
            else
            {
                Debug.LogError("SearchMiniGame::Slot::SetHasFocus: no focus frame set");
            }
        }

        /// <summary>
        /// Sets the sprite of the overlay
        /// </summary>
        /// <param name="overlay_sprite"></param>
        public void SetOverlay(Sprite overlay_sprite)
        {
            if (overlay != null)
            {
                overlay.sprite = overlay_sprite;
            }
            else
            {
                Debug.LogError("SearchMiniGame::Slot::SetOverlay: no overlay renderer set");
            }
        }

        public float GetOverlayWidth()
        {
            return overlay.bounds.size.x;
        }

        /// <summary>
        /// Sets sprites on the renderer according to slot index, current icon subsets and pased icon list 
        /// </summary>
        /// <param name="icons">List of sprites that are referenced by the slots index subsets</param>
        public void UpdateSprites(List<Sprite> icons)
        {
            var topIndex = (CurrentIndex - 1 + IconIndices.Count) % IconIndices.Count;
            topSlot.sprite = icons[IconIndices[topIndex]];

            midSlot.sprite = icons[IconIndices[CurrentIndex]];

            var bottomIndex = (CurrentIndex + 1) % IconIndices.Count;
            bottomSlot.sprite = icons[IconIndices[bottomIndex]];
        }
    }
}
