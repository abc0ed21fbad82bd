using System;
using System.IO;
using System.Linq;
using System.Reflection;

/// <summary>Starts the game afresh through the host (as the README's start does), with an empty save folder.</summary>
public sealed class TestGame : IDisposable
{
    // Define reads the save folder once per process: every game of the test run shares it, emptied per new game.
    public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "koumajou-tests-" + Environment.ProcessId);
    public static string SaveDir => Define.SAVE_FILE_DIRECTORY_PATH;
    public readonly StringWriter Log = new StringWriter();
    public GameHost Host { get; private set; }

    public TestGame()
    {
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        Restart();
    }

    /// <summary>A new start of the program over the same save folder.</summary>
    public TestGame Restart()
    {
        // Singleton<T> stops handing out instances after OnApplicationQuit; a new program starts without that.
        foreach (var type in typeof(GameSetup).Assembly.GetTypes().Where(t => !t.IsAbstract && IsSingleton(t.BaseType)))
            type.BaseType.GetField("_isShuttingDown", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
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

    public void Dispose() { }
}
