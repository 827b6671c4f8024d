/*
 * Central platform layer: it starts and stops the platform client, tracks user, controller and
 * online state, and raises events when they change. It creates the savegame and achievement
 * storages, exposes the application and active user, and turns platform errors into notifications.
 * As an IUpdatableSystem it receives Update calls with a delta time.
 */
using System;
using Assets.Platforms.Dalvevio.Promises;
using Assets.Platforms.Dalvevio.Timing;
namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public interface IPlatform : IDisposable, IUpdatableSystem {
		string PlatformName { get; }
		PlatformSettings Settings { get; }
		bool IsClientStarted { get; }
		bool HasController { get; }
		bool HasUser { get; }
		bool IsOnline { get; }
		bool IsNetworkConnected { get; }
		string CurrentPresence { get; set; }
		string Language { get; set; }

		event Action UserChanged, ControllerChanged;
		event Action GamePaused;
		event Action GameUnpaused;
		event Action OnlineStateChanged;
		/// <summary>
		/// Raised with an error and two callbacks, the same shape as ShowNotification's error,
		/// confirm and cancel parameters.
		/// </summary>
		event Action<PlatformError, Action, Action> PlatformNotification;

		IPromise<Nothing> StartClient();
		IPromise<bool> CheckPrivilege(PlatformPrivilege privilege);
		void StopClient();

		ISavegameStorage CreateSavegameStorage(IUpdateDispatcher updateDispatcher);
		IAchievementStorage CreateAchievementStorage();

		IApplication Application { get; }
		IUser ActiveUser { get; }
		bool EngageUser(bool assignUser);
		IPromise<Nothing> SwitchUser();
		void SignOut();
		void IncreaseStat(Stats.StatName statName);
		/// <summary>
		/// confirm and cancel default to null, so a notification can be shown with no callbacks at
		/// all.
		/// </summary>
		void ShowNotification(PlatformError error, Action confirm = null, Action cancel = null);
		void ToggleOnlineState();
		string GetPlatformLanguage();
		void DisableSplashScreen();
		HardwareVersion GetHardwareVersion();
	}
}
