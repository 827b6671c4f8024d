using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Assets.Platforms.Dalvevio.Platform.Commons;
using Xunit;

namespace Game.Tests
{
    // The platform tests share the Steam client and the process's save folder, so they run one after another.
    [CollectionDefinition("Platform")]
    public class PlatformCollection
    {
    }

    // A save folder of the test class's own: the game saves under ApplicationData, which XDG_CONFIG_HOME sets.
    public sealed class SaveFolder : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "platform-tests-" + Guid.NewGuid().ToString("N"));

        public SaveFolder()
        {
            Directory.CreateDirectory(Path);
        }

        public void Use()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path);
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }

    // The Steam platform as PlatformController makes it, shared by the tests. SteamManager refuses a
    // second Steam start in one session; a test process holds many sessions (Unity would start each
    // with fresh statics), so that flag is cleared around the one made here.
    public static class SteamPlatform
    {
        sealed class NoCoroutines : ICoroutineService
        {
            public UnityEngine.Coroutine StartCoroutine(IEnumerator routine) => null;
        }

        static readonly Lazy<Assets.Platforms.Dalvevio.Platform.Steam.Platform> sPlatform = new Lazy<Assets.Platforms.Dalvevio.Platform.Steam.Platform>(() =>
        {
            ClearSteamStarted();
            var platform = new Assets.Platforms.Dalvevio.Platform.Steam.Platform(new GameApplication(new NoCoroutines()));
            ClearSteamStarted();
            return platform;
        });

        public static Assets.Platforms.Dalvevio.Platform.Steam.Platform Instance => sPlatform.Value;

        public static void ClearSteamStarted()
        {
            typeof(Assets.Platforms.Dalvevio.Platform.Steam.SteamManager)
                .GetField("s_EverInialized", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, false);
        }
    }
}
