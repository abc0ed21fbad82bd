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

}
