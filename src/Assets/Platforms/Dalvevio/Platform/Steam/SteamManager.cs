using System;
using System.Text;
using Assets.Platforms.Dalvevio.Logging;

namespace Assets.Platforms.Dalvevio.Platform.Steam
{
    public class SteamManager : IDisposable
    {
        private static bool s_EverInialized;

        private bool m_bInitialized;
        public bool Initialized { get { return m_bInitialized; } }

        private Steamworks.SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

        private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
        {
            Logger.Default.Warning(pchDebugText.ToString());
        }

        public SteamManager()
        {
            if (s_EverInialized)
            {
                throw new Exception("Tried to Initialize the SteamAPI twice in one session!");
            }

            if (!Steamworks.Packsize.Test())
            {
                Logger.Default.Error("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.",
                    this);
            }

            if (!Steamworks.DllCheck.Test())
            {
                Logger.Default.Error("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.",
                    this);
            }

            // Initializes the Steamworks API.
            // If this returns false then this indicates one of the following conditions:
            // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
            // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your App ID in it and nothing else.
            // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
            // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
            // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
            m_bInitialized = Steamworks.SteamAPI.Init();
            if (!m_bInitialized)
            {
                Logger.Default.Warning("[Steamworks.NET] SteamAPI_Init() failed.", this);
                return;   
            }

            // Set the "platform warning" handling to call back into the platform's DebugText function.
            if (m_SteamAPIWarningMessageHook == null)
            {
                m_SteamAPIWarningMessageHook = new Steamworks.SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
                Steamworks.SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
            }

            s_EverInialized = true;
        }

        public void Dispose()
        {
            if (!m_bInitialized)
            {
                return;
            }
             
            Logger.Debug.Info("Shutdown steamapi");
            Steamworks.SteamAPI.Shutdown();
        }

        public void Update()
        {
            if (!m_bInitialized)
            {
                return;
            }
            Steamworks.SteamAPI.RunCallbacks();
        }

        public string GetSteamLanguage()
        {
            if (m_bInitialized)
            {
                return Steamworks.SteamApps.GetCurrentGameLanguage();
            }

            return "english";
        }
    }
}
