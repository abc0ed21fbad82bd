/*
 * Assembles the stage scene. It first names the physics layers, then builds the camera, the stage
 * manager with its map list, and the object manager with its pooled KoumajouObject prefab. Next
 * come the GameManager, the pause and tutorial windows, the player and the scenario manager, and
 * finally all of them, the remaining windows and the shared channels are handed to the
 * GameManager. The isSpecial flag picks Reimu with ReimuSubWeapons or Sakuya with SubWeapons.
 * BuildInterface and Digits build the HUD and its number displays.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using SceneLoader = UnityEngine.SceneManagement.SceneManager;

public static partial class GameSetup
{
    /// <summary>
    /// This parameterless form is used for scene registration and always builds the Sakuya version.
    /// </summary>
    static void BuildInGameScene() => BuildInGameScene(false);

    /// <summary>
    /// ステージ: GameManager とマネージャー、StageManager (+MapMaker)、カメラ、ObjectManager (+プール)、HUD、
    /// プレイヤー (咲夜、スペシャルでは霊夢) と、リザルト・武器選択・ポーズ・ゲームオーバー・チュートリアルのウィンドウ
    /// </summary>
    static void BuildInGameScene(bool isSpecial)
    {
        // Layers are named first because later steps look them up by name: the enemy prefab, the
        // player layer and its masks, and the map platforms.
        LayerMask.SetLayerName(8, "Player");
        LayerMask.SetLayerName(9, "Enemy");
        LayerMask.SetLayerName(10, "Platform");
        LayerMask.SetLayerName(11, "Invisible");

        var canvas = UINode("InGameCanvas");
        canvas.AddComponent<Canvas>();
        // The same container instance goes to the player, the weapon selection window and the HUD.
        var subWeapons = isSpecial ? ReimuSubWeapons : SubWeapons;

        var cameraObject = Node("CameraManager");
        // The camera component lives on the CameraManager object and is its only camera.
        var camera = cameraObject.AddComponent<CameraManager>()
            .SetField("cameras", new[] { cameraObject.AddComponent<Camera>() })
            .SetField("cameraPresets", CameraPresets());

        var stageObject = Node("StageManager");
        stageObject.AddComponent<MapMaker>();
        // mapData is the stage maps passed through StageEndMaps, followed by ModeMaps. m_Block
        // gets six inactive children of this object, Block_0 to Block_5.
        var stage = stageObject.AddComponent<StageManager>()
            .SetField("mapData", StageEndMaps(Maps()).Concat(ModeMaps()))
            .SetField("directionalLight", Node("DirectionalLight").AddComponent<Light>())
            .SetField("optionData", ConfigData)
            .SetField("scenarioEventChannelSO", ScenarioChannel)
            .SetField("jumpMapEventChannelForMapJumper", JumpMapChannel)
            .SetField("interfaceEventChannel", InterfaceChannel)
            .SetField("m_Camera", camera)
            .SetField("m_MapRoot", Node("MapRoot").transform)
            .SetField("m_Block", Enumerable.Range(0, 6).Select(i => Node("Block_" + i, stageObject.transform, false)));

        BuildObjectManager();
        Node("FPSManager").AddComponent<FPSManager>();

        var gameObject = Node("GameManager");
        // The GameManager must exist before the pause and tutorial windows, because both builders
        // receive it.
        var game = gameObject.AddComponent<GameManager>();
        var pause = BuildPauseWindow(canvas.transform, game);
        // The tutorial takes the pause window, so pause is built first. The tutorial is built
        // before the player, which stores it in m_Tutorial.
        var tutorial = BuildTutorial(canvas.transform, game, pause);
        if (isSpecial)
            BuildPlayer<Reimu>(typeof(ReimuMotion), subWeapons, tutorial);
        else
            BuildPlayer<Sakuya>(typeof(SakuyaMotion), subWeapons, tutorial);

        // ScenarioManager は GameManager の子 (親の GameManager を読む)
        var scenario = BuildScenarioManager(canvas.transform);
        scenario.transform.SetParent(gameObject.transform);
        scenario.m_Camera = camera;

        // Set directly; BuildBossRushScene sets m_isBossRush only after this method returns.
        game.m_isSpecial = isSpecial;
        // The result, weapon-selection, HUD and game-over windows are built inside this chain. The
        // pause action is the InGame/Pause action of the shared input asset, wrapped in a
        // reference.
        game.SetField("m_Camera", camera)
            .SetField("currentStageName", NextMapName)
            .SetField("stageManager", stage)
            .SetField("scenarioManager", scenario)
            .SetField("resultManager", BuildResultWindow(canvas.transform))
            .SetField("subWeaponManager", BuildWeaponSelection(canvas.transform, subWeapons))
            .SetField("inGameInterface", BuildInterface(canvas.transform, subWeapons))
            .SetField("pauseWindow", pause)
            .SetField("gameOverManager", BuildGameOver(canvas.transform))
            .SetField("pauseActionRef", InputActionReference.Create(InputActions.FindAction("InGame/Pause")))
            .SetField("scenarioEventChannel", ScenarioChannel)
            .SetField("jumpMapEventChannel", JumpMapChannel)
            .SetField("playerDieEventChannel", PlayerDieChannel)
            .SetField("stageClearEventChannel", StageClearChannel)
            .SetField("configData", ConfigData)
            .SetField("achievement", Achievement);
    }

    /// <summary>ObjectManager (常駐) と KoumajouObject のプール</summary>
    static void BuildObjectManager()
    {
        // The prefab goes on the Enemy layer, which is one reason the layers must already be
        // named.
        var prefab = SceneLoader.CreatePrefab("KoumajouObject", go =>
        {
            go.layer = LayerMask.NameToLayer("Enemy");
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<KoumajouObject>()
                .SetField("scenarioEventChannel", ScenarioChannel)
                .SetField("stageClearEventChannel", StageClearChannel);
        });
        // The pool asset keeps the prefab's KoumajouObject component. objectData lists stage
        // objects, then sub-weapon objects, one tutorial item and the stage bosses, in that order.
        // The materials are effect_0 to effect_3.
        Node("ObjectManager").AddComponent<ObjectManager>()
            .SetField("pool", Asset<KoumajouObjectPoolSO>("KoumajouObjectPool").SetField("prefab", prefab.GetComponent<KoumajouObject>()))
            .SetField("objectData", StageObjects().Concat(SubWeaponObjects()).Append(TutorialItem()).Concat(StageBosses()))
            .SetField("slowMagicEventChannel", SlowMagicChannel)
            .SetField("pauseEventChannel", PauseChannel)
            .SetField("materials", Enumerable.Range(0, 4).Select(i => new Material { name = "effect_" + i }))
            .SetField("whiteMaterial", new Material { name = "white" })
            .SetField("SpecialHit", Clip("special_hit"))
            .SetField("achievement", Achievement);
    }

    /// <summary>プレイヤー (咲夜か霊夢): 足元が原点、子の Model に絵、AfterImage に残像。絵と声は名前から</summary>
    static void BuildPlayer<T>(System.Type motions, SubWeaponContainer subWeapons, TutorialManager tutorial) where T : Player
    {
        // prefix is the lower-cased class name, sakuya or reimu, and starts every sprite and voice
        // clip name.
        var prefix = typeof(T).Name.ToLower();
        var go = Node(typeof(T).Name);
        go.layer = LayerMask.NameToLayer("Player");
        // The sprite renderer sits on the Model child, not on the root that holds the collider and
        // the Player component.
        var model = Node("Model", go.transform);
        var renderer = model.AddComponent<SpriteRenderer>();
        renderer.material = new Material { name = "sprite" };
        var voice = go.AddComponent<VoicePlayer>();
        // Every non-public instance field of VoicePlayer whose type is AudioClip[] gets a one-clip
        // array. A field F receives a clip named prefix_F, for example sakuya_F.
        foreach (var field in typeof(VoicePlayer).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Where(f => f.FieldType == typeof(AudioClip[])))
            field.SetValue(voice, new[] { Clip(prefix + "_" + field.Name) });

        // モーション番号の順 (霊夢の Null = -1 は除く)
        var sprites = System.Enum.GetValues(motions).Cast<int>().Where(m => m >= 0).OrderBy(m => m)
            .SelectMany(m => new[] { $"{prefix}_{System.Enum.GetName(motions, m)}_0", $"{prefix}_{System.Enum.GetName(motions, m)}_1" });
        // characterSprites holds two names per motion value, prefix_Name_0 then prefix_Name_1.
        // When the values run 0, 1, 2 with no gaps, motion m sits at indices 2m and 2m+1. The
        // layer masks come from GetMask as ints and are cast to LayerMask. The sound effects are
        // in the order damage, fire1, pl_down.
        go.AddComponent<T>()
            .SetField("selectedSubWeapons", subWeapons)
            .SetField("playerActionAsset", InputActions)
            .SetField("materialForFlickering", new Material { name = "flickering" })
            .SetField("model", model.transform)
            .SetField("characterSpriteRenderers", new[] { renderer })
            .SetField("characterSprites", sprites.Select(name => Sprite.Blank(name)))
            .SetField("platformLayerMask", (LayerMask)LayerMask.GetMask("Platform"))
            .SetField("enemyLayerMask", (LayerMask)LayerMask.GetMask("Enemy"))
            .SetField("afterImageEffect", Node("AfterImage", go.transform).AddComponent<AfterImageEffect>())
            .SetField("characterCollider", go.AddComponent<BoxCollider2D>())
            .SetField("voicePlayer", voice)
            .SetField("soundEffects", new[] { Clip("damage"), Clip("fire1"), Clip("pl_down") })
            .SetField("optionData", ConfigData)
            .SetField("achievement", Achievement)
            .SetField("inGameInterfaceEvent", InterfaceChannel)
            .SetField("slowMagicEventChannel", SlowMagicChannel)
            .SetField("playerDieEventChannel", PlayerDieChannel)
            .SetField("pauseEventChannel", PauseChannel)
            .SetField("lockPlayerControlEventChannel", LockPlayerControlChannel)
            .SetField("playerInvisibleEventChannel", PlayerInvisibleChannel)
            .SetField("m_Tutorial", tutorial);
    }

    /// <summary>HUD: 体力・サブゲージのバー、残機・ソウル・スコア・ハイスコアの数字、サブウェポンの輪、ボスの体力</summary>
    static InGameInterface BuildInterface(Transform canvas, SubWeaponContainer subWeapons)
    {
        // hud holds the player readouts, and the boss panel starts inactive.
        var go = UINode("InGameInterface", canvas);
        var hud = UINode("PlayerInterface", go.transform);
        var boss = UINode("BossInterface", go.transform, false);
        // Four slots, each a SubWeaponSlot with its own icon Image.
        var slots = Enumerable.Range(0, 4).Select(i =>
        {
            var slot = UINode("SubWeaponSlot", hud.transform);
            return slot.AddComponent<SubWeaponSlot>().SetField("icon", Image("SubWeaponIcon", slot.transform));
        }).ToArray();

        // Stock shows 2 digits, soul 3, and score and high score 9 each, all with the default
        // fillZero. The boss portraits are boss_0 to boss_9.
        return go.AddComponent<InGameInterface>()
            .SetField("interfaceGameObejct", hud)
            .SetField("HPRedBar", Image("HPRedBar", hud.transform, "HPRedBar"))
            .SetField("HPBar", Image("HPBar", hud.transform, "HPBar"))
            .SetField("subGaugeBar", Image("SubGaugeBar", hud.transform, "SubGaugeBar"))
            .SetField("bossInterfaceGameObject", boss)
            .SetField("bossPortaitImage", Image("BossPortrait", boss.transform))
            .SetField("bossHpBar", Image("BossHPBar", boss.transform, "BossHPBar"))
            .SetField("bossPortraiSprites", Sprites("boss_", 10))
            .SetField("subweapons", subWeapons)
            .SetField("subWeaponSlots", slots)
            .SetField("stockDigit", Digits("Stock", hud.transform, 2))
            .SetField("soulDigit", Digits("Soul", hud.transform, 3))
            .SetField("scoreDigit", Digits("Score", hud.transform, 9))
            .SetField("highScoreDigit", Digits("HighScore", hud.transform, 9))
            .SetField("subweaponChangeSound", Clip("subweapon_change"))
            .SetField("inGameInterfaceEvent", InterfaceChannel);
    }

    /// <summary>数字画像 num_0~9 の ImageDigits (count 桁、fillZero なら上の桁の0も出す)</summary>
    static ImageDigits Digits(string name, Transform parent, int count, bool fillZero = false)
    {
        // The holder gets count child Images, all named after the holder. Because Sprites gives
        // num_0 to num_9, the index into digitSprites equals the digit value.
        var holder = UINode(name, parent);
        return holder.AddComponent<ImageDigits>()
            .SetField("digitSprites", Sprites("num_", 10))
            .SetField("digitImages", Enumerable.Range(0, count).Select(i => Image(name, holder.transform)))
            .SetField("fillZero", fillZero);
    }
}
