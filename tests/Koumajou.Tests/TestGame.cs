using System;
using System.IO;
using System.Linq;
using System.Reflection;

/// <summary>Starts the game afresh through the host (as the README's start does), with an empty save folder.</summary>
public sealed class TestGame : IDisposable
{
    // Define reads the save folder once per process: every game of the test run shares it, emptied per new game.
    public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "koumajou-tests-" + Environment.ProcessId);
    /// <summary>
    /// Only valid once Define has read the folder, that is after the first start of the process.
    /// </summary>
    public static string SaveDir => Define.SAVE_FILE_DIRECTORY_PATH;
    public readonly StringWriter Log = new StringWriter();
    public GameHost Host { get; private set; }

    public TestGame()
    {
        // Only a new TestGame empties the folder; Restart keeps the saves, so data written in one
        // start is read by the next.
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        Restart();
    }

    /// <summary>A new start of the program over the same save folder.</summary>
    public TestGame Restart()
    {
        // Singleton<T> stops handing out instances after OnApplicationQuit; a new program starts without that.
        foreach (var type in typeof(GameSetup).Assembly.GetTypes().Where(t => !t.IsAbstract && IsSingleton(t.BaseType)))
            type.BaseType.GetField("_isShuttingDown", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // ... and without the achievements object that AchievementManager.Init made in the last one.
        typeof(AchievementManager).GetField("achivement", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host = GameHost.Start(DataDir, Log);
        return this;
    }

    static bool IsSingleton(Type t) => t != null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>);

    public TestGame Run(params string[] lines)
    {
        foreach (var line in lines) Host.Execute(line);
        return this;
    }

    public string Screen => Host.Screen();

    /// <summary>The title, the opening skipped; over a save with clearedStage (and achievement.data) when given.</summary>
    public static TestGame AtTitle(int clearedStage = 0, string achievements = null)
    {
        var game = new TestGame();
        if (clearedStage > 0 || achievements != null)
        {
            // SaveDir comes from Define, so the save is written after this first start, and the
            // restart below reads it.
            Directory.CreateDirectory(SaveDir);
            File.WriteAllText(Path.Combine(SaveDir, "saveData.data"), $"[Save Data]\r\nstage={clearedStage}");
            if (achievements != null) File.WriteAllText(Path.Combine(SaveDir, "achievement.data"), achievements);
            game.Restart();
        }
        // 700 frames cover the boot logo, and x skips the opening.
        return game.Run("wait 700", "press x", "wait 60");
    }

    /// <summary>A new game in its first map mp00000a, the prologue scenario skipped.</summary>
    public static TestGame NewGame() => AtTitle().Run("press z", "wait 60", "press escape", "wait 30");

    /// <summary>... then through its jumper: stage 1's weapon selection once its opening has played.</summary>
    public static TestGame AtStageOneSelection() => NewGame().Run("hold rightArrow 440", "wait 260");

    /// <summary>
    /// Nothing is freed here; the folder is left for the next TestGame to empty.
    /// </summary>
    public void Dispose() { }
}
