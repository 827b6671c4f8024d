/*
 * Supplies an object's logic name, level name and DescriptionRecord.
 */
namespace SYDATO.Game
{
    public interface IDescribable
    {
        string GetLogicName();
        string GetLevelName();

        SYDATO.Game.DescriptionRecord Description { get; }
    }
}
