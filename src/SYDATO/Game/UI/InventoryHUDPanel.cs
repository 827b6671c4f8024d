/*
 * Shows the contents of one InventoryHandler as a horizontal strip of slot objects and keeps one
 * focused or selected slot. The caption, status label and description bubble all follow that
 * selection. Content comes in through SetSourceInventory and the inventory's OnContentChanged,
 * which call RefreshSlots to grow or shrink the slot list and reassign items by index.
 * RefreshScrollPosition then sizes two spacer objects around the slots. In standard mode the
 * focused index is centred by the spacers and moved with ScrollLeft/ScrollRight, while in mouse
 * mode a ToggleGroup holds the selection and the strip is pinned to the left. Selection changes
 * reach HandleSelectedItemChanged through the OnSelectedItemChanged delegate, which is wired only
 * while the panel is enabled.
 */
using SYDATO.Core;
using SYDATO.Game.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
    public class InventoryHUDPanel : PanelHandlerBase
    {
        /// <summary>
        /// Raised by selection-changing methods with the new item, which may be null; the panel
        /// subscribes its own HandleSelectedItemChanged while enabled.
        /// </summary>
        public Action<InventoryItem> OnSelectedItemChanged;

        [SerializeField]
        private Color statusHighlight = Color.yellow;

        [Header("InventoryPanel specific")]
        [SerializeField] private Sprite standardBackground;
        [SerializeField] private Button descriptionButton;
        [SerializeField] private TextBubble descriptionBubble;

        [Header("MouseMode specific")]
        [SerializeField] private Sprite mouseModeBackground;
        [SerializeField] private TextMeshProUGUI _statusLabel;
        [SerializeField] private Button leftButton;
        [SerializeField] private Button rightButton;
        /// <summary>
        /// When true, clicking a slot in mouse mode makes it the focused index and re-scrolls the
        /// strip instead of only playing its effect.
        /// </summary>
        [SerializeField] private bool centerSelectedInMouseMode = false;

        [Space]
        [SerializeField] private string descriptionHeaderFormat = "<size=125%><color=#999999>{0}</color></size>";
        [SerializeField] private Vector2 mouseModeBubbleOffset = new Vector2(40f, 50f);

        [Space]
        [SerializeField] private bool closeDescriptionBubbleOnClick = true;

        [Header("InventoryItems UI")]
        [SerializeField] private InventoryHUDSlotHandler itemSlotPrefab;
        [SerializeField] private SpacerSlotHandler spacerSlotPrefab;
        [SerializeField] private RectTransform inventorySlotGrid;

        /// <summary>
        /// Inventory currently displayed; only this one has HandleInventoryChanged subscribed.
        /// </summary>
        private InventoryHandler sourceInventory;
        /// <summary>
        /// One slot per inventory slot, in the same order as the grid children between the two
        /// spacers.
        /// </summary>
        private List<InventoryHUDSlotHandler> hudSlots;

        //Status text handling
        private bool _isStatusTextLocked;
        private Color defaultStatusTextColor;

        //Spacer slots
        private SpacerSlotHandler frontSpacer;
        /// <summary>
        /// Spacers before and after the slots, sized in slot widths by RefreshScrollPosition so the
        /// strip can be shifted.
        /// </summary>
        private SpacerSlotHandler tailSpacer;

        private ToggleGroup slotsGroup;
        /// <summary>
        /// Index into hudSlots of the focused slot; -1 when there is no slot to focus.
        /// </summary>
        private int focusedSlotIndex;

        private bool useMouseMode;
        private InventoryItem mouseHoveredItem;

        /// <summary>
        /// Local position the bubble had at Awake, restored whenever it is shown in standard mode.
        /// </summary>
        private Vector2 standardBubbleOffset;
        private DescriptionRecord selectedDescription;

        /// <summary>
        /// Mouse-mode threshold: the left button and the front spacer shift only come into play
        /// once the focused index reaches this.
        /// </summary>
        private const int VisibleSlotCount = 5;
        /// <summary>
        /// Padding slots added on each side in standard mode, so the focused slot can sit centred
        /// even at either end of the list.
        /// </summary>
        private const int FillSlotCount = 4;

        protected override void Awake()
        {
            base.Awake();

            if (standardBackground == null || mouseModeBackground == null)
            {
                Debug.LogError($"InventoryHUDPanelHandler: missing some Background Image assignements...");
            }
            if (leftButton == null || rightButton == null || descriptionButton == null)
            {
                Debug.LogError($"InventoryHUDPanelHandler: missing some Button assignements...");
            }
            if (itemSlotPrefab == null || spacerSlotPrefab == null || inventorySlotGrid == null)
            {
                Debug.LogError($"InventoryHUDPanelHandler: missing some inventory slot element assignements...");
            }
            if (descriptionBubble == null)
            {
                descriptionBubble = GetComponentInChildren<TextBubble>();
            }
            if (descriptionBubble == null)
            {
                Debug.LogError("InventoryHUDPanelHandler: missing descriptionBubble assignment ....");
            }
            // Captured before any repositioning, so ShowDescriptionBubble can return the bubble
            // here in standard mode.
            standardBubbleOffset = descriptionBubble.transform.localPosition;

            hudSlots = new List<InventoryHUDSlotHandler>();
            // Spacers are created first, but RefreshSlots later moves them to the first and last
            // sibling positions around the slots.
            frontSpacer = Instantiate(spacerSlotPrefab, inventorySlotGrid);
            tailSpacer = Instantiate(spacerSlotPrefab, inventorySlotGrid);
            // Reuses a ToggleGroup found on the grid or its children, else adds one;
            // allowSwitchOff lets mouse mode have no slot selected.
            slotsGroup = inventorySlotGrid.GetComponentInChildren<ToggleGroup>();
            if (slotsGroup == null)
            {
                slotsGroup = inventorySlotGrid.gameObject.AddComponent<ToggleGroup>();
            }
            slotsGroup.allowSwitchOff = true;
            // One spacer unit equals a slot's width plus the layout spacing, e.g. a 64-wide slot
            // with spacing 8 gives 72.
            float slotWidth = ((RectTransform)itemSlotPrefab.transform).sizeDelta.x + inventorySlotGrid.GetComponent<HorizontalLayoutGroup>().spacing;
            frontSpacer.SlotWidth = tailSpacer.SlotWidth = slotWidth;
            SetCaption(string.Empty);
            focusedSlotIndex = 0;
            defaultStatusTextColor = _statusLabel != null ? _statusLabel.color : Color.white;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The control mode is reapplied on each enable, so a change of input takes effect the
            // next time the panel opens.
            PrepareForMouseControl(InputController.IsMouseControlled);
            // Removing before adding keeps the handler subscribed once even if OnEnable runs
            // repeatedly.
            OnSelectedItemChanged -= HandleSelectedItemChanged;
            OnSelectedItemChanged += HandleSelectedItemChanged;
        }
        
        protected override void OnDisable()
        {
            mouseHoveredItem = null;
            OnSelectedItemChanged -= HandleSelectedItemChanged;
            HideDescriptionBubble();
            base.OnDisable();
        }

        #region Properties
        
        public bool IsStatusTextVisible
        {
            get => _statusLabel != null && _statusLabel.isActiveAndEnabled;
            set
            {
                if (_statusLabel != null)
                {
                    _statusLabel.gameObject.SetActive(value);
                }
            }
        }

        public bool IsStatusTextLocked
        {
            get => _isStatusTextLocked;
            set
            {
                _isStatusTextLocked = value;
                // Switches the label between statusHighlight and the colour captured in Awake.
                _statusLabel.color = _isStatusTextLocked ? statusHighlight : defaultStatusTextColor;
            }
        }

        /// <summary>
        /// Set by a slot when its drag icon is created; cleared when that drag ends or
        /// EndAllActivDrags runs.
        /// </summary>
        public bool IsItemBeingDragged { get;set; }

        public InventoryItem SelectedItem
        {
            get
            {
                if (hudSlots == null || hudSlots.Count == 0)
                {
                    return null;
                }
                // In mouse mode a toggled-on slot wins: the first active toggle in the group gives
                // the item.
                if (useMouseMode && slotsGroup.AnyTogglesOn()) {
                    if (slotsGroup.ActiveToggles().First().TryGetComponent(out InventoryHUDSlotHandler slot)) {
                        return slot.Item;
                    }
                }
                else if (focusedSlotIndex >= 0 && focusedSlotIndex < hudSlots.Count) {
                    // Without an active toggle, mouse mode still requires the focused slot's
                    // toggle to be on, so focus alone selects nothing there; in standard mode the
                    // focused slot is the selection.
                    if(useMouseMode) {
                        if (!hudSlots[focusedSlotIndex].IsHighlighted) {
                            return null;
                        }
                        return hudSlots[focusedSlotIndex].Item;
                    }
                    return hudSlots[focusedSlotIndex].Item;
                }
                return null;
            }
        }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Returns the item at the given slot index
        /// </summary>
        /// <param name="index"></param>
        /// <returns>the item at index, or null if none</returns>
        public InventoryItem ItemAt(int index)
        {
            if (hudSlots == null || hudSlots.Count == 0)
            {
                return null;
            }
            // Out-of-range indexes and destroyed slots give null instead of throwing.
            if (index >= 0 && index < hudSlots.Count && hudSlots[index] != null)
            {
                return hudSlots[index].Item;
            }
            return null;
        }

        /// <summary>
        /// Changes the inventory whose contents are displayed in the HUD display
        /// </summary>
        /// <param name="inventory">The InventoryHandler instance whose contents to display</param>
        public void SetSourceInventory(InventoryHandler inventory)
        {
            // Detach from the previous inventory so its changes no longer refresh this panel.
            if (sourceInventory != null)
            {
                sourceInventory.OnContentChanged -= HandleInventoryChanged;
            }
            sourceInventory = inventory;
            RefreshSlots();
            if(inventory.GetTotalCount() > 0)
            {
                // Focuses index 3, or the item count if smaller, e.g. 2 items focus index 2 and 10
                // items focus index 3.
                SetFocusedSlotIndex(Mathf.Min(3, inventory.GetTotalCount()), true);
            }
            RefreshScrollPosition();
            inventory.OnContentChanged -= HandleInventoryChanged;
            inventory.OnContentChanged += HandleInventoryChanged;
            // Called directly once subscribed, so slots and caption are refreshed immediately.
            HandleInventoryChanged(inventory);
        }

        public InventoryItem SelectItemByName (string itemName)
        {
            // In mouse mode a null name deselects: all toggles are switched off and null is
            // returned.
            if (useMouseMode && itemName == null && slotsGroup.AnyTogglesOn())
            {
                slotsGroup.SetAllTogglesOff(true);
                return null;
            }
            for (int i = 0; i < hudSlots.Count; i++)
            {
                InventoryItem item = hudSlots[i].Item;
                // The match is case-insensitive and the first matching slot wins; focus moves
                // there, its toggle is set in mouse mode, and OnSelectedItemChanged fires even if
                // the item was already selected.
                if(item != null && item.ItemName.EqualsIgnoreCase(itemName))
                {
                    SetFocusedSlotIndex(i, true);
                    if(useMouseMode)
                    {
                        hudSlots[i].IsHighlighted = true;
                    }
                    if (OnSelectedItemChanged != null)
                    {
                        OnSelectedItemChanged(item);
                    }
                    return item;
                }
            }
            return null;
        }

        public InventoryItem GetMouseHoveredItem()
        {
            return mouseHoveredItem;
        }

        public void EndAllActivDrags()
        {
            // Removes each slot's drag icon and restores its image alpha, then clears the drag
            // flag.
            foreach(var slot in hudSlots)
            {
                slot.KillDrag();
            }
            IsItemBeingDragged = false;
        }

        /// <summary>
        /// Set new status text in mouse mode
        /// </summary>
        /// <param name="newText"></param>
        public void SetStatusText(string newText)
        {
            // Requires _statusLabel to be assigned.
            _statusLabel.text = newText;
        }

        public void ToggleDescriptionBubble(InventoryItem item = null)
        {
            // Hiding ignores item; showing with a null item hides again.
            if (descriptionBubble.IsVisible)
            {
                HideDescriptionBubble();
            }
            else
            {
                ShowDescriptionBubble(item);
            }
        }

        public void ShowDescriptionBubble(InventoryItem item, bool showFlag = true, InventoryHUDSlotHandler caller = null)
        {
            if (!showFlag || item == null)
            {
                HideDescriptionBubble();
                return;
            }
            // Aligns the bubble horizontally with the calling slot, keeping its current height.
            if(caller != null)
            {
                Vector3 lNewPos = descriptionBubble.transform.position;
                lNewPos.x = caller.transform.position.x;
                descriptionBubble.transform.position = lNewPos;
            }
            string lHeaderText = string.IsNullOrEmpty(item.PrettyName) ? item.ItemName : item.PrettyName;
            // Mouse mode puts header and description into one text block and, when a slot called,
            // places the bubble at that slot plus mouseModeBubbleOffset.
            if (useMouseMode)
            {
                if (caller != null)
                {
                    descriptionBubble.transform.position = caller.transform.position;
                    descriptionBubble.GetComponent<RectTransform>().anchoredPosition += mouseModeBubbleOffset;
                }
                // descriptionHeaderFormat needs a {0} placeholder for the name; the default shows
                // it larger and grey.
                descriptionBubble.SetText(string.Format(descriptionHeaderFormat, lHeaderText) + "\n" + item.DescriptionText);
            }
            else
            {
                // Standard mode returns to the Awake position, shows the name as caption and falls
                // back to the name when there is no description text.
                descriptionBubble.transform.localPosition = standardBubbleOffset;
                descriptionBubble.SetCaption(lHeaderText);
                descriptionBubble.SetText(string.IsNullOrEmpty(item.DescriptionText) ? lHeaderText : item.DescriptionText);
            }
            descriptionBubble.IsVisible = true;
        }

        public void HideDescriptionBubble()
        {
            // Moves the panel caption back to x 0, keeping its y and z.
            caption.transform.localPosition = new Vector3(0f, caption.transform.localPosition.y, caption.transform.localPosition.z);
            // Refreshes caption and stored description from the current selection before hiding;
            // if the bubble is still visible this reshows it for that item just before it is
            // hidden.
            HandleSelectedItemChanged(SelectedItem);
            descriptionBubble.IsVisible = false;
        }

        public void RefreshSelectedItem()
        {
            if(SelectedItem != null)
            {
                // Re-runs selection by name, which refocuses the matching slot and fires
                // OnSelectedItemChanged again.
                SelectItemByName(SelectedItem.ItemName);
            }
        }

        public void ScrollLeft()
        {
            if (hudSlots.Count > 0)
            {
                // Wraps around: with 4 slots, scrolling left from index 0 focuses index 3.
                if (focusedSlotIndex - 1 < 0)
                {
                    SetFocusedSlotIndex(hudSlots.Count - 1, true);
                }
                else
                {
                    SetFocusedSlotIndex(focusedSlotIndex - 1, true);
                }
                if (OnSelectedItemChanged != null)
                {
                    // Fires with the focused slot's item, which is null for an empty slot.
                    OnSelectedItemChanged(hudSlots[focusedSlotIndex].Item);
                }
            }
        }

        public void ScrollRight()
        {
            if (hudSlots.Count > 0)
            {
                // Wraps from the last slot back to index 0.
                if (focusedSlotIndex + 1 >= hudSlots.Count)
                {
                    SetFocusedSlotIndex(0, true);
                }
                else
                {
                    SetFocusedSlotIndex(focusedSlotIndex + 1, true);
                }
                if (OnSelectedItemChanged != null)
                {
                    OnSelectedItemChanged(hudSlots[focusedSlotIndex].Item);
                }
            }
        }

        #endregion Public methods

        #region Private methods

        private void PrepareForMouseControl(bool useMouse)
        {
            // Configures visuals and buttons for the input mode; existing slots keep the wiring
            // they got in InstantiateSlot.
            useMouseMode = useMouse;
            IsStatusTextLocked = false;
            IsStatusTextVisible = useMouseMode;
            IsCaptionVisible = !useMouseMode;
            panelBackground.sprite = useMouseMode ? mouseModeBackground : standardBackground;
            descriptionButton.gameObject.SetActive(!useMouseMode);
            leftButton.gameObject.SetActive(useMouseMode);
            rightButton.gameObject.SetActive(useMouseMode);
            // Listeners are cleared first so repeated calls do not stack click handlers.
            leftButton.onClick.RemoveAllListeners();
            rightButton.onClick.RemoveAllListeners();
            if (useMouseMode)
            {
                // Mouse-mode arrows do not scroll directly; HandleButtonClicked routes them
                // through LogicController as trigger events.
                leftButton.onClick.AddListener(() => { HandleButtonClicked(leftButton); });
                rightButton.onClick.AddListener(() => { HandleButtonClicked(rightButton); });
                // Mouse mode hides the tail spacer and pins the grid's pivot and anchored x to 0,
                // so the strip grows from the left edge.
                tailSpacer.gameObject.SetActive(false);
                RectTransform slotGridTransform = inventorySlotGrid.GetComponent<RectTransform>();
                slotGridTransform.pivot = new Vector2(0f, slotGridTransform.pivot.y);
                slotGridTransform.anchoredPosition = new Vector2(0f, slotGridTransform.anchoredPosition.y);
                mouseHoveredItem = null;
            }
        }
        private void SetFocusedSlotIndex(int index, bool refreshScroll = true)
        {
            // No range check on the stored index; only the UI effect is guarded, so callers pass
            // -1 for none or a valid index.
            focusedSlotIndex = index;
            if(useMouseMode)
            {
                // Switching off every toggle clears any mouse-mode selection whenever focus moves.
                slotsGroup.SetAllTogglesOff(true);
            }
            if (focusedSlotIndex >= 0 && hudSlots != null && focusedSlotIndex < hudSlots.Count)
            {
                hudSlots[focusedSlotIndex].DoUIEffect();
            }
            if (refreshScroll)
            {
                RefreshScrollPosition();
            }
        }

        private void RefreshScrollPosition()
        {
            if (useMouseMode)
            {
                // Left is usable once focus reaches index 5; right while there are more than 5
                // slots and focus is at most Count - 2. The front spacer gets a negative count
                // that shifts the strip left, e.g. 8 slots with focus 6 give -Clamp(2, 0, 3) = -2.
                leftButton.interactable = (focusedSlotIndex >= VisibleSlotCount);
                rightButton.interactable = (hudSlots.Count > VisibleSlotCount) && !(focusedSlotIndex + 2 > hudSlots.Count);
                frontSpacer.SlotCount = (focusedSlotIndex >= VisibleSlotCount) ? -Mathf.Clamp(focusedSlotIndex - VisibleSlotCount + 1, 0, hudSlots.Count - VisibleSlotCount) : 0;
            }
            else if (focusedSlotIndex >= 0)
            {
                // Centres the focused slot: front plus tail equals Count + 9, so the strip has
                // 2·Count + 9 entries and the focused slot, at position front + index = Count + 4,
                // is the middle one. E.g. 6 slots, focus 2: front 8, tail 7, 21 entries, focused
                // slot at position 10.
                frontSpacer.SlotCount = hudSlots.Count + FillSlotCount - focusedSlotIndex;
                tailSpacer.SlotCount = focusedSlotIndex + FillSlotCount + 1;
                if ((frontSpacer.SlotCount + hudSlots.Count + tailSpacer.SlotCount) % 2 == 0)
                {
                    if (frontSpacer.SlotCount > 0)
                    {
                        frontSpacer.SlotCount--;
                    }
                    else
                    {
                        frontSpacer.SlotCount++;
                    }
                }
            }
            else
            {
                // With no focus both spacers are emptied.
                tailSpacer.SlotCount = frontSpacer.SlotCount = 0;
            }
            // Only marks the layout; positions change on the next layout pass.
            LayoutRebuilder.MarkLayoutForRebuild(inventorySlotGrid);
        }

        private void RefreshSlots()
        {
            // Selection is captured before slots change so the event below fires only when it
            // actually differs.
            InventoryItem oldSelectedItem = SelectedItem;
            if (sourceInventory == null)
            {
                ClearSlots();
            }
            else
            {
                // The slot count follows the inventory's SlotCount, not its item count; missing
                // slots are appended and surplus ones removed from the end.
                int slotDiff = sourceInventory.SlotCount - hudSlots.Count;
                for (int i = 0; i < slotDiff; i++)
                {
                    hudSlots.Add(InstantiateSlot());
                }
                if (slotDiff < 0)
                {
                    RemoveSlots(Mathf.Abs(slotDiff));
                }
                else if (slotDiff > 0)
                {
                    // After growing, focus jumps to the last slot.
                    focusedSlotIndex = hudSlots.Count - 1;
                }
                List<InventoryItem> inventoryContent = sourceInventory.GetContent();
                for (int i = 0; i < hudSlots.Count; i++)
                {
                    // Items are assigned by index; slots beyond the content list are cleared.
                    hudSlots[i].Item = (i < inventoryContent.Count) ? inventoryContent[i] : null;
                }
                // Keeps the spacers outside the slots after new slots were appended to the grid.
                frontSpacer.MakeFirstSibling();
                tailSpacer.MakeLastSibling();
            }
            if(hudSlots.Count == 0)
            {
                SetFocusedSlotIndex(-1, true);
            }
            else
            {
                // Clamps focus into range, e.g. 5 slots shrunk to 3 with focus 4 gives 2.
                SetFocusedSlotIndex(Mathf.Clamp(focusedSlotIndex, 0, hudSlots.Count - 1), true);
            }
            // Compared by reference, after the new focus has been applied.
            if (OnSelectedItemChanged != null && oldSelectedItem != SelectedItem)
            {
                OnSelectedItemChanged(SelectedItem);
            }
        }

        private InventoryHUDSlotHandler InstantiateSlot()
        {
            var newSlot = Instantiate(itemSlotPrefab, inventorySlotGrid);
            newSlot.Initialize();
            // Mouse-mode wiring is attached only here, so a slot's behaviour depends on the mode
            // when it was created.
            if (useMouseMode)
            {
                if (newSlot.TryGetComponent(out Toggle itemToggle))
                {
                    itemToggle.group = slotsGroup;
                    itemToggle.interactable = useMouseMode;
                    // The listener reads itemToggle.isOn rather than its argument; both carry the
                    // new state.
                    itemToggle.onValueChanged.AddListener((bool isOn)=> { HandleItemToggleValueChanged(newSlot, itemToggle.isOn); });
                }
                if (newSlot.TryGetComponent(out UIEffectHandler fx))
                {
                    fx.EffectMask = UIEffectHandler.UIEventMask.OnPointerEnter;
                }
                newSlot.OnShowDescription += ShowDescriptionBubble;
                newSlot.OnPointerOverItem += (item) =>
                {
                    mouseHoveredItem = item;
                };
            }
            return newSlot;
        }

        private void RemoveSlots(int count)
        {
            // Takes count slots off the end of the list and destroys their objects.
            for (int i = count; i > 0; i--)
            {
                var lastIndex = hudSlots.Count - 1;
                InventoryHUDSlotHandler theSlot = hudSlots[lastIndex];
                hudSlots.RemoveAt(lastIndex);
                if (theSlot != null)
                {
                    Destroy(theSlot.gameObject);
                }
            }
        }

        private void ClearSlots()
        {
            // Clears items but keeps the slot objects for reuse.
            foreach (var slot in hudSlots)
            {
                slot.Item = null;
            }
            SetFocusedSlotIndex(-1, true);
        }

        private void RefreshNameCaption(InventoryItem newItem = null)
        {
            // Falls back to the current selection; PrettyName is preferred over ItemName and
            // nothing selected gives an empty caption.
            if (newItem == null)
            {
                newItem = SelectedItem;
            }
            if (newItem != null)
            {
                SetCaption(string.IsNullOrEmpty(newItem.PrettyName) ? newItem.ItemName : newItem.PrettyName);
            }
            else
            {
                SetCaption(string.Empty);
            }
        }

        private void HandleSlotUnderMousePointerChanged(InventoryItem newSlot)
        {
            mouseHoveredItem = newSlot;
        }

        private void HandleItemToggleValueChanged(InventoryHUDSlotHandler slot, bool state)
        {
            HandleSelectedItemChanged(state ? slot.Item : null);
            if(state && centerSelectedInMouseMode) {
                // The front spacer is kept as first sibling, so sibling index 1 is slot 0.
                focusedSlotIndex = slot.transform.GetSiblingIndex() - 1;
                RefreshScrollPosition();
            }
            else if (state)
            {
                slot.DoUIEffect();
            }
            if (closeDescriptionBubbleOnClick)
            {
                // Closes the bubble on every toggle change, including switching off.
                HideDescriptionBubble();
            }
        }

        private void HandleButtonClicked(Button btn)
        {
            if(btn == leftButton)
            {
                LogicController.Instance.TriggerControlStateEvent(ControlState.StateEventType.TriggerLeft, 0f);
            }
            else if(btn == rightButton)
            {
                LogicController.Instance.TriggerControlStateEvent(ControlState.StateEventType.TriggerRight, 0f);
            }
        }

        private void HandleInventoryChanged(InventoryHandler inventory)
        {
            // Ignores events from inventories other than the displayed one.
            if (inventory != sourceInventory)
            {
                return;
            }
            RefreshSlots();
            RefreshNameCaption(null);
        }

        private void HandleSelectedItemChanged(InventoryItem newItem)
        {
            if(newItem != null)
            {
                // Only non-null items update selectedDescription, so clearing the selection keeps
                // the last one.
                selectedDescription = newItem.Description;
                // Re-shows the bubble for the new item only if it is already open.
                if (descriptionBubble != null && descriptionBubble.IsVisible)
                {
                    ShowDescriptionBubble(newItem);
                }
            }
            RefreshNameCaption(newItem);
        }

        #endregion Private methods
    }
}
