/*
 * Read-only view of an achievement's progress as one current count.
 */
namespace Assets.Platforms.Dalvevio.Achievements {
	public interface IAchievementSnapshot {
		int CurrentCount { get; }
	}
}
