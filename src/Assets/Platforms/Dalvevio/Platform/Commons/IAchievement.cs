/*
 * One disposable achievement: a settable count against a maximum, plus separate Steam, PS4 and
 * Xbox One identifiers.
 */
using System;

namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public interface IAchievement : IDisposable {
		int CurrentCount { get; set; }
		int MaxCount { get; }
		int SteamAchievementId { get; }
		string SteamStatName { get; }
		int Ps4AchievementId { get; }
		int XboxOneAchievementId { get; }
	}
}
