// Stand-in for Steamworks.NET's SteamUserStats (achievements kept in memory; store and request queue callbacks).
// Unlocks are kept across starts as the client keeps them: a file of its own in the game's save folder.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> achieved = new HashSet<string>();
        private static readonly List<string> setSinceStore = new List<string>();

        private static string FilePath => Path.Combine(Application.persistentDataPath, "steam_achievements.txt");

        // SteamAPI.Init: the unlocks of this data folder, as stored before.
        internal static void Load()
        {
            achieved.Clear();
            setSinceStore.Clear();
            if (File.Exists(FilePath))
                achieved.UnionWith(File.ReadAllLines(FilePath));
        }

        private static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, achieved);
        }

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
            Save();
            return true;
        }

        public static bool StoreStats()
        {
            ulong gameId = SteamUtils.GetAppID().m_AppId;
            SteamAPI.Post(new UserStatsStored_t { m_nGameID = gameId });
            for (int i = 0; i < setSinceStore.Count; i++)
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = gameId });
            setSinceStore.Clear();
            Save();
            return true;
        }

        // No display data is configured here: "name" is the API name, other keys are empty.
        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            return key == "name" ? name : "";
        }
    }
}
