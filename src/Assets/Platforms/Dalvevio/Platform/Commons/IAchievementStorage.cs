/*
 * Platform achievement store: initialised through a promise, it increments achievements, reports
 * their state and raises AchievementUnlocked with the achievement concerned.
 */
using System;
using Assets.Platforms.Dalvevio.Promises;


namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public interface IAchievementStorage : IDisposable {
		bool IsEnabled { get; }
		event Action<IAchievement> AchievementUnlocked;
		IPromise<Nothing> Initialize();
		void IncrementAchievement(IAchievement achievement);
		AchievementState GetAchievementState(IAchievement achievement);
	}
}
