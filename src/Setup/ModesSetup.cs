/*
 * Builds the tutorial: a window of twelve pages with key displays, a tutorial map, and the pickup
 * item that opens a page when touched. It also places the tutorial map ahead of the boss-rush maps
 * and defines the special-mode scene. A page number ties these parts together. TutorialItems turns
 * each page in TutorialItemPages into an item whose motion is the page minus one. TutorialItem's
 * motion i then opens page i + 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class GameSetup
{
    // チュートリアルのマップに置く説明アイテムのページ (続きの 2, 5, 8, 9, 11 は TutorialManager がつなぐ)
    static readonly int[] TutorialItemPages = { 1, 3, 4, 6, 7, 10, 12 };

    /// <summary>
    /// チュートリアル: 説明ページ 1~12 (文字テーブル Tutorial の文) のウィンドウ。keys[0] はウィンドウの「次へ」(決定キー)、
    /// keys[1..10] は操作を説明するページ (1 と 4 以外) のいまのキー
    /// </summary>
    static TutorialManager BuildTutorial(Transform canvas, GameManager game, PauseWindow pause)
    {
        var window = UINode("TutorialWindow", canvas, false).transform;
        var texts = TextTables(window);
        ConfigKey Key(Transform parent, string name = "Key")
        {
            var key = UINode(name, parent).AddComponent<ConfigKey>();
            return key.SetField("keyImg", Image(name, key.transform)).SetField("keyTxt", Text(name, key.transform));
        }
        var keys = new List<ConfigKey> { Key(window, "NextKey") };
        // Select is deferred, so the per-page keys are added to keys only when ToArray runs. By
        // the time keys reaches the manager, it holds NextKey first and then one key per page
        // except pages 1 and 4, in page order: 11 keys in all.
        var pages = Enumerable.Range(1, 12).Select(page =>
        {
            var go = UINode("Page" + page, window, false);
            Label("Page" + page, go.transform, texts, $"tutorial_{page:00}", TextManager.Category.Tutorial);
            if (page != 1 && page != 4)
                keys.Add(Key(go.transform));
            return go;
        }).ToArray();

        var manager = Node("TutorialManager");
        var pads = KeyIcons(manager);
        return manager.AddComponent<TutorialManager>()
            .SetField("keys", keys)
            .SetField("inputActionAsset", InputActions)
            .SetField("configManager", pads)
            .SetField("m_TutorialWindow", window.gameObject)
            .SetField("m_TutorialList", pages)
            .SetField("m_GameManager", game)
            .SetField("m_Pause", pause)
            .SetField("decideSound", Clip("decide"));
    }

    /// <summary>チュートリアルとボスラッシュのマップ。mp99999 は説明アイテムが並び、右端の出口 (mp99999) で MapJumper がタイトルへ戻す</summary>
    static MapData[] ModeMaps()
    {
        var tutorial = Map("mp99999", 1, "mp99999", 0);
        // Items stand on the floor 14 units apart, starting at x 12: page 1 at 12, page 3 at 26,
        // and so on up to page 12 at 96. Normal and hard mode get the same points.
        tutorial.appearPointOnNormalMode = tutorial.appearPointOnHardMode = TutorialItems(TutorialItemPages.Select((page, i) => (page, 12f + i * 14, 0f)).ToArray());
        return BossRushMaps().Prepend(tutorial).ToArray();
    }

    /// <summary>説明アイテムの出現点 (ページ、位置)</summary>
    static AppearPoint TutorialItems(params (int page, float x, float y)[] items)
    {
        var points = new AppearPoint(items.Length);
        for (int i = 0; i < items.Length; i++)
        {
            points[i].objectName = "tutorial";
            // Page 10 becomes motion 9, which TutorialItem gives item_effect_1 110.
            points[i].motionIndex = items[i].page - 1;
            points[i].pos = new Vector3(items[i].x, items[i].y, 0);
        }
        return points;
    }

    /// <summary>説明アイテム: モーション i (0~11) に触れるとページ i+1 を開き (item_effect 1, 101+i)、モーション 12 で消える</summary>
    static ObjectData TutorialItem()
    {
        var data = Asset<ObjectData>("tutorial");
        data.sprites = new[] { Sprite.Blank("tutorial") };
        // Motions 0 to 11 are the same pickup and differ only in item_effect_1 (101 + i).
        // item_hitjump 12 sends a touched item to the last motion, which has no pickup and uses
        // loop_state 9.
        data.motions = Enumerable.Range(0, 13).Select(i => i == 12
            ? new MotionData { anime = new[] { 0 }, anime_total = 1, anime_interval = 1, loop_state = 9 }
            : new MotionData { anime = new[] { 0 }, anime_total = 1, anime_interval = 60, loop_state = 1, item_enable = true, item_effect = 1,
                item_effect_1 = 101 + i, itemPivotY = 1, itemSizeX = 1, itemSizeY = 1, item_hitjump_enable = true, item_hitjump = 12 }).ToArray();
        return data;
    }

    /// <summary>特別モード: InGame と同じ組み立てで m_isSpecial、プレイヤーは霊夢、霊夢のサブウェポン</summary>
    static void BuildSpecialScene() => BuildInGameScene(true);
}
