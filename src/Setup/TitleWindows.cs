/*
 * Builds the option window and the key-mapping window, plus helpers for text tables, localized
 * labels and pad icons. Other setup files call these helpers too. The option rows and buttons are
 * created in one array, and the named fields refer to it by position. The mapping window is built
 * from MappingActions, so its key rows and rebind entries line up. Languages sets both the
 * language row's choices and the number of font slots on every label.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class GameSetup
{
    /// <summary>
    /// Order matters: the language row's value i shows the i-th sprite, and the header's sprite
    /// field names are built from these strings.
    /// </summary>
    static readonly string[] Languages = { "Kor", "En", "Jp", "Fr", "Zh_cht", "Zh_chs" };
    /// <summary>
    /// Each action gets one key row and one RebindData, in this order.
    /// </summary>
    static readonly string[] MappingActions = { "Jump", "Attack", "Slash", "Backstep", "UseSubWeapon", "ChangeSubWeapon" };

    /// <summary>オプション (設定値、キー割り当て、チュートリアル: タイトルの Tutorial)</summary>
    static OptionWindow BuildOptionWindow(Transform canvas, UnityAction tutorial)
    {
        var go = UINode("OptionWindow", canvas, false);
        var t = go.transform;
        var window = go.AddComponent<OptionWindow>();
        var texts = TextTables(t);

        var header = Image("Header", t, "option_title").gameObject.AddComponent<Localize>().SetField("configData", ConfigData);
        // Field and sprite names come from each code: Zh_cht gives m_Image_Zh_cht and
        // option_title_zh_cht.
        foreach (var language in Languages) header.SetField("m_Image_" + language, Sprite.Blank("option_title_" + language.ToLower()));

        // A row shows its value with digits images drawn from values, up to max. Its label key is
        // option_ plus the lower-case name, as in option_bgm.
        HorizontalButtonDigits Row(string name, int max, int digits, Sprite[] values, UnityAction<int> onChange)
        {
            var row = Add<HorizontalButtonDigits>(name, t);
            Label(name, row.transform, texts, "option_" + name.ToLower());
            var number = UINode("Value", row.transform).AddComponent<ImageNumber>();
            var images = Enumerable.Range(0, digits).Select(i => Image("Value", number.transform)).ToArray();
            number.SetField("digitSprites", values).SetField("digitImages", images).SetField("maxNumber", max);
            row.SetField("highlightDigit", number)
                .SetField("useTransparentWhenNotHighlighted", false)
                .SetField("cursorSound", Clip("cursor"));
            // A fresh UnityEvent replaces the row's event before the callback is attached.
            row.OnChangeValue = new UnityEvent<int>();
            row.OnChangeValue.AddListener(onChange);
            return row;
        }

        Button Push(string name, UnityAction onClick)
        {
            var button = Add<Button>(name, t);
            button.onClick.AddListener(onClick);
            Label(name, button.transform, texts, "option_" + name.ToLower());
            return button;
        }

        var digits = Sprites("", 10);
        // For choice rows, max is the last value, so there are max + 1 sprites: Language 0–5 for
        // six languages, and Difficulty 0–3 for four names. BGM, SE and Voice reach 100 instead,
        // so they use three digit images from the ten digit sprites.
        var buttons = new Selectable[]
        {
            Row("Language", 5, 1, Languages.Select(l => Sprite.Blank("lang_" + l.ToLower())).ToArray(), window.ChangeLanguage),
            Row("Stock", 9, 1, digits, window.ChangePlayerStock),
            Row("Difficulty", 3, 1, Names("very_easy", "easy", "normal", "hard"), window.ChangeDifficulty),
            Row("BGM", 100, 3, digits, window.ChangeBGM),
            Row("SE", 100, 3, digits, window.ChangeSE),
            Row("Voice", 100, 3, digits, window.ChangeVoice),
            Row("Screen", 1, 1, Names("window", "fullscreen"), window.ChangeScreenMode),
            Row("Resolution", 2, 1, Names("1280x720", "1600x900", "1920x1080"), window.ChangeResolution),
            Push("Default", window.ChangeOptionValuesToDefault),
            Push("KeyConfig", window.OpenMappingWindow),
            Push("Controller", window.OpenMappingWindow),
            Push("Tutorial", tutorial),
            Push("Close", window.CloseWindow),
        };

        // The named fields index this array. Entries 0–7 are the rows, and 9 and 10 are the two
        // buttons that both open the mapping window. Default, Tutorial and Close (8, 11, 12)
        // appear only in buttons. Inserting an entry shifts every later index.
        return window
            .SetField("backgroundObject", UINode("Background", t))
            .SetField("buttons", buttons)
            .SetField("languageButton", buttons[0])
            .SetField("playerStockButton", buttons[1])
            .SetField("difficultyButton", buttons[2])
            .SetField("bgmButton", buttons[3])
            .SetField("seButton", buttons[4])
            .SetField("voiceButton", buttons[5])
            .SetField("modeButton", buttons[6])
            .SetField("resolutionButton", buttons[7])
            .SetField("keyconfigButton", buttons[9])
            .SetField("controllerButton", buttons[10])
            .SetField("mappingWindow", BuildMappingWindow(t, texts))
            .SetField("cursorSound", Clip("cursor"))
            .SetField("decideSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"))
            .SetField("inputActionAsset", InputActions)
            .SetField("configData", ConfigData)
            .SetField("audioMixer", Mixer);
    }

    /// <summary>キー割り当て: InGame のアクションごとに ConfigKey の行 (キーボードは文字、パッドはボタンの画像)</summary>
    static MappingWindow BuildMappingWindow(Transform parent, TextManager texts)
    {
        var go = UINode("MappingWindow", parent, false);
        // colors pairs no gradient with the selected gradient.
        var selected = new[] { null, Asset<TMPro.TMP_ColorGradient>("selected") };
        var keys = MappingActions.Select(action =>
        {
            var row = UINode(action, go.transform).AddComponent<ConfigKey>();
            return row.SetField("text", Label(action, row.transform, texts, "key_" + action.ToLower()))
                .SetField("keyTxt", Text("Key", row.transform))
                .SetField("keyImg", Image("Button", row.transform))
                .SetField("colors", selected);
        }).ToArray();

        // rebindData follows MappingActions in the same order as keys, with one action name each.
        return go.AddComponent<MappingWindow>()
            .SetField("rebindData", MappingActions.Select(a => new MappingWindow.RebindData { actionName = a }).ToArray())
            .SetField("keys", keys)
            .SetField("configManager", KeyIcons(go))
            .SetField("description", Text("Description", go.transform))
            .SetField("cursorSound", Clip("cursor"))
            .SetField("decideSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"));
    }

    /// <summary>文字テーブル (Resources/Text/分類名.csv) を読む TextManager</summary>
    public static TextManager TextTables(Transform parent)
    {
        // One table is loaded per TextManager.Category name, from Text/<name>. Categories without
        // a file are dropped, so the list can be shorter than the enum. Each call makes a new
        // TextManager under the given parent.
        var tables = System.Enum.GetNames(typeof(TextManager.Category))
            .Select(name => Resources.Load<TextAsset>("Text/" + name)).Where(table => table != null).ToArray();
        return Add<TextManager>("TextManager", parent).SetField("m_TextList", tables).SetField("configData", ConfigData);
    }

    /// <summary>SetText で文字テーブルの文を出すラベル (フォントは言語の数 + 1)</summary>
    public static TMPro.TextMeshProUGUI Label(string name, Transform parent, TextManager texts, string key,
        TextManager.Category category = TextManager.Category.Etc)
    {
        var label = Text(name, parent);
        // The font array has one slot per language plus one, 7 in all, and every slot is left null
        // here.
        label.gameObject.AddComponent<SetText>()
            .SetField("configData", ConfigData)
            .SetField("textManager", texts)
            .SetField("category", category)
            .SetField("key", key)
            .SetField("m_FontAsset", new TMPro.TMP_FontAsset[Languages.Length + 1]);
        return label;
    }

    static Sprite[] Names(params string[] names) => names.Select(n => Sprite.Blank(n)).ToArray();

    /// <summary>パッドのボタンの絵 (KeyConfigManager): パッドの種類ごとに East, South, ... の順</summary>
    static KeyConfigManager KeyIcons(GameObject go)
    {
        // Each pad gets nine buttons, xbox_East through xbox_Start for example, in the same order
        // for all three pads.
        var padButtons = new[] { "East", "South", "North", "West", "LeftShoulder", "RightShoulder", "LeftTrigger", "RightTrigger", "Start" };
        Sprite[] Icons(string pad) => Names(padButtons.Select(b => pad + "_" + b).ToArray());
        return go.AddComponent<KeyConfigManager>()
            .SetField("xboxImgs", Icons("xbox"))
            .SetField("ps5Imgs", Icons("ps5"))
            .SetField("switchImgs", Icons("switch"));
    }
}
