using UnityEngine;

public static partial class GameSetup
{
    static WindowUI BuildOmakeWindow(Transform canvas) => null;

    /// <summary>シナリオ再生 (InGame とタイトルのおまけで使う)</summary>
    public static ScenarioManager BuildScenarioManager(Transform canvas)
    {
        return Node("ScenarioManager").AddComponent<ScenarioManager>()
            .SetField("configData", ConfigData);
    }
}
