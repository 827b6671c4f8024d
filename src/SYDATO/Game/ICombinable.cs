/*
 * An object usable in combinations, identified by its logic name.
 */
namespace SYDATO.Game
{
    public interface ICombinable
    {
        string GetLogicName();
    }
}
