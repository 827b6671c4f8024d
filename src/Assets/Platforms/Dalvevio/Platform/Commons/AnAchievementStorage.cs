/*
 * Base for achievement storage. Subclasses implement initialization, state lookup and
 * incrementing, and call InvokeAchievementUnlocked to notify AchievementUnlocked subscribers.
 */
using System;
using Assets.Platforms.Dalvevio.Promises;

namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    public abstract class AnAchievementStorage : IAchievementStorage
    {
        public event Action<IAchievement> AchievementUnlocked;

        /// <summary>
        /// Reports disabled unless a subclass overrides it.
        /// </summary>
        public virtual bool IsEnabled => false;

        /// <summary>
        /// Safe to call without subscribers because of the null-conditional invoke.
        /// </summary>
        protected void InvokeAchievementUnlocked(IAchievement achievement)
        {
            AchievementUnlocked?.Invoke(achievement);
        }

        public abstract void Dispose();

        public abstract AchievementState GetAchievementState(IAchievement achievement);
        public abstract void IncrementAchievement(IAchievement achievement);
        public abstract IPromise<Nothing> Initialize();
    }
}
