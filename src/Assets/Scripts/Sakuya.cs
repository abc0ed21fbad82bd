using System.Linq;
using UnityEngine;
using M = SakuyaMotion;
using S = PlayerStatus.Status;

/// <summary>咲夜 (通常ゲームのプレイヤー)</summary>
public class Sakuya : PlayerCharacter
{
    #region Const variables
    private const int ATTACK_FRAME = 12;
    private const int SLASH_INTERVAL = 6;   // 多段斬りが同じ敵に当たり直す間隔
    private const float BACKSTEP_SPEED = 0.35f;
    private const float BACKSTEP_JUMP = 0.3f;

    // サブウェポンの消費サブゲージ (SubWeaponData.Type 順、声の VoiceType.Knife~Alice も同じ順: ナイフ、プライベートスクウェア、美鈴、パチュリー、フラン、霊夢、レミリア、アリス)
    private static readonly int[] subWeaponCosts = { 100, 300, 250, 200, 300, 200, 400, 200 };

    // モーションごとに2コマ (characterSprites はモーション順に2枚ずつ)、6フレーム間隔
    private static readonly int[][] animations = Enumerable.Range(0, 39).Select(i => new[] { i * 2, i * 2 + 1 }).ToArray();
    private static readonly int[] intervals = Enumerable.Repeat(6, 39).ToArray();

    private static readonly HitBoxInfo[] hitBoxes =
    {
        new HitBoxInfo { type = MeleeAttackType.MeleeAttackOnGround, offset = new Vector2(3f, 2.5f), size = new Vector2(4f, 3f), power = 10 },
        new HitBoxInfo { type = MeleeAttackType.MeleeAttackOnCrouch, offset = new Vector2(3f, 1.2f), size = new Vector2(4f, 2f), power = 10 },
        new HitBoxInfo { type = MeleeAttackType.MeleeAttackOnAir, offset = new Vector2(3f, 2.5f), size = new Vector2(4f, 4f), power = 10 },
        new HitBoxInfo { type = MeleeAttackType.MeleeDownAttackOnAir, offset = new Vector2(1f, -0.5f), size = new Vector2(3f, 3f), power = 12 },
        new HitBoxInfo { type = MeleeAttackType.MeleeAttackOnGround, offset = new Vector2(3f, 2.5f), size = new Vector2(5f, 4f), power = 4 },  // 多段斬り
    };
    #endregion

    protected override int[][] CharacterAnimations => animations;
    protected override int[] AnimationIntervals => intervals;
    protected override int FallMotion => (int)M.Falling;
    protected override (int still, int forward, int backward) FlyingMotions => ((int)M.Flying, (int)M.ForwardFlying, (int)M.BackwardFlying);
    protected override (float speed, float jump, int motion) Backstep => (BACKSTEP_SPEED, BACKSTEP_JUMP, (int)M.Backstep);
    protected override (int hurt, int backstep, int normal) LandingMotions => ((int)M.HurtLanding, (int)M.BackstpLanding, (int)M.Landing);
    // しゃがむと当たり判定が低くなる
    protected override bool IsLow => (M)motionIndex is M.Crouch or M.AttackOnCrouch or M.ThrowingKnivesOnCrouch;

    protected override void Move()
    {
        if ((M)motionIndex == M.Dash)
            afterImageEffect.Updates(characterSpriteRenderers[0].sprite, isFacingRight, model.position);
        else if (afterImageEffect.IsPlaying)
            afterImageEffect.Stop();
        base.Move();
    }

    protected override void SetMoveMotion(bool isCrouching)
    {
        var motion = (M)motionIndex;
        if (!isOnGround)
        {
            bool front = playerStatus.IsOn(S.FrontJump);
            SetMotion((int)(moveAmount.y > jumpToApexThreshhold ? (front ? M.ForwardJump : M.Jump)
                : moveAmount.y > 0 ? (front ? M.ForwardJumpToApex : M.JumpToApex)
                : front ? M.ForwardFalling : M.Falling));
        }
        else if (isCrouching)
            SetMotion((int)M.Crouch);
        else if (inputX != 0)
        {
            if (motion != M.Dash)
                SetMotion((int)M.DashStart);
        }
        else if (motion is M.Dash or M.DashStart)
            SetMotion((int)M.DashBreak);
        else if (motion == M.Crouch)
            SetMotion((int)M.Standing);
    }

    protected override void Attack()
    {
        if (attackCount > 0 && --attackCount == 0)
            currentMeleeAttackHitBoxInfo = null;

        // 時計が消えたらプライベートスクウェアも終わる
        if (clockObject != null && !clockObject.gameObject.activeSelf)
            SetPrivateSquare(false);

        if (m_ChangeSWAction)
        {
            selectedSubWeapons.ChangeSubWeapon();
            inGameInterfaceEvent.UpdateUI(InGameInterface.Type.SubWeaponFrame, 0);
        }

        if (damageCount > 0 || playerStatus.IsOn(S.Lock))
            return;

        // 多段斬り: 押している間、一定間隔で当たり直す
        if (motionIndex == (int)M.MultipleSlash)
        {
            if (!m_SlashPressedAction)
            {
                attackCount = 0;
                currentMeleeAttackHitBoxInfo = null;
                SetMotion((int)M.MultipleSlashEnd);
            }
            else if (attackCount == 0)
            {
                attackCount = SLASH_INTERVAL;
                attackedEnemyColliders.Clear();
                currentMeleeAttackHitBoxInfo = hitBoxes[4];
            }
            return;
        }

        if (attackCount > 0)
            return;

        bool isOnGround = playerStatus.IsOn(S.Ground);
        if (m_SlashAction && isOnGround)
        {
            currentMeleeAttackHitBoxInfo = hitBoxes[4];
            attackCount = SLASH_INTERVAL;
            SetMotion((int)M.MultipleSlash);
            PlayVoice(VoiceType.MultipleSlash);
        }
        else if (m_AttackAction)
        {
            bool isDown = Singleton<InputManager>.Instance.ReadMoveNavigate(moveInputAction).y < -0.4f;
            int index = isOnGround ? (isDown ? 1 : 0) : (isDown && !playerStatus.IsOn(S.Flying) ? 3 : 2);
            currentMeleeAttackHitBoxInfo = hitBoxes[index];
            attackCount = ATTACK_FRAME;
            SetMotion((int)(new[] { M.AttackOnStanding, M.AttackOnCrouch, M.AttackOnAir, M.DownAttackOnAir })[index]);
            PlayVoice(VoiceType.Attack);
        }
        else
        {
            UseSubWeapon(isOnGround);
            return;
        }

        currentAttackPower = currentMeleeAttackHitBoxInfo.power;
        attackedEnemyColliders.Clear();
    }

    /// <summary>サブウェポン: 選択中 (枠1) の武器をサブゲージで出す。プライベートスクウェアは時計が消えるまで時間を止める</summary>
    private void UseSubWeapon(bool isOnGround)
    {
        var weapon = selectedSubWeapons[1];
        if (!m_UseSWAction || weapon == null || isPrivateSquare && weapon.type == SubWeaponData.Type.PrivateSquare || !UseSubGauge(subWeaponCosts[(int)weapon.type]))
            return;

        attackCount = ATTACK_FRAME;
        bool isCrouching = isOnGround && Singleton<InputManager>.Instance.ReadMoveNavigate(moveInputAction).y < -0.4f;
        SetMotion((int)(isCrouching ? M.ThrowingKnivesOnCrouch : M.ThrowingKnives));
        var obj = UseSubweapon(transform.position + Vector3.up * (isCrouching ? 1.5f : 2.5f), VoiceType.Knife + (int)weapon.type);
        if (weapon.type == SubWeaponData.Type.PrivateSquare)
        {
            clockObject = obj;
            SetPrivateSquare(true);
        }
    }

    protected override void OnAnimationEnd()
    {
        switch ((M)motionIndex)
        {
            case M.DashStart:
                SetMotion((int)M.Dash);
                break;
            case M.AttackOnCrouch or M.ThrowingKnivesOnCrouch:
                SetMotion((int)M.Crouch);
                break;
            case M.AttackOnAir or M.DownAttackOnAir:
                SetMotion((int)M.Falling);
                break;
            case M.DashBreak or M.Flip or M.Standing or M.Landing or M.BackstpLanding or M.HurtLanding or M.AttackOnStanding or M.ThrowingKnives or M.MultipleSlashEnd:
                SetMotion((int)M.Idle);
                break;
            case M.Idle or M.Dash or M.Falling or M.ForwardFalling or M.Flying or M.ForwardFlying or M.BackwardFlying or M.MultipleSlash:
                animationCount = 0;
                break;
            default:
                animationCount--;   // 最後のコマで止める
                break;
        }
    }

    protected override void OnDamageToEnemy()
    {
        IsOnlyUseKnife = false;
        if (playerStatus.IsOn(S.Ground))
            IsOnlyUseJumpAttack = false;
    }

    protected override void ChangeDamagedMotionByDamageEffect(DamageEffect damageEffect)
    {
        IsNoAttacked = false;
        attackCount = 0;
        currentMeleeAttackHitBoxInfo = null;
        SetMotion((int)(damageEffect == DamageEffect.Fire ? M.HurtByFire : damageEffect == DamageEffect.BlueFire ? M.HurtByBlueFire : M.Hurt));
    }
}