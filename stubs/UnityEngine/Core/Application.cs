// Stand-in for UnityEngine's Application (engine not available outside Unity).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13,
        PS4 = 25,
        XboxOne = 27,
        Switch = 32
    }

    public enum SystemLanguage
    {
        Arabic = 1,
        ChineseSimplified = 40,
        English = 10,
        French = 14,
        German = 15,
        Hungarian = 18,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Polish = 27,
        Russian = 30,
        Spanish = 34,
        Unknown = 42
    }

    public static class Application
    {
        static string s_ProductName;

        // The start names the product; until then the game assembly's name stands for it.
        public static string productName
        {
            get => s_ProductName ?? typeof(Application).Assembly.GetName().Name;
            set => s_ProductName = value;
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        // The stand-in plays the Windows standalone player unless a test names another platform.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        public static bool isConsolePlatform => platform == RuntimePlatform.PS4 || platform == RuntimePlatform.XboxOne || platform == RuntimePlatform.Switch;
        /// <summary>
        /// Fixed here, so isFocused stays true even when Unity would report the window as
        /// unfocused.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        /// <summary>
        /// Only stored; nothing here caps the frame rate as Unity does.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Taken from the current UI culture, where Unity asks the operating system. The
                // invariant culture reports "iv" and maps to English; languages not listed give
                // Unknown.
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.Name == "zh-CN" || c.Name == "zh-Hans" || c.Name == "zh-SG") return SystemLanguage.ChineseSimplified;
                switch (c.TwoLetterISOLanguageName)
                {
                    case "ar": return SystemLanguage.Arabic;
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "hu": return SystemLanguage.Hungarian;
                    case "id": return SystemLanguage.Indonesian;
                    case "it": return SystemLanguage.Italian;
                    case "ja": return SystemLanguage.Japanese;
                    case "pl": return SystemLanguage.Polish;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "iv": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static event Func<bool> wantsToQuit;

        private static int? s_QuitExitCode;

        public static void Quit() => Quit(0);

        // As in the player, the quit is taken up at the end of the frame, where wantsToQuit may still refuse it.
        public static void Quit(int exitCode)
        {
            s_QuitExitCode = exitCode;
        }

        internal static void ProcessQuit()
        {
            if (s_QuitExitCode is not int exitCode)
                return;
            s_QuitExitCode = null;
            if (wantsToQuit != null)
            {
                foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
                {
                    bool allow = true;
                    try { allow = handler(); }
                    catch (Exception e) { Debug.LogException(e); }
                    if (!allow) return;
                }
            }
            Host.ExitCode = exitCode;
            Host.QuitRequested = true;
        }

        internal static void Reset()
        {
            wantsToQuit = null;
            s_QuitExitCode = null;
            targetFrameRate = -1;
        }
    }
}
