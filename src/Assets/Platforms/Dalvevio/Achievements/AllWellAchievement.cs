/*
 * Defines a single-step achievement whose MaxCount of 1 gives its count one step from 0 to 1, with
 * fixed per-platform identifiers, a Dispose that does nothing and a display name from ToString.
 */
using Assets.Platforms.Dalvevio.Platform.Commons;

namespace Assets.Platforms.Dalvevio.Achievements
{
    /// <summary>
    /// Achievement All Well That Ends Well
    /// 
    /// PS4 Save API : trophy_id[9]
    /// </summary>
    internal class AllWellAchievement : AnAchievement
    {
        public override int MaxCount { get { return 1; } }
        public override int SteamAchievementId { get { return 0; } }
        public override string SteamStatName { get { return "UNKNOWN"; } }
        public override int Ps4AchievementId { get { return 9; } }
        public override int XboxOneAchievementId { get { return 10; } }

        public AllWellAchievement(IAchievementStorage achievementStorage)
            : base(achievementStorage)
        {
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Passes this instance to the shared storage's IncrementAchievement, which is the same
        /// call AchievementSystem.TriggerAchievement makes after looking it up.
        /// </summary>
        public void Trigger()
        {
            mAchievementStorage.IncrementAchievement(this);
        }

        public override string ToString()
        {
            return "All well's that ends well";
        }
    }
}
