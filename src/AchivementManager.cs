/*
 * A static entry point that lazily creates a single Steam-backed achievement object in Init and
 * forwards unlock, lock and bit-string requests to it. Init must run first: the Try methods log an
 * error and return while the backend is null, but GetAchivementsBits has no such check.
 */
using UnityEngine;

public static class AchievementManager
{
    private static Achivement achivement;

    public static void Init()
    {
        // Once the backend exists, later Init calls are ignored, so its callbacks are registered
        // only once.
        if (achivement == null)
        {
            achivement = new SteamAchivement();
            achivement.Init();
        }
    }

    public static string GetAchivementsBits()
    {
        return achivement.GetAchivmentsBits();
    }

    /// <summary>업적을 달성한다.</summary>
    public static void TryUnlock(AchivementName name)
    {
        if(achivement == null)
        {
            Debug.LogError("achivement is Null. Check Init() why achivement is null also you must call Init() first.");
            return;
        }
        // The enum overloads cast the name to its integer value, which is the same index the int
        // overloads take.
        achivement.TryUnlock((int)name);
    }

    public static void TryLock(AchivementName name)
    {
        if (achivement == null)
        {
            Debug.LogError("achivement is Null. Check Init() why achivement is null also you must call Init() first.");
            return;
        }
        achivement.TryLock((int)name);
    }

    public static void TryUnlock(int idx)
    {
        if(achivement == null)
        {
            Debug.LogError("achivement is Null. Check Init() why achivement is null also you must call Init() first.");
            return;
        }

        Debug.Log(string.Format("Try Unlock: {0}", idx));
        achivement.TryUnlock(idx);
    }

    public static void TryLock(int idx)
    {
        if (achivement == null)
        {
            Debug.LogError("achivement is Null. Check Init() why achivement is null also you must call Init() first.");
            return;
        }
        achivement.TryLock(idx);
    }
}
