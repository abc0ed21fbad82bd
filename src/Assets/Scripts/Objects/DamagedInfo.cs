/*
 * Plain data bag: facing, damage and invincibility counts, movement, gravity, sound flag and
 * effect.
 */
using UnityEngine;

public class DamagedInfo
{
    public bool isFacingRight;
    public int damageCount;
    public int invincibleCount;
    public Vector2 moveAmount;
    public Vector2 gravity;
    public bool shouldPlaySound;
    public DamageEffect damageEffect;
}
