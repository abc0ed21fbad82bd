/*
 * Builds the scenario player and the extras window that uses it. BuildScenarioManager wires a
 * ScenarioManager to the scenario command and line files of ScenarioIds, to the image macros and
 * event channels, and to its text labels. BuildOmakeWindow builds its own instance through it, and
 * other scenes call it for theirs under their own canvas.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameSetup
{
    /// <summary>シナリオ番号 (Resources/Scenario の命令、Resources/ScenarioScript の台詞 CSV)</summary>
    static readonly int[] ScenarioIds = { 1, 2, 3, 4, 97, 99, 200, 10001, 10002 };

    /// <summary>おまけ: 注意書き (はい/いいえ) のあと、エピソードの一覧からシナリオ 10001~ を再生</summary>
    static WindowUI BuildOmakeWindow(Transform canvas)
    {
        var go = UINode("OmakeWindow", canvas, false);
        var omake = go.AddComponent<OmakeManager>();
        var background = Image("Background", go.transform, "omake_bg").gameObject;
        var warning = UINode("Warning", go.transform, false);
        var episodes = UINode("Episodes", go.transform, false);
        Image("WarningText", warning.transform, "omake_warning");
        // Yes opens the episode list and No closes the window. Episode buttons pass zero-based
        // indexes, so Episode1 calls LoadEpisode(0).
        return omake.SetField("backgroundObject", background)
            .SetField("warningWindow", warning)
            .SetField("warningButtons", new[] { Button("Yes", warning.transform, omake.OpenEpisodeWindow), Button("No", warning.transform, omake.CloseWindowUsingButton) })
            .SetField("episodeWindow", episodes)
            .SetField("episodeButtons", Enumerable.Range(0, 2).Select(i => Button("Episode" + (i + 1), episodes.transform, () => omake.LoadEpisode(i))))
            .SetField("scenarioManager", BuildScenarioManager(canvas))
            .SetField("cursorSound", Clip("cursor"))
            .SetField("decideSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"));
    }

    /// <summary>
    /// シナリオ再生 (InGame、エンディング、タイトルのおまけ)。暗幕は自身の Image (絵の下)、話者と台詞は子の SetText、
    /// ステージ名はキャンバスに置く (シーンの開始で SetText が言語を決める)
    /// </summary>
    public static ScenarioManager BuildScenarioManager(Transform canvas)
    {
        var go = UINode("ScenarioManager", canvas, false);
        var curtain = go.AddComponent<Image>();
        curtain.sprite = Sprite.Blank("curtain");
        var texts = TextTables(go.transform);
        // Speaker, script and stage-name labels use Category.None and no table key.
        SetText Line(string name, Transform parent) => Label(name, parent, texts, "", TextManager.Category.None).GetComponent<SetText>();

        // The ending guide shows the pad key image with the text Z.
        var guide = UINode("EndingGuide", go.transform, false);
        guide.AddComponent<ConfigKey>()
            .SetField("keyImg", Image("Key", guide.transform, "key_pad"))
            .SetField("keyTxt", Text("KeyText", guide.transform, "Z"));

        // Scenario commands are loaded for every id in ScenarioIds order. The line CSVs skip ids
        // that have no file, so that list can be shorter than ScenarioIds. The two stage-name
        // labels are placed on the passed canvas, not under the manager.
        return go.AddComponent<ScenarioManager>()
            .SetField("configData", ConfigData)
            .SetField("configManager", KeyIcons(go))
            .SetField("textAssets", ScenarioIds.Select(id => Resources.Load<TextAsset>("Scenario/" + id)))
            .SetField("ScenarioScript", ScenarioIds.Select(id => Resources.Load<TextAsset>("ScenarioScript/" + id)).Where(csv => csv != null))
            .SetField("curtain", curtain)
            .SetField("macros", Macros())
            .SetField("playerInvisibleEventChannel", PlayerInvisibleChannel)
            .SetField("lockPlayerControlEventChannel", LockPlayerControlChannel)
            .SetField("inGameInterfaceEventChannel", InterfaceChannel)
            .SetField("jumpMapEventChannel", JumpMapChannel)
            .SetField("m_SpeakerText", Line("Speaker", go.transform))
            .SetField("m_ScriptText", Line("Script", go.transform))
            .SetField("m_StageNameText", Line("StageName", canvas))
            .SetField("m_StageNameText2", Line("StageName2", canvas))
            .SetField("m_EndingGuide", guide)
            .SetField("m_EndingLogo", Image("EndingLogo", go.transform, "ending_logo", false).gameObject);
    }

    /// <summary>絵の動き: フェードイン、フェードアウト (終われば消える)、上へのスクロール</summary>
    static MacroSO[] Macros()
    {
        // Each macro asset holds a single sequence.
        MacroSO Macro(string name, MacroSequence sequence)
        {
            var macro = Asset<MacroSO>(name);
            macro.macroSequence = new[] { sequence };
            return macro;
        }
        // The fade-in adds 17 alpha per step over 15 steps, and 15 × 17 = 255. That is the alpha
        // the fade-out starts from before it subtracts 17 per step back to 0. The fade-out alone
        // uses loop_state 9.
        return new[]
        {
            Macro("mcr_fadein", new MacroSequence { loop_state = 1, seq_frame = 15, ieffect_enable = 1, ieffect_alpha_plus = 17 }),
            Macro("mcr_fadeout", new MacroSequence { loop_state = 9, seq_frame = 15, ieffect_enable = 1, ieffect_alpha = 255, ieffect_alpha_plus = -17 }),
            Macro("mcr_scroll", new MacroSequence { loop_state = 1, seq_frame = 60, move_y = 2 }),
        };
    }
}
