/*
 * These tests drive the game through TestGame's scripted key presses and waits, then check the
 * text returned by Screen and some private fields. The first test covers picking sub-weapons,
 * throwing a knife, turning the wheel and stopping time. The second covers which weapons are
 * offered, the three-pick limit, undo and rotation of the pick container.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SubWeaponTests
{
    [Fact]
    public void StageOne_PicksThenThrowsAKnifeRotatesTheWheelAndPrivateSquareStopsTime()
    {
        using var game = TestGame.AtStageOneSelection();
        Assert.Contains("sound: bgm_32", game.Screen);
        game.Run("press z", "wait 5", "press rightArrow", "wait 5", "press z", "wait 5", "press rightArrow", "wait 5", "press z", "wait 120",
            "press escape", "wait 60");
        Assert.Contains("map: mp01001", game.Screen);
        Assert.Contains("sub-weapons: - [subweapon_Knife] subweapon_PrivateSquare", game.Screen);

        game.Run("press s", "wait 10");
        Assert.Contains("object: sw_Knife (15.8, 2.5)", game.Screen);
        Assert.Contains("hud: life 100 sub 918 ", game.Screen);   // 100, then 2 a frame back
        game.Run("press d", "wait 30", "press d", "wait 30");
        Assert.Contains("sub-weapons: subweapon_Knife [subweapon_PrivateSquare] -", game.Screen);

        // The enemy is built at run time: one looping motion that moves 0.1 per step. It is
        // appended to ObjectManager's objectData field so that GetKoumajouObject can spawn it by
        // name at x = 30.
        var enemy = ScriptableObject.CreateInstance<ObjectData>();
        enemy.name = "enemy";
        enemy.sprites = new[] { Sprite.Blank("enemy") };
        enemy.motions = new[] { new MotionData { anime = new[] { 0 }, anime_total = 1, loop_state = 1, move_x = 0.1f } };
        var objects = ObjectManager.Instance;
        objects.SetField("objectData", ((ObjectData[])objects.GetField("objectData")).Append(enemy).ToArray());
        objects.GetKoumajouObject("enemy", new Vector3(30, 0, 0), false, 0);
        game.Run("press s", "wait 120");
        Assert.Contains("object: enemy (29.8, 0.0)", game.Screen);   // it walked until the clock came out
        Assert.DoesNotContain("(BGM 1)", game.Screen);
        // Over the 320 frames since s was pressed, the enemy moves 2.0 in all, 0.2 before the
        // clock and 1.8 after. That is 20 steps of 0.1, so 300 frames were frozen.
        game.Run("wait 200");
        Assert.Contains("object: enemy (28.0, 0.0)", game.Screen);   // the clock lasts 300 frames
        Assert.Contains("(BGM 1)", game.Screen);
        Assert.Equal(5, ((int[])GameSetup.Achievement.GetField("counts"))[33]);
    }

    [Fact]
    public void Selection_UnlocksPerStageTakesThreeAtMostUndoesAndTheContainerRotates()
    {
        using var game = TestGame.AtStageOneSelection();
        Assert.Contains("[PrivateSquare] image", game.Screen);
        Assert.DoesNotContain("[Meiling]", game.Screen);
        var selection = Object.FindObjectOfType<WeaponSelectionManager>();
        game.Run("press rightArrow", "wait 5", "press rightArrow", "wait 5");
        Assert.Equal(7, selection.GetField("subWeaponIconIndex"));   // past Private Square: game start

        // Calling Play(5) restarts the selection. After 240 frames Flandre is offered and Reimu
        // still is not.
        selection.Play(5);
        game.Run("wait 240");
        Assert.Contains("[Flandre] image", game.Screen);
        Assert.DoesNotContain("[Reimu]", game.Screen);
        game.Run("press z", "wait 5", "press rightArrow", "wait 5", "press z", "wait 5", "press rightArrow", "wait 5", "press z", "wait 5");
        var picks = GameSetup.SubWeapons;
        // Slots shows the three slots in index order, with "-" for an empty (null) slot.
        string Slots() => string.Join(" ", Enumerable.Range(0, 3).Select(i => picks[i]?.type.ToString() ?? "-"));
        Assert.Equal("Meiling Knife PrivateSquare", Slots());   // slot 1 first, then 2, then 0
        Assert.Equal(7, selection.GetField("subWeaponIconIndex"));
        game.Run("press leftArrow", "wait 5", "press z", "wait 5");   // Flandre: no fourth pick
        Assert.Equal("Meiling Knife PrivateSquare", Slots());
        picks.Push(SubWeaponData.Type.Flandre);                       // nor through the container itself
        Assert.Equal("Meiling Knife PrivateSquare", Slots());
        Assert.Equal(3, Regex.Matches(game.Screen, @"\[Selected\] image").Count);

        // Slot 0 was filled last, and x empties it while the other two picks stay.
        game.Run("press x", "wait 5");
        Assert.Equal("- Knife PrivateSquare", Slots());
        Assert.Equal(2, Regex.Matches(game.Screen, @"\[Selected\] image").Count);
        // Each pick moves up one index and the last one wraps to slot 0, so "- Knife
        // PrivateSquare" becomes "PrivateSquare - Knife".
        picks.ChangeSubWeapon();
        Assert.Equal("PrivateSquare - Knife", Slots());
    }
}
