/*
 * Builds the end-of-stage and end-of-run pieces: the result screen, the pause menu, the game-over
 * screen, the ending scene, the last map of each stage and the boss presets. StageEndMaps and
 * StageBosses meet through the name ch01, whose down motion raises play_event 99. The ending scene
 * gets its own canvas and scenario manager. The pause menu takes the GameManager whose loaders its
 * buttons call.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public static partial class GameSetup
{
    /// <summary>リザルト (数字画像の ImageDigits: スコアは9桁、ステージと時間は2桁、分と秒は上の桁の0も)</summary>
    static ResultManager BuildResultWindow(Transform canvas)
    {
        var go = UINode("Result", canvas, false);
        var result = go.AddComponent<ResultManager>()
            .SetField("canvasGroup", go.AddComponent<CanvasGroup>())
            .SetField("difficultyImage", Image("Difficulty", go.transform))
            .SetField("difficultySprites", Sprites("difficulty_", 4));
        // The six score fields get nine-digit displays.
        foreach (var field in new[] { "timeScore", "soulScore", "lifeScore", "noDeathBonusScore", "stageScroe", "totalScroe" })
            result.SetField(field, Digits(field, go.transform, 9));
        // Two-digit fields get the leading-zero flag only when their name ends in m or s. So
        // timeResult0m and timeResult1s get it, while stageImage and timeResult0h do not.
        foreach (var field in new[] { "stageImage", "timeResult0h", "timeResult0m", "timeResult0s", "timeResult1h", "timeResult1m", "timeResult1s" })
            result.SetField(field, Digits(field, go.transform, 2, field.EndsWith("m") || field.EndsWith("s")));
        return result;
    }

    /// <summary>ポーズ: 再開、最初のマップからやり直し、タイトルへ (どのボタンもまずウィンドウを閉じてポーズを解く)</summary>
    static PauseWindow BuildPauseWindow(Transform canvas, GameManager game)
    {
        var go = UINode("PauseWindow", canvas, false);
        var contents = UINode("Contents", go.transform, false);
        var pause = go.AddComponent<PauseWindow>();
        // The Retry and BackToTitle listeners are combined delegates that call HideWindow first
        // and then the GameManager loader. The cast gives + a delegate type to combine with.
        return pause.SetField("buttons", new[]
            {
                Button("Resume", contents.transform, pause.HideWindow),
                Button("Retry", contents.transform, pause.HideWindow + (UnityAction)game.LoadFirstStageInThisLevel),
                Button("BackToTitle", contents.transform, pause.HideWindow + (UnityAction)game.LoadTitle),
            })
            .SetField("contentsHolder", contents)
            .SetField("decideSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"))
            .SetField("cursorSound", Clip("cursor"))
            .SetField("pauseEvent", PauseChannel);
    }

    /// <summary>ゲームオーバー: 絵を出し、GameOverManager がタイトルへ戻す</summary>
    static GameOverManager BuildGameOver(Transform canvas)
    {
        var go = UINode("GameOver", canvas, false);
        Image("GameOver", go.transform, "gameover");
        return go.AddComponent<GameOverManager>();
    }

    /// <summary>エンディング: EndingManager がシナリオ (99: 通常、200: エクストラ) を流してタイトルへ戻る</summary>
    static void BuildEndingScene(int scenario)
    {
        var canvas = UINode("EndingCanvas");
        canvas.AddComponent<Canvas>();
        Node("EndingManager").AddComponent<EndingManager>()
            .SetField("scenarioManager", BuildScenarioManager(canvas.transform))
            .SetField("scenarioIndex", scenario);
    }

    /// <summary>
    /// ステージの最後のマップ: 1面のボス部屋 mp01003 (シナリオ 3 の jump_map の行き先、着くとボスを映す会話 4)、
    /// 2~9面の mp0N002。足場の上 (x 30) に即死点、x 50 に倒すとステージクリアになるボス (マップを開いた次のフレームに出る)
    /// </summary>
    static MapData[] StageEndMaps(MapData[] maps)
    {
        // One AppearPoint object holds a kill zone at x 30 and boss ch01 at x 50 with install 2.
        // The same object is assigned to every matching map, for both difficulties.
        var points = new AppearPoint(2);
        (points[0].objectName, points[0].pos) = ("dp00001", new Vector3(30, 8, 0));
        (points[1].objectName, points[1].pos, points[1].install) = ("ch01", new Vector3(50, 0, 0), 2);
        var bossRoom = Map("mp01003", 1, null, 4);
        bossRoom.cameraAreaData[0].startPos.x = 0;  // 入口 (x 5) でもプレイヤーを追う: 会話のあと、カメラはボスから戻る
        bossRoom.isScenarioReplay = true;           // 会話はやられて読み直しても繰り返さない
        maps = maps.Append(bossRoom).ToArray();
        // The filter picks mp01003 and every name ending in 002 except mp01002. For example,
        // mp02002 gets the points, while mp01002 is left unchanged.
        foreach (var map in maps.Where(m => m.name == "mp01003" || (m.name.EndsWith("002") && m.name != "mp01002")))
            map.appearPointOnNormalMode = map.appearPointOnHardMode = points;
        return maps;
    }

    /// <summary>ボス ch01 とスペシャルで代わりに出る ch01_blue: 体力 30、倒れると play_event 99 (ステージクリア) のモーション 1</summary>
    static ObjectData[] StageBosses()
    {
        // stand is motion 0, the only one with a hurt box. down is motion 1, which loops and
        // carries play_event 99. Both bosses get the same stand and down.
        var stand = Motion(1, 60);
        stand.hit_enable = true;
        stand.damage_enable = 1;
        stand.hitPivotY = stand.hitSizeY = 2;
        stand.hitSizeX = 1;
        var down = Motion(1, 60);
        down.play_event = 99;
        var bosses = new[] { Preset("ch01", ObjectData.ObjectType.None, stand, down), Preset("ch01_blue", ObjectData.ObjectType.None, stand, down) };
        foreach (var boss in bosses)
        {
            boss.life = 30;
            boss.dead_motion = 1;
        }
        return bosses;
    }
}
