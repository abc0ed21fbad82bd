// Stand-in for TextMeshPro's TMPro types: TMP_Text, TextMeshProUGUI, TMP_FontAsset, TMP_ColorGradient.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TMP_ColorGradient : ScriptableObject
    {
    }

    /// <summary>
    /// Text and font are only stored here; TMP_Text also builds its glyph mesh.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private TMP_FontAsset m_fontAsset;
        [SerializeField] private TMP_ColorGradient m_fontColorGradientPreset;

        public string text { get => m_text; set => m_text = value ?? ""; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public TMP_ColorGradient colorGradientPreset { get => m_fontColorGradientPreset; set => m_fontColorGradientPreset = value; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
