/*
 * Sprites that accept a sorting layer ID and an order within that layer.
 */
namespace SYDATO.Game
{
    public interface IGameSprite
    {
        void SetSortingLayer(int sortingLayerID, int sortingOrder);
    }
}
