/*
 * Spawns enemies, items and death points near the player through ObjectManager, or plays into
 * mp01001, and checks what they do: when they appear, contact damage, hit lock, score and drops on
 * a kill, despawning by distance and age, and pickup effects. Results are read from game.Screen,
 * ScoreManager and the achievement counters, which are reached by reflection. The last test
 * appends hand-built ObjectData so that frames with no sprite can be checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Places an object at (x, y); the tests use limit as a lifetime in frames and install to keep
    /// an object that is far from the player.
    /// </summary>
    static KoumajouObject Spawn(string name, float x, float y = 0, int limit = 0, bool install = false) =>
        ObjectManager.Instance.GetKoumajouObject(name, new Vector3(x, y, 0), true, 0, limit, install);

    /// <summary>
    /// Reads the private counters array by reflection, numbered as the save's countNN keys (31
    /// counts recovery items).
    /// </summary>
    static int Count(int achievement) => ((int[])GameSetup.Achievement.GetField("counts"))[achievement];

    [Fact]
    public void StageOne_EnemyAppearsNearHurtsOnContactAndDiesToAttacksForScoreAndASoul()
    {
        // through the prologue's jumper, the weapon selection's "game start" and the stage caption to mp01001
        using var game = TestGame.NewGame().Run("hold rightArrow 440", "wait 260", "press rightArrow", "wait 5", "press rightArrow", "wait 5",
            "press z", "wait 120", "press escape", "wait 60");
        // The stage's first enemy is not spawned until the player moves toward it.
        Assert.Contains("map: mp01001", game.Screen);
        Assert.DoesNotContain("en00001", game.Screen);

        // Walking right with the gamepad d-pad brings en00001 in at x 49.3 with 30 life.
        game.Run("padhold dpad/right 20", "wait 1");
        Assert.Contains("object: en00001 (49.3, 0.0) motion 0 life 30", game.Screen);
        // The enemy reaches the player: it hurts on contact, leaves life at 70, and the pad
        // rumbles at 0.15 on both motors.
        game.Run("wait 370");
        Assert.Matches(@"player: \S+ \S+ Hurt life 70 soul 50", game.Screen);
        Assert.Contains("pad: rumble 0.15 0.15", game.Screen);

        // One attack takes 10 life, from 30 to 20.
        game.Run("wait 53", "press x", "wait 1");
        Assert.Matches(@"object: en00001 \S+ \S+ motion 0 life 20", game.Screen);
        // Two more hits take it from 20 to 0, and it is gone.
        game.Run("wait 12", "press x", "wait 13", "press x", "wait 30");
        Assert.DoesNotContain("en00001", game.Screen);
        // Walking right takes the soul it dropped: soul goes from 50 to 55 and the kill gives 100
        // score.
        game.Run("hold rightArrow 20");
        Assert.Contains("life 70 soul 55 stock 3\nhud: life 70 sub 1000 stock 3 soul 55 score 100", game.Screen);
    }

    [Fact]
    public void Objects_AreHitLockedScoreOnlyWhenKilledAndDespawnByDistanceAndAge()
    {
        using var game = TestGame.NewGame();
        var enemy = Spawn("en00001", 8);
        game.Run("press x", "wait 1");
        float x = enemy.transform.position.x;
        game.Run("wait 8");
        Assert.Equal((20, x), (enemy.Life, enemy.transform.position.x));   // frozen for hit_lock
        // Two more hits kill it, which gives 100 score, counts 1 on counter 11 and drops it00001.
        game.Run("wait 5", "press x", "wait 14", "press x", "wait 25");
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal((100, 1), (ScoreManager.Instance.GetScore(), Count(11)));
        Assert.Contains("object: it00001", game.Screen);

        // The plain enemy at x 70 goes within a frame, while the installed one at the same spot
        // stays; the item at x 40 lasts until its 5-frame limit.
        var far = Spawn("en00001", 70);
        var installed = Spawn("en00001", 70, install: true);
        var aging = Spawn("it00002", 40, 10, limit: 5);
        game.Run("wait 1");
        Assert.Equal((false, true, true), (far.gameObject.activeSelf, installed.gameObject.activeSelf, aging.gameObject.activeSelf));
        game.Run("wait 5");
        Assert.False(aging.gameObject.activeSelf);
        // Objects that despawn give no score, so the total stays at the 100 from the kill.
        Assert.Equal(100, ScoreManager.Instance.GetScore());
    }

    [Fact]
    public void Items_ChangeSoulLifeSubGaugeAndStockWhenTouched_ADeathPointKills()
    {
        using var game = TestGame.NewGame();
        var player = Object.FindObjectOfType<Player>();
        // Lower values first so that the life and sub-gauge gains can be seen.
        player.Life = 50;
        player.SubGauge = 100;
        // All four spawn on the player at x 5 and are taken within 4 frames: life rises 25, soul 5
        // and stock 1.
        foreach (var item in new[] { "it00001", "it00002", "it00003", "it00004" }) Spawn(item, 5);
        game.Run("wait 4");
        Assert.Contains("player: (5.0, 0.0) Idle life 75 soul 55 stock 4", game.Screen);
        Assert.InRange(player.SubGauge, 350, 360);    // +250, and 2 a frame
        Assert.DoesNotContain("object: it0", game.Screen);
        // Counter 10 reads 5 and counter 31 counts the one recovery item.
        Assert.Equal((5, 1), (Count(10), Count(31)));

        player.transform.position = new Vector3(20, 0, 0);    // in view: the preset's field of view shows x 5.7~34.3 here
        game.Run("wait 1");
        // A death point placed on the player kills it at once, and stock drops from 4 to 3.
        Spawn("dp00001", 20, 2);
        game.Run("wait 1");
        Assert.Contains("life 0 soul 55 stock 3", game.Screen);
        Assert.Equal(1, Count(42));   // seen on screen
    }

    [Fact]
    public void ScaledObjects_WithNoSpriteForTheirFrameDrawNoneAndPlayOn()
    {
        using var game = TestGame.NewGame();
        // Each motion shows one frame index while the data holds only sprite 0, so frame 1 has no
        // sprite.
        ObjectData Data(string name, int frame)
        {
            var data = ScriptableObject.CreateInstance<ObjectData>();
            data.name = name;
            data.sprites = new[] { Sprite.Blank(name) };
            data.motions = new[] { new MotionData { anime = new[] { frame }, anime_total = 1, loop_state = 1, scale_enable = true } };
            return data;
        }
        var objects = ObjectManager.Instance;
        // Appends both entries to the manager's private objectData array so that GetKoumajouObject
        // finds them by name.
        objects.SetField("objectData", ((ObjectData[])objects.GetField("objectData")).Append(Data("scaled", 1)).Append(Data("ch04a", 0)).ToArray());
        var scaled = Spawn("scaled", 10);
        var mirrored = objects.GetKoumajouObject("ch04a", new Vector3(12, 0, 0), false, 0);    // facing left: its next sprite, past the last
        game.Run("wait 2");
        Assert.DoesNotContain("Exception", game.Log.ToString());
        // Neither object draws a sprite, and neither throws.
        Assert.Equal((null, null), (scaled.GetComponent<SpriteRenderer>().sprite, mirrored.GetComponent<SpriteRenderer>().sprite));
    }
}
