using UnityEngine;

public static partial class GameSetup
{
    /// <summary>ボスラッシュ: コース 1~8 の絵を左右で選ぶウィンドウ (最初は非表示)</summary>
    static WindowUI BuildBossRushWindow(Transform canvas)
    {
        var go = UINode("BossRushWindow", canvas, false);
        Image("Background", go.transform, "bossrush_bg");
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
        Object.FindObjectOfType<GameManager>().m_isBossRush = true;
    }

    /// <summary>コース 1 のマップ: mp01004b の出口 (mp01004c) で mp04008b へ、その出口 (mp04008c) でクリア (GameManager の経路)</summary>
    static MapData[] BossRushMaps() => new[] { Map("mp01004b", 2, "mp01004c", 0), Map("mp04008b", 2, "mp04008c", 0) };
}
