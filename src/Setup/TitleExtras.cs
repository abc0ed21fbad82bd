/*
 * Holds the tables for the gallery screens and builds the title's challenge and collection
 * windows, plus the movie-playback scene. AchievementGoals has 44 goals read by position against
 * AchivementName. MusicRoomTracks, the 14 GalleryCharacters and the 30 MovieGallery entries each
 * become one button. BuildCollectionSelectUI builds the music, character and movie windows and
 * hands them to a CollectionSelectUI that opens them. Every table is read by position, so moving
 * an entry changes which goal, track, portrait or button it belongs to.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameSetup
{
    /// <summary>実績ごとの目標値 (AchivementName 順)。加算する実績は合計、isVicoryCheck の実績は埋める枠の数</summary>
    static readonly int[] AchievementGoals =
    {
        1, 1, 1, 1, 1, 1, 1, 1, 1, 1,           // ステージ 1~9 クリア, 9: mp09002 突破
        1000, 300, 1, 1000000, 8, 1, 1, 1, 1, 1, // 10: ソウル, 11: 撃破数, 12: ゲームオーバー, 13: スコア, 14: 1UP (ステージ枠), 15~: ノーミス
        1, 1, 1, 1, 1, 8, 1, 1, 6, 1,           // 25: ハードのステージ枠, 28: ob99001~6
        1, 30, 1, 60, 1, 1, 1, 1, 1, 1,         // 31: 回復アイテム, 33: プライベートスクウェア秒数
        1, 50, 1, 5,                            // 41: 人形の撃破数, 43: 妖精の種類 (枠)
    };

    /// <summary>ミュージックルームの曲 (BGM 番号)</summary>
    static readonly int[] MusicRoomTracks = { 0, 1, 2, 21, 22, 32 };

    /// <summary>キャラクターギャラリーの 14 人 (Character 表のキー)</summary>
    static readonly string[] GalleryCharacters =
    {
        "SAKUYA", "MEILING", "FAIRY_MAID", "CIRNO", "DAIYOUSEI", "RUMIA", "KOAKUMA",
        "PATCHOULI", "MARISA", "ALICE", "SUIKA", "FLANDRE", "REMILIA", "REIMU",
    };

    /// <summary>動画ギャラリーのボタン 30 個 (2 行 × 15): 動画のシーン名か、シナリオを再生するマップ名</summary>
    static readonly string[] MovieGallery =
    {
        "Opening", "mp00000a", "mp01002", "mp03001", "mp03002", "mp02001", "mp05001", "mp05002",
        "mp06001", "mp08001", "mp08002", "EndingA", "mp09001", "mp09002", "EndingB",
        "mp01001", "mp02001", "mp02002", "mp04001", "mp04002", "mp03002", "mp06001", "mp07001",
        "mp07002", "mp08001", "mp08002", "mp09001", "mp09002", "mp06002", "mp05002",
    };

    /// <summary>動画ギャラリーのシナリオ再生: InGame と同じ作りで、GameManager と StageManager を動画モードに</summary>
    static void BuildMovieScene()
    {
        // BuildInGameScene must run first, because the two FindObjectOfType calls fetch the
        // GameManager and StageManager it created and switch both into movie mode.
        BuildInGameScene();
        UnityEngine.Object.FindObjectOfType<GameManager>().m_isPlayingMovie = true;
        UnityEngine.Object.FindObjectOfType<StageManager>().m_isPlayingMovie = true;
    }

    /// <summary>チャレンジ: 実績の名前と解除済みかどうか</summary>
    static WindowUI BuildChallengeWindow(Transform canvas)
    {
        var go = UINode("ChallengeWindow", canvas, false);
        Image("Background", go.transform, "challenge_bg");
        var texts = TextTables(go.transform);
        // One mark is made per AchivementName entry, in declaration order. Each is labelled with
        // the enum name as its Achievement table key.
        var marks = Enum.GetNames(typeof(AchivementName)).Select(name =>
        {
            var mark = Image(name, go.transform);
            Label("Name", mark.transform, texts, name, TextManager.Category.Achievement);
            return mark;
        });
        return go.AddComponent<ChallengeWindow>()
            .SetField("marks", marks)
            .SetField("unlockedSprite", Sprite.Blank("unlocked"))
            .SetField("lockedSprite", Sprite.Blank("locked"))
            .SetField("cancelSound", Clip("cancel"));
    }

    /// <summary>コレクション: [BGM, Character, Movie, Back] を選んで各ウィンドウを開く</summary>
    static WindowUI BuildCollectionSelectUI(Transform canvas)
    {
        var go = UINode("CollectionSelectUI", canvas, false);
        var contents = UINode("Contents", go.transform, false);
        // names sets the order of both the option images and the sprite pairs. stageSprites holds
        // the plain sprite and then the _on sprite for each name, so Movie, at index 2, uses
        // sprites 4 and 5.
        var names = new[] { "BGM", "Character", "Movie", "Back" };
        return go.AddComponent<CollectionSelectUI>()
            .SetField("contentsHolder", contents)
            .SetField("stageTextImage", names.Select(name => Image(name, contents.transform)))
            .SetField("stageSprites", names.SelectMany(name => new[] { Sprite.Blank("collection_" + name), Sprite.Blank("collection_" + name + "_on") }))
            .SetField("bgmUI", BuildCollectionBGM(canvas))
            .SetField("characterUI", BuildCollectionCharacter(canvas))
            .SetField("movieUI", BuildCollectionMovie(canvas))
            .SetField("cursorSound", Clip("cursor"))
            .SetField("decideSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"));
    }

    /// <summary>ミュージックルーム: 曲のボタンの縦リスト (UIScrolling)</summary>
    static WindowUI BuildCollectionBGM(Transform canvas)
    {
        var go = UINode("CollectionBGM", canvas, false);
        var background = Image("Background", go.transform, "collection_bgm_bg");
        // The track list scrolls only vertically. Its content is the layout node, so buttons stack
        // in the order they are added.
        var scrollRect = Add<ScrollRect>("Tracks", go.transform);
        var content = UINode("Content", scrollRect.transform);
        content.AddComponent<VerticalLayoutGroup>();
        scrollRect.content = (RectTransform)content.transform;
        scrollRect.horizontal = false;

        var texts = TextTables(go.transform);
        var buttons = MusicRoomTracks.Select(id =>
        {
            // Buttons start with no listener. The BGMButton added here plays its bgmID, and the
            // button name doubles as the Bgm table key, so track 21 uses BGM_21.
            var button = Button("BGM_" + id.ToString("00"), content.transform, null);
            button.onClick.AddListener(button.gameObject.AddComponent<BGMButton>().SetField("bgmID", id).PlayBGM);
            Label("Title", button.transform, texts, button.name, TextManager.Category.Bgm);
            return button;
        }).ToArray();

        // Four tracks show at once. The curve runs straight from (0,0) to (1,1) with slope 1 at
        // both keys, which gives linear movement.
        var scroll = scrollRect.gameObject.AddComponent<UIScrolling>()
            .SetField("scrollRect", scrollRect)
            .SetField("arrows", new[] { Arrow("ArrowUp", go.transform, ArrowOnScroll.Direction.Up), Arrow("ArrowDown", go.transform, ArrowOnScroll.Direction.Down) })
            .SetField("countOfItemsOnScreen", 4)
            .SetField("movementCurve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)));

        return go.AddComponent<CollectionBGM>()
            .SetField("backgroundObject", background.gameObject)
            .SetField("buttons", buttons)
            .SetField("m_Scroll", scroll)
            .SetField("cursorSound", Clip("cursor"))
            .SetField("decideSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"));
    }

    /// <summary>
    /// The arrow's sprite key is its own name.
    /// </summary>
    static ArrowOnScroll Arrow(string name, Transform parent, ArrowOnScroll.Direction direction) =>
        Image(name, parent, name).gameObject.AddComponent<ArrowOnScroll>().SetField("direction", direction);

    /// <summary>キャラクター: 14 人のアイコン (7 列) と、選んだ人の立ち絵・名前・紹介。進行度で解放</summary>
    static WindowUI BuildCollectionCharacter(Transform canvas)
    {
        var go = UINode("CollectionCharacter", canvas, false);
        var background = Image("Background", go.transform, "collection_character_bg");
        var grid = Add<GridLayoutGroup>("Icons", go.transform);
        grid.constraintCount = 7;

        var texts = TextTables(go.transform);
        // Icons, portraits and descriptions are built from the same GalleryCharacters array, so
        // index i in each refers to the same character. The portrait sprite is chara_ plus the
        // key, and the profile key appends _DESC.
        var buttons = GalleryCharacters.Select(name => Button("Icon_" + name, grid.transform, null)).ToArray();
        var portraits = GalleryCharacters.Select(name => Image("Portrait", go.transform, "chara_" + name)).ToArray();
        var descriptions = GalleryCharacters.Select(name =>
        {
            var description = UINode("Description", go.transform);
            Label("Name", description.transform, texts, name, TextManager.Category.Character);
            Label("Profile", description.transform, texts, name + "_DESC", TextManager.Category.Character);
            return description;
        }).ToArray();

        return go.AddComponent<CollectionCharacter>()
            .SetField("backgroundObject", background.gameObject)
            .SetField("buttons", buttons)
            .SetField("grid", grid)
            .SetField("m_Portrait", portraits)
            .SetField("m_Description", descriptions)
            .SetField("cursorSound", Clip("cursor"))
            .SetField("decideSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"));
    }

    /// <summary>動画: 2 行 × 15 のボタンを 5 列ずつ 3 ページに (UIPageScrolling)。進行度で解放</summary>
    static WindowUI BuildCollectionMovie(Transform canvas)
    {
        var go = UINode("CollectionMovie", canvas, false);
        var background = Image("Background", go.transform, "collection_movie_bg");
        var scrollRect = Add<ScrollRect>("Pages", go.transform);
        var content = UINode("Content", scrollRect.transform);
        content.AddComponent<HorizontalLayoutGroup>();
        scrollRect.content = (RectTransform)content.transform;
        scrollRect.vertical = false;
        // Three pages sit in a horizontal layout that scrolls only sideways.
        var pages = Enumerable.Range(0, 3).Select(i => UINode("Page" + i, content.transform).transform).ToArray();

        var movie = go.AddComponent<CollectionMovie>();
        // Button i goes to page i % 15 / 5, so each page takes five buttons from the first row and
        // five from the second. For example, i 7 gives 7 / 5 = page 1, and i 22 gives 22 % 15 = 7,
        // also page 1. Each click passes that button's own scene or map name.
        var buttons = MovieGallery.Select((name, i) => Button("movie_" + i.ToString("00"), pages[i % 15 / 5], () => movie.PlayMovie(name)));

        var arrows = new[] { Arrow("ArrowLeft", go.transform, ArrowOnScroll.Direction.Left), Arrow("ArrowRight", go.transform, ArrowOnScroll.Direction.Right) };
        foreach (var arrow in arrows) scrollRect.onValueChanged.AddListener(arrow.OnValueChanged);  // インスペクターでつなぐ分
        // The same two arrows listen to scroll changes and are also given to UIPageScrolling.
        var scroll = scrollRect.gameObject.AddComponent<UIPageScrolling>()
            .SetField("scrollRect", scrollRect)
            .SetField("isHorizontal", true)
            .SetField("arrows", arrows);

        // nextMapNameContainer receives the same NextMapName the title and stage select get.
        return movie
            .SetField("backgroundObject", background.gameObject)
            .SetField("buttons", buttons)
            .SetField("m_Scroll", scroll)
            .SetField("nextMapNameContainer", NextMapName)
            .SetField("m_DisabledSprite", Sprite.Blank("movie_locked"))
            .SetField("cursorSound", Clip("cursor"))
            .SetField("decideSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"));
    }
}
