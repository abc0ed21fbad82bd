/*
 * Builds the map data for the prologue and stages 1 to 9, plus the camera presets. Map creates one
 * prefab of four platform boxes and one MapData asset with fixed start, camera, lighting and
 * effect settings. It adds a single jump point when a next map is given and stores the given BGM
 * and scenario numbers. Maps fills a nineteen-slot array, then replaces the spawn points of the
 * prologue and the first stage map.
 */
using UnityEngine;
using SceneLoader = UnityEngine.SceneManagement.SceneManager;

public static partial class GameSetup
{
    /// <summary>
    /// マップ: 新しいゲームのプロローグ mp00000a (→ mp01001) と、各ステージ N の mp0N001 (→ mp0N002)、mp0N002。
    /// シナリオ: mp00000a は 1 (会話)、mp01001 は 2 (ステージ名)、mp01002 は 3 (会話のあと jump_map でボス部屋 mp01003、StageEndSetup)。
    /// どれも同じ形: 幅120の床、両端の壁、足場 (x 25~35, 高さ6)、水場 (x 60~75)、右端に次のマップへのジャンプ地点
    /// </summary>
    static MapData[] Maps()
    {
        // 19 slots: the prologue at index 0 plus two maps for each of stages 1 to 9, at indices
        // 2s-1 and 2s. For example, stage 9 uses 17 and 18.
        var maps = new MapData[19];
        maps[0] = Map("mp00000a", 1, "mp01001", 1);
        // A single appear-point object is now shared by both modes, replacing the two separate
        // ones Map created.
        maps[0].appearPointOnNormalMode = maps[0].appearPointOnHardMode = TutorialItems((1, 50, 8));  // 跳んで取る説明アイテム (移動とジャンプ)
        for (int stage = 1; stage <= 9; stage++)
        {
            // Only stage 1 has scenarios: 2 on its first map and 3 on its second; every other
            // stage uses 0. For example, stage 3 puts mp03001 at index 5.
            maps[stage * 2 - 1] = Map($"mp0{stage}001", stage, $"mp0{stage}002", stage == 1 ? 2 : 0);
            // next is null here, so this map gets no jump point.
            maps[stage * 2] = Map($"mp0{stage}002", stage, null, stage == 1 ? 3 : 0);
        }
        // Index 1 is mp01001.
        maps[1].appearPointOnNormalMode = maps[1].appearPointOnHardMode = StageOneObjects();  // 敵、体力のアイテム、即死点
        return maps;
    }

    static MapData Map(string name, int bgm, string next, int scenario)
    {
        // マップのモデル: Platform の箱 (StageManager.GetStage がインスタンス名の 2~3 文字目をステージ番号として読む)
        var model = SceneLoader.CreatePrefab(name, go =>
        {
            // Floor: centre (60, -5) with size 120x10, so its top is at y 0 and it spans x 0 to
            // 120.
            Platform(go, new Vector2(60, -5), new Vector2(120, 10));
            // The left wall spans x -10 to 0 and y -5 to 65.
            Platform(go, new Vector2(-5, 30), new Vector2(10, 70));
            // The right wall spans x 120 to 130 at the same height.
            Platform(go, new Vector2(125, 30), new Vector2(10, 70));
            // The ledge spans x 25 to 35, with its top at y 6.
            Platform(go, new Vector2(30, 5.5f), new Vector2(10, 1));
        });

        var map = Asset<MapData>(name);
        map.initialPlayerPos = new Vector3(5, 0, 0);
        map.initialFacing = PlayerFacing.Right;
        map.initialCameraPos = new Vector3(20, 0, 0);
        // The jump area runs from x 114 to the right wall at 120, up to y 10. The arrival position
        // and camera match this map's own initial values.
        map.jumpPoints = next == null ? new JumpPoint[0] : new[]
        {
            new JumpPoint(next) { pos = new Vector3(5, 0, 0), cameraPos = new Vector3(20, 0, 0), areaPointA = new Vector2(114, 0), areaPointB = new Vector2(120, 10) },
        };
        map.appearPointOnNormalMode = new AppearPoint(0);
        map.appearPointOnHardMode = new AppearPoint(0);
        map.effectPoints = new[] { new EffectPoint { areaPointA = new Vector2(60, 0), areaPointB = new Vector2(75, 8) } };
        map.mapModel = new MapModel { model = model };
        map.lightData = new LightData { sunDirection = new Vector3(0, -1, 1), sunColor = Color.white, pointLights = new LightData.PointLightData[0], spotLights = new LightData.SpotLightData[0] };
        map.cameraAreaData = new[] { new CameraArea { startPos = new Vector2(20, -10), endPos = new Vector2(100, 60) } };
        map.scenarioID = scenario;
        map.bossID = -1;
        map.bgmID = bgm;
        map.bgmVolume = 255;
        return map;
    }

    /// <summary>
    /// Each platform is a 3D BoxCollider on the Platform layer, 20 units deep in z.
    /// </summary>
    static void Platform(GameObject map, Vector2 center, Vector2 size)
    {
        var box = Node("Platform", map.transform).AddComponent<BoxCollider>();
        box.gameObject.layer = LayerMask.NameToLayer("Platform");
        box.transform.localPosition = center;
        box.size = new Vector3(size.x, size.y, 20);
    }

    /// <summary>カメラのプリセット (Resources/CameraPresets の INI)</summary>
    static CameraPresets CameraPresets()
    {
        // LoadData runs at once, so the presets are parsed from the text asset before the camera
        // manager receives them.
        var presets = Asset<CameraPresets>("CameraPresets").SetField("data", Resources.Load<TextAsset>("CameraPresets"));
        presets.LoadData();
        return presets;
    }
}
