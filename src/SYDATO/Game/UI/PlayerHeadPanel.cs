using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;
using System.Collections;

using SYDATO.Core;
using SYDATO.Game.Logic;

namespace SYDATO.Game.UI
{
    /// <summary>
    /// Custom implementation of HeadPanel that expands its capabilities to include
    /// some features that are specific to the player.
    /// </summary>
    public class PlayerHeadPanel : HeadPanel
    {
        [Header("Player HeadPanel Specific"), Space]
        [SerializeField]
        private bool pinBubblesToWorldSpace = true;

        [SerializeField]
        private BubbleHandler combineBubble;
        [SerializeField]
        private TextBubble descriptionBubble;

        [Space, ReadOnly, SerializeField]
        private bool autoDisplayCombineBubble = false;

        [Header("Index == Num of Lives!")]
        [SerializeField]
        private string[] liveAnimNames = null;

        private Anchor bubbleAnchor;
        private InventoryHUDPanel inventoryPanel;
        private Coroutine combineBubbleHider = null;
        private Coroutine woodyBubbleUpdater = null;

        protected override void Awake()
        {
            base.Awake();

            if (descriptionBubble == null)
            {
                descriptionBubble = GetComponentInChildren<TextBubble>();
            }

            if ((mainBubble == null) ||
                (combineBubble == null) ||
                (descriptionBubble == null))
            {
                Debug.LogError("LivesPanel: missing subcomponent/bubble assignements...");
            }            

            // At first thought, this seems odd to be here, but is done so lives count
            // can be controlled from anywhere in the project.
            SetLivesCount(liveAnimNames.Length);
        }
        
        protected override void Start()
        {
            base.Start();            

            // This gets invoked when the woody bubble is completely faded out.
            // It has great opportunity to clean up stuff other bubbles.

            mainBubble.OnFadeOutComplete -= HandleWoodyBubbleFadedOut;
            mainBubble.OnFadeOutComplete += HandleWoodyBubbleFadedOut;

            if (inventoryPanel == null)
            {
                inventoryPanel = GameUI.Instance.InventoryPanel;
            }

            if (inventoryPanel != null)
            {
                inventoryPanel.OnSelectedItemChanged -= HandleSelectedInvItemChanged;
                inventoryPanel.OnSelectedItemChanged += HandleSelectedInvItemChanged;
            }

            SetCombineBubbleSprite((inventoryPanel != null) && (inventoryPanel.SelectedItem != null) ? inventoryPanel.SelectedItem.NormalSprite : null, false);

            if (hideBubblesAtStart)
            {
                combineBubble.Hide();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (inventoryPanel != null)
            {
                inventoryPanel.OnSelectedItemChanged -= HandleSelectedInvItemChanged;
            }

            if (mainBubble != null)
            {
                // Un-register previously set up callback
                mainBubble.OnFadeOutComplete -= HandleWoodyBubbleFadedOut;
            }
        }

        /// <summary>
        /// Tells if the main bubble of Woody is visible.
        /// Hiding it also hides the description and combine bubbles.
        /// </summary>
        public bool IsWoodyBubbleVisible
        {
            get
            {
                if (mainBubble == null)
                {
                    return false;
                }

                return (mainBubble.IsVisible);
            }

            set
            {
                if (mainBubble != null)
                {
                    if (value == false)
                    {
                        HideDescriptionBubble();
                        IsCombineBubbleVisible = false;
                    }
                    mainBubble.IsVisible = value;
                    if (value && autoDisplayCombineBubble && (inventoryPanel.SelectedItem != null))
                    {
                        IsCombineBubbleVisible = true;
                    }
                }
            }
        }

        public bool IsCombineBubbleVisible
        {
            get
            {
                if (combineBubble == null)
                {
                    return false;
                }

                return combineBubble.IsVisible;
            }

            set
            {
                if ((combineBubble != null) && (mainBubble != null) && mainBubble.IsVisible)
                {
                    combineBubble.IsVisible = value;
                }
            }
        }

        public void ToggleDescriptionBubble(GameEntity entity = null)
        {
            if (descriptionBubble.IsVisible)
            {
                HideDescriptionBubble();
            }
            else
            {
                ShowDescriptionBubble(entity);
            }
        }

        public void ShowDescriptionBubble(GameEntity entity)
        {
            if (descriptionBubble == null)
            {
                return;
            }

            if ((entity == null) || (entity.Description == null))
            {
                HideDescriptionBubble();
                return;
            }
            DescriptionRecord desc = entity.Description;
            if (!string.IsNullOrEmpty(desc.DescriptionText))
            {
                descriptionBubble.SetCaption(desc.PrettyName);
                descriptionBubble.SetText(desc.DescriptionText);
                descriptionBubble.IsVisible = true;
            }
            else
            {
                HideDescriptionBubble();
            }
        }

        public void HideDescriptionBubble()
        {
            if (descriptionBubble != null)
            {
                descriptionBubble.IsVisible = false;
            }
        }

        public void SetLivesCount(int count)
        {
            PlayHeadAnimByName(liveAnimNames[Mathf.Clamp(count, 0, liveAnimNames.Length - 1)], true);
        }

        public void PlaySmile()
        {
            PlayHeadAnimByName("smile", false);
        }

        // ### HIDDEN BLOCK ##################################################
        #region 'Hidden' Woody emotes

        public void SetWoodyBubbleAnchor(Anchor anchor)
        {
            bubbleAnchor = anchor;
            mainBubble.PinToWorldSpace(anchor, Vector3.zero);
        }

        /// <summary>
        /// Manually-driven 'dialog' type bubble for Woody
        /// _Sets the sprite and makes the bubble visible by default_.
        /// </summary>
        /// <param name="newSprite">The content sprite to display.</param>
        /// <param name="autoVisible">When true, the bubble for Woody is shown
        ///                           when a sprite is given and hidden otherwise.</param>
        public void SetWoodyBubbleSprite(Sprite newSprite, bool autoVisible = true)
        {
            if (woodyBubbleUpdater != null)
            {
                StopCoroutine(woodyBubbleUpdater);
            }

            mainBubble.ContentSprite = newSprite;
            if (autoVisible)
            {
                IsWoodyBubbleVisible = (newSprite != null);
            }

            // Changing the sprite instantly can sometimes introduce artifacts...so... we need to delay it.
            if (isActiveAndEnabled)
            {
                woodyBubbleUpdater = StartCoroutine(SetWoodyBubbleSpriteDelayed(newSprite, autoVisible));
            }
        }

        private IEnumerator SetWoodyBubbleSpriteDelayed(Sprite newSprite, bool autoVisible)
        {
            yield return new WaitForSecondsRealtime(0.12f);

            mainBubble.ContentSprite = newSprite;
            if (autoVisible)
            {
                IsWoodyBubbleVisible = (newSprite != null);
            }
        }

        private void SetCombineBubbleSprite(Sprite newSprite, bool autoVisible = false)
        {
            combineBubble.ContentSprite = newSprite;
            if (newSprite == null)
            {
                combineBubble.IsVisible = false;
                return;
            }

            if (autoVisible)
            {
                combineBubble.IsVisible = mainBubble.IsVisible = true;
            }
        }

        private void ClearCombineSprite()
        {
            SetCombineBubbleSprite(null, true);
        }

        #endregion

        /// <summary>
        /// Event handler for the BubbleHandler.OnFadeOutComplete event
        /// as it applies to the 'solo' HUD bubble.
        /// </summary>
        /// <param name="soloBubble">The sole bubble (BubbleHandler) that has
        /// completed fading out sometime before.</param>
        private void HandleWoodyBubbleFadedOut(PanelHandlerBase soloBubble)
        {
            if (descriptionBubble != null)
            {
                descriptionBubble.Hide();
            }

            if (combineBubble != null)
            {
                combineBubble.Hide();
            }
        }

        // Event Handler for InventoryPanel.OnSelectedItemChanged
        // When called with null, the currently selected item
        // is fetched from GameUI.
        private void HandleSelectedInvItemChanged(InventoryItem newItem)
        {
            if (newItem == null)
            {
                newItem = GameUI.Instance.GetSelectedInventoryItem();
            }

            if (combineBubble != null)
            {
                SetCombineBubbleSprite(newItem != null ? newItem.Icon.Sprite : null, false);
            }
        }       
    }

}
