/*
 * Abstract base for per-platform services. Subclasses supply the active user, online state,
 * storage factories, the rich-presence push and the per-frame Update. This class owns the events
 * and the protected Fire methods that subclasses call to raise them. Presence changes go through
 * CurrentPresence, which calls the subclass's UpdateRichPresence only when the value differs.
 * Starting and stopping the client only toggles a flag here, privilege checks succeed by default,
 * and Unity's system language is mapped to a two-letter code.
 */
using System;
using Assets.Platforms.Dalvevio.Logging;
using Assets.Platforms.Dalvevio.Platform.Commons;
using Assets.Platforms.Dalvevio.Promises;
using Assets.Platforms.Dalvevio.Timing;
using Assets.Platforms.Dalvevio.Time;

namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    public abstract class APlatform : IPlatform
    {
        public event Action UserChanged;
        public event Action ControllerChanged;
        public event Action GamePaused;
        public event Action GameUnpaused;
        public event Action OnlineStateChanged;
        /// <summary>
        /// Carries the error together with confirm and cancel callbacks, and subscribers decide
        /// which callback to run; with no subscriber, ShowNotification does nothing and neither
        /// callback runs.
        /// </summary>
        public event Action<PlatformError, Action, Action> PlatformNotification;

        private string mCurrentPresence;

        public bool IsClientStarted { get; private set; }
        public bool HasController { get; protected set; }

        /// <summary>
        /// Depends only on the subclass returning a non-null ActiveUser, not on whether that user
        /// is signed in.
        /// </summary>
        public bool HasUser => ActiveUser != null;

        /// <summary>
        /// Defaults to IsOnline; a subclass can override it to report the network link separately
        /// from online service state.
        /// </summary>
        public virtual bool IsNetworkConnected => IsOnline;

        public abstract void Dispose();

        public abstract PlatformSettings Settings { get; }
        public abstract ISavegameStorage CreateSavegameStorage(IUpdateDispatcher updateDispatcher);
        public abstract IAchievementStorage CreateAchievementStorage();
        public abstract string PlatformName { get; }

        public abstract IUser ActiveUser { get; }
        public abstract bool IsOnline { get; }

        public string CurrentPresence
        {
            get => mCurrentPresence;
            set
            {
                // Guards against repeated identical assignments, so setting "Menu" twice logs and
                // pushes presence once; assigning null while already null is skipped as well.
                if (mCurrentPresence != value)
                {
                    Logger.Default.Info("[" + typeof(APlatform).Name + "] New presence set to: " + value);
                    mCurrentPresence = value;
                    UpdateRichPresence();
                }
            }
        }

        public abstract HardwareVersion GetHardwareVersion();
        public abstract bool EngageUser(bool assignUser);
        public abstract IPromise<Nothing> SwitchUser();
        public abstract void SignOut();
        public abstract void IncreaseStat(Stats.StatName statName);
        public abstract void Update(IDeltaTime delta);
        protected abstract void UpdateRichPresence();
        public abstract void DisableSplashScreen();

        /// <summary>
        /// Marks the client started immediately; overrides can add platform start-up work on top of
        /// this.
        /// </summary>
        public virtual IPromise<Nothing> StartClient()
        {
            IsClientStarted = true;
            return new Promise<Nothing>();
        }

        /// <summary>
        /// The base grants every privilege by returning a promise already resolved to true.
        /// </summary>
        public virtual IPromise<bool> CheckPrivilege(PlatformPrivilege privilege)
        {
            return new Promise<bool>().Set(true);
        }

        /// <summary>
        /// Any language not listed, including SystemLanguage.Unknown, falls back to "en"; for
        /// example, Portuguese yields "en".
        /// </summary>
        public string GetPlatformLanguage()
        {
            switch (UnityEngine.Application.systemLanguage)
            {
                case UnityEngine.SystemLanguage.German:
                    return "de";
                case UnityEngine.SystemLanguage.English:
                    return "en";
                case UnityEngine.SystemLanguage.Italian:
                    return "it";
                case UnityEngine.SystemLanguage.French:
                    return "fr";
                case UnityEngine.SystemLanguage.Spanish:
                    return "es";
                case UnityEngine.SystemLanguage.Polish:
                    return "pl";
                case UnityEngine.SystemLanguage.Russian:
                    return "ru";
                case UnityEngine.SystemLanguage.ChineseSimplified:
                    return "zh";
                case UnityEngine.SystemLanguage.Japanese:
                    return "ja";
                case UnityEngine.SystemLanguage.Hungarian:
                    return "hu";
                case UnityEngine.SystemLanguage.Arabic:
                    return "ar";
                case UnityEngine.SystemLanguage.Indonesian:
                    return "in";
                default:
                    return "en";
            }
        }

        public void StopClient()
        {
            IsClientStarted = false;
        }

        /// <summary>
        /// Assigned once by the constructor; it is virtual, so a subclass can return a different
        /// instance.
        /// </summary>
        public virtual IApplication Application { get; }

        protected APlatform(IApplication application)
        {
            Application = application;
        }

        public void ShowNotification(PlatformError error, Action confirm, Action cancel)
        {
            PlatformNotification?.Invoke(error, confirm, cancel);
        }

        /// <summary>
        /// Independent of GetPlatformLanguage: it defaults to "English" and changes only when
        /// assigned.
        /// </summary>
        public string Language { get; set; } = "English";

        /// <summary>
        /// Subscribers run first, and the null check afterwards only logs a warning, so a missing
        /// handler is reported without raising an error.
        /// </summary>
        protected void FireUserChanged()
        {
            UserChanged?.Invoke();
            if (UserChanged == null)
            {
                Logger.Default.Warning("UserChanged action not set");
            }
        }

        protected void FireControllerChanged()
        {
            ControllerChanged?.Invoke();
        }

        protected void FireGamePaused()
        {
            Logger.Default.Info(nameof(APlatform) + "." + nameof(FireGamePaused) + "()");
            GamePaused?.Invoke();
        }

        protected void FireGameUnpaused()
        {
            Logger.Default.Info(nameof(APlatform) + "." + nameof(FireGameUnpaused) + "()");
            GameUnpaused?.Invoke();
        }

        protected void FireOnlineStateChanged()
        {
            Logger.Default.Info($"{nameof(APlatform)}.{nameof(FireOnlineStateChanged)}() online: {IsOnline})");
            OnlineStateChanged?.Invoke();
        }

        /// <summary>
        /// Does nothing by default; platforms that can switch online state override it.
        /// </summary>
        public virtual void ToggleOnlineState()
        {
        }
    }
}
