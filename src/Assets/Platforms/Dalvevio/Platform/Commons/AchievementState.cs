/*
 * The three states an achievement can report: unavailable, in progress or achieved.
 */
namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public enum AchievementState {
		Unavailable, InProgress, Achieved
	}
}
