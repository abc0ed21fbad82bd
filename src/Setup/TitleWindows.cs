using UnityEngine;

public static partial class GameSetup
{
    /// <summary>オプション (設定値、キー割り当て)</summary>
    static OptionWindow BuildOptionWindow(Transform canvas)
    {
        var go = UINode("OptionWindow", canvas, false);
        return go.AddComponent<OptionWindow>()
            .SetField("backgroundObject", UINode("Background", go.transform))
            .SetField("inputActionAsset", InputActions)
            .SetField("configData", ConfigData)
            .SetField("audioMixer", Mixer);
    }

    static WindowUI BuildChallengeWindow(Transform canvas) => null;
    static WindowUI BuildOmakeWindow(Transform canvas) => null;
    static WindowUI BuildCollectionSelectUI(Transform canvas) => null;
    static WindowUI BuildBossRushWindow(Transform canvas) => null;
}
