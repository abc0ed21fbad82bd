/*
 * Plays to the end of stages and checks pause, deaths and game over, the boss talk, the score
 * arithmetic on the results screen, and the ending. It also checks what is written to
 * saveData.data and scoreData.data. ToStageOne and ToBossRoom chain key scripts from a new game
 * into mp01001 and the boss room mp01003, and each test appends its own script. SaveFile reads the
 * save folder back, and Restart shows what a new start keeps.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using Xunit;

public class StageEndTests
{
    // Stage select's or the stage's weapon selection: pick two, then "game start"
    static readonly string[] PickWeapons = { "press z", "wait 5", "press rightArrow", "wait 5", "press z", "wait 5", "press rightArrow", "wait 5", "press z", "wait 120" };
    /// <summary>
    /// Three x presses 25 frames apart, run once each boss is reached; the tests then expect the
    /// results screen.
    /// </summary>
    static readonly string[] Attack3 = { "wait 20", "press x", "wait 25", "press x", "wait 25", "press x", "wait 10" };

    // New game to mp01001 (prologue skipped, its jumper, the weapon selection, the stage caption skipped)
    static TestGame ToStageOne() => TestGame.AtStageOneSelection().Run(PickWeapons).Run("press escape", "wait 60");

    // ... then mp01002, whose talk ends with jump_map to the boss room mp01003: the death point on the platform, the boss at x 50,
    // and a talk while the camera looks at the boss (ended by EndTalk)
    static TestGame ToBossRoom() => ToStageOne().Run("hold rightArrow 450", "wait 120", "press z", "wait 120");
    static readonly string[] EndTalk = { "press z", "wait 60" };

    /// <summary>
    /// Keeps only the player line and the enemy object lines (names starting en), so a paused
    /// screen can be compared with a later one while ignoring every other line.
    /// </summary>
    static string Moving(string screen) => string.Join("\n", screen.Split('\n').Where(l => l.StartsWith("player:") || l.StartsWith("object: en")));

    static string SaveFile(string name) => File.ReadAllText(Path.Combine(TestGame.SaveDir, name));

    [Fact]
    public void Pause_FreezesThePlayerAndEnemiesUntilClosed()
    {
        using var game = ToStageOne().Run("hold rightArrow 30", "wait 10", "press escape", "wait 5");
        string paused = game.Screen;
        Assert.Contains("selected: Resume", paused);
        Assert.Contains("object: en00001", paused);
        game.Run("hold rightArrow 60");
        // While paused, held movement changes neither the player nor the enemies.
        Assert.Equal(Moving(paused), Moving(game.Screen));

        game.Run("press escape", "wait 5", "hold rightArrow 30");
        Assert.DoesNotContain("selected: Resume", game.Screen);
        Assert.NotEqual(Moving(paused), Moving(game.Screen));

        // a mouse click on empty space clears the selection: submit does nothing until the cursor selects a button again
        game.Run("press escape", "wait 5");
        EventSystem.current.SetSelectedGameObject(null);
        // Submit with nothing selected leaves the pause menu open; an arrow press then selects a
        // button again, z resumes, and nothing throws.
        game.Run("press z", "wait 5");
        Assert.Contains("[Resume] image Resume", game.Screen);
        game.Run("press downArrow", "wait 5", "press upArrow", "wait 5", "press z", "wait 5");
        Assert.DoesNotContain("Exception", game.Log.ToString());
        Assert.DoesNotContain("[Resume] image Resume", game.Screen);
    }

    [Fact]
    public void DeathPoint_TakesAStockEachTimeThenGameOverSavesTheHighScoreAndGoesToTheTitle()
    {
        using var game = ToBossRoom().Run(EndTalk).Run("hold rightArrow 57", "hold z 10", "wait 150");
        // Touching the death point takes one stock, 3 to 2, and puts her back at (5, 0) with life
        // 100 and soul 50.
        Assert.Contains("player: (5.0, 0.0) Idle life 100 soul 50 stock 2", game.Screen);
        // Three more runs into the death point use up the remaining stocks and bring up the game
        // over screen with its music.
        game.Run("hold rightArrow 57", "hold z 10", "wait 150", "hold rightArrow 57", "hold z 10", "wait 150", "hold rightArrow 57", "hold z 10", "wait 150");
        Assert.Contains("[GameOver] image gameover", game.Screen);
        Assert.Contains("sound: bgm_22", game.Screen);

        game.Run("wait 300");
        Assert.Contains("scenes: Title", game.Screen);
        // No points were scored, so all three high scores are written as 0.
        Assert.Equal("[Score Data]\r\nhighScore=0\r\nhighScoreS=0\r\nhighScoreB=0\r\n", SaveFile("scoreData.data"));
    }

    [Fact]
    public void StageOneBoss_TalkLooksAtTheBossThenTheResultsDrawTheScoresThenStageTwosWeaponSelection()
    {
        using var game = ToBossRoom();
        Assert.Contains("object: ch01 (50.0, 0.0)", game.Screen);     // Special has ch01_blue there
        Assert.Contains("camera: (50.0, 4.0)", game.Screen);
        game.Run(EndTalk);
        // After the talk, the camera is back on her, near x 5.
        Assert.Matches(@"camera: \(5\.\d, 4\.0\)", game.Screen);

        game.Run("hold rightArrow 140").Run(Attack3);
        Assert.Contains("[Difficulty] image difficulty_1", game.Screen);
        var m = Regex.Match(game.Screen, @"result: stage 1 time (\d+) soul 5000 life (\d+) no death 30000 stage score (\d+) total (\d+) clear 0:00:(\d+)");
        int N(int i) => int.Parse(m.Groups[i].Value);
        // Time bonus = 72000 minus frames played. Since the clear time is 0:00:ss, 72000 - bonus -
        // 60 × ss leaves only the part-second frames, 0 to 59.
        Assert.InRange(72000 - N(1) - N(5) * 60, 0, 59);    // 72000 less the frames played
        // Stage score = time bonus + soul 5000 + life bonus + no death 30000, and the total equals
        // it because the run started from 0.
        Assert.Equal(N(1) + 5000 + N(2) + 30000, N(3));
        Assert.Equal(N(3), N(4));
        // Joins the digits of the num_ images drawn under a node name, in screen order.
        string Drawn(string digits) => string.Concat(Regex.Matches(game.Screen, $@"\[{digits}\] image num_(\d)").Select(d => d.Groups[1].Value));
        Assert.Equal((m.Groups[4].Value, "00", N(5).ToString("00")), (Drawn("totalScroe"), Drawn("timeResult0m"), Drawn("timeResult0s")));

        game.Run("wait 800");
        Assert.Contains("[StageName] \"스테이지 2\"", game.Screen);
        // Clearing stage 1 saves stage=1.
        Assert.Equal("[Save Data]\r\nstage=1", SaveFile("saveData.data"));
    }

    [Fact]
    public void StagesSevenAndEight_EndWithTheirBossesThenEndingAThenTheTitleAndTheNextStartShowsTheHighScoreAndItsAchievements()
    {
        using var game = new TestGame();
        Directory.CreateDirectory(TestGame.SaveDir);
        // A save at stage 6 makes stage select open at stage 7.
        File.WriteAllText(Path.Combine(TestGame.SaveDir, "saveData.data"), "[Save Data]\r\nstage=6");
        // the title, continue, stage select (at the last unlocked stage), then three sub-weapons and "game start"
        string[] toTitle = { "wait 700", "press x", "wait 60" };
        string[] toStage = { "press downArrow", "wait 5", "press z", "wait 60", "press z", "wait 300" };
        string[] toBoss = { "press z", "wait 120", "hold rightArrow 450", "wait 120", "hold rightArrow 100" };
        game.Restart().Run(toTitle).Run(toStage).Run(PickWeapons).Run(toBoss).Run(Attack3);
        Assert.Contains("result: stage 7", game.Screen);
        game.Run("wait 800").Run(PickWeapons).Run(toBoss).Run(Attack3);
        string total = Regex.Match(game.Screen, @"result: stage 8 .* total (\d+)").Groups[1].Value;
        // The life bonus is 15000, as in the full-life case below, plus the no death bonus of
        // 30000.
        Assert.Contains("life 15000 no death 30000", game.Screen);

        game.Run("wait 600");
        Assert.Contains("scenes: EndingA", game.Screen);
        Assert.Contains("[Script] \"수고했어, 사쿠야.\"", game.Screen);
        game.Run("press z", "wait 30", "press z", "wait 400", "press z", "wait 200");
        Assert.Contains("scenes: Title", game.Screen);
        Assert.Contains("[Special] image Special", game.Screen);

        // the achievements of the clear are still unlocked at the next start (challenge window, then closed)
        game.Restart().Run(toTitle).Run("press leftArrow", "wait 5", "press downArrow", "wait 5", "press z", "wait 40");
        Assert.Contains("[hong_achievement_5_0] image unlocked", game.Screen);
        game.Run("press x", "wait 40").Run(toStage).Run(PickWeapons).Run("press z", "wait 120");
        Assert.Contains("map: mp09001", game.Screen);
        // Stage 8's total was kept as the high score shown in the hud of the next run.
        Assert.Contains($"high score {total}", game.Screen);
    }

    [Fact]
    public void Results_TimeBonusFloorsAtZeroFullLifeGetsTheBonusAndADeathLosesTheNoDeathBonus()
    {
        using var game = ToStageOne();
        // FrameCount is set through reflection to 80000 frames before the results are raised.
        typeof(FPSManager).GetProperty("FrameCount").SetValue(FPSManager.Instance, 80000);
        var player = UnityEngine.Object.FindObjectOfType<Player>();
        player.Life = 100;
        player.IsNoDeath = false;
        GameSetup.StageClearChannel.RiseEvent();
        // 80000 frames exceed 72000, so the time bonus floors at 0. Life 100 gives 15000 and the
        // no death bonus is lost: 0 + 5000 + 15000 + 0 = 20000. 80000 / 60 = 1333 s, shown as
        // 0:22:13.
        Assert.Contains("result: stage 1 time 0 soul 5000 life 15000 no death 0 stage score 20000 total 20000 clear 0:22:13", game.Screen);
    }

    [Fact]
    public void Scores_HighScoreIsKeptPerModeAndTheClearedStageIsCappedAtNine()
    {
        using var game = new TestGame();
        var scores = ScoreManager.Instance;
        scores.LoadHighScore(1);
        scores.ApplyToScore(500);
        scores.SaveHighScore();
        scores.SaveStage(12);
        // Saving stage 12 stores 9, the cap.
        Assert.Equal(9, scores.GetStage());

        game.Restart();
        scores = ScoreManager.Instance;
        scores.LoadHighScore(0);
        // Mode 0 has its own high score, still 0, while mode 1 kept 500 across the restart.
        Assert.Equal(0, scores.GetHighScore());
        scores.LoadHighScore(1);
        Assert.Equal(500, scores.GetHighScore());
        scores.LoadStage();
        Assert.Equal(9, scores.GetStage());
    }
}
