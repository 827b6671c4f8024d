/*
 * Applause sizes and occasions, from Install through Small to VeryBig, plus level start and end.
 */
namespace SYDATO.Game
{
    public enum ApplauseType
    {
        Install,

        Small,

        Medium,

        Big,

        VeryBig,

        LevelStart,

        LevelEnd
    }
}
