// Stand-in for Steamworks.NET's SteamUserStats (achievements kept in memory; store and request queue callbacks).
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> achieved = new HashSet<string>();
        private static readonly List<string> setSinceStore = new List<string>();

        public static bool GetAchievement(string name, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (achieved.Add(name))
                setSinceStore.Add(name);
            return true;
        }

        public static bool ClearAchievement(string name)
        {
            achieved.Remove(name);
            setSinceStore.Remove(name);
            return true;
        }

        public static bool StoreStats()
        {
            ulong gameId = SteamUtils.GetAppID().m_AppId;
            SteamAPI.Post(new UserStatsStored_t { m_nGameID = gameId });
            for (int i = 0; i < setSinceStore.Count; i++)
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = gameId });
            setSinceStore.Clear();
            return true;
        }

        // No display data is configured here: "name" is the API name, other keys are empty.
        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            return key == "name" ? name : "";
        }
    }
}
