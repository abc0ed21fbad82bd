/*
 * Holds one melee hitbox: attack type, offset from the feet, box size and damage.
 */
using UnityEngine;

/// <summary>プレイヤーの近接攻撃の当たり判定の情報(中身は各キャラクターで使う)</summary>
[System.Serializable]
public class HitBoxInfo
{
    public MeleeAttackType type;
    public Vector2 offset;  // 右向きのときの足元からの位置
    public Vector2 size;
    public int power;
}
