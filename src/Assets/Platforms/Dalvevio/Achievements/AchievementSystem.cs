/*
 * Owns one achievement object per AchievementShort value, and every trigger goes through the one
 * IAchievementStorage that each achievement also holds. TriggerAchievement looks an entry up and
 * increments it. UpdateAllAchievements replays each achievement whose snapshot count is above zero
 * into the storage. Load starts an empty AchievementData when no saved file exists and otherwise
 * only logs. Save rebuilds the snapshot dictionary from the current counts. Save and
 * UpdateAllAchievements reach mAchievementData through null-conditional access, so they leave it
 * alone while it is still null.
 */
using System.Collections.Generic;
using Assets.Platforms.Dalvevio.Logging;
using Assets.Platforms.Dalvevio.Platform.Commons;

namespace Assets.Platforms.Dalvevio.Achievements
{
    /// <summary>
    /// Concrete implementation of the IAchievementSystem
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    internal class AchievementSystem : IAchievementSystem
    {
        /// <summary>
        /// The constructor adds 11 AchievementShort values, each once, so TriggerAchievement with
        /// any value outside the table throws KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<AchievementShort, AnAchievement> mAchievements;
        private readonly IAchievementStorage mAchievementStorage;
        private ISavegameStorage mSavegameStorage;
        /// <summary>
        /// This is null until Load runs, and Load assigns a fresh instance only when
        /// ISavegameStorage reports no saved achievement file.
        /// </summary>
        private AchievementData mAchievementData;
        private const string ACHIEVEMENT_DATA_PATH = "Achievements";
        private const string ACHIEVEMENT_DATA_EXTENSION = "json";

        public AchievementSystem(IAchievementStorage storage, ISavegameStorage savegameStorage)
        {
            this.mAchievementStorage = storage;

            this.mSavegameStorage = savegameStorage;

            // Every achievement gets the storage instance passed in here, so an achievement's own
            // Trigger and TriggerAchievement here reach the same store.
            this.mAchievements = new Dictionary<AchievementShort, AnAchievement>
            {
                { AchievementShort.Pilot, new PilotAchievement(this.mAchievementStorage) },
                { AchievementShort.SecondSeason, new SecondSeasonAchievement(this.mAchievementStorage) },
                { AchievementShort.FirstStrike, new FirstStrikeAchievement(this.mAchievementStorage) },
                { AchievementShort.ThirdSeason, new ThirdSeasonAchievement(this.mAchievementStorage) },
                { AchievementShort.SecondStrike, new SecondStrikeAchievement(this.mAchievementStorage) },
                { AchievementShort.FourthSeason, new FourthSeasonAchievement(this.mAchievementStorage) },
                { AchievementShort.ThirdStrike, new ThirdStrikeAchievement(this.mAchievementStorage) },
                { AchievementShort.Finale, new FinaleAchievement(this.mAchievementStorage) },
                { AchievementShort.HomeRun, new HomeRunAchievement(this.mAchievementStorage) },
                { AchievementShort.AllThatsWell, new AllWellAchievement(this.mAchievementStorage) },
                { AchievementShort.PrankMaster, new PrankMasterAchievement(this.mAchievementStorage) }
            };
        }

        public void TriggerAchievement(AchievementShort shortName)
        {
            this.mAchievementStorage.IncrementAchievement(this.mAchievements[shortName]);
        }

        public void Load()
        {
            if(!mSavegameStorage.Exists(ACHIEVEMENT_DATA_PATH, ACHIEVEMENT_DATA_EXTENSION))
            {
                mAchievementData = new AchievementData();
                return;
            }

            Assets.Platforms.Dalvevio.Logging.Logger.Debug.Info("[AchievementSystem] load AchievementData...");
        }

        public void Save()
        {

            mAchievementData?.AchievementSnapshots?.Clear();

            // Snapshots are keyed by each achievement's concrete type, which gives one entry per
            // class. The Clear above keeps a repeated Save from throwing on a duplicate key in
            // Add.
            foreach (KeyValuePair<AchievementShort, AnAchievement> keyValuePair in mAchievements)
            {
                IAchievementSnapshot achievementSnapshot = keyValuePair.Value.GetSnapshot();
                if (achievementSnapshot != null)
                {
                    this.mAchievementData?.AchievementSnapshots?.Add(keyValuePair.Value.GetType(), achievementSnapshot);
                }
            }
        }

        /// <summary>
        /// called to sync the achievements from offline to online
        /// </summary>
        public void UpdateAllAchievements()
        {
            this.mAchievementData?.AchievementSnapshots?.Clear();

            foreach (KeyValuePair<AchievementShort, AnAchievement> keyValuePair in mAchievements)
            {
                // With the base GetSnapshot, a count of 0 is skipped and any count above 0 leads
                // to exactly one IncrementAchievement call, whatever the count.
                if (keyValuePair.Value.GetSnapshot().CurrentCount > 0)
                {
                    this.mAchievementStorage.IncrementAchievement(this.mAchievements[keyValuePair.Key]);
                }
                    
            }
        }
    }
}
