/*
 * Achievement service for the game: trigger an achievement by short name, load and save progress,
 * refresh all.
 */
namespace Assets.Platforms.Dalvevio.Achievements {
	public interface IAchievementSystem {
		void TriggerAchievement(AchievementShort shortName);
		void Load();
		void Save();
		void UpdateAllAchievements();
	}
}
