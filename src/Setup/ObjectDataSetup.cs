/*
 * Defines the stage presets: a hit effect, a walking enemy, four pickups and a kill zone. It also
 * sets the spawn points of the first map, all built from the shared Motion and Preset helpers.
 * Motion indexes tie the presets together: the enemy's dead_motion, each item's item_hitjump and
 * the enemy's damage_call_motion into ef99990 all point into the motion arrays built here.
 */
using System.Linq;
using UnityEngine;
using Type = ObjectData.ObjectType;

public static partial class GameSetup
{
    /// <summary>
    /// ステージのオブジェクト (大きさは半分の値、位置は足元から)。
    /// ef99990: 効果 (3 ヒットの火花、6・7 水に入る・出るしぶき)。en00001: 向いた方へ歩き、触れると 30 の痛手、
    /// 体力 30、倒すとスコア 100 でソウルを落とす。it00001: ソウル +5、it00002: 体力 +25、it00003: サブゲージ +250、
    /// it00004: 残機 +1。dp00001: 触れると即死
    /// </summary>
    static ObjectData[] StageObjects()
    {
        // This is motion 0 of en00001. It loops while moving 0.1 per step, with attack and hurt
        // boxes of the same size. When damaged, it calls ef99990 motion 3, the only effect motion
        // with sound 101.
        var walk = Motion(1, 10);
        walk.move_x = 0.1f;
        walk.atk_enable = walk.hit_enable = walk.damage_call_enable = true;
        walk.atk_y1 = walk.hitPivotY = 2;
        walk.atk_x2 = walk.hitSizeX = 1;
        walk.atk_y2 = walk.hitSizeY = 2;
        walk.atk_power = 30;
        walk.damage_enable = 1;
        walk.hit_lock = 10;
        walk.damage_call_preset = "ef99990";
        walk.damage_call_motion = 3;
        walk.damage_call_type = 1;
        walk.damage_call_pos = new Vector3(1, 2, 0);

        // やられ: 20フレームで消える。ダメージ時の呼び出しは新しいモーションのものを読むので、ここでソウルを落とす
        var down = Motion(9, 10, "102");
        down.damage_call_enable = true;
        down.damage_call_preset = "it00001";
        down.damage_call_type = 1;

        // The kill zone's single motion has no animation frames and an attack box 10 wide and 2
        // high with power 1000.
        var death = Motion(1, 0);
        death.anime_total = 0;
        death.atk_enable = true;
        death.atk_power = 1000;
        death.atk_x2 = 10;
        death.atk_y2 = 2;

        var enemy = Preset("en00001", Type.Monster, walk, down);
        enemy.life = 30;
        enemy.score = 100;
        // dead_motion 1 selects down, the second motion passed to Preset.
        enemy.dead_motion = 1;
        return new[]
        {
            Preset("ef99990", Type.None, Enumerable.Range(0, 8).Select(i => Motion(9, 10, i == 3 ? "101" : null)).ToArray()),
            enemy, Item("it00001", 1), Item("it00002", 5), Item("it00003", 9), Item("it00004", 97),
            Preset("dp00001", Type.DeathPoint, death),
        };
    }

    /// <summary>
    /// ステージ1の最初のマップ: 床に敵 (プレイヤーのほうを向く、離れると消える)、足場の上に体力、高いところに即死点、
    /// 足場の先の空中 (飛んで取る) にサブゲージと残機
    /// </summary>
    static AppearPoint StageOneObjects()
    {
        var points = new AppearPoint(5);
        var list = new[] { ("en00001", new Vector3(50, 0, 0), 1), ("it00002", new Vector3(30, 6, 0), 0), ("dp00001", new Vector3(90, 30, 0), 0),
            ("it00003", new Vector3(38, 12, 0), 0), ("it00004", new Vector3(42, 12, 0), 0) };
        // The tuple assignment fills name, position and install in that order for the five points
        // AppearPoint(5) holds. Only the enemy gets install 1.
        for (int i = 0; i < list.Length; i++)
        {
            (points[i].objectName, points[i].pos, points[i].install) = list[i];
            points[i].playerFacing = PlayerFacing.BaseOnPlayer;
        }
        return points;
    }

    /// <summary>アイテム: 触れると効果 (item_effect 1 の番号) を出してモーション 1 で消える</summary>
    static ObjectData Item(string name, int effect)
    {
        // A touched item shows its effect and jumps to motion 1, which plays sound 103 and has
        // loop_state 9.
        var item = Motion(1, 10);
        item.item_enable = item.item_hitjump_enable = true;
        item.item_effect = 1;
        item.item_effect_1 = effect;
        item.item_hitjump = 1;
        item.itemPivotY = item.itemSizeX = item.itemSizeY = 1;
        return Preset(name, Type.None, item, Motion(9, 1, "103"));
    }

    static ObjectData Preset(string name, Type type, params MotionData[] motions)
    {
        var data = Asset<ObjectData>(name);
        data.type = type;
        // Two sprites come from the name_ prefix, matching the frames 0 and 1 used by every
        // Motion.
        data.sprites = Sprites(name + "_", 2);
        data.motions = motions;
        return data;
    }

    /// <summary>2コマのモーション。loop: 1 繰り返す、9 消える。se: 始めに鳴らす効果音</summary>
    static MotionData Motion(int loop, int interval, string se = null) => new MotionData
    {
        loop_state = loop, anime = new[] { 0, 1 }, anime_total = 2, anime_interval = interval,
        SE_total = se == null ? 0 : 1, SE_clip = new[] { Clip(se) }, SE_volume = new[] { 255 }, SE_frame = new int[1], SE_type = new int[1], SE_range_enable = new bool[1],
    };
}
