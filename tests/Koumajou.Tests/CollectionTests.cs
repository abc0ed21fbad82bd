/*
 * Drives the title screen with scripted key presses to open the Collection galleries and the
 * Challenge window, then checks the text of what is drawn (game.Screen) and the achievement state.
 * TestGame.AtTitle takes the stage cleared so far and, optionally, save text, which together
 * decide which entries are unlocked. The last two tests change achievement counters, one by
 * playing and one by calling GameSetup.Achievement directly, and then check them through Unlocked.
 */
using Steamworks;
using Xunit;

public class CollectionTests
{
    // タイトルで Collection を開き、その中の index 番目 (BGM, Character, Movie) を開く
    static TestGame OpenCollection(TestGame game, int index)
    {
        // Left then z opens the Collection window, whose first entry is selected.
        game.Run("press leftArrow", "wait 5", "press z", "wait 40");
        // Each downArrow moves one entry, so index 2 presses twice to reach Movie.
        for (int i = 0; i < index; i++) game.Run("press downArrow", "wait 5");
        return game.Run("press z", "wait 40");
    }

    /// <summary>
    /// Challenge sits below Collection on the left, so it needs one downArrow before z.
    /// </summary>
    static TestGame OpenChallenge(TestGame game) => game.Run("press leftArrow", "wait 5", "press downArrow", "wait 5", "press z", "wait 40");

    /// <summary>
    /// An achievement counts as unlocked only when the read succeeds and reports it as achieved, so
    /// a failed read counts as locked.
    /// </summary>
    static bool Unlocked(string name) => SteamUserStats.GetAchievement(name, out bool achieved) && achieved;

    [Fact]
    public void Collection_MusicRoomPlaysAndStopsATrack()
    {
        using var game = OpenCollection(TestGame.AtTitle(0), 0);
        // One downArrow reaches the "스테이지 1" track, and z starts bgm_01.
        game.Run("press downArrow", "wait 5", "press z", "wait 5");
        Assert.Contains("\"스테이지 1\"", game.Screen);
        Assert.Contains("sound: bgm_01 (BGM 1)", game.Screen);

        // Pressing z on the playing track stops it, so no "(BGM" sound line is left.
        game.Run("press z", "wait 5");
        Assert.DoesNotContain("(BGM", game.Screen);
        // The first cancel returns to the Collection menu with its BGM entry lit, and the second
        // returns to the title.
        game.Run("press x", "wait 40");
        Assert.Contains("[BGM] image collection_BGM_on", game.Screen);
        game.Run("press x", "wait 40");
        Assert.Contains("selected: NewGame", game.Screen);
    }

    [Fact]
    public void Collection_GalleriesLockEntriesByProgress()
    {
        using var game = OpenCollection(TestGame.AtTitle(2), 1);
        // With stage 2 cleared, three steps right show Chirno's name and the fourth entry stays
        // hidden.
        game.Run("press rightArrow", "wait 5", "press rightArrow", "wait 5", "press rightArrow", "wait 5");
        Assert.Contains("[Name] \"치르노\"", game.Screen);
        game.Run("press rightArrow", "wait 5");
        Assert.Contains("[Name] \"?????\"", game.Screen);

        // Back out and go down to the Movie gallery: movie_02 is open at this progress and
        // movie_03 shows the locked image.
        game.Run("press x", "wait 40", "press downArrow", "wait 5", "press z", "wait 40");
        Assert.Contains("[movie_02] image movie_02", game.Screen);
        Assert.Contains("[movie_03] image movie_locked", game.Screen);
    }

    [Fact]
    public void Collection_MovieGalleryReplaysTheOpeningAndAScenarioMap()
    {
        using var game = OpenCollection(TestGame.AtTitle(1), 2);
        // z on the first movie loads the Opening scene over the Title, and the next z returns to
        // the gallery.
        game.Run("press z", "wait 60");
        Assert.Contains("scenes: Title, Opening", game.Screen);
        game.Run("press z", "wait 60");
        Assert.Contains("[movie_00] image movie_00", game.Screen);

        // Two steps right reach movie_02, which loads the Movie scene with mp01002 as its next
        // map, and escape unloads it and keeps the cursor on the entry.
        game.Run("press rightArrow", "wait 5", "press rightArrow", "wait 5", "press z", "wait 60");
        Assert.Contains("scenes: Title, Movie", game.Screen);
        Assert.Equal("mp01002", GameSetup.NextMapName.RunTimeValue);
        game.Run("press escape", "wait 120");
        Assert.Contains("[scene] unloaded Movie", game.Log.ToString());
        Assert.Contains("selected: movie_02", game.Screen);
    }

    [Fact]
    public void Challenge_ShowsWhichAchievementsAreUnlockedAndClosesWithCancel()
    {
        // The save text sets counter 12 to 1, which is enough for hong_achievement_2_2 while 4_9
        // stays locked.
        using var game = OpenChallenge(TestGame.AtTitle(8, "[Achievement Data]\r\ncount12=1"));
        Assert.Contains("[hong_achievement_2_2] image unlocked", game.Screen);
        Assert.Contains("[hong_achievement_4_9] image locked", game.Screen);
        Assert.Contains("[Name] \"게임 오버\"", game.Screen);

        game.Run("press x", "wait 40");
        Assert.Contains("selected: NewGame", game.Screen);
    }

    [Fact]
    public void Achievements_ProgressOfEarlierRunsAndTheLifeItemTakenInPlayUnlock()
    {
        // 29 recovery items in earlier runs (goal 30); a new game to mp01001 (prologue, jumper, weapon selection, caption)
        using var game = TestGame.AtTitle(8, "[Achievement Data]\r\ncount31=29").Run("press z", "wait 60", "press escape", "wait 30",
            "hold rightArrow 440", "wait 260", "press rightArrow", "wait 5", "press rightArrow", "wait 5", "press z", "wait 120", "press escape", "wait 60");
        game.Run("hold rightArrow 57", "hold z 20", "hold rightArrow 20", "wait 30");
        // The counter stays at 29 of its goal of 30 until the item is touched.
        Assert.False(Unlocked("hong_achievement_4_1"));
        game.Run("hold rightArrow 10");     // the life item on the platform
        Assert.True(Unlocked("hong_achievement_4_1"));
    }

    [Fact]
    public void Achievement_SlotGoalsNeedEverySlot()
    {
        using var game = TestGame.AtTitle(0);
        // Slots 0 to 6, with slot 6 given twice, leave the goal locked, so a repeated slot adds
        // nothing and slot 7 is still needed.
        for (int slot = 0; slot < 7; slot++) GameSetup.Achievement.SetData(25, slot, isVicoryCheck: true);
        GameSetup.Achievement.SetData(25, 6, isVicoryCheck: true);
        Assert.False(Unlocked("hong_achievement_3_5"));
        GameSetup.Achievement.SetData(25, 7, isVicoryCheck: true);
        Assert.True(Unlocked("hong_achievement_3_5"));
    }
}
