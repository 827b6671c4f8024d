/*
 * Short names for the eleven achievements; member order sets each value, from Pilot at 0.
 */
namespace Assets.Platforms.Dalvevio.Achievements {
	public enum AchievementShort {
		Pilot,
		SecondSeason,
		FirstStrike,
		ThirdSeason,
		SecondStrike,
		FourthSeason,
		ThirdStrike,
		Finale,
		HomeRun,
		AllThatsWell,
		PrankMaster
	};
}
