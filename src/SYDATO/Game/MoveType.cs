/*
 * Movement styles and carry poses; Idle is 0, so MoveTypeCount after Stair equals 13, the number
 * of real types.
 */
namespace SYDATO.Game
{
    public enum MoveType
    {
        Undefined = -1,            // MoveType not yet determined.
        Idle = 0,
        Sneak,
        Walk,
        Run,
        RunToToilet,
        Skating,
        CarryBowlingBall,
        CarryPie,
        CarrySki,
        CarryFifi,
        Start,
        SneakFast,
        Stair,

        MoveTypeCount
    }
}
