// Stand-in for Steamworks.NET's user stats and achievements (no Steam servers here): they are kept in a file in the save folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public static class SteamUserStats
    {
        // The app's achievements by index; the game's ids are their positions in alphabetical order.
        static readonly string[] sAchievementNames =
        {
            "AllThatsWell", "Finale", "FirstStrike", "FourthSeason", "HomeRun", "Pilot",
            "PrankMaster", "SecondSeason", "SecondStrike", "ThirdSeason", "ThirdStrike"
        };

        // Null until RequestCurrentStats has read the stored state, as Steam refuses stats before that.
        static Dictionary<string, int> sStats;
        static HashSet<string> sAchieved;
        static readonly List<string> sUnstoredAchievements = new List<string>();

        static string FilePath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), UnityEngine.Application.productName, "steam_userstats.txt");

        static ulong GameID => (ulong)new CGameID(SteamUtils.GetAppID());

        public static bool RequestCurrentStats()
        {
            sStats = new Dictionary<string, int>();
            sAchieved = new HashSet<string>();
            sUnstoredAchievements.Clear();
            if (File.Exists(FilePath))
            {
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split('\t');
                    if (parts.Length == 3 && parts[0] == "stat" && int.TryParse(parts[2], out var value))
                        sStats[parts[1]] = value;
                    else if (parts.Length == 2 && parts[0] == "achievement")
                        sAchieved.Add(parts[1]);
                }
            }

            SteamAPI.Post(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static string GetAchievementName(uint iAchievement)
        {
            return iAchievement < sAchievementNames.Length ? sAchievementNames[iAchievement] : "";
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            if (sStats == null)
                return false;
            sStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (sStats == null)
                return false;
            sStats[pchName] = nData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (sAchieved == null || Array.IndexOf(sAchievementNames, pchName) < 0)
                return false;
            pbAchieved = sAchieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (sAchieved == null || Array.IndexOf(sAchievementNames, pchName) < 0)
                return false;
            if (sAchieved.Add(pchName))
                sUnstoredAchievements.Add(pchName);
            return true;
        }

        // Writes the stats and achievements to the file and posts the callbacks Steam sends for them.
        public static bool StoreStats()
        {
            if (sStats == null)
                return false;

            var lines = new List<string>();
            foreach (var stat in sStats)
                lines.Add("stat\t" + stat.Key + "\t" + stat.Value);
            foreach (var name in sAchieved)
                lines.Add("achievement\t" + name);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, lines);

            foreach (var name in sUnstoredAchievements)
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = name });
            sUnstoredAchievements.Clear();
            SteamAPI.Post(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            return true;
        }
    }
}
