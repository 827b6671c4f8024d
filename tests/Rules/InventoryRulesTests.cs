/*
 * Checks InventoryHandler's stacking, removal and clearing rules on a fresh handler for each test.
 * Items are matched by name regardless of case, and counts stack in one slot up to 999. The
 * changes field counts every OnContentChanged, so tests can check which calls raise it.
 */
using SYDATO.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rules
{
    // The inventory rules that picking up (TakeJob) and combining (CombinationHandler) rest on.
    public class InventoryRulesTests
    {
        readonly InventoryHandler inventory;
        int changes;

        public InventoryRulesTests()
        {
            Host.Reset();
            inventory = new GameObject("woody").AddComponent<InventoryHandler>();
            inventory.OnContentChanged += i => changes++;
        }

        /// <summary>
        /// Passes the name for both of the first two arguments; the tests rely only on the item's
        /// name.
        /// </summary>
        static InventoryItem Item(string name) => ScriptableObject.CreateInstance<InventoryItem>().Initialize(name, name, "", null, null, null);

        [Fact]
        public void ItemsStackByNameIgnoringCaseUpToTheLimit()
        {
            var beer = Item("kit/beer");
            inventory.Add(beer, 2);
            // The same name in other case joins beer's slot, and 2 + 1000 is capped to 999.
            inventory.Add(Item("KIT/Beer"), 1000);
            // A null item is ignored and does not raise a change.
            inventory.Add(null);

            Assert.Equal(1, inventory.SlotCount);
            Assert.Equal(999, inventory.GetCount(beer));
            Assert.Same(beer, inventory.GetItemByName("kit/BEER"));
            Assert.Equal(2, changes);
        }

        [Fact]
        public void RemoveTakesAtMostWhatIsThereAndEmptiesTheSlot()
        {
            var beer = Item("kit/beer");
            inventory.Add(beer, 3);
            Assert.Equal(1, inventory.Remove(beer));
            Assert.Equal(2, inventory.GetCount(beer));

            // Asking for 5 with 2 left removes only 2, and the emptied slot is dropped, so the
            // slot count falls to 0.
            Assert.Equal(2, inventory.Remove(beer, 5));
            Assert.True(inventory.IsEmpty);
            Assert.Equal(0, inventory.SlotCount);
            // One change comes from the add and one from each removal.
            Assert.Equal(3, changes);
        }

        [Fact]
        public void RemovingAnAbsentItemChangesNothing()
        {
            inventory.Add(Item("kit/beer"));
            changes = 0;
            Assert.Equal(0, inventory.Remove(Item("bal/soap")));
            Assert.Equal(0, inventory.RemoveAll(Item("bal/soap")));
            Assert.Equal(0, changes);
            Assert.Single(inventory.GetContent());
        }

        [Fact]
        public void RemoveAllAndClearAllEmptyTheInventory()
        {
            var soap = Item("bal/soap");
            inventory.Add(soap, 4);
            inventory.Add(Item("kit/beer"));
            Assert.Equal(5, inventory.GetTotalCount());

            Assert.Equal(4, inventory.RemoveAll(soap));
            Assert.Equal("kit/beer", inventory.GetFirstItem().ItemName);
            inventory.ClearAll();
            Assert.True(inventory.IsEmpty);
            Assert.Null(inventory[0]);
        }
    }
}
