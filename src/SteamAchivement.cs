/*
 * A Steamworks-backed achievement store that keeps a local set of unlocked names, taken from the
 * AchivementName member name for each index. Init registers the stats callbacks and reads the app
 * ID. It then asks Steam, for each enum member, whether that achievement is already unlocked, and
 * seeds the set from the answers. Unlock and Lock update the set and Steam together, but only when
 * SteamManager reports it is initialized. Unlocks also store stats immediately.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SteamAchivement : Achivement
{
    /// <summary>
    /// The Callback objects are held in fields so the registrations stay referenced for the life of
    /// this instance.
    /// </summary>
    private Callback<UserStatsReceived_t> OnUserStatsReceivedCallback;
    private Callback<UserStatsStored_t> OnUserStatStoredCallback;
    private Callback<UserAchievementStored_t> OnUserAchievementStoredCallback;
    
    private int currentUnlockedIndex = -1;
    private HashSet<string> unlockedAchievements = new HashSet<string>();
    private uint appID;

    public override string GetAchivmentsBits()
    {
        int count = 0;
        StringBuilder ret = new StringBuilder();
        // Emits one '0' or '1' per enum member in declaration order, with a newline after every
        // tenth. For example, twelve members give ten digits, a newline, then two digits.
        foreach (int index in Enum.GetValues(typeof(AchivementName)))
        {
            if (unlockedAchievements.Contains(GetAchivmentName(index)))
                ret.Append('1');
            else
                ret.Append('0');
            
            count++;

            if (count % 10 == 0)
                ret.Append('\n');
        }

        return ret.ToString();
    }

    public override void Init()
    {
        OnUserStatsReceivedCallback = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        OnUserStatStoredCallback = Callback<UserStatsStored_t>.Create(OnUserStatStored);
        OnUserAchievementStoredCallback = Callback<UserAchievementStored_t>.Create(OnUserAchievementStored);
        appID = SteamUtils.GetAppID().m_AppId;

        //이미 언락되었는지 체크
        bool unlocked = false;
        foreach (int index in Enum.GetValues(typeof(AchivementName)))
        {
            var name = GetAchivmentName(index);
            SteamUserStats.GetAchievement(name, out unlocked);
            if (unlocked)
                unlockedAchievements.Add(name);
        }

        RequestStats();
    }

    private bool RequestStats()
    {
        if (!SteamUser.BLoggedOn())
            return false;

        return true;
    }

    protected override bool IsUnlocked(int index) => unlockedAchievements.Contains(GetAchivmentName(index));

    protected override void Lock(int index)
    {
        if (SteamManager.Initialized)
        {
            var name = GetAchivmentName(index);
            unlockedAchievements.Remove(name);
            SteamUserStats.ClearAchievement(name);
        }
    }

    protected override void Unlock(int index)
    {
        if (SteamManager.Initialized)
        {
            // Remembered so OnUserStatsReceived can log the display name and description of the
            // most recent unlock.
            currentUnlockedIndex = index;
            var name = GetAchivmentName(index);
            unlockedAchievements.Add(name);
            SteamUserStats.SetAchievement(name);
            SteamUserStats.StoreStats();
        }
    }

    private void OnUserStatsReceived(UserStatsReceived_t callback)
    {
        // Callbacks for other app IDs, or with a non-OK result, are ignored.
        if (appID != callback.m_nGameID)
            return;

        if (callback.m_eResult != EResult.k_EResultOK)
            return;

        var unlockedName = SteamUserStats.GetAchievementDisplayAttribute(GetAchivmentName(currentUnlockedIndex), "name");
        var unlockedDesc = SteamUserStats.GetAchievementDisplayAttribute(GetAchivmentName(currentUnlockedIndex), "desc");

        Debug.Log("Unlocked = " + unlockedName);
        Debug.Log(unlockedDesc);
    }

    private void OnUserStatStored(UserStatsStored_t callback)
    {
        if (appID != callback.m_nGameID)
            return;
    }

    private void OnUserAchievementStored(UserAchievementStored_t callback)
    {
        if (appID != callback.m_nGameID)
            return;
    }

    /// <summary>
    /// Index 0 maps to the name of the enum member whose value is 0, and that name is what the
    /// SteamUserStats calls receive.
    /// </summary>
    private string GetAchivmentName(int index) => ((AchivementName)index).ToString();
}
