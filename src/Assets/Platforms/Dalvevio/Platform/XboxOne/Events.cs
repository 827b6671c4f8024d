/*
 * Static entry points for Xbox One gameplay and telemetry events, one method per event kind. Every
 * method is marked Conditional("UNITY_XBOXONE"), so calls to them, along with the evaluation of
 * their arguments, are left out of any caller compiled without that symbol. The bodies are empty,
 * so even a compiled-in call does nothing here. Guid identifiers are passed by ref, so callers
 * must supply assignable Guid variables.
 */
using System;
using System.Diagnostics;

namespace Assets.Platforms.Dalvevio.Platform.XboxOne
{
    /// <summary>
    /// Holds only static methods; nothing here keeps state between calls.
    /// </summary>
    public class Events
    {
        /// <summary>
        /// The only event that takes no arguments.
        /// </summary>
        [Conditional("UNITY_XBOXONE")]
        public static void SendAchievementUpdate()
        {
        }

        /// <summary>
        /// Whether a call survives depends on UNITY_XBOXONE being defined where the caller is
        /// compiled, not in this file. The location is passed as three separate floats.
        /// </summary>
        [Conditional("UNITY_XBOXONE")]
        public static void SendEnemyDefeated(string UserId, int SectionId, ref Guid PlayerSessionId,
            string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId, ref Guid RoundId,
            int PlayerRoleId, int PlayerWeaponId, int EnemyRoleId, int KillTypeId, float LocationX, float LocationY,
            float LocationZ, int EnemyWeaponId)
        {
        }

        /// <summary>
        /// Takes only the user and the player session; SendStealthKill has the same shape.
        /// </summary>
        [Conditional("UNITY_XBOXONE")]
        public static void SendExplosiveKill(string UserId, ref Guid PlayerSessionId)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendGameProgress(string UserId, ref Guid PlayerSessionId, float CompletionPercent)
        {
        }

        /// <summary>
        /// Shares its leading context arguments with SendItemUsed; this one adds an acquisition
        /// method id.
        /// </summary>
        [Conditional("UNITY_XBOXONE")]
        public static void SendItemAcquired(string UserId, int SectionId, ref Guid PlayerSessionId,
            string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId, int ItemId,
            int AcquisitionMethodId, float LocationX, float LocationY, float LocationZ)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendItemUsed(string UserId, int SectionId, ref Guid PlayerSessionId,
            string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId, int ItemId,
            float LocationX, float LocationY, float LocationZ)
        {
        }

        /// <summary>
        /// Differs from the other methods: there is no PlayerSessionId, the session and start time
        /// are strings, and the one ref Guid is BingId.
        /// </summary>
        [Conditional("UNITY_XBOXONE")]
        public static void SendMediaUsage(string AppSessionId, string AppSessionStartDateTime, uint UserIdType,
            string UserId, string SubscriptionTierType, string SubscriptionTier, string MediaType, string ProviderId,
            string ProviderMediaId, string ProviderMediaInstanceId, ref Guid BingId, ulong MediaLengthMs,
            uint MediaControlAction, float PlaybackSpeed, ulong MediaPositionMs, ulong PlaybackDurationMs,
            string AcquisitionType, string AcquisitionContext, string AcquisitionContextType, string AcquisitionContextId,
            int PlaybackIsStream, int PlaybackIsTethered, string MarketplaceLocation, string ContentLocale,
            float TimeZoneOffset, uint ScreenState)
        {
        }

        /// <summary>
        /// Takes the same RoundId and PlayerSessionId pair as SendMultiplayerRoundStart, plus the
        /// elapsed time in seconds and an exit status.
        /// </summary>
        [Conditional("UNITY_XBOXONE")]
        public static void SendMultiplayerRoundEnd(string UserId, ref Guid RoundId, int SectionId,
            ref Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int MatchTypeId,
            int DifficultyLevelId, float TimeInSeconds, int ExitStatusId)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendMultiplayerRoundStart(string UserId, ref Guid RoundId, int SectionId,
            ref Guid PlayerSessionId, string MultiplayerCorrelationId, int GameplayModeId, int MatchTypeId,
            int DifficultyLevelId)
        {
        }

        /// <summary>
        /// Same arguments as SendObjectiveStart plus an exit status.
        /// </summary>
        [Conditional("UNITY_XBOXONE")]
        public static void SendObjectiveEnd(string UserId, int SectionId, ref Guid PlayerSessionId,
            string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId, int ObjectiveId,
            int ExitStatusId)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendObjectiveStart(string UserId, int SectionId, ref Guid PlayerSessionId,
            string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId, int ObjectiveId)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendPageAction(string UserId, ref Guid PlayerSessionId, int ActionTypeId,
            int ActionInputMethodId, string Page, string TemplateId, string DestinationPage, string Content)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendPageView(string UserId, ref Guid PlayerSessionId, string Page, string RefererPage,
            int PageTypeId, string PageTags, string TemplateId, string Content)
        {
        }

        /// <summary>
        /// Start, pause, resume and end all take the same ref PlayerSessionId. End adds an exit
        /// status, and pause takes only the user, session and correlation id.
        /// </summary>
        [Conditional("UNITY_XBOXONE")]
        public static void SendPlayerSessionEnd(string UserId, ref Guid PlayerSessionId, string MultiplayerCorrelationId,
            int GameplayModeId, int DifficultyLevelId, int ExitStatusId)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendPlayerSessionPause(string UserId, ref Guid PlayerSessionId,
            string MultiplayerCorrelationId)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendPlayerSessionResume(string UserId, ref Guid PlayerSessionId,
            string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendPlayerSessionStart(string UserId, ref Guid PlayerSessionId,
            string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId)
        {
        }

        /// <summary>
        /// Same arguments as SendSectionStart plus an exit status.
        /// </summary>
        [Conditional("UNITY_XBOXONE")]
        public static void SendSectionEnd(string UserId, int SectionId, ref Guid PlayerSessionId,
            string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId, int ExitStatusId)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendSectionStart(string UserId, int SectionId, ref Guid PlayerSessionId,
            string MultiplayerCorrelationId, int GameplayModeId, int DifficultyLevelId)
        {
        }

        [Conditional("UNITY_XBOXONE")]
        public static void SendStealthKill(string UserId, ref Guid PlayerSessionId)
        {
        }

        /// <summary>
        /// Takes three Guids, all by ref.
        /// </summary>
        [Conditional("UNITY_XBOXONE")]
        public static void SendViewOffer(string UserId, ref Guid PlayerSessionId, ref Guid OfferGuid,
            ref Guid ProductGuid)
        {
        }
    }
}
