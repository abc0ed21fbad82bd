/*
 * Reaches each mode of the title after stage 8 is cleared, namely the tutorial, Special with
 * Reimu, Phantasm and Boss Rush, by key scripts built from Keys. Once in a mode, tests move the
 * play on by calling GameManager directly (LoadNextStage with a JumpPoint,
 * LoadFirstStageInThisLevel, ClearBossRush) instead of walking each map. Checks read game.Screen,
 * ScoreManager and the scoreData.data save that the game writes into TestGame.SaveDir.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class ModeTests
{
    // The title after a cleared stage 8 (New Game+ shown): Boss Rush is right, down; Special right, down, down;
    // Phantasm left, down, down.
    static TestGame AtTitle(params string[] keys) => TestGame.AtTitle(8).Run(Keys(keys));

    /// <summary>
    /// Turns each key into a press followed by five frames, so Keys("x", "z") gives press x, wait
    /// 5, press z, wait 5.
    /// </summary>
    static string[] Keys(params string[] keys) => keys.SelectMany(key => new[] { "press " + key, "wait 5" }).ToArray();

    // Option, then its Tutorial button (Cancel selects Close, the button above it).
    static TestGame InTutorial() => AtTitle("downArrow", "downArrow", "z").Run("wait 40").Run(Keys("x", "upArrow", "z")).Run("wait 120");

    // Boss rush from the title's window (course 1, or the course the keys pick), past the weapon selection ("game start" is left of
    // the first icon).
    static TestGame InBossRush(params string[] course) =>
        AtTitle("rightArrow", "downArrow", "z").Run("wait 60").Run(Keys(course)).Run("press z", "wait 300", "press leftArrow", "wait 5", "press z", "wait 120");

    /// <summary>
    /// Reads the score save that the game writes into the test's save folder.
    /// </summary>
    static string ScoreData => File.ReadAllText(Path.Combine(TestGame.SaveDir, "scoreData.data"));

    [Fact]
    public void Tutorial_ShowsPagesWithTheCurrentKeyResumesAndItsExitReturnsToTheTitle()
    {
        using var game = InTutorial();
        // The tutorial runs on map mp99999 with the Knife as its selected sub-weapon.
        Assert.Contains("map: mp99999", game.Screen);
        Assert.Contains("sub-weapons: subweapon_Meiling [subweapon_Knife] subweapon_PrivateSquare", game.Screen);

        // Moves Jump's first binding to space; page 2 then names SPACE, so the page text follows
        // the current binding.
        GameSetup.InputActions.FindAction("InGame/Jump").ApplyBindingOverride(0, "<Keyboard>/space");
        game.Run("hold rightArrow 30");
        Assert.Contains("[Page1] \"방향키로 이동합니다.\"", game.Screen);
        Assert.Contains("[NextKey] \"Z\"", game.Screen);
        // Captures the player's position while page 1 is shown.
        string paused = Regex.Match(game.Screen, @"player: \S+ \S+").Value;
        game.Run("hold rightArrow 10", "press z", "wait 10");
        Assert.Contains(paused, game.Screen);   // the page pauses play
        Assert.Contains("[Page2]", game.Screen);
        Assert.Contains("[Key] \"SPACE\"", game.Screen);
        // z on the last page closes it and play resumes.
        game.Run("press z", "wait 10");
        Assert.DoesNotContain("[Page", game.Screen);

        // Moving the player near the map's end lets the walk right reach the exit back to the
        // title.
        Object.FindObjectOfType<Player>().transform.position = new Vector3(105, 0, 0);
        game.Run("hold rightArrow 60", "wait 60");
        Assert.Contains("scenes: Title", game.Screen);
    }

    [Fact]
    public void Special_PlaysReimuOnItsFirstMapMovesOnByItsRouteAndMeetsTheBlueBoss_PhantasmLoadsMp09001()
    {
        // Special plays Reimu from mp01001 with Marisa as her selected sub-weapon.
        using var game = AtTitle("rightArrow", "downArrow", "downArrow", "z").Run("wait 200");
        Assert.Contains("scenes: Special", game.Screen);
        Assert.Contains("map: mp01001", game.Screen);
        Assert.Contains("player: (5.0, 0.0) Idle1", game.Screen);
        Assert.Contains("sub-weapons: subweapon_Chirno [subweapon_Marisa] subweapon_Suika", game.Screen);
        game.Run("hold rightArrow 600", "wait 100");
        Assert.Contains("map: mp01002", game.Screen);
        game.Run("press z", "wait 120");      // its talk, then the boss room, where the normal game has ch01
        Assert.Contains("object: ch01_blue (50.0, 0.0)", game.Screen);

        // Phantasm opens its own weapon selection, and game start loads mp09001.
        using var phantasm = AtTitle("leftArrow", "downArrow", "downArrow", "z").Run("wait 300");
        Assert.Contains("[Remilia] image Remilia", phantasm.Screen);     // the phantasm stage's weapon selection
        phantasm.Run("press leftArrow", "wait 5", "press z", "wait 120");
        Assert.Contains("map: mp09001", phantasm.Screen);
    }

    [Fact]
    public void Reimu_SlidesIntoABackflipFloatsAndSummonsWithSouls()
    {
        using var game = AtTitle("rightArrow", "downArrow", "downArrow", "z").Run("wait 200");
        game.Run("press c", "wait 15");
        Assert.Contains("player: (12.0, 0.0) Sliding", game.Screen);    // 0.5 a frame
        game.Run("press a", "wait 3");
        Assert.Contains("Backflip", game.Screen);
        game.Run("wait 40", "press z", "wait 10", "press z", "wait 30");
        Assert.Contains("Float", game.Screen);
        // The summon costs soul, leaving 40, and spawns sw_Marisa, the selected sub-weapon.
        game.Run("press s", "wait 2");
        Assert.Contains("soul 40", game.Screen);
        Assert.Contains("object: sw_Marisa", game.Screen);
    }

    [Fact]
    public void Special_TakesItsRoutesAndSavesItsHighScore()
    {
        using var game = AtTitle("rightArrow", "downArrow", "downArrow", "z").Run("wait 200");
        var manager = Object.FindObjectOfType<GameManager>();
        // In Special, a jump to mp01004a lands on mp01004b, its own route.
        manager.LoadNextStage(new JumpPoint("mp01004a"));
        game.Run("wait 120");
        Assert.Contains("map: mp01004b", game.Screen);
        ScoreManager.Instance.ApplyToScore(500);
        // The jump to mp08004a ends Special, returns to the title and saves 500 as its high score.
        manager.LoadNextStage(new JumpPoint("mp08004a"));
        game.Run("wait 120");
        Assert.Contains("scenes: Title", game.Screen);
        Assert.Contains("highScoreS=500", ScoreData);
    }

    [Fact]
    public void BossRush_Course4RunsToItsResultAndTheTitleShowsTheWindowUntilClosed()
    {
        // Three steps right from course 1 pick course 4, which starts on mp03008b with 100 soul.
        using var game = InBossRush("rightArrow", "rightArrow", "rightArrow");
        Assert.Contains("scenes: BossRush", game.Screen);
        Assert.Contains("map: mp03008b", game.Screen);
        Assert.Contains("soul 100", game.Screen);
        game.Run("hold rightArrow 420", "wait 150");
        Assert.Contains("map: mp07009b", game.Screen);
        game.Run("hold rightArrow 420", "wait 60");
        Assert.Contains("image result_bossrush", game.Screen);

        // After the result, the title reopens the Boss Rush window on course 4 instead of the main
        // menu, and a nonzero high score has been saved.
        game.Run("wait 700");
        Assert.Contains("scenes: Title", game.Screen);
        Assert.Contains("[Course] image bossrush_course_4", game.Screen);
        Assert.DoesNotContain("[NewGame]", game.Screen);
        Assert.Matches("highScoreB=[1-9]", ScoreData);
        // Closing the window brings back the main menu and resets the course to 0.
        game.Run("press x", "wait 60");
        Assert.Contains("selected: NewGame", game.Screen);
        Assert.Equal(0, ScoreManager.Instance.bossRushStage);
    }

    [Fact]
    public void BossRush_PicksCourses1To8RetriesFromTheCoursesFirstMapAndEndsOnOtherJumps()
    {
        // One step left and eight right from course 1 end on course 8.
        using var game = InBossRush(Enumerable.Repeat("rightArrow", 8).Prepend("leftArrow").ToArray());
        Assert.Equal(8, ScoreManager.Instance.bossRushStage);
        Assert.Contains("map: mp01004b", game.Screen);      // course 8 starts there too

        var manager = Object.FindObjectOfType<GameManager>();
        // After walking off, the course's first map reloads with the player back at its start (5,
        // 0).
        game.Run("hold rightArrow 60");
        manager.LoadFirstStageInThisLevel();
        game.Run("wait 120");
        Assert.Contains("player: (5.0, 0.0) Idle", game.Screen);
        // A jump to a map that is not on the course ends the run with its result.
        manager.LoadNextStage(new JumpPoint("mp01002"));
        game.Run("wait 60");
        Assert.Contains("image result_bossrush", game.Screen);

        // the course's last talk ends it from play: that map's frames count against the time bonus too
        manager.SetField("m_TotalTime", 0);
        // With the stored total zeroed, the time on the result comes only from the 6000 frames set
        // here for the current map.
        typeof(FPSManager).GetProperty("FrameCount").SetValue(FPSManager.Instance, 6000);
        manager.ClearBossRush();
        Assert.Contains("result: stage 8 time 66000 ", game.Screen);
    }
}
