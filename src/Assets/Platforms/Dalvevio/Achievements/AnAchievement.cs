/*
 * Supplies the state that every achievement shares: the storage reference, a settable CurrentCount
 * and a snapshot pair. Subclasses fix MaxCount, the per-platform identifiers and the display name.
 * GetSnapshot copies CurrentCount into a new AnAchievementSnapshot, and ApplySnapshot copies it
 * back, which is how AchievementSystem gathers counts into AchievementData.
 */
using System;
using Assets.Platforms.Dalvevio.Platform.Commons;

namespace Assets.Platforms.Dalvevio.Achievements
{
    /// <summary>
    /// Base class for all game achievements.
    /// Handles achievements that store an integer count within a range [0, MaxCount]
    /// </summary>
    public abstract class AnAchievement : IAchievement
    {
        protected readonly IAchievementStorage mAchievementStorage;


        public int CurrentCount { get; set; }

        /// <summary>
        /// Maximum progress value for an achievement
        /// </summary>
        public abstract int MaxCount { get; }

        public abstract int SteamAchievementId { get; }
        public abstract string SteamStatName { get; }

        public abstract int Ps4AchievementId { get; }
        public abstract int XboxOneAchievementId { get; }

        public abstract void Dispose();
        public abstract override string ToString();

        protected AnAchievement(IAchievementStorage achievementStorage)
        {
            this.mAchievementStorage = achievementStorage;
        }

        public virtual IAchievementSnapshot GetSnapshot()
        {
            var snap = new AnAchievementSnapshot { CurrentCount = this.CurrentCount };
            return snap;
        }

        public virtual void ApplySnapshot(IAchievementSnapshot snapshot)
        {

            // The snapshot must be an AnAchievementSnapshot. Any other type makes the as-cast
            // yield null, and the next line then throws NullReferenceException.
            var anAchievementSnapshot = snapshot as AnAchievementSnapshot;
            this.CurrentCount = anAchievementSnapshot.CurrentCount;

        }
    }

    /// <summary>
    /// A serializable holder for the count alone, so it can be stored in AchievementData and
    /// restored through ApplySnapshot.
    /// </summary>
    [Serializable]
    public class AnAchievementSnapshot : IAchievementSnapshot
    {
        public int CurrentCount { get; set; }
    }
}
