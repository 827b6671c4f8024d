/*
 * Anything that owns an InventoryHandler exposes it here.
 */
namespace SYDATO.Game
{
    public interface IInventory
    {
        InventoryHandler Inventory { get; }
    }
}
