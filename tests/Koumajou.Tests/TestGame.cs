using System;
using System.IO;
using System.Linq;
using System.Reflection;

/// <summary>Starts the game afresh through the host (as the README's start does), with its own save folder.</summary>
public sealed class TestGame : IDisposable
{
    public readonly StringWriter Log = new StringWriter();
    public readonly string DataDir;
    public GameHost Host { get; private set; }

    public TestGame(string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "koumajou-test-" + Guid.NewGuid().ToString("N"));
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

    public void Dispose()
    {
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
