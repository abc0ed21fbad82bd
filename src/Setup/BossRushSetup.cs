/*
 * Builds the boss-rush course picker and the boss-rush scene. The window is a hidden UI node with
 * a background, a course image and eight course sprites, along with the shared next-map variable
 * and the cursor, decide and cancel sounds. The scene reuses the full in-game build and only
 * switches the GameManager into boss-rush mode afterwards.
 */
using System.Linq;
using UnityEngine;

public static partial class GameSetup
{
    /// <summary>ボスラッシュ: コース 1~8 の絵を左右で選ぶウィンドウ (最初は非表示)</summary>
    static WindowUI BuildBossRushWindow(Transform canvas)
    {
        // Passing false creates the window inactive.
        var go = UINode("BossRushWindow", canvas, false);
        Image("Background", go.transform, "bossrush_bg");
        // Sprites with first 1 gives bossrush_course_1 to bossrush_course_8, so array index 0 is
        // course 1.
        return go.AddComponent<BossRushWindow>()
            .SetField("courseImage", Image("Course", go.transform))
            .SetField("courseSprites", Sprites("bossrush_course_", 8, 1))
            .SetField("nextMapName", NextMapName)
            .SetField("cursorSound", Clip("cursor"))
            .SetField("decideSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"));
    }

    /// <summary>ボスラッシュのシーン: InGame と同じ組み立てで、GameManager は m_isBossRush</summary>
    static void BuildBossRushScene()
    {
        BuildInGameScene();
        // This must follow BuildInGameScene, because that call creates the GameManager found here.
        Object.FindObjectOfType<GameManager>().m_isBossRush = true;
    }

    /// <summary>
    /// コース 1~8 のマップと、GameManager の経路が読む出口の名前 (例: コース 1 は mp01004b の出口 mp01004c で mp04008b へ、
    /// その出口 mp04008c でクリア。mp08004 の出口はどのコースでもクリア)
    /// </summary>
    static MapData[] BossRushMaps() => new[]
    {
        ("mp01004b", "mp01004c"), ("mp02008b", "mp02008e"), ("mp03008b", "mp03008c"), ("mp04008b", "mp04008c"), ("mp05009b", "mp05009c"),
        ("mp06008b", "mp06008c"), ("mp07009b", "mp07009c"), ("mp08003b", "mp08003c"), ("mp08003d", "mp08003e"), ("mp08004", "mp08004a"),
    }.Select(map => Map(map.Item1, 2, map.Item2, 0)).ToArray();
}
