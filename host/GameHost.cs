// The host: does Unity's own part and nothing more. It starts the game's boot code, runs frames headless,
// presses keys from a script and prints what the screen shows (the stand-in for Unity's renderer).
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;
using SceneLoader = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// Runs the game from a text script: advances frames, presses keys or pad buttons, and prints the
/// current screen state as text.
/// </summary>
public class GameHost
{
    readonly TextWriter output;
    Gamepad pad;

    public bool Stopped => Engine.QuitRequested;

    GameHost(TextWriter output) { this.output = output; }

    /// <summary>Starts the game afresh: save files under dataDir, the boot scene loading on the first frame.</summary>
    public static GameHost Start(string dataDir, TextWriter output)
    {
        // Engine.Reset runs before anything else so each Start begins the game afresh, as the
        // summary says.
        Engine.Reset();
        Directory.CreateDirectory(dataDir);
        // The full path is resolved now, against the current directory, so a relative dataDir
        // stays fixed for the whole run.
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        var host = new GameHost(output);
        Debug.Output = s => output.WriteLine(s);
        SceneLoader.sceneLoaded += (scene, mode) => output.WriteLine($"[scene] loaded {scene.name} ({mode})");
        SceneLoader.sceneUnloaded += scene => output.WriteLine($"[scene] unloaded {scene.name}");
        // The scene hooks are attached before Boot so any scene load it triggers is printed.
        GameSetup.Boot();
        return host;
    }

    public void RunScript(TextReader script)
    {
        string line;
        while (!Stopped && (line = script.ReadLine()) != null) Execute(line);
    }

    /// <summary>One script line: wait N, press KEY, hold KEY N, pad BUTTON, padhold BUTTON N, screen, quit.</summary>
    public void Execute(string line)
    {
        // A null separator array splits on any whitespace. Blank lines and lines starting with #
        // are skipped.
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        // Reads the optional frame count at word i and defaults to 1; a non-number throws from
        // int.Parse.
        int Count(int i) => words.Length > i ? int.Parse(words[i]) : 1;
        switch (words[0])
        {
            case "wait": Engine.Run(Count(1)); break;
            case "press": Hold(Keyboard.current, words[1], 1); break;
            case "hold": Hold(Keyboard.current, words[1], Count(2)); break;
            case "pad": Hold(Pad(), words[1], 1); break;
            case "padhold": Hold(Pad(), words[1], Count(2)); break;
            case "screen": output.Write(Screen()); break;
            case "quit": Engine.Quit(); break;
            default: output.WriteLine($"[host] unknown command: {line}"); break;
        }
    }

    Gamepad Pad()
    {
        // The gamepad is added on first use only, so scripts without pad commands run with no
        // gamepad.
        if (pad == null) pad = InputSystem.AddDevice<Gamepad>();
        return pad;
    }

    /// <summary>Presses the controls (several joined with +) together for the frames, then releases them.</summary>
    static void Hold(InputDevice device, string controls, int frames)
    {
        // "A+B" presses every named control before the frames run, and releases them all after.
        var names = controls.Split('+');
        foreach (var name in names) device.Press(name);
        Engine.Run(frames);
        foreach (var name in names) device.Release(name);
    }

    /// <summary>What the screen shows now, as text.</summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        var scenes = Enumerable.Range(0, SceneLoader.loadedSceneCount).Select(i => SceneLoader.GetSceneAt(i)).ToList();
        sb.AppendLine($"=== screen (frame {Time.frameCount}) ===");
        sb.AppendLine("scenes: " + string.Join(", ", scenes.Select(s => s.name)));
        var fade = UnityEngine.Object.FindObjectOfType<FadeManager>();
        if (fade != null) sb.AppendLine($"fade: {fade.Alpha:0.00}{(fade.IsFadingOut ? " (fading out)" : fade.IsFadingIn ? " (fading in)" : "")}");
        var eventSystem = UnityEngine.EventSystems.EventSystem.current;
        var selected = eventSystem != null ? eventSystem.currentSelectedGameObject : null;
        if (selected != null) sb.AppendLine("selected: " + selected.name);
        // The DontDestroyOnLoad scene is added so objects kept across scene loads are printed too.
        foreach (var scene in scenes.Append(SceneLoader.dontDestroyOnLoadScene))
            foreach (var root in scene.GetRootGameObjects())
                ScreenPrinter.PrintUI(root.transform, sb);
        ScreenPrinter.PrintSound(sb);
        ScreenPrinter.PrintPlay(sb);
        return sb.ToString();
    }

    public static int Main(string[] args)
    {
        // SaveData next to the executable is the default. "--data DIR" overrides it, any other
        // argument is the script path (the last one wins), and with no script, stdin is read.
        string script = null, data = Path.Combine(AppContext.BaseDirectory, "SaveData");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else script = args[i];
        }
        var host = Start(data, Console.Out);
        using (var reader = script == null ? Console.In : new StreamReader(script))
            host.RunScript(reader);
        // Always exits with 0, however the script ended.
        return 0;
    }
}
