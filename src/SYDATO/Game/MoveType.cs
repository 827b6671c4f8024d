/*
 * Movement styles and carry poses; Idle is 0, so MoveTypeCount (= Unknown, the first invalid
 * value) equals 16, the number of real types. The types between Idle and StandUp are moving ones.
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
        Swim,
        StandUp,
        Nudge_PassiveAggressive,

        Unknown,
        MoveTypeCount = Unknown
    }
}
