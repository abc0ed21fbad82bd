/*
 * Runs scenario scripts, both those the game ships and small ones built in the test, and checks
 * the scenario screen, playing audio sources and the jump-map channel. Scenario puts one command
 * file and one text file, both named 5, on a ScenarioManager so that Load(5) finds them, and Play
 * then starts the commands. AtTitle keeps the title's menu from reacting to the keys these tests
 * press.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScenarioTests
{
    static float PlayerX => Object.FindObjectOfType<Player>().transform.position.x;

    static ScenarioManager Scenario(string commands, string script = "")
    {
        return GameSetup.BuildScenarioManager(null)
            .SetField("textAssets", new[] { new TextAsset(commands) { name = "5" } })
            .SetField("ScenarioScript", new[] { new TextAsset(script) { name = "5" } });
    }

    // ScenarioManager on its own over the title (AudioManager is there), the title's menu not taking the keys
    static TestGame AtTitle()
    {
        var game = TestGame.AtTitle();
        Object.FindObjectOfType<TitleManager>().enabled = false;
        return game;
    }

    /// <summary>
    /// Single throws unless exactly one playing source has that clip name.
    /// </summary>
    static float Volume(string clip) => Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.clip.name == clip).volume;

    [Fact]
    public void NewGame_OpeningLinesAdvanceSkipEndsAndControlReturns()
    {
        using var game = new TestGame();
        // The setting is saved before Restart so the next start reads language 1, whose lines are
        // the English ones checked below.
        GameSetup.ConfigData.language = 1;
        GameSetup.ConfigData.SaveConfigData();
        game.Restart().Run("wait 700", "press x", "wait 60", "press z", "wait 120");
        Assert.Contains("[Speaker] \"Sakuya\"", game.Screen);
        Assert.Contains("[Script] \"The mansion is strangely quiet tonight.\"", game.Screen);

        game.Run("hold rightArrow 30", "press z", "wait 5");
        Assert.Contains("[Speaker] \"Remilia\"", game.Screen);
        // Movement keys do nothing while the talk is shown: she stays at x 5.
        Assert.Equal(5f, PlayerX);

        game.Run("press escape", "wait 5");
        Assert.DoesNotContain("[Speaker]", game.Screen);
        game.Run("hold rightArrow 30");
        // Once the skip ends the scenario, movement control comes back.
        Assert.True(PlayerX > 10f);
    }

    [Fact]
    public void Extras_WarningThenEpisodePlaysAndReturnsToTitle()
    {
        using var game = new TestGame();
        game.Run("wait 700", "press x", "wait 60", "press rightArrow", "wait 5", "press z", "wait 60");
        Assert.Contains("selected: Yes", game.Screen);
        game.Run("press z", "wait 60", "press rightArrow", "wait 5");
        Assert.Contains("selected: Episode2", game.Screen);

        game.Run("press leftArrow", "wait 5", "press z", "wait 90");
        Assert.Contains("[Script] \"사쿠야, 홍차를 부탁해.\"", game.Screen);
        game.Run("press escape", "wait 90");
        Assert.Contains("selected: NewGame", game.Screen);
    }

    [Fact]
    public void Files_CrlfLinesCommentsLanguageColumnQuotesAndFullVolume()
    {
        using var game = AtTitle();
        GameSetup.ConfigData.language = 1;
        // Lines end in CRLF, // starts a comment both on its own line and after a command, and a
        // leading tab is accepted. In the text file, ┒ becomes a comma and ┚ a quote, and with
        // language 1 the third column is shown.
        var scenario = Scenario("// note\r\n\timg,20,w.png // line\r\nplay_scnvoice,sakuya_001.wav,1\r\nplaysound,14.wav,2\r\n" +
            "pause\r\nend\nend\r\nimg,20,w.png\r\npause\r\nend\r\n", "SAKUYA,x,\"Yes┒ my ┚lady┚\",y\r\nREMILIA,a,b\r\n");
        scenario.Load(5);
        scenario.Play();
        game.Run("wait 2");
        Assert.Contains("[Speaker] \"Sakuya\"", game.Screen);
        Assert.Contains("[Script] \"Yes, my \"lady\"\"", game.Screen);
        // Each clip plays at its config level × 0.01, so a config value of 100 gives volume 1;
        // playsound's 14.wav is found as clip 014.
        Assert.Equal(GameSetup.ConfigData.voice * 0.01f, Volume("sakuya_001"), 3);
        Assert.Equal(GameSetup.ConfigData.se * 0.01f, Volume("014"), 3);

        game.Run("press z", "wait 2");     // "end\nend" is one line, not a command
        Assert.Contains("[Script] \"b\"", game.Screen);
        game.Run("press z", "wait 2");
        Assert.False(scenario.gameObject.activeSelf);
    }

    [Fact]
    public void EndingImage_ShowsItsGuideAndLogoAgainAfterTheScenarioFinished()
    {
        using var game = AtTitle();
        // The same ending image is run twice, showing that its logo and key guide come back after
        // the first run has finished.
        var scenario = Scenario("img,10,ED_08.png,0,0,0\r\npause\r\nend\r\n");
        for (int i = 0; i < 2; i++)
        {
            scenario.Load(5);
            scenario.Play();
            game.Run("wait 2");
            Assert.Contains("[EndingLogo] image ending_logo", game.Screen);
            Assert.Contains("[KeyText] \"Z\"", game.Screen);
            game.Run("press z", "wait 2");
            Assert.False(scenario.gameObject.activeSelf);
        }
    }

    [Fact]
    public void JumpMap_RaisesTheMapJumpWithValuesOverTen()
    {
        using var game = AtTitle();
        JumpPoint point = null;
        GameSetup.JumpMapChannel.OnEventRised += p => point = p;
        // Values are in tenths: 50, -20 give position (5, -2), 200, 10 give camera (20, 1), and
        // the last value 2 gives facing Left.
        var scenario = Scenario("jump_map,mp02001,50,-20,0,0,0,0,0,0,0,200,10,0,2\r\nend");
        scenario.Load(5);
        scenario.Play();
        // The event fires during Play with no frame run, so point is already set here.
        Assert.Equal(("mp02001", new Vector3(5, -2, 0), new Vector3(20, 1, 0), PlayerFacing.Left),
            (point.mapName, point.pos, point.cameraPos, point.playerFacing));
    }
}
