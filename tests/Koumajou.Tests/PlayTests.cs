/*
 * Plays the prologue map from a new game and reads Sakuya's state from the debug screen text. It
 * checks walking, knockback, walls, crouching, the backstep, jumps, flight, water and attacks,
 * plus the jumper into mp01001. Player pulls position and motion out of the screen's player line,
 * so every position check depends on that line's format and on the map layout described below.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayTests
{
    // New game from the title: prologue map mp00000a, floor at y 0 from x 0 to 120 (walls at both ends), a platform
    // x 25~35 with its top at y 6, water x 60~75, the jumper to mp01001 at x 114~120. Sakuya starts at (5, 0).
    // Its prologue scenario is skipped.

    static (float x, float y, string motion) Player(TestGame game)
    {
        // Parsed with the invariant culture because the screen prints positions with a dot as the
        // decimal separator, e.g. "(21.5, 0.0) Dash".
        var m = Regex.Match(game.Screen, @"player: \((\S+), (\S+)\) (\w+)");
        return (float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), m.Groups[3].Value);
    }

    [Fact]
    public void NewGame_PlaysTheMapAndItsJumperLoadsTheNextMap()
    {
        using var game = TestGame.NewGame();
        Assert.Contains("map: mp00000a", game.Screen);
        Assert.Contains("player: (5.0, 0.0) Idle life 100 soul 50 stock 3", game.Screen);
        Assert.Contains("hud: life 100 sub 1000 stock 3 soul 50 score 0 high score 0", game.Screen);
        Assert.Equal(30f, UnityEngine.Object.FindObjectOfType<CameraManager>().Cameras[0].fieldOfView);    // the map's first camera area: preset 0

        game.Run("hold rightArrow 57");
        // 57 frames at 0.29 a frame from x 5: 5 + 16.53 = 21.53, shown as 21.5.
        Assert.Contains("player: (21.5, 0.0) Dash", game.Screen);
        Assert.Contains("camera: (20.5, 4.0)", game.Screen);
        game.Run("hold z 20", "hold rightArrow 20", "wait 30");
        // A jump while moving right lands her on the platform whose top is at y 6.
        Assert.Contains("player: (27.3, 6.0) Idle", game.Screen);

        // the jumper, then the stage's weapon selection (move to "game start" and submit), then mp01001
        game.Run("hold rightArrow 400", "wait 230", "press rightArrow", "wait 5", "press rightArrow", "wait 5", "press z", "wait 60");
        Assert.Contains("map: mp01001", game.Screen);
        Assert.Contains("player: (5.0, 0.0) Idle", game.Screen);
    }

    [Fact]
    public void Sakuya_WalksIsKnockedBackStopsAtWallsCrouchesAndBacksteps()
    {
        using var game = TestGame.NewGame();
        // 30 frames × 0.29 = 8.7 added to the start x of 5 gives 13.7.
        game.Run("hold rightArrow 30");
        Assert.Equal((13.7f, 0f, "Dash"), Player(game));       // dashSpeed 0.29 a frame

        var sakuya = UnityEngine.Object.FindObjectOfType<Player>();
        sakuya.TakeDamge(new DamagedInfo { isFacingRight = true, damageCount = 20, invincibleCount = 65,
            moveAmount = new Vector2(-0.68f, 0.52f), gravity = new Vector2(0.018f, -0.024f) });
        game.Run("wait 10");
        var (x, y, motion) = Player(game);
        // The damage info's move amount pushes her left (from 13.7 to below 10) and up past y 2.
        // Her motion is Hurt, and IsNoAttacked has become false.
        Assert.True(x < 10f && y > 2f && motion == "Hurt" && !sakuya.IsNoAttacked);
        game.Run("wait 60");
        Assert.Equal(0f, Player(game).y);

        game.Run("hold leftArrow 60");
        Assert.Equal((1.2f, 0f, "Dash"), Player(game));        // stops before the wall: its ray reaches half her width ahead
        game.Run("wait 20", "hold downArrow 5");
        Assert.Equal("Crouch", Player(game).motion);
        game.Run("hold rightArrow 20", "wait 20", "press a", "wait 5");
        (x, y, motion) = Player(game);
        Assert.True(x < 6.8f && y > 0f && motion == "Backstep");
        game.Run("wait 30");
        Assert.Equal(0f, Player(game).y);
    }

    [Fact]
    public void Sakuya_JumpsHigherWhileHeldAndFliesOnTheSubGauge()
    {
        using var game = TestGame.NewGame();
        game.Run("press z", "wait 14");
        // A tap of z, measured 14 frames later, gives the low jump that the held jump below must
        // beat by more than 1.
        float hop = Player(game).y;
        game.Run("wait 60", "hold z 15");
        Assert.True(Player(game).y > hop + 1f);
        game.Run("wait 60");
        Assert.Equal((5f, 0f, "Idle"), Player(game));

        // A second z in the air starts flight, which draws on the sub gauge: it falls from 1000
        // into the 900s.
        game.Run("press z", "wait 10", "press z", "wait 30");
        Assert.Equal("Flying", Player(game).motion);
        Assert.Matches(@"hud: life 100 sub 9\d\d ", game.Screen);
        game.Run("press z", "wait 60");
        Assert.Equal(0f, Player(game).y);
    }

    [Fact]
    public void Sakuya_MovesSlowerInWater()
    {
        using var game = TestGame.NewGame();
        game.Run("hold rightArrow 200");
        float x = Player(game).x;
        // Makes sure she is inside the water span before the 30 frames that are measured.
        Assert.True(x > 60f && x < 73f);
        game.Run("hold rightArrow 30");
        // In water she moves at 2/3 speed: 30 × 0.29 × 2/3 = 5.8 more, checked to one decimal.
        Assert.Equal(x + 30 * 0.29f * 2 / 3, Player(game).x, 1);
    }

    [Fact]
    public void Sakuya_AttackAndMultipleSlashHitEnemiesInTheirHitBox()
    {
        using var game = TestGame.NewGame();
        var enemy = ScriptableObject.CreateInstance<ObjectData>();
        enemy.name = "enemy";
        enemy.life = 100;
        enemy.sprites = new[] { Sprite.Blank("enemy") };
        enemy.motions = new[] { new MotionData { anime = new[] { 0 }, anime_total = 1, loop_state = 1, hit_enable = true, damage_enable = 1, hitPivotY = 2, hitSizeX = 1, hitSizeY = 2 } };
        var objects = ObjectManager.Instance;
        // objectData is private, so the enemy is appended to it through reflection before it is
        // spawned by name at (8, 0).
        objects.SetField("objectData", ((ObjectData[])objects.GetField("objectData")).Append(enemy).ToArray());
        objects.GetKoumajouObject("enemy", new Vector3(8, 0, 0), false, 0);

        game.Run("press x", "wait 20");
        Assert.Contains("object: enemy (8.0, 0.0) motion 0 life 90", game.Screen);   // one hit of 10
        // Holding c for 30 frames is 5 hits, one every 6 frames, at 4 damage each: 90 - 20 = 70.
        game.Run("hold c 30");
        Assert.Contains("object: enemy (8.0, 0.0) motion 0 life 70", game.Screen);   // 4 each 6 frames
    }
}
