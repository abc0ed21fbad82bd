// The printed screen: active UI texts and images in hierarchy order, sound, and in play the player and objects.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

static class ScreenPrinter
{
    /// <summary>
    /// Walks the UI tree depth first, printing a parent before its children in sibling order. One
    /// transform can add several lines when it holds more than one of the checked components.
    /// </summary>
    public static void PrintUI(Transform t, StringBuilder sb)
    {
        // An inactive object is skipped together with its whole subtree, since its children are
        // inactive in the hierarchy too.
        if (!t.gameObject.activeInHierarchy) return;
        var text = t.GetComponent<TMPro.TMP_Text>();
        // Empty or disabled text prints nothing. When a gradient preset is set, its name is
        // appended in parentheses.
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) sb.AppendLine($"  [{t.name}] \"{text.text}\"{(text.colorGradientPreset != null ? $" ({text.colorGradientPreset.name})" : "")}");
        var legacy = t.GetComponent<Text>();
        if (legacy != null && legacy.enabled && !string.IsNullOrEmpty(legacy.text)) sb.AppendLine($"  [{t.name}] \"{legacy.text}\"");
        var image = t.GetComponent<Image>();
        // Images print only when they have a sprite and a nonzero alpha, so fully transparent ones
        // are left out.
        if (image != null && image.enabled && image.sprite != null && image.color.a > 0f) sb.AppendLine($"  [{t.name}] image {image.sprite.name}");
        var raw = t.GetComponent<RawImage>();
        // A visible RawImage with a texture is printed as video, without its texture name.
        if (raw != null && raw.enabled && raw.texture != null && raw.color.a > 0f) sb.AppendLine($"  [{t.name}] video");
        foreach (Transform child in t) PrintUI(child, sb);
    }

    public static void PrintSound(StringBuilder sb)
    {
        // Lists each AudioSource that is playing a clip, with the BGM ID when a BGMPlayer sits on
        // the same object and the playback time to one decimal, such as "at 12.3s".
        foreach (var source in Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.clip != null))
            sb.AppendLine($"sound: {source.clip.name}{(source.GetComponent<BGMPlayer>() != null ? $" (BGM {source.GetComponent<BGMPlayer>().GetPlayingID()})" : "")} at {source.time:0.0}s");
    }

    // In play: the map, the camera, the player, the HUD's values and each active KoumajouObject.
    public static void PrintPlay(StringBuilder sb)
    {
        var player = Object.FindObjectOfType<Player>();
        // Without a Player in the scene nothing is printed, which limits this output to screens in
        // play.
        if (player == null) return;
        string Pos(Transform t) => $"({t.position.x:0.0}, {t.position.y:0.0})";
        var map = Object.FindObjectOfType<StageManager>()?.CurrentMapInstance;
        // Instantiated maps carry Unity's (Clone) suffix, which is cut so that the prefab name
        // shows.
        if (map != null) sb.AppendLine("map: " + map.name.Replace("(Clone)", ""));
        sb.AppendLine("camera: " + Pos(Object.FindObjectOfType<CameraManager>().transform));
        // The motion index is read by field name and printed as a SakuyaMotion or ReimuMotion
        // name, depending on the player's type.
        int motion = (int)player.GetField("motionIndex");
        sb.AppendLine($"player: {Pos(player.transform)} {(player is Sakuya ? ((SakuyaMotion)motion).ToString() : ((ReimuMotion)motion).ToString())}" +
            $" life {player.Life} soul {player.Soul} stock {player.Stock}");
        var hud = Object.FindObjectOfType<InGameInterface>();
        // HUD values print only while the HUD's interface object is active in the hierarchy.
        if (hud != null && ((GameObject)hud.GetField("interfaceGameObejct")).activeInHierarchy)
        {
            float Bar(string field) => ((Image)hud.GetField(field)).fillAmount;
            int Digits(string field) => ((ImageDigits)hud.GetField(field)).Number;
            // Bar fill amounts are scaled for printing: a fill of 0.25 prints as life 25 and sub
            // 250.
            sb.AppendLine($"hud: life {Bar("HPBar") * 100:0} sub {Bar("subGaugeBar") * 1000:0} stock {Digits("stockDigit")} soul {Digits("soulDigit")}" +
                $" score {Digits("scoreDigit")} high score {Digits("highScoreDigit")}");
            var wheel = ((SubWeaponSlot[])hud.GetField("subWeaponSlots")).Select(slot => ((Image)slot.GetField("icon")).sprite?.name ?? "-").ToArray();
            // Each slot shows its icon sprite name, or - when it has none; three slots are
            // printed, with the middle one in brackets.
            sb.AppendLine($"sub-weapons: {wheel[0]} [{wheel[1]}] {wheel[2]}");
        }
        var result = Object.FindObjectOfType<ResultManager>();
        if (result != null)
        {
            int N(string field) => ((ImageDigits)result.GetField(field)).Number;
            // Clock values print as hours followed by two-digit minutes and seconds, so 1, 5 and 9
            // print as 1:05:09.
            sb.AppendLine($"result: stage {N("stageImage")} time {N("timeScore")} soul {N("soulScore")} life {N("lifeScore")} no death {N("noDeathBonusScore")}" +
                $" stage score {N("stageScroe")} total {N("totalScroe")} clear {N("timeResult0h")}:{N("timeResult0m"):00}:{N("timeResult0s"):00}" +
                $" total time {N("timeResult1h")}:{N("timeResult1m"):00}:{N("timeResult1s"):00}");
        }
        var pad = UnityEngine.InputSystem.Gamepad.current;
        // Rumble is printed only when the two motor speeds add up to more than zero.
        if (pad != null && pad.lowFrequencyMotorSpeed + pad.highFrequencyMotorSpeed > 0f)
            sb.AppendLine($"pad: rumble {pad.lowFrequencyMotorSpeed:0.00} {pad.highFrequencyMotorSpeed:0.00}");
        // Each object prints its name, position, motion index and life.
        foreach (var obj in Object.FindObjectsOfType<KoumajouObject>())
            sb.AppendLine($"object: {obj.name} {Pos(obj.transform)} motion {obj.motionIndex} life {obj.Life}");
    }
}
