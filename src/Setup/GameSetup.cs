/*
 * Creates run-time assets and scene objects in place of editor-made content. Boot fills the static
 * shared assets once, registers each scene builder under the name it is loaded by, and then starts
 * loading the boot scene. The builders read the shared properties when they run, so
 * CreateSharedAssets has to come first. The helpers create named ScriptableObjects and
 * GameObjects, put UI components on RectTransform nodes, and make named sprites and clips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using SceneLoader = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// ゲームの起動 (Unity のエディタが作るシーン・プレハブ・アセットの代わり)。
/// 共有アセットは一度だけ作って各シーンに渡す。シーンは読み込む名前で登録する (ビルド設定の代わり)。
/// </summary>
public static partial class GameSetup
{
    /// <summary>
    /// The same constant serves the registration and the first load, so the two names match.
    /// </summary>
    public const string BootSceneName = "Boot";

    #region Shared Assets
    /// <summary>
    /// Set only in CreateSharedAssets, so it is null until Boot runs.
    /// </summary>
    public static ConfigData ConfigData { get; private set; }
    public static StringVariable NextMapName { get; private set; }
    public static Achievement Achievement { get; private set; }
    public static InputActionAsset InputActions { get; private set; }
    public static AudioMixer Mixer { get; private set; }

    // イベントチャンネル (受け手は自分の OnEnable/OnDisable で購読する)
    public static ScenarioEventChannelSO ScenarioChannel { get; private set; }
    public static JumpPointEventChannelSO JumpMapChannel { get; private set; }
    public static InGameInterfaceEventChannelSO InterfaceChannel { get; private set; }
    public static BoolEventChannelSO PauseChannel { get; private set; }
    public static BoolEventChannelSO PlayerDieChannel { get; private set; }
    public static BoolEventChannelSO LockPlayerControlChannel { get; private set; }
    public static BoolEventChannelSO PlayerInvisibleChannel { get; private set; }
    public static IntEventChannelSO SlowMagicChannel { get; private set; }
    public static VoidEventChannelSO StageClearChannel { get; private set; }
    public static BackgroundMusicEventChannelSO BgmChannel { get; private set; }
    #endregion

    /// <summary>共有アセットを作り、シーンを登録して起動シーンを読み込む</summary>
    public static void Boot()
    {
        CreateSharedAssets();
        SceneLoader.Register(BootSceneName, BuildBootScene);
        SceneLoader.Register("Opening", BuildOpeningScene);
        SceneLoader.Register("Title", BuildTitleScene);
        SceneLoader.Register("Movie", BuildMovieScene);
        SceneLoader.Register("InGame", BuildInGameScene);
        // Both endings share BuildEndingScene and differ only in the argument passed.
        SceneLoader.Register("EndingA", () => BuildEndingScene(99));
        SceneLoader.Register("EndingB", () => BuildEndingScene(200));
        SceneLoader.Register("Special", BuildSpecialScene);
        SceneLoader.Register("BossRush", BuildBossRushScene);
        // The load starts only after every builder above is registered.
        SceneLoader.LoadSceneAsync(BootSceneName);
    }

    static void CreateSharedAssets()
    {
        ConfigData = Asset<ConfigData>("ConfigData");
        NextMapName = Asset<StringVariable>("NextMapName");
        // Achievement gets its goals at creation, before any scene reads it.
        Achievement = Asset<Achievement>("Achievement").SetField("goals", AchievementGoals);
        // A new PlayerControls is created only for its action asset, which the scene builders then
        // share.
        InputActions = new PlayerControls().asset;
        Mixer = Asset<AudioMixer>("AudioMixer");

        ScenarioChannel = Asset<ScenarioEventChannelSO>("ScenarioChannel");
        JumpMapChannel = Asset<JumpPointEventChannelSO>("JumpMapChannel");
        InterfaceChannel = Asset<InGameInterfaceEventChannelSO>("InGameInterfaceChannel");
        PauseChannel = Asset<BoolEventChannelSO>("PauseChannel");
        PlayerDieChannel = Asset<BoolEventChannelSO>("PlayerDieChannel");
        LockPlayerControlChannel = Asset<BoolEventChannelSO>("LockPlayerControlChannel");
        PlayerInvisibleChannel = Asset<BoolEventChannelSO>("PlayerInvisibleChannel");
        SlowMagicChannel = Asset<IntEventChannelSO>("SlowMagicChannel");
        StageClearChannel = Asset<VoidEventChannelSO>("StageClearChannel");
        BgmChannel = Asset<BackgroundMusicEventChannelSO>("BgmChannel");
        // Runs last, after every shared asset above has been assigned.
        CreateSubWeapons();
    }

    #region Helpers
    public static T Asset<T>(string name) where T : ScriptableObject
    {
        // Every call makes a distinct instance, and two calls with the same name give two
        // unrelated assets. Shared ones must therefore come from the properties above.
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// Node makes a plain GameObject with a Transform, while UINode below adds a RectTransform for
    /// canvas layout.
    /// </summary>
    public static GameObject Node(string name, Transform parent = null, bool active = true) => Place(new GameObject(name), parent, active);

    public static GameObject UINode(string name, Transform parent = null, bool active = true) =>
        Place(new GameObject(name, typeof(RectTransform)), parent, active);

    static GameObject Place(GameObject go, Transform parent, bool active)
    {
        // With worldPositionStays false, the local position, rotation and scale are kept as set.
        // Without a parent, the object stays at the scene root.
        if (parent != null) go.transform.SetParent(parent, false);
        // Activation is applied after parenting, so passing false leaves the object inactive under
        // its parent.
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        // Graphic, Selectable and TMP_Text components go on a RectTransform node and all others on
        // a plain node. For example, Add<Image> and Add<Button> give UI nodes, but
        // Add<VideoPlayer> does not.
        var go = typeof(Graphic).IsAssignableFrom(typeof(T)) || typeof(Selectable).IsAssignableFrom(typeof(T))
            || typeof(TMPro.TMP_Text).IsAssignableFrom(typeof(T)) ? UINode(name, parent, active) : Node(name, parent, active);
        return go.AddComponent<T>();
    }

    public static Image Image(string name, Transform parent, string sprite = null, bool active = true)
    {
        var image = Add<Image>(name, parent, active);
        // A null sprite name leaves the Image without a sprite.
        if (sprite != null) image.sprite = Sprite.Blank(sprite);
        return image;
    }

    public static TMPro.TextMeshProUGUI Text(string name, Transform parent, string text = "", bool active = true)
    {
        var label = Add<TMPro.TextMeshProUGUI>(name, parent, active);
        label.text = text;
        return label;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        var button = Add<Button>(name, parent, active);
        // The button's background Image is added to the same object and uses the button's name as
        // its sprite name.
        button.gameObject.AddComponent<Image>().sprite = Sprite.Blank(name);
        // A null onClick leaves the button without listeners.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Length defaults to 1; SoundEffects passes 0.5.
    /// </summary>
    public static AudioClip Clip(string name, float length = 1f) => AudioClip.Blank(name, length);

    /// <summary>prefix + 番号 (first から) の名前の絵 count 枚</summary>
    public static Sprite[] Sprites(string prefix, int count, int first = 0)
    {
        var sprites = new Sprite[count];
        // Each name is the prefix plus first + i. For example, Sprites("num_", 10) gives num_0 to
        // num_9, and Sprites("bossrush_course_", 8, 1) gives bossrush_course_1 to
        // bossrush_course_8.
        for (int i = 0; i < count; i++) sprites[i] = Sprite.Blank(prefix + (first + i));
        return sprites;
    }
    #endregion
}
