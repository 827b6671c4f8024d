/*
 * Displays one inventory item in the HUD strip: assigning Item sets the icon and the toggle's
 * hover and pressed sprites, or clears them and disables the toggle for an empty slot. Pointer
 * enter/exit and description requests go out through the OnPointerOverItem and OnShowDescription
 * delegates, which the panel subscribes to in mouse mode. Dragging creates a temporary icon under
 * the root canvas that follows the pointer, dims the slot image, and flags the owning
 * InventoryHUDPanel as dragging. On release, any unhandled drop is handed to InputController.
 */
using SYDATO.Game.Logic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
    public class InventoryHUDSlotHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Called with the item, a show/hide flag and this slot; the panel hooks
        /// ShowDescriptionBubble here.
        /// </summary>
        public Action<InventoryItem, bool, InventoryHUDSlotHandler> OnShowDescription;
        /// <summary>
        /// Receives the item on pointer enter and null on exit.
        /// </summary>
        public Action<InventoryItem> OnPointerOverItem;

        [SerializeField] private InventoryItem _item;
        [SerializeField] private Image itemImage;
        [SerializeField] private Toggle itemToggle;
        [SerializeField] private Color highlightColor = Color.green;
        [SerializeField] private Color fadeoutColor = new Color(1f, 1f, 0.5f);

        private UIEffectHandler uiEffect;
        /// <summary>
        /// Created in OnBeginDrag; non-null only while a drag icon exists.
        /// </summary>
        private GameObject dragIcon;

        private bool isInitialized;
        private Canvas rootCanvas;
        private InventoryHUDPanel inventoryPanel;

        private void Awake()
        {
            if(itemToggle == null)
            {
                itemToggle = GetComponent<Toggle>();
            }
            uiEffect = GetComponent<UIEffectHandler>();
            // Initialize is guarded, so a later call from the panel does nothing more.
            Initialize();
        }
        private void OnDisable()
        {
            // Removes any leftover drag icon and restores image alpha when the slot is disabled.
            KillDrag(false);
        }
        #region Properties
        public InventoryItem Item
        {
            get => _item;
            set
            {
                _item = value;
                SetItemSprites(_item);
            }
        }

        /// <summary>
        /// Mirrors the toggle's isOn; setting it can fire the toggle's onValueChanged, which the
        /// panel listens to in mouse mode.
        /// </summary>
        public bool IsHighlighted
        {
            get
            {
                return itemToggle != null && itemToggle.isOn;
            }
            set
            {
                if(itemToggle != null)
                {
                    itemToggle.isOn = value;
                }
            }
        }

        #endregion Properties

        #region Public methods
        public void FadeOut()
        {
            if(itemImage != null)
            {
                // Dims to half alpha over 0.1 s while dragging; FadeIn restores full alpha.
                itemImage.CrossFadeAlpha(0.5f, 0.1f, false);
            }
        }

        public void FadeIn()
        {
            if (itemImage != null)
            {
                itemImage.CrossFadeAlpha(1f, 0.1f, false);
            }
        }

        public void Initialize()
        {
            if (isInitialized)
            {
                return;
            }
            ClearItemSprite();
            isInitialized = true;
        }

        public void DoUIEffect()
        {
            if(uiEffect != null)
            {
                uiEffect.DoEffect();
            }
        }

        public void ShowItemDescription()
        {
            if (OnShowDescription != null)
            {
                OnShowDescription(_item, true, this);
            }
        }

        public void HideItemDescription()
        {
            if (OnShowDescription != null)
            {
                OnShowDescription(_item, false, this);
            }
        }

        public bool KillDrag(bool fadeIn = true)
        {
            // Restores alpha on every call; returns true only when a drag icon existed and was
            // destroyed.
            FadeIn();
            if (dragIcon != null)
            {
                Destroy(dragIcon);
                return true;
            }
            return false;
        }

        #endregion Public methods

        #region Private methods

        private void ClearItemSprite()
        {
            if(itemToggle != null)
            {
                // Empty slots are non-interactable, with no sprite swaps and a transparent image.
                itemToggle.interactable = false;
                itemToggle.spriteState = new SpriteState();
            }
            
            if(itemImage != null)
            {
                itemImage.color = Color.clear;
                itemImage.sprite = null;
            }
        }

        private void SetItemSprites(InventoryItem theItem)
        {
            if(theItem == null)
            {
                ClearItemSprite();
                return;
            }

            if(itemToggle != null)
            {
                var toggleSprites = new SpriteState();
                toggleSprites.disabledSprite = null;
                // Hover and pressed sprites come from the item; the disabled sprite is left empty.
                toggleSprites.highlightedSprite = theItem.HoveredSprite;
                toggleSprites.pressedSprite = theItem.PressedSprite;
                itemToggle.spriteState = toggleSprites;
                itemToggle.interactable = true;
            }
            itemImage.sprite = theItem.Icon != null ? theItem.Icon.Sprite : null;
            itemImage.color = Color.white;

            //highlight toggle image if it's an image
            var toggleImage = (itemToggle.graphic as Image);
            // The toggle graphic shows the same icon tinted with highlightColor, visible while the
            // toggle is on.
            if(toggleImage != null)
            {
                toggleImage.sprite = itemImage.sprite;
                toggleImage.color = highlightColor;
            }
        }

        public void OnPointerEnter(PointerEventData evtData)
        {
            if(OnPointerOverItem != null)
            {
                OnPointerOverItem(_item);
            }
        }
        public void OnPointerExit(PointerEventData evtData)
        {
            if (OnPointerOverItem != null)
            {
                OnPointerOverItem(null);
            }
        }

        public void OnBeginDrag(PointerEventData evtData)
        {
            // Reset marks the event data unused at drag start, so the used check in OnEndDrag
            // reflects only what happens during the drag.
            evtData.Reset();
            inventoryPanel = GetComponentInParent<InventoryHUDPanel>();
            if(inventoryPanel == null)
            {
                return;
            }
            // The canvas lookup falls back from the panel's PanelCanvas to its parent Canvas;
            // without one no drag starts.
            if(rootCanvas == null)
            {
                rootCanvas = inventoryPanel.PanelCanvas;
            }
            if(rootCanvas == null)
            {
                rootCanvas = inventoryPanel.GetComponentInParent<Canvas>();
            }
            if(rootCanvas == null)
            {
                return;
            }
            inventoryPanel.IsItemBeingDragged = true;
            // The icon is parented to the root canvas and made last sibling so it draws above
            // other UI.
            rootCanvas = rootCanvas.rootCanvas;
            IsHighlighted = true;
            FadeOut();
            dragIcon = new GameObject("<DragIcon>");
            var dragImage = dragIcon.AddComponent<Image>();
            dragIcon.transform.SetParent(rootCanvas.transform, false);
            dragIcon.transform.SetAsLastSibling();
            // Not a raycast target, so the icon does not block the pointer from the objects under
            // it.
            dragImage.raycastTarget = false;
            dragImage.sprite = itemImage.sprite;
            dragImage.preserveAspect = true;
            dragImage.SetNativeSize();
            SetDraggedPosition(dragIcon, evtData);
        }

        public void OnDrag(PointerEventData evtData)
        {
            if(dragIcon != null)
            {
                SetDraggedPosition(dragIcon, evtData);
            }
        }

        public void OnEndDrag(PointerEventData evtData)
        {
            // If no drop handler used the event, the drop is forwarded to InputController when one
            // exists.
            if (!evtData.used && InputController.HasInstance)
            {
                InputController.Instance.TriggerDropEvent(evtData);
            }
            if (dragIcon != null)
            {
                Destroy(dragIcon);
            }
            FadeIn();
            inventoryPanel.IsItemBeingDragged = false;
        }

        private void SetDraggedPosition(GameObject icon, PointerEventData data)
        {
            Vector3 globalMousePos;
            // Converts the screen position to a world point on the canvas plane; if that fails the
            // icon keeps its last position.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rootCanvas.transform as RectTransform, data.position, data.pressEventCamera, out globalMousePos))
                icon.transform.SetPositionAndRotation(globalMousePos, Quaternion.identity);
        }

        #endregion Private methods
    }
}
