/*
 * Builds the sub-weapon data and the pre-stage weapon selection screen in code, filling fields by
 * name instead of loading a prepared scene. CreateSubWeapons makes two containers: eight types for
 * the main set and three for Reimu. Each container starts with an empty three-slot pick list and a
 * data asset per type, and each asset's object name is "sw_" plus its type. SubWeaponObjects turns
 * each row of the subWeaponObjects table into the object asset of that same name, so the data's
 * objectName finds its flying object. BuildWeaponSelection creates the UI tree and wires it into a
 * WeaponSelectionManager. It takes the main container as an argument but reads ReimuSubWeapons
 * from the static property, so CreateSubWeapons must run first or that field gets null.
 */
using System.Linq;
using UnityEngine;

public static partial class GameSetup
{
    /// <summary>咲夜が選んだサブウェポン3つ (武器選択で選び、HUD とプレイヤーが読む)</summary>
    public static SubWeaponContainer SubWeapons { get; private set; }
    /// <summary>霊夢のサブウェポン (魔理沙・萃香・チルノ)</summary>
    public static SubWeaponContainer ReimuSubWeapons { get; private set; }

    // サブウェポンが出すオブジェクト "sw_種類": 1フレームの移動量、寿命 (フレーム)、攻撃力、攻撃判定の半分の大きさ
    static readonly (SubWeaponData.Type type, float speed, int frames, int power, float size)[] subWeaponObjects =
    {
        (SubWeaponData.Type.Knife, 1.2f, 40, 15, 0.5f),
        (SubWeaponData.Type.PrivateSquare, 0f, 300, 0, 0f),  // 時計: 消えるまで時間が止まる
        (SubWeaponData.Type.Meiling, 0.4f, 30, 40, 2f),
        (SubWeaponData.Type.Patchouli, 0.6f, 60, 25, 1f),
        (SubWeaponData.Type.Flandre, 0.8f, 45, 50, 1.5f),
        (SubWeaponData.Type.Reimu, 0.7f, 60, 20, 1f),
        (SubWeaponData.Type.Remilia, 1f, 50, 60, 2f),
        (SubWeaponData.Type.Alice, 0.5f, 80, 15, 1f),
        (SubWeaponData.Type.Marisa, 1.5f, 30, 10, 1f),
        (SubWeaponData.Type.Suika, 0.3f, 60, 3, 2f),
        (SubWeaponData.Type.Chirno, 0.6f, 60, 2, 1.5f),
    };

    static void CreateSubWeapons()
    {
        // Each container starts with subWeapons as three empty slots for the picks, while
        // allSubWeapons holds one SubWeaponData per listed type, in the order given.
        SubWeaponContainer Container(string name, params SubWeaponData.Type[] types) => Asset<SubWeaponContainer>(name)
            .SetField("subWeapons", new SubWeaponData[3])
            .SetField("allSubWeapons", types.Select(type =>
            {
                var data = Asset<SubWeaponData>(type.ToString());
                data.type = type;
                // Knife gives "sw_Knife", the same name SubWeaponObjects gives the object built
                // from the Knife row; all eleven types used below have a row there, so every
                // objectName has a matching object.
                data.objectName = "sw_" + type;
                data.sprite = Sprite.Blank("subweapon_" + type);
                return data;
            }));
        SubWeapons = Container("SubWeaponContainer", SubWeaponData.Type.Knife, SubWeaponData.Type.PrivateSquare,
            SubWeaponData.Type.Meiling, SubWeaponData.Type.Patchouli, SubWeaponData.Type.Flandre, SubWeaponData.Type.Reimu,
            SubWeaponData.Type.Remilia, SubWeaponData.Type.Alice);
        ReimuSubWeapons = Container("SubWeaponContainer_Reimu",
            SubWeaponData.Type.Marisa, SubWeaponData.Type.Suika, SubWeaponData.Type.Chirno);
    }

    /// <summary>サブウェポンのオブジェクト: 向きへ飛び、寿命で消える。時間停止を受けない</summary>
    static ObjectData[] SubWeaponObjects() => subWeaponObjects.Select(w =>
    {
        var data = Asset<ObjectData>("sw_" + w.type);
        data.sprites = new[] { Sprite.Blank(data.name) };
        data.slow_magic_resist = 1;
        // One motion shows its single frame for the row's frame count and moves move_x each frame,
        // so Knife travels 1.2 × 40 = 48 units. The hitbox is on only when power is above zero, so
        // the PrivateSquare row (power 0, size 0) has none. Size serves as both half extents.
        data.motions = new[]
        {
            new MotionData { anime = new[] { 0 }, anime_total = 1, anime_interval = w.frames, loop_state = 9, move_x = w.speed,
                atk_enable = w.power > 0, atk_power = w.power, atk_x2 = w.size, atk_y2 = w.size },
        };
        return data;
    }).ToArray();

    /// <summary>ステージ前の武器選択 (最初は非表示): 城、ステージの位置・絵・名前、花びら、上下の帯、選んだ3つ、下段のアイコンと案内</summary>
    static WeaponSelectionManager BuildWeaponSelection(Transform canvas, SubWeaponContainer subWeapons)
    {
        var t = UINode("WeaponSelection", canvas, false).transform;
        // Picture passes its name to Image twice and parents the image to the root t unless
        // another parent is given.
        UnityEngine.UI.Image Picture(string name, Transform parent = null, bool active = true) => Image(name, parent ?? t, name, active);
        // An icon is a Picture carrying a SubWeaponSelection with its type and a Focus child
        // created with active false; the name defaults to the type's name.
        SubWeaponSelection Icon(SubWeaponData.Type type, Transform parent, string name = null)
        {
            var icon = Picture(name ?? type.ToString(), parent).gameObject;
            return icon.AddComponent<SubWeaponSelection>()
                .SetField("subweaponType", type)
                .SetField("focusFrame", Picture("Focus", icon.transform, false).gameObject);
        }

        var castle = Picture("Castle");
        var spot = Picture("StageSpot");
        var thumbnail = Image("StageThumbnail", t);
        var nameBackground = Picture("StageNameBackground");
        var header = Image("StageHeader", t);
        var stageName = Label("StageName", t, TextTables(t), "", TextManager.Category.StageName);
        var petals = Enumerable.Range(0, 5).Select(i => Picture("Petal")).ToArray();
        var topLetterBox = Picture("TopLetterBox").rectTransform;
        var bottomLetterBox = Picture("BottomLetterBox").rectTransform;
        var top = UINode("TopSelectedUI", t).transform;
        // Three Selected images, one per slot of the container's three-element subWeapons array;
        // the cursor shares their parent.
        var selected = Enumerable.Range(0, 3).Select(i => Image("Selected", top)).ToArray();
        var cursor = Picture("SelectedCursor", top);
        var bottom = UINode("SubWeaponSelectionUI", t).transform;
        // The Remilia icon is kept out of the icons list and is handed over only as
        // remiliaIconButton.
        var remilia = Icon(SubWeaponData.Type.Remilia, bottom);
        var icons = new[] { SubWeaponData.Type.Knife, SubWeaponData.Type.PrivateSquare, SubWeaponData.Type.Meiling,
                SubWeaponData.Type.Patchouli, SubWeaponData.Type.Flandre, SubWeaponData.Type.Reimu, SubWeaponData.Type.Alice }
            .Select(type => Icon(type, bottom)).ToList();
        // The last list entry is the start button: an icon named GameStart that still carries the
        // Knife type, giving eight entries after the seven sub-weapon icons.
        icons.Add(Icon(SubWeaponData.Type.Knife, bottom, "GameStart"));

        // Stage assets come in nines: 9 thumbnail sprites, 9 header sprites, and keys NAME_01 to
        // NAME_09, built as "NAME_0" plus 1 to 9 (a 10 would give NAME_010). The two guide images
        // are created here under the bottom node.
        return t.gameObject.AddComponent<WeaponSelectionManager>()
            .SetField("subWeaponContainer", subWeapons)
            .SetField("subWeaponContainer_Reimu", ReimuSubWeapons)
            .SetField("remiliaIconButton", remilia)
            .SetField("subWeaponIconImagesTop", selected)
            .SetField("subWeaponIconSelectImageForTop", cursor)
            .SetField("topLetterBox", topLetterBox)
            .SetField("bottomLetterBox", bottomLetterBox)
            .SetField("topSelectedUI", (RectTransform)top)
            .SetField("subWaeponSelectionUI", (RectTransform)bottom)
            .SetField("guideIcons", new[] { Picture("GuideSelect", bottom).rectTransform, Picture("GuideStart", bottom).rectTransform })
            .SetField("castleBackgroundImage", castle)
            .SetField("stageSpotImage", spot)
            .SetField("stageThumnailImage", thumbnail)
            .SetField("stageNameBackgroundImage", nameBackground)
            .SetField("stageHeaderImage", header)
            .SetField("stageNameText", stageName)
            .SetField("petalImages", petals)
            .SetField("stageThumbnailSprites", Sprites("stage_thumbnail_", 9))
            .SetField("stageHeaderSprites", Sprites("stage_header_", 9))
            .SetField("stageNameKey", Enumerable.Range(1, 9).Select(i => "NAME_0" + i))
            .SetField("focusSound", Clip("cursor"))
            .SetField("selectSound", Clip("decide"))
            .SetField("cancelSound", Clip("cancel"))
            .SetField("subWeaponIconsBottom", icons);
    }
}
