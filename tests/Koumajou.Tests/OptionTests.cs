/*
 * Drives the options menu with scripted key input on a TestGame and checks what it changes: the
 * audio mixer, config.data and rebind.data in the save folder, the screen mode and the InGame
 * action bindings. OpenOptions and CloseOptions are the shared key scripts for entering and
 * leaving the menu. Down builds runs of cursor moves between them. Restart then shows what
 * survives a new start.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class OptionTests
{
    /// <summary>
    /// The 700-frame wait covers boot until the title is up; the following presses reach the Option
    /// button and submit it, each followed by a wait so the screen can react.
    /// </summary>
    static readonly string[] OpenOptions = { "wait 700", "press x", "wait 60", "press downArrow", "wait 5", "press z", "wait 60" };
    static readonly string[] CloseOptions = { "press x", "wait 5", "press z", "wait 90" };

    /// <summary>
    /// Down(3) gives six entries: press downArrow, wait 5, three times over.
    /// </summary>
    static string[] Down(int times) => Enumerable.Repeat(new[] { "press downArrow", "wait 5" }, times).SelectMany(s => s).ToArray();

    static float Mixer(string name)
    {
        GameSetup.Mixer.GetFloat(name, out var value);
        return value;
    }

    static string KeyboardPath(string action) => GameSetup.InputActions.FindAction("InGame/" + action).bindings[0].effectivePath;

    [Fact]
    public void Options_ChangedValuesAndLanguageAreSavedAndReadAtTheNextStart()
    {
        using var game = new TestGame();
        game.Run(OpenOptions).Run("press rightArrow", "wait 5", "press rightArrow", "wait 5").Run(Down(3));
        game.Run("hold leftArrow 60");
        Assert.Contains("[Language] \"언어\"", game.Screen);
        // The mixer holds decibels, so the slider value 29 becomes 20·log10(0.29), about -10.75
        // dB, compared to three decimals.
        Assert.Equal(20f * Mathf.Log10(0.29f), Mixer("BGMVolume"), 3);

        game.Run(CloseOptions);
        // After closing, the saved file holds the plain slider number 29, not the decibel value.
        Assert.Contains("bgm=29", File.ReadAllText(Path.Combine(TestGame.SaveDir, "config.data")));
        game.Restart().Run(OpenOptions);
        var screen = game.Screen;
        Assert.Contains("[Language] \"言語\"", screen);
        Assert.Contains("[Header] image option_title_jp", screen);
        // 29 is drawn as two digit images, 2 then 9; carriage returns are stripped so the match
        // works whatever line ending the screen dump uses.
        Assert.Contains("[BGM] \"BGM\"\n  [Value] image 2\n  [Value] image 9", screen.Replace("\r", ""));
    }

    [Fact]
    public void ConfigData_WithoutAFileLoadsTheDefaults()
    {
        using var game = new TestGame();
        var config = ScriptableObject.CreateInstance<ConfigData>();
        config.bgm = 5;
        config.LoadConfigData();
        Assert.Equal(Define.BGM_DEFAULT, config.bgm);
    }

    [Fact]
    public void Options_DifficultyIsShownShiftedAndScreenModeFollowsOnClose()
    {
        using var game = new TestGame();
        game.Run(OpenOptions).Run(Down(2));
        Assert.Contains("image normal", game.Screen);
        game.Run("press leftArrow", "wait 5", "press leftArrow", "wait 5");
        Assert.Contains("image very_easy", game.Screen);
        // Two left presses from normal show very_easy, yet the stored difficulty is 3: the menu
        // shows the value shifted from the stored one.
        Assert.Equal(3, GameSetup.ConfigData.difficulty);

        game.Run(Down(4)).Run("press rightArrow", "wait 5");
        Assert.DoesNotContain("[Resolution]", game.Screen);
        game.Run(CloseOptions);
        // Closing the menu applies the screen mode: 1920 by 1080, full screen.
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void Mapping_SwapsADuplicateKeyKeepsItAtTheNextStartAndResetRemovesIt()
    {
        using var game = new TestGame();
        game.Run(OpenOptions).Run(Down(9)).Run("press z", "wait 10", "press downArrow", "wait 5", "press z", "wait 5");
        Assert.Contains("Press a button for 'Attack'", game.Screen);
        game.Run("press z", "wait 40");
        // Z was Jump's key, so giving it to Attack swaps the two, and Jump takes X.
        Assert.Contains("[Jump] \"점프\"\n  [Key] \"X\"\n  [Attack] \"공격\" (selected)\n  [Key] \"Z\" (selected)", game.Screen.Replace("\r", ""));

        game.Run("press x", "wait 5").Run(CloseOptions);
        game.Restart().Run("wait 700");
        Assert.Equal(("<Keyboard>/x", "<Keyboard>/z"), (KeyboardPath("Jump"), KeyboardPath("Attack")));
        // After the restart, x now makes her jump in play, shown as the Jump motion.
        game.Run("press x", "wait 60", "press z", "wait 300", "press escape", "wait 120", "hold x 10");
        Assert.Contains(") Jump life", game.Screen);

        game.Restart().Run(OpenOptions).Run(Down(8)).Run("press z", "wait 5");
        Assert.Equal("<Keyboard>/z", KeyboardPath("Jump"));
        // Reset puts Jump back on Z and leaves no rebind.data in the save folder.
        Assert.False(File.Exists(Path.Combine(TestGame.SaveDir, "rebind.data")));
    }
}
