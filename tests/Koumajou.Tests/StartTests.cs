/*
 * Checks the start of the game by frame counts: the boot logo, the title with an opening that
 * replays when the title is idle, which title buttons progress unlocks, Quit, and stage select.
 * TestGame.AtTitle with clearedStage starts at the title as if that many stages had been cleared.
 * Count counts scene load and unload lines in the log.
 */
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The part is escaped so it matches literally; otherwise the brackets in "[scene]" would form
    /// a character class.
    /// </summary>
    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    [Fact]
    public void Boot_PlaysLogoThenLoadsTitleAndOpening()
    {
        using var game = new TestGame();
        game.Run("wait 5");
        Assert.Contains("scenes: Boot", game.Screen);
        Assert.Contains("[Screen] video", game.Screen);

        game.Run("wait 695");
        // By frame 700 the boot scene has given way to Title, with Opening loaded alongside it.
        Assert.Contains("scenes: Title, Opening", game.Screen);
    }

    [Fact]
    public void Opening_SkipsOnSubmitAndReplaysWhenTitleIsIdle()
    {
        using var game = new TestGame();
        game.Run("wait 700", "press z", "wait 60");
        Assert.Contains("scenes: Title\n", game.Screen.Replace("\r", ""));
        Assert.Contains("selected: NewGame", game.Screen);

        // 3700 idle frames on the title start the opening a second time; 1300 frames later it has
        // been unloaded again.
        game.Run("wait 3700");
        Assert.Equal(2, Count(game.Log.ToString(), "[scene] loaded Opening"));
        game.Run("wait 1300");
        Assert.Equal(2, Count(game.Log.ToString(), "[scene] unloaded Opening"));
    }

    [Fact]
    public void Title_MovesOverTheButtonsThatProgressAllows()
    {
        using var game = TestGame.AtTitle();
        // With no progress, Continue is not shown.
        Assert.DoesNotContain("[Continue]", game.Screen);
        game.Run("press downArrow", "wait 5");
        Assert.Contains("selected: Option", game.Screen);
        game.Run("press rightArrow", "wait 5");
        Assert.Contains("selected: Extras", game.Screen);
        game.Run("press leftArrow", "wait 5", "press leftArrow", "wait 5");
        Assert.Contains("selected: Collection", game.Screen);

        // With 8 stages cleared, Continue and Phantasm appear, and the cursor can reach BossRush.
        using var unlocked = TestGame.AtTitle(clearedStage: 8);
        Assert.Contains("[Continue]", unlocked.Screen);
        Assert.Contains("[Phantasm]", unlocked.Screen);
        unlocked.Run("press rightArrow", "wait 5", "press downArrow", "wait 5");
        Assert.Contains("selected: BossRush", unlocked.Screen);

        // a mouse click on empty space clears the selection: submit then does nothing, and the cursor moves on
        EventSystem.current.SetSelectedGameObject(null);
        unlocked.Run("press z", "wait 5", "press leftArrow", "wait 5");
        Assert.DoesNotContain("Exception", unlocked.Log.ToString());
        Assert.Contains("selected: Option", unlocked.Screen);
    }

    [Fact]
    public void Title_QuitEndsTheProgram()
    {
        using var game = TestGame.AtTitle();
        game.Run("press upArrow", "wait 5");
        Assert.Contains("selected: Quit", game.Screen);
        game.Run("press z", "wait 5");
        // Quit stops the host that TestGame runs on.
        Assert.True(game.Host.Stopped);
    }

    [Fact]
    public void StageSelect_PicksAnUnlockedStageOrReturns()
    {
        using var game = TestGame.AtTitle(clearedStage: 2);
        game.Run("press downArrow", "wait 5", "press z", "wait 30");
        // With 2 stages cleared, stage select opens on stage 3, and right does not move past it.
        Assert.Contains("image stage_3", game.Screen);
        game.Run("press rightArrow", "wait 5");
        Assert.Contains("image stage_3", game.Screen);
        game.Run("press x", "wait 30");
        Assert.Contains("selected: NewGame", game.Screen);

        game.Run("press downArrow", "wait 5", "press z", "wait 30", "press leftArrow", "wait 5", "press z", "wait 5");
        // Moving left to stage 2 and submitting sets the next map to mp02001 before InGame loads.
        Assert.Equal("mp02001", GameSetup.NextMapName.RunTimeValue);
        game.Run("wait 30");
        Assert.Contains("[scene] loaded InGame", game.Log.ToString());
    }
}
