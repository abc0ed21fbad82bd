/*
 * Tracks progress for each AchivementName entry in two forms: a summed count, or a bitmask of
 * filled slots for victory-check entries. SetData advances one entry and asks AchievementManager
 * to unlock it once the goal is met. LoadAchievementData rebuilds both arrays from the INI file
 * and asks again for unlocks of reached entries. SaveAchievementData writes both arrays back.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// 実績の進行度。番号は AchivementName の順。目標に届くと AchievementManager で解除する。
/// achievement.data に INI 形式で保存し、読み込むと届いている実績を解除し直す
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Objects/Achievement")]
public class Achievement : ScriptableObject
{
    private const string SECTION = "Achievement Data";
    private static readonly int COUNT = Enum.GetValues(typeof(AchivementName)).Length;

    [Tooltip("番号ごとの目標値。isVicoryCheck の実績は埋める枠の数")]
    [SerializeField] private int[] goals = Enumerable.Repeat(1, COUNT).ToArray();

    [NonSerialized] private int[] counts = new int[COUNT];  // 加算する実績の合計
    [NonSerialized] private int[] slots = new int[COUNT];   // isVicoryCheck の実績で埋めた枠(ビット)

    private static string FilePath => Path.Combine(Define.SAVE_FILE_DIRECTORY_PATH, Define.ACHIEVEMENT_FILE_NAME);

    /// <param name="value">加算する値。isVicoryCheck なら埋める枠の番号(0~30)</param>
    public void SetData(int index, int value = 1, bool isVicoryCheck = false)
    {
        // Reached entries are frozen, so further progress is ignored and TryUnlock is not called
        // again from here.
        if (index < 0 || index >= COUNT || IsReached(index))
            return;

        if (isVicoryCheck)
        {
            if (value < 0 || value > 30)
                return;
            // Setting the same slot twice changes nothing; only distinct slots count toward the
            // goal.
            slots[index] |= 1 << value;
        }
        else
        {
            // Capped at the goal: with a goal of 5, a count of 4 and a value of 3, the count
            // becomes 5.
            counts[index] = Math.Min(Goal(index), counts[index] + value);
        }

        if (IsReached(index))
            AchievementManager.TryUnlock(index);
    }

    public void LoadAchievementData()
    {
        counts = new int[COUNT];
        slots = new int[COUNT];
        if (!File.Exists(FilePath))
            return;

        Init init = new Init(File.ReadAllText(FilePath));
        for (int i = 0; i < COUNT; i++)
        {
            counts[i] = init.GetInt(SECTION, $"count{i}");
            slots[i] = init.GetInt(SECTION, $"slots{i}");
            if (IsReached(i))
                AchievementManager.TryUnlock(i);  // 前回までに届いた実績 (Steam に未送信の分も)
        }
    }

    public void SaveAchievementData()
    {
        StringBuilder builder = new StringBuilder($"[{SECTION}]");
        for (int i = 0; i < COUNT; i++)
            builder.Append($"\r\ncount{i}={counts[i]}\r\nslots{i}={slots[i]}");

        if (!Directory.Exists(Define.SAVE_FILE_DIRECTORY_PATH))
            Directory.CreateDirectory(Define.SAVE_FILE_DIRECTORY_PATH);

        File.WriteAllText(FilePath, builder.ToString());
    }

    private int Goal(int index) => Math.Max(1, index < goals.Length ? goals[index] : 1);

    private bool IsReached(int index)
    {
        int filled = 0;
        // Counts the set bits by clearing the lowest one on each pass: slots 0b1011 takes three
        // passes, so filled is 3.
        for (int bits = slots[index]; bits != 0; bits &= bits - 1)
            filled++;
        return counts[index] >= Goal(index) || filled >= Goal(index);
    }
}
