/*
 * Asset describing one sub-weapon: its type, the name of the object it spawns and its icon sprite.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/SubWeapon/SubWeapon Data")]
public class SubWeaponData : ScriptableObject
{
    // プレイヤーは (int)type + 100 を partner として渡す。116~118 は霊夢用(KoumajouObject の連続ヒット判定)
    public enum Type
    {
        Knife = 0,
        PrivateSquare = 1,
        Meiling = 2,
        Patchouli = 3,
        Flandre = 4,
        Reimu = 5,
        Remilia = 6,
        Alice = 7,
        /// <summary>
        /// The values skip 8 to 15, so Marisa is 16 and the partner value passed is 116.
        /// </summary>
        Marisa = 16,
        Suika = 17,
        Chirno = 18,
    }

    public Type type;
    public string objectName;   // 生成する ObjectData の名前
    public Sprite sprite;       // アイコン
}
