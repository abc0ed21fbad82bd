/*
 * Declares game-wide constants: enums for attack kinds, voice lines, two characters' animation
 * motions, facing, controller type, damage effects, buttons and achievement IDs, plus one
 * serializable struct. It holds no logic. Where an enum sets explicit numbers, those values stay
 * fixed if members move; the others count up from zero in declaration order, so inserting a member
 * shifts every later value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// None is 0, so an unset field of this type reads as no attack.
/// </summary>
public enum MeleeAttackType
{
    None = 0,
    MeleeAttackOnGround = 1,
    MeleeAttackOnCrouch = 2,
    MeleeAttackOnAir = 3,
    RiderKick = 4,
    MeleeDownAttackOnAir = 5
}

/// <summary>
/// Without explicit values, Attack is 0 and each member counts up, so Meiling is 8 and HurtBig, the
/// last, is 14.
/// </summary>
public enum VoiceType
{
    Attack, /*通常攻撃*/
    MultipleSlash, /*多段斬り*/
    Backstep, /*バックステップ*/
    RiderKick, /*ライダーキック*/
    Hurt, /*ダメージ*/
    Dead, /*死亡*/
    Knife, /*ナイフ*/
    PrivateSquere, /*プライベートスクウェア*/
    
    Meiling, /*メイリン*/
    Patchouli, /*パチュリー*/
    Flandre, /*フラン*/
    Reimu, /*霊夢*/
    Remilia, /*レミリア*/
    Alice, /*アリス*/
    HurtBig,
}
/// <summary>
/// Implicit values run from Idle at 0 to HurtByBlueFire at 38.
/// </summary>
public enum SakuyaMotion
{
    Idle,
    Idle2,
    Pose,
    HurtLanding,
    DashStart,
    Dash,
    DashBreak,
    Flip,
    Crouch,
    Standing,
    Jump,
    JumpToApex,
    Falling,
    ForwardJump,
    ForwardJumpToApex,
    ForwardFalling,
    Landing,
    Backstep,
    BackstpLanding,
    Flying,
    ForwardFlying,
    BackwardFlying,
    ForwardFlyingLerp,
    BackwardFlyingLerp,
    AttackOnStanding,
    AttackOnCrouch,
    AttackOnAir,
    Hurt,
    RiderKick,
    RiderKickLanding,
    RiderKickHit,
    BackstepAttack,
    DownAttackOnAir,
    ThrowingKnives,
    ThrowingKnivesOnCrouch,
    MultipleSlash,
    MultipleSlashEnd,
    HurtByFire,
    HurtByBlueFire,
}
/// <summary>
/// Null is pinned to -1 so Idle1 starts at 0; default(ReimuMotion) is therefore Idle1, not Null.
/// </summary>
public enum ReimuMotion
{
    Null = -1,
    Idle1,
    Idle2,
    Idle3,
    StartMove,
    Move,
    Break,
    Turn,
    Crouch,
    StandUp,
    Jump1,
    Jump2,
    Fall,
    Leap1,
    Leap2,
    Land,
    AttackOnGround,
    AttackOnGround2,
    AttackOnCrouch,
    AttackOnCrouch2,
    AttackOnAir,
    AttackOnAir2,
    Float,
    Damaged,
    StartSliding,
    Sliding,
    EndSliding,
    Backflip,
    FowardFloat,
    BackwardFloat,
    HurtLand,
}
/// <summary>
/// Serializable so Unity can store the struct as a field value.
/// </summary>
[System.Serializable]
public struct ModelInfo
{
    public int num;/*オブジェクト番号*/
    public float posZ;/*Z座標位置*/
}
/// <summary>
/// Right and Left take 0 and 1, and BaseOnPlayer sits outside that pair at -1.
/// </summary>
public enum PlayerFacing
{
    BaseOnPlayer = -1,
    Right = 0,
    Left = 1
}

public enum PadType
{
    None = 0,
    Xbox = 1,
    Switch = 2,
    PS5 = 3,
}

/// <summary>
/// Normal is 0 and is therefore the default effect.
/// </summary>
public enum DamageEffect
{
    Normal, //通常のダメージエフェクト
    Fire, //ダメージエフェクト炎
    BlueFire, //ダメージエフェクト青い炎
}
//キー情報
public enum Key
{
    A,  //ボタンA  ライダーキックorジャンプ
    B,  //ボタンB  決定
    X,  //ボタンX  ナタ
    Y,  //ボタンY  ナイフ
    L,  //ボタンL  カメラ制御(左)
    R,  //ボタンR  カメラ制御(右)
    ZL,  //ボタンZL  ダッシュ切り
    ZR,  //ボタンZR  デスアタック
    Start, //スタートボタン　停止時　時止め
    Left,  //十字キー左
    Right,  //十字キー右
}

/// <summary>
/// Values are implicit: the _1_ group takes 0 to 9 and hong_achievement_2_0 is 10. The last member,
/// hong_achievement_5_3, is 43.
/// </summary>
public enum AchivementName
{
	hong_achievement_1_0,
	hong_achievement_1_1,
	hong_achievement_1_2,
	hong_achievement_1_3,
	hong_achievement_1_4,
	hong_achievement_1_5,
	hong_achievement_1_6,
	hong_achievement_1_7,
	hong_achievement_1_8,
	hong_achievement_1_9,

	hong_achievement_2_0,
	hong_achievement_2_1,
	hong_achievement_2_2,
	hong_achievement_2_3,
	hong_achievement_2_4,
	hong_achievement_2_5,
	hong_achievement_2_6,
	hong_achievement_2_7,
	hong_achievement_2_8,
	hong_achievement_2_9,

	hong_achievement_3_0,
	hong_achievement_3_1,
	hong_achievement_3_2,
	hong_achievement_3_3,
	hong_achievement_3_4,
	hong_achievement_3_5,
	hong_achievement_3_6,
	hong_achievement_3_7,
	hong_achievement_3_8,
	hong_achievement_3_9,

	hong_achievement_4_0,
	hong_achievement_4_1,
	hong_achievement_4_2,
	hong_achievement_4_3,
	hong_achievement_4_4,
	hong_achievement_4_5,
	hong_achievement_4_6,
	hong_achievement_4_7,
	hong_achievement_4_8,
	hong_achievement_4_9,

	hong_achievement_5_0,
	hong_achievement_5_1,
	hong_achievement_5_2,
	hong_achievement_5_3
};
