/*
 * Fixed localization keys for system dialogs, buttons and sign-in prompts, written in the
 * "|"-separated form BuildKey produces. The second segment is GENERIC or a platform name. Every
 * member except DeleteFailed is a compile-time constant, and callers embed those values at compile
 * time.
 */
namespace SYDATO.Game.Localization
{
	/// <summary>
	/// Following TRC R4016
	/// </summary>
	public static class TRCKeys
	{
		public const string ButtonOk = "TRC|GENERIC|Ok";
		public const string ButtonCancel = "TRC|GENERIC|Cancel";
		public const string ButtonRetry = "TRC|GENERIC|RetryCurrentOperation";

		public const string MessageboxHeader = "TRC|GENERIC|MessageboxHeader";
		public const string ActivePlayerProfileChanged = "TRC|GENERIC|ActivePlayerProfileChanged";
		public const string ControllerDisconnected = "TRC|GENERIC|ControllerDisconnected";
		public const string ControllerReconnect = "TRC|PS4|ReconnectController";
		public const string DiskFull = "TRC|GENERIC|DiskFull";
		public const string DiskUnavailable = "TRC|GENERIC|DiskUnavailable";
		public const string SaveFailed = "TRC|GENERIC|SaveFailed";
		public const string SavegameCorrupted = "TRC|GENERIC|SavegameCorrupted";
		public const string SettingsCorrupted = "TRC|GENERIC|SettingsFileCorrupted";

		public const string NotSignedIn = "TRC|GENERIC|NotSignedIn";
		public const string SkipSignIn = "TRC|GENERIC|SkipSignIn";
		public const string SignedInAs = "TRC|GENERIC|SignedInAs";
		public const string ReSignInOrTitleScreen = "TRC|GENERIC|ReSignInOrTitleScreen";
		public const string SignInAsUsrOrTitleScreen = "TRC|GENERIC|SignInAsUsrOrTitleScreen";

		public const string NoUser = "TRC|XONE|NoUser";
	
		/// <summary>
		/// This is a static field, not a const. It can be reassigned at runtime and cannot appear
		/// where a constant expression is required, such as a switch case label or attribute
		/// argument.
		/// </summary>
		public static string DeleteFailed = "TRC|PS4|DeleteFailed";
	}
}
