/*
 * Keeps achievements through Steam user stats. The constructor registers three Steam callbacks
 * only when Steam is initialized; these callbacks only log, and they run when Platform.Update
 * pumps SteamAPI.RunCallbacks. Initialize asks Steam for the current stats and enables the storage
 * only if that request was issued. IncrementAchievement either unlocks directly when there is no
 * stat name, or raises the named stat by one, stores it, and fires the unlock event only if the
 * achievement turned Achieved on this call. GetAchievementState turns Steam lookups into Achieved,
 * InProgress or Unavailable.
 */
using Assets.Platforms.Dalvevio.Logging;
using Assets.Platforms.Dalvevio.Platform.Commons;
using Assets.Platforms.Dalvevio.Promises;


namespace Assets.Platforms.Dalvevio.Platform.Steam
{
    class SteamAchievementStorage : AnAchievementStorage
    {
        /// <summary>
        /// Becomes true only after RequestCurrentStats succeeds in Initialize, and nothing sets it
        /// back to false.
        /// </summary>
        public override bool IsEnabled
        {
            get { return mEnabled; }
        }

        private readonly Platform mPlatform;
        /// <summary>
        /// Left at its default when Steam is not initialized; every callback compares incoming game
        /// ids against this value.
        /// </summary>
        private readonly Steamworks.CGameID mGameID;
        private bool mEnabled;
        /// <summary>
        /// The fields hold the registered callback objects; all three stay null when Steam was not
        /// initialized at construction.
        /// </summary>
        private Steamworks.Callback<Steamworks.UserStatsReceived_t> mUserStatsReceivedCallback;
        private Steamworks.Callback<Steamworks.UserStatsStored_t> mUserStatsStoredCallback;
        private Steamworks.Callback<Steamworks.UserAchievementStored_t> mAchievementStoredCallback;
        

        public SteamAchievementStorage(Platform platform)
        {
            mPlatform = platform;

            if (mPlatform.SteamManager.Initialized)
            {
                mGameID = new Steamworks.CGameID(Steamworks.SteamUtils.GetAppID());

                mUserStatsReceivedCallback = Steamworks.Callback<Steamworks.UserStatsReceived_t>.Create(OnUserStatsReceived);
                mUserStatsStoredCallback = Steamworks.Callback<Steamworks.UserStatsStored_t>.Create(OnUserStatsStored);
                mAchievementStoredCallback = Steamworks.Callback<Steamworks.UserAchievementStored_t>.Create(OnAchievementStored);
            }
        }

        public override IPromise<Nothing> Initialize()
        {
            if (mPlatform.SteamManager.Initialized)
            {
                // A true result only means the request was sent, and the data arrives later
                // through OnUserStatsReceived. The promise below is resolved at once either way.
                if (!Steamworks.SteamUserStats.RequestCurrentStats())
                {
                    Logger.Default.Error("[SteamAchievementStorage] RequestCurrentStats failed!");
                }
                else
                {
                    mEnabled = true;
                }
            }
            return new Promise<Nothing>().Set(new Nothing());
        }

        public override void IncrementAchievement(IAchievement achievement)
        {

            // if the achievement is locked and the steam stat name is empty, instantly unlock achievement
            if (GetAchievementState(achievement) != AchievementState.Achieved &&
                string.IsNullOrEmpty(achievement.SteamStatName))
            {
                // GetAchievementState returns Unavailable when Steam is not initialized, so this
                // branch is taken then too, and UnlockAchievement returns early. If the
                // achievement is already Achieved and has no stat name, neither branch runs and
                // the call does nothing.
                UnlockAchievement(achievement);
                return;
            }

            // if it has a stat name, step it up and report the unlock if the value is reached
            if (!string.IsNullOrEmpty(achievement.SteamStatName))
            {
                // Used only in the unlock log message below.
                string sApiName = Steamworks.SteamUserStats.GetAchievementName((uint)achievement.SteamAchievementId);

                int v;
                // If the stat cannot be read, nothing is written and no event fires.
                if (!Steamworks.SteamUserStats.GetStat(achievement.SteamStatName, out v))
                {
                    Logger.Default.Error(string.Format("[{0}] Stat could not be read: [{1}]", "SteamAchievementStorage", achievement));
                    return;
                }
                // Captured before the write, so the unlock event fires only on the transition and
                // not again for an achievement that was already earned.
                bool wasAchieved = GetAchievementState(achievement) == AchievementState.Achieved;
                // Example: the stat reads 4 and MaxCount is 5, so 5 is written. If StoreStats
                // succeeds and Steam now reports the achievement as achieved, the event fires.
                // This path never calls SetAchievement, so the event depends on Steam already
                // reporting the unlock after the stat is stored.
                v++;

                Steamworks.SteamUserStats.SetStat(achievement.SteamStatName, v);
                if (!Steamworks.SteamUserStats.StoreStats())
                {
                    Logger.Default.Error(string.Format("[{0}] Stats could not be stored: [{1}]", "SteamAchievementStorage", achievement));
                }
                else
                {
                    // All three checks are needed. Reaching MaxCount alone is not enough if Steam
                    // still reports the achievement as locked, and an earlier unlock is excluded
                    // by wasAchieved.
                    if (!wasAchieved && v >= achievement.MaxCount && GetAchievementState(achievement) == AchievementState.Achieved)
                    {
                        Logger.Debug.Info($"[SteamAchievementStorage] Unlocked Achievement {sApiName}");

                        InvokeAchievementUnlocked(achievement);
                    }
                }
            }
        }

        /// <summary>
        /// Queries Steam on every call and logs each result, so the state is never cached here.
        /// </summary>
        public override AchievementState GetAchievementState(IAchievement achievement)
        {
            if (mPlatform.SteamManager.Initialized)
            {
                bool achieved;

                // The id is used as an index into Steam's achievement list; a negative id wraps
                // around to a large uint when cast.
                string sApiName = Steamworks.SteamUserStats.GetAchievementName((uint) achievement.SteamAchievementId);
                if (string.IsNullOrEmpty(sApiName))
                {
                    Logger.Debug.Error($"[{"SteamAchievementStorage"}] Achievement not found {achievement} (found no ApiName with ID {achievement.SteamAchievementId})");
                    return AchievementState.Unavailable;
                }

                if (!Steamworks.SteamUserStats.GetAchievement(sApiName, out achieved))
                {
                    Logger.Debug.Error($"[{"SteamAchievementStorage"}] Achievement not found {achievement} (found ApiName = {sApiName} with ID {achievement.SteamAchievementId})");
                    return AchievementState.Unavailable;
                }

                if (achieved)
                {
                    Logger.Debug.Info($"[{"SteamAchievementStorage"}] Achievement {achievement} is unlocked");
                    return AchievementState.Achieved;
                }
                Logger.Debug.Info($"[{"SteamAchievementStorage"}] Achievement {achievement} is locked");

                // InProgress here only means not achieved; the stat's progress is not looked at.
                return AchievementState.InProgress;
            }

            Logger.Debug.Error($"[{"SteamAchievementStorage"}] SteamManager not initialized");
            return AchievementState.Unavailable;
        }

        public override void Dispose()
        {
            
        }

        /// <summary>
        /// Negative ids and an uninitialized Steam API return silently. SetAchievement marks the
        /// achievement, StoreStats uploads it, and the event fires only after a successful store
        /// and a fresh read that returns Achieved.
        /// </summary>
        private void UnlockAchievement(IAchievement achievement)
        {
            if (achievement.SteamAchievementId < 0 || ! mPlatform.SteamManager.Initialized)
            {
                return;
            }
            
            string sApiName = Steamworks.SteamUserStats.GetAchievementName((uint) achievement.SteamAchievementId);

            if (!Steamworks.SteamUserStats.SetAchievement(sApiName))
            {
                Logger.Default.Error(string.Format("[{0}] Achievement could not be set: [{1}]", "SteamAchievementStorage", achievement));
                    
                return;
            }

            if (!Steamworks.SteamUserStats.StoreStats())
            {
                Logger.Default.Error(string.Format("[{0}] Stats could not be stored: [{1}]", "SteamAchievementStorage", achievement));
            }
            else
            {
                if (GetAchievementState(achievement) == AchievementState.Achieved)
                {
                    Logger.Debug.Info($"[SteamAchievementStorage] Unlocked Achievement {sApiName}");

                    InvokeAchievementUnlocked(achievement);
                }
            }
        }

        private void OnAchievementStored(Steamworks.UserAchievementStored_t callback)
        {
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)mGameID == callback.m_nGameID)
            {
                // A zero max progress is logged as a stored unlock; otherwise the current and
                // maximum progress of an update are logged.
                if (callback.m_nMaxProgress == 0)
                {
                    Logger.Debug.Info($"[SteamAchievementStorage][Callback] Achievement {callback.m_rgchAchievementName} stored");
                }
                else
                {
                    Logger.Debug.Info($"[{"SteamAchievementStorage"}][Callback] Achievement {callback.m_rgchAchievementName} progress callback, ({callback.m_nCurProgress},{callback.m_nMaxProgress}) stored");
                }
                
            }
        }

        private void OnUserStatsReceived(Steamworks.UserStatsReceived_t pCallback)
        {
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong) mGameID == pCallback.m_nGameID)
            {
                // Only logs; the stats themselves are read on demand through GetStat and
                // GetAchievement.
                if (Steamworks.EResult.k_EResultOK == pCallback.m_eResult)
                {
                    Logger.Debug.Info("[SteamAchievementStorage][Callback] Received stats and achievements from Steam");
                }
                else
                {
                    Logger.Default.Error("[SteamAchievementStorage][Callback] RequestStats - failed, " + pCallback.m_eResult);
                }
            }
        }

        private void OnUserStatsStored(Steamworks.UserStatsStored_t pCallback)
        {
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong) mGameID == pCallback.m_nGameID)
            {
                if (Steamworks.EResult.k_EResultOK == pCallback.m_eResult)
                {
                    Logger.Debug.Info("[SteamAchievementStorage][Callback] StoreStats - success");
                }
                else if (Steamworks.EResult.k_EResultInvalidParam == pCallback.m_eResult)
                {
                    // One or more stats we set broke a constraint. They've been reverted,
                    // and we should re-iterate the values now to keep in sync.
                    Logger.Default.Error("[SteamAchievementStorage][Callback] StoreStats - some failed to validate");

                    // Builds a successful received-callback for this game and routes it through
                    // OnUserStatsReceived, which in this class only logs the receipt.
                    Steamworks.UserStatsReceived_t callback = new Steamworks.UserStatsReceived_t {m_eResult = Steamworks.EResult.k_EResultOK, m_nGameID = (ulong) mGameID};
                    OnUserStatsReceived(callback);
                }
                else
                {
                    Logger.Default.Error("[SteamAchievementStorage][Callback] StoreStats - failed, " + pCallback.m_eResult);
                }
            }
        }
    }
}
