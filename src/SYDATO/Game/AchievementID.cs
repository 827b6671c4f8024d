/*
 * Achievement numbers 1 to 11 with Invalid as zero; each equals the AchievementShort at the same
 * position plus one, e.g. Pilot is 0 there and 1 here.
 */
namespace SYDATO.Game
{
    /// Achievement IDs for SYDATO 1.
    /// ID starts at 1
    public enum AchievementID
    {
        Invalid = 0,
        Pilot = 1,
        SecondSeason = 2,
        FirstStrike = 3,
        ThirdSeason = 4,
        SecondStrike = 5,
        FourthSeason = 6,
        ThirdStrike = 7,
        Finale = 8,
        HomeRun = 9,
        AllIsWell = 10,
        PrankMaster = 11
    }
}
