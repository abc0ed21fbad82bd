/*
 * Builds the title scene: the audio manager, a canvas, the TitleManager and every window it opens,
 * all wired into the TitleManager's fields. Buttons call TitleManager methods directly, and
 * title.Tutorial is passed to the option window. So the TitleManager component is added before any
 * button or window is built.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class GameSetup
{
    /// <summary>
    /// タイトル: 縦に [New Game, Continue, Option, Quit]、左右に [Collection, Extras] の6ボタンと
    /// New Game+ の4ボタン [Challenge, Boss Rush / Phantasm, Special] (2行 × 左右)
    /// </summary>
    static void BuildTitleScene()
    {
        BuildAudioManager();
        var canvas = UINode("TitleCanvas");
        canvas.AddComponent<Canvas>();
        Image("Background", canvas.transform, "title_bg");

        var titleObject = Node("TitleManager");
        canvas.transform.SetParent(titleObject.transform, false);  // 追加シーン (動画) の間は TitleManager ごと隠れる
        var title = titleObject.AddComponent<TitleManager>();
        var holder = UINode("TitleButtons", canvas.transform);

        // The main buttons go in the order New Game, Continue, Option, Quit, Collection, Extras.
        // The TitleManager receives this array, so this order is the order it gets.
        var buttons = new[]
        {
            Button("NewGame", holder.transform, title.PlayNewGame),
            Button("Continue", holder.transform, title.OpenStageSelectUI),
            Button("Option", holder.transform, title.OpenOptionWindow),
            Button("Quit", holder.transform, title.QuitGame),
            Button("Collection", holder.transform, title.OpenCollectionSelectUI),
            Button("Extras", holder.transform, title.OpenOmakeWindow),
        };
        // The four New Game+ buttons share the holder with the main six but are passed as a
        // separate array.
        var newGamePlus = new[]
        {
            Button("Challenge", holder.transform, title.OpenChallengeWindow),
            Button("BossRush", holder.transform, title.PlayBossRush),
            Button("Phantasm", holder.transform, title.PlayPhantasm),
            Button("Special", holder.transform, title.PlaySpecial),
        };

        // Every window is built under the title canvas, which sits under the TitleManager object.
        title.SetField("titleButtonHolder", holder)
            .SetField("titleButtons", buttons)
            .SetField("newGamePlusButtons", newGamePlus)
            .SetField("stageSelectUI", BuildStageSelectUI(canvas.transform))
            .SetField("optionWindow", BuildOptionWindow(canvas.transform, title.Tutorial))
            .SetField("ChallengeWindow", BuildChallengeWindow(canvas.transform))
            .SetField("omakeWindow", BuildOmakeWindow(canvas.transform))
            .SetField("collectionSelectUI", BuildCollectionSelectUI(canvas.transform))
            .SetField("bossRushWindow", BuildBossRushWindow(canvas.transform))
            .SetField("nextMapNameContainer", NextMapName)
            .SetField("focusButtonSound", Clip("title_focus"))
            .SetField("pressButtonSound", Clip("title_press"))
            .SetField("cancelButtonSound", Clip("title_cancel"))
            .SetField("configData", ConfigData)
            .SetField("achievement", Achievement);
    }

    /// <summary>ステージ選択: 解放済みのステージを左右で選ぶ</summary>
    static WindowUI BuildStageSelectUI(Transform canvas)
    {
        var go = UINode("StageSelectUI", canvas, false);
        var contents = UINode("Contents", go.transform, false);
        // The stage text starts on the stage_1 sprite. nextStageName is the same NextMapName
        // container the title receives.
        return go.AddComponent<StageSelectUI>()
            .SetField("contentsHolder", contents)
            .SetField("stageTextImage", Image("StageText", contents.transform, "stage_1"))
            .SetField("stageSprites", Sprites("stage_", 9, 1))
            .SetField("leftArrowImage", Image("LeftArrow", contents.transform, "arrow_left"))
            .SetField("rightArrowImage", Image("RightArrow", contents.transform, "arrow_right"))
            .SetField("nextStageName", NextMapName)
            .SetField("cursorSound", Clip("cursor"))
            .SetField("decideSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"));
    }
}
