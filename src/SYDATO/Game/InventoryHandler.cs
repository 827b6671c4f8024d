using SYDATO.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game
{
    ///
    /// InventoryHandler - Holds a collection of item slots, each with an InventoryItem and a count of that type of item
    ///
    public class InventoryHandler : MonoBehaviour
    {
        [SerializeField]
        private bool removeEmptySlotsOnStart = true;

        /// 
        /// Event fired after the inventory changes
        ///
        public event Action<InventoryHandler> OnContentChanged;

        ///
        ///  The maximum amount of any item we can hold in the inventory
        ///
        private const int MaximalItemCount = 999;

        ///
        ///  Private Item Slots to hold stuff
        ///
        [SerializeField]
        private List<Slot> _itemSlots;

        private void Awake()
        {
            if (_itemSlots == null)
            {
                _itemSlots = new List<Slot>();
            }
        }
        ///
        /// Unity entry point: Start()
        ///
        private void Start()
        {
            if (removeEmptySlotsOnStart == false || _itemSlots == null)
            {
                return;
            }

            // flush any slots that may have managed to survive on
            // inventories that were built outside of the 'Add' Method
            for (int i = _itemSlots.Count - 1; i >= 0; i--)
            {
                if (_itemSlots[i]._count <= 0)
                {
                    _itemSlots.RemoveAt(i);
                }
            }

            if (OnContentChanged != null)
            {
                OnContentChanged(this);
            }
        }

        ///
        /// Is the inventory empty
        ///
        public bool IsEmpty
        {
            get
            {
                return (GetFirstItem() == null);
            }
        }

        ///
        /// Item Slots access
        ///
        public List<Slot> ItemSlots
        {
            get
            {
                return _itemSlots;
            }
        }

        ///
        /// Slot Count access
        ///
        public int SlotCount
        {
            get
            {
                return _itemSlots.Count;
            }
        }

        /// 
        /// Handy access: index of invent returns InventoryItem in the slot
        ///
        public InventoryItem this[int index]
        {
            get
            {
                if (_itemSlots.Count > index && _itemSlots[index]._count > 0)
                {
                    return _itemSlots[index]._item;
                }

                return null;
            }
        }

        /// 
        /// Get the first Item out of the inventory (for i.e. single-item display and selection)
        ///
        ///  first item or null if empty
        public InventoryItem GetFirstItem()
        {
            foreach (Slot slot in _itemSlots)
            {
                if ((slot._item != null) && (slot._count > 0))
                {
                    return slot._item;
                }
            }

            return null;
        }

        /// 
        /// Case-insensitive search for inventory item by name
        ///
        /// name of the inventory item we are looking for
        /// inventory item or null (not found)
        public InventoryItem GetItemByName(string itemName)
        {
            foreach (Slot slot in _itemSlots)
            {
                if ((slot._item != null) && (slot._count > 0) && slot._item.ItemName.EqualsIgnoreCase(itemName))
                {
                    return slot._item;
                }
            }

            return null;
        }

        /// 
        /// Get Pointers to all items of the inventory
        ///
        ///  full current content of the inventory
        public List<InventoryItem> GetContent()
        {
            List<InventoryItem> content = new List<InventoryItem>();

            foreach (Slot slot in _itemSlots)
            {
                if ((slot._item != null) && (slot._count > 0))
                {
                    content.Add(slot._item);
                }
            }

            return content;
        }

        /// 
        /// Add a new item to the inventory
        ///
        /// new item to be added to the inventory
        /// optional number of items to be added
        public void Add(InventoryItem newItem, int count = 1)
        {
            if (newItem == null)
            {
                return;
            }

            if (_itemSlots == null)
            {
                _itemSlots = new List<Slot>();
            }

            // if an item with this name is already in the inventory, increase the count, otherwise
            // add new item slot
            var currItemSlot = FindItemSlot(newItem.ItemName);
            if (currItemSlot == null)
            {
                currItemSlot = new Slot()
                {
                    _item = newItem,
                    _count = Mathf.Min(count, MaximalItemCount)
                };
                _itemSlots.Add(currItemSlot);
            }
            else
            {
                currItemSlot._count = Mathf.Min(currItemSlot._count + count, MaximalItemCount);
            }

            if (OnContentChanged != null)
            {
                OnContentChanged(this);
            }
        }

        /// 
        /// Remove an old item from the inventory
        ///
        /// 
        /// The maximum number of items to remove
        /// 
        ///     count of items actually removed.
        /// 
        public int Remove(InventoryItem oldItem, int count = 1)
        {
            if (_itemSlots == null || _itemSlots.Count == 0 || oldItem == null)
            {
                return 0;
            }

            var currentItemSlot = FindItemSlot(oldItem.ItemName);
            if (currentItemSlot == null)
            {
                return 0;
            }

            int itemsToRemove = count;

            if (currentItemSlot._count <= count)
            {
                itemsToRemove = currentItemSlot._count;
                _itemSlots.Remove(currentItemSlot);
            }
            else
            {
                currentItemSlot._count -= count;
            }

            if (OnContentChanged != null)
            {
                OnContentChanged(this);
            }

            return itemsToRemove;
        }

        /// 
        /// Remove all items of that type (maybe you...gave it to NPC...?)
        ///
        /// 
        ///     count of items actually removed.
        /// 
        public int RemoveAll(InventoryItem oldItem)
        {
            int count = 0;

            if (_itemSlots == null || oldItem == null)
            {
                return count;
            }

            var oldItemSlot = FindItemSlot(oldItem.ItemName);
            if (oldItemSlot != null)
            {
                _itemSlots.Remove(oldItemSlot);
                count = oldItemSlot._count;
                oldItemSlot = null;

                if (OnContentChanged != null)
                {
                    OnContentChanged(this);
                }
            }

            return count;
        }

        /// 
        /// Remove all items, probably when we are starting a new level
        ///
        public void ClearAll()
        {
            if (_itemSlots == null)
            {
                return;
            }

            _itemSlots.Clear();

            if (OnContentChanged != null)
            {
                OnContentChanged(this);
            }
        }

        /// 
        /// Check how many items of that type are in the inventory
        ///
        /// inventory item to check count of
        /// count of how many items of that type is in the inventory
        public int GetCount(InventoryItem item)
        {
            var currItemSlot = FindItemSlot(item.ItemName);
            if (currItemSlot != null)
            {
                return currItemSlot._count;
            }

            return 0;
        }

        /// 
        /// Returns total count of stuff in the inventory
        /// tally up counts in all slots first
        ///
        public int GetTotalCount()
        {
            int totalCount = 0;

            foreach (Slot slot in _itemSlots)
            {
                totalCount += slot._count;
            }

            return totalCount;
        }

        /// 
        /// find the item slot of an inventory item
        ///
        /// item name
        /// item slot of the inventory item or null
        private Slot FindItemSlot(string itemName)
        {
            foreach (Slot currItemSlot in _itemSlots)
            {
                if (currItemSlot._item.ItemName.EqualsIgnoreCase(itemName))
                {
                    return currItemSlot;
                }
            }

            return null;
        }

        /// 
        /// Our own little handy class to keep the inventory slots' content together, including count
        ///  
        [Serializable]
        public class Slot
        {
            public InventoryItem _item;
            public int _count;
        }
    }
}
