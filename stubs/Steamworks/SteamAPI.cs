// Stand-in for Steamworks.NET's client API (the Steam client is not available outside Steam): the client always runs, with one local user.
using System;
using System.Collections.Generic;
using System.Text;

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t nAppID)
        {
            m_GameID = nAppID.m_AppId;
        }

        public static explicit operator ulong(CGameID gameID)
        {
            return gameID.m_GameID;
        }
    }

    public struct CSteamID : IEquatable<CSteamID>
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public bool Equals(CSteamID other)
        {
            return m_SteamID == other.m_SteamID;
        }

        public override bool Equals(object obj)
        {
            return obj is CSteamID other && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }

    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public static class SteamAPI
    {
        static readonly Queue<object> sPending = new Queue<object>();
        static readonly List<Action<object>> sHandlers = new List<Action<object>>();

        public static bool Init()
        {
            return true;
        }

        public static void Shutdown()
        {
        }

        public static bool IsSteamRunning()
        {
            return true;
        }

        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return false;
        }

        // Delivers every callback posted since the last call to the handlers registered for its type.
        public static void RunCallbacks()
        {
            while (sPending.Count > 0)
            {
                var callback = sPending.Dequeue();
                foreach (var handler in sHandlers.ToArray())
                    handler(callback);
            }
        }

        internal static void Post(object callback)
        {
            sPending.Enqueue(callback);
        }

        internal static void AddHandler(Action<object> handler)
        {
            sHandlers.Add(handler);
        }
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            SteamAPI.AddHandler(callback =>
            {
                if (callback is T param)
                    func(param);
            });
            return new Callback<T>();
        }
    }

    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
        }
    }

    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            return "english";
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return new AppId_t(0);
        }
    }

    public static class SteamUser
    {
        internal static readonly CSteamID LocalUser = new CSteamID(76561190000000001);

        public static CSteamID GetSteamID()
        {
            return LocalUser;
        }
    }

    public static class SteamFriends
    {
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return steamIDFriend.Equals(SteamUser.LocalUser) ? "Player" : "[unknown]";
        }
    }
}
