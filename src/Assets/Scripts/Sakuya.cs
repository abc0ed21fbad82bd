/*
 * Supplies Sakuya's motions, hitboxes and actions to the shared PlayerCharacter movement. Move
 * adds the dash afterimage before the shared movement runs. Attack runs each frame: it counts down
 * swings, ends the time stop once its clock object goes inactive, and starts a multi-slash, one of
 * four melee swings or a sub-weapon throw. The multi-slash keeps re-arming its hitbox while the
 * slash key is held. UseSubWeapon spends sub gauge by weapon type and keeps the PrivateSquare
 * clock object so that Attack can end the effect.
 */
using System.Linq;
using UnityEngine;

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
    protected override int FallMotion => (int)SakuyaMotion.Falling;
    protected override (int still, int forward, int backward) FlyingMotions => ((int)SakuyaMotion.Flying, (int)SakuyaMotion.ForwardFlying, (int)SakuyaMotion.BackwardFlying);
    protected override (float speed, float jump, int motion) Backstep => (BACKSTEP_SPEED, BACKSTEP_JUMP, (int)SakuyaMotion.Backstep);
    protected override (int hurt, int backstep, int normal) LandingMotions => ((int)SakuyaMotion.HurtLanding, (int)SakuyaMotion.BackstpLanding, (int)SakuyaMotion.Landing);
    // しゃがむと当たり判定が低くなる
    protected override bool IsLow => motionIndex == (int)SakuyaMotion.Crouch || motionIndex == (int)SakuyaMotion.AttackOnCrouch
        || motionIndex == (int)SakuyaMotion.ThrowingKnivesOnCrouch;

    protected override void Move()
    {
        // The afterimage follows only the Dash motion and is stopped once any other motion plays,
        // before the shared movement runs for this frame.
        if ((SakuyaMotion)motionIndex == SakuyaMotion.Dash)
            afterImageEffect.Updates(characterSpriteRenderers[0].sprite, isFacingRight, model.position);
        else if (afterImageEffect.IsPlaying)
            afterImageEffect.Stop();
        base.Move();
    }

    protected override void SetMoveMotion(bool isCrouching)
    {
        var motion = (SakuyaMotion)motionIndex;
        if (!isOnGround)
        {
            bool front = playerStatus.IsOn(PlayerStatus.Status.FrontJump);
            // Unlike Reimu, falling also has a forward variant, so a front jump keeps its Forward
            // motions until landing.
            SetMotion((int)(moveAmount.y > jumpToApexThreshhold ? (front ? SakuyaMotion.ForwardJump : SakuyaMotion.Jump)
                : moveAmount.y > 0 ? (front ? SakuyaMotion.ForwardJumpToApex : SakuyaMotion.JumpToApex)
                : front ? SakuyaMotion.ForwardFalling : SakuyaMotion.Falling));
        }
        else if (isCrouching)
            SetMotion((int)SakuyaMotion.Crouch);
        else if (inputX != 0)
        {
            // Input from any motion except Dash goes through DashStart, which chains into Dash in
            // OnAnimationEnd.
            if (motion != SakuyaMotion.Dash)
                SetMotion((int)SakuyaMotion.DashStart);
        }
        else if (motion == SakuyaMotion.Dash || motion == SakuyaMotion.DashStart)
            SetMotion((int)SakuyaMotion.DashBreak);
        else if (motion == SakuyaMotion.Crouch)
            SetMotion((int)SakuyaMotion.Standing);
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

        // The sub-weapon change and the time-stop check above run even while hurt or locked;
        // nothing below this point does.
        if (damageCount > 0 || playerStatus.IsOn(PlayerStatus.Status.Lock))
            return;

        // 多段斬り: 押している間、一定間隔で当たり直す
        if (motionIndex == (int)SakuyaMotion.MultipleSlash)
        {
            // Releasing slash ends the multi-slash at once and plays MultipleSlashEnd.
            if (!m_SlashPressedAction)
            {
                attackCount = 0;
                currentMeleeAttackHitBoxInfo = null;
                SetMotion((int)SakuyaMotion.MultipleSlashEnd);
            }
            else if (attackCount == 0)
            {
                // While slash stays held, the hitbox is reloaded and the hit set emptied each time
                // attackCount runs out. An enemy inside the box therefore takes one hit of power 4
                // at the start and another after every SLASH_INTERVAL ticks. Returning here keeps
                // all other actions out while slashing.
                attackCount = SLASH_INTERVAL;
                attackedEnemyColliders.Clear();
                currentMeleeAttackHitBoxInfo = hitBoxes[4];
            }
            return;
        }

        // A running swing or throw blocks new actions until attackCount reaches zero.
        if (attackCount > 0)
            return;

        bool isOnGround = playerStatus.IsOn(PlayerStatus.Status.Ground);
        // The multi-slash starts only on the ground; a slash press in the air does nothing here,
        // and the attack key is checked instead.
        if (m_SlashAction && isOnGround)
        {
            currentMeleeAttackHitBoxInfo = hitBoxes[4];
            attackCount = SLASH_INTERVAL;
            SetMotion((int)SakuyaMotion.MultipleSlash);
            PlayVoice(VoiceType.MultipleSlash);
        }
        else if (m_AttackAction)
        {
            bool isDown = Singleton<InputManager>.Instance.ReadMoveNavigate(moveInputAction).y < -0.4f;
            // On the ground the index is 1 with the stick below -0.4, otherwise 0. In the air it
            // is 3 for the down attack when the stick is down and Sakuya is not flying, otherwise
            // 2, so a down press while flying gives the normal air swing.
            int index = isOnGround ? (isDown ? 1 : 0) : (isDown && !playerStatus.IsOn(PlayerStatus.Status.Flying) ? 3 : 2);
            currentMeleeAttackHitBoxInfo = hitBoxes[index];
            attackCount = ATTACK_FRAME;
            SetMotion((int)(new[] { SakuyaMotion.AttackOnStanding, SakuyaMotion.AttackOnCrouch, SakuyaMotion.AttackOnAir, SakuyaMotion.DownAttackOnAir })[index]);
            PlayVoice(VoiceType.Attack);
        }
        else
        {
            // With neither melee input, the frame tries the sub-weapon. The return skips the power
            // and hit-set lines, which need a melee hitbox that this path does not set.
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
        // UseSubGauge is checked last, so the gauge is spent only when the key, a weapon in slot 1
        // and the time-stop rule all pass; a PrivateSquare cannot be used again while one is
        // active. Costs follow weapon.type, so the knife, first in that order, costs 100.
        if (!m_UseSWAction || weapon == null || isPrivateSquare && weapon.type == SubWeaponData.Type.PrivateSquare || !UseSubGauge(subWeaponCosts[(int)weapon.type]))
            return;

        attackCount = ATTACK_FRAME;
        bool isCrouching = isOnGround && Singleton<InputManager>.Instance.ReadMoveNavigate(moveInputAction).y < -0.4f;
        SetMotion((int)(isCrouching ? SakuyaMotion.ThrowingKnivesOnCrouch : SakuyaMotion.ThrowingKnives));
        // The throw spawns 1.5 above the feet when crouching and 2.5 otherwise. The voice is
        // VoiceType.Knife offset by the weapon type, which needs both enums in the same order.
        var obj = UseSubweapon(transform.position + Vector3.up * (isCrouching ? 1.5f : 2.5f), VoiceType.Knife + (int)weapon.type);
        if (weapon.type == SubWeaponData.Type.PrivateSquare)
        {
            // The spawned object is kept as the clock; once it goes inactive, Attack calls
            // SetPrivateSquare(false).
            clockObject = obj;
            SetPrivateSquare(true);
        }
    }

    protected override void OnAnimationEnd()
    {
        switch ((SakuyaMotion)motionIndex)
        {
            case SakuyaMotion.DashStart:
                SetMotion((int)SakuyaMotion.Dash);
                break;
            case SakuyaMotion.AttackOnCrouch:
            case SakuyaMotion.ThrowingKnivesOnCrouch:
                SetMotion((int)SakuyaMotion.Crouch);
                break;
            case SakuyaMotion.AttackOnAir:
            case SakuyaMotion.DownAttackOnAir:
                SetMotion((int)SakuyaMotion.Falling);
                break;
            case SakuyaMotion.DashBreak:
            case SakuyaMotion.Flip:
            case SakuyaMotion.Standing:
            case SakuyaMotion.Landing:
            case SakuyaMotion.BackstpLanding:
            case SakuyaMotion.HurtLanding:
            case SakuyaMotion.AttackOnStanding:
            case SakuyaMotion.ThrowingKnives:
            case SakuyaMotion.MultipleSlashEnd:
                SetMotion((int)SakuyaMotion.Idle);
                break;
            case SakuyaMotion.Idle:
            case SakuyaMotion.Dash:
            case SakuyaMotion.Falling:
            case SakuyaMotion.ForwardFalling:
            case SakuyaMotion.Flying:
            case SakuyaMotion.ForwardFlying:
            case SakuyaMotion.BackwardFlying:
            case SakuyaMotion.MultipleSlash:
                // MultipleSlash loops here, so it lasts for as long as Attack keeps it.
                animationCount = 0;
                break;
            default:
                animationCount--;   // 最後のコマで止める
                break;
        }
    }

    protected override void OnDamageToEnemy()
    {
        // Each hit that gets past DamageToEnemy's dead and DamageType 0 checks clears
        // IsOnlyUseKnife. IsOnlyUseJumpAttack is cleared only for hits made while standing on the
        // ground.
        IsOnlyUseKnife = false;
        if (playerStatus.IsOn(PlayerStatus.Status.Ground))
            IsOnlyUseJumpAttack = false;
    }

    protected override void ChangeDamagedMotionByDamageEffect(DamageEffect damageEffect)
    {
        IsNoAttacked = false;
        attackCount = 0;
        currentMeleeAttackHitBoxInfo = null;
        // The hurt motion follows the damage effect: Fire and BlueFire each have their own, and
        // any other effect plays Hurt.
        SetMotion((int)(damageEffect == DamageEffect.Fire ? SakuyaMotion.HurtByFire : damageEffect == DamageEffect.BlueFire ? SakuyaMotion.HurtByBlueFire : SakuyaMotion.Hurt));
    }
}
