// The printed screen: active UI texts and images in hierarchy order, sound, and in play the player and objects.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

static class ScreenPrinter
{
    public static void PrintUI(Transform t, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var text = t.GetComponent<TMPro.TMP_Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) sb.AppendLine($"  [{t.name}] \"{text.text}\"");
        var legacy = t.GetComponent<Text>();
        if (legacy != null && legacy.enabled && !string.IsNullOrEmpty(legacy.text)) sb.AppendLine($"  [{t.name}] \"{legacy.text}\"");
        var image = t.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null && image.color.a > 0f) sb.AppendLine($"  [{t.name}] image {image.sprite.name}");
        var raw = t.GetComponent<RawImage>();
        if (raw != null && raw.enabled && raw.texture != null && raw.color.a > 0f) sb.AppendLine($"  [{t.name}] video");
        foreach (Transform child in t) PrintUI(child, sb);
    }

    public static void PrintSound(StringBuilder sb)
    {
        foreach (var source in Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.clip != null))
            sb.AppendLine($"sound: {source.clip.name}{(source.GetComponent<BGMPlayer>() != null ? $" (BGM {source.GetComponent<BGMPlayer>().GetPlayingID()})" : "")} at {source.time:0.0}s");
    }

    public static void PrintPlay(StringBuilder sb)
    {
    }
}
