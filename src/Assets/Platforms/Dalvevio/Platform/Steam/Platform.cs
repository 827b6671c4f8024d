/*
 * Steam implementation of the platform abstraction. Construction creates the SteamManager, which
 * initializes the Steam API, and subscribes to Rewired controller events. StartClient records the
 * Steam user only if that initialization succeeded. Update pumps Steam callbacks each frame, and
 * those callbacks are what deliver SteamAchievementStorage's results. Savegames go to files under
 * the user's application data folder, and achievements go through SteamAchievementStorage, which
 * checks this platform's SteamManager. Controller events recompute HasController from the joystick
 * count and raise a change only when it flips.
 */
using System;
using System.IO;
using Assets.Platforms.Dalvevio.Logging;
using Assets.Platforms.Dalvevio.Platform.Commons;
using Assets.Platforms.Dalvevio.Promises;
using Assets.Platforms.Dalvevio.Time;
using Assets.Platforms.Dalvevio.Timing;
using Dalvevio.Platform;


namespace Assets.Platforms.Dalvevio.Platform.Steam
{
    public class Platform : APlatform
    {
        /// <summary>
        /// Created once in the constructor; the SteamManager constructor throws if a second
        /// instance is made after a successful init in the same session.
        /// </summary>
        private SteamManager mSteamManager;

        /// <summary>
        /// Null until StartClient runs with an initialized Steam API, and null again after SignOut.
        /// </summary>
        public override IUser ActiveUser
        {
            get { return mActiveUser; }
        }

        public override bool IsOnline
        {
            get { return mIsOnline; }
        }

        public override HardwareVersion GetHardwareVersion()
        {
            return HardwareVersion.Default;
        }

        public SteamManager SteamManager
        {
            get { return mSteamManager; }
        }

        /// <summary>
        /// Starts true and is changed only by ToggleOnlineState; no Steam connection state feeds
        /// it.
        /// </summary>
        private bool mIsOnline = true;
        private SteamUser mActiveUser;

        /// <summary>
        /// The ApplicationData special folder joined with the Unity product name, so a different
        /// product name gives a separate save folder.
        /// </summary>
        public static string SavegameStoragePath
        {
            get { return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), UnityEngine.Application.productName); }
        }

        public override string PlatformName
        {
            get { return "Steam"; }
        }

        public override PlatformSettings Settings
        {
            // Fixed per platform: user switching is off, which matches SwitchUser resolving at
            // once without doing anything.
            get;
        } = new PlatformSettings
        {
            UseCustomSavegameUi = false,
            AutoAssignJoysticks = true,
            CanSwitchUser = false,
            MaxSavegames = -1,
            SaveSettingPerUser = false
        };


        public Platform(IApplication application) : base(application)
        {
            mSteamManager = new SteamManager();
            // Assumed true at start, so the first controller event that finds zero joysticks
            // raises FireControllerChanged.
            HasController = true;

            Rewired.ReInput.ControllerConnectedEvent += OnControllerConnected;
            Rewired.ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
        }

        public override void Dispose()
        {
            mSteamManager.Dispose();
        }

        public override IPromise<Nothing> StartClient()
        {
            // The base promise is resolved only at the end, after the active user is set, so
            // listeners see ActiveUser already filled in.
            Promise<Nothing> ret = base.StartClient() as Promise<Nothing>;

            if (mSteamManager.Initialized)
            {
                // Skipped when SteamAPI.Init failed, so ActiveUser stays null in that case.
                mActiveUser = new SteamUser(Steamworks.SteamUser.GetSteamID());
            }

            return ret.Set(new Nothing());
        }

        protected override void UpdateRichPresence()
        {
            
        }

        public override bool EngageUser(bool assignUser)
        {
            return true;
        }

        public override IPromise<Nothing> SwitchUser()
        {
            return new Promise<Nothing>().Set(new Nothing());
        }

        public override ISavegameStorage CreateSavegameStorage(IUpdateDispatcher dispatcher)
        {
            // The dispatcher argument is not used; files are placed under SavegameStoragePath.
            return new FileSavegameStorage(SavegameStoragePath, "jars");
        }

        public override IAchievementStorage CreateAchievementStorage()
        {
            return new SteamAchievementStorage(this);
        }

        public override void Update(IDeltaTime delta)
        {
            // Pumps SteamAPI.RunCallbacks; without this call no Steam callback registered by
            // SteamAchievementStorage would ever run.
            mSteamManager?.Update();
        }

        public override void SignOut()
        {
            // ActiveUser comes back only through a later StartClient, because EngageUser and
            // SwitchUser never set it.
            mActiveUser = null;
            FireUserChanged();
        }

        public override void IncreaseStat(Commons.Stats.StatName statName)
        {
            
        }

        public override void ToggleOnlineState()
        {
            // Flips a local flag only and notifies listeners; nothing is sent to Steam.
            mIsOnline = !mIsOnline;
            FireOnlineStateChanged();
        }

        public override void DisableSplashScreen()
        {
            
        }


        private void OnControllerConnected(Rewired.ControllerStatusChangedEventArgs args)
        {
            Logger.Debug.Info(string.Format("[{0}] Controller {1} connected.", "Platform", args.controllerId));
            // Counts Rewired's current joysticks instead of using args, so connect and disconnect
            // share one rule. Example: with two joysticks, one disconnects, the count is 1,
            // HasController stays true and no event fires.
            bool newHasController = Rewired.ReInput.controllers.Joysticks.Count > 0;
            if (HasController != newHasController)
            {
                HasController = newHasController;
                FireControllerChanged();
            }
        }

        private void OnControllerDisconnected(Rewired.ControllerStatusChangedEventArgs args)
        {
            Logger.Debug.Info(string.Format("[{0}] Controller {1} disconnected.", "Platform", args.controllerId));
            bool newHasController = Rewired.ReInput.controllers.Joysticks.Count > 0;
            // Example: the last joystick is removed, the count is 0, HasController goes from true
            // to false and FireControllerChanged fires once.
            if (HasController != newHasController)
            {
                HasController = newHasController;
                FireControllerChanged();
            }
        }
    }
}
