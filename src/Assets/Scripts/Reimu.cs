/*
 * Supplies Reimu's motions, hitboxes and hooks to the shared PlayerCharacter movement. The slash
 * key starts a slide in MoveOnGround. While slideCount runs, MoveBeforeControl drives the slide
 * and skips normal control, and a backstep press cancels it into the shared backflip. Attack
 * changes the sub-weapon, spends soul to summon the selected one, or starts one of three melee
 * swings; OnAnimationEnd clears the swing's hitbox when the swing gives way to its follow-through
 * motion.
 */
using System.Linq;
using UnityEngine;

/// <summary>霊夢 (特別モードのプレイヤー)。歩く・しゃがむ・跳ぶ・浮く、お祓い棒で叩く、スライディング (斬りのキー)、バックフリップ</summary>
public class Reimu : PlayerCharacter
{
    #region Const variables
    private const int ATTACK_FRAME = 24;    // 振り (当たり判定あり) と振り終わり (X2) で2コマずつ
    private const int SLIDE_FRAME = 20;
    private const float SLIDE_SPEED = 0.5f;
    private const float BACKFLIP_SPEED = 0.3f;
    private const float BACKFLIP_JUMP = 0.4f;
    private const int SUMMON_SOUL = 10;     // 仲間 (サブウェポン) を呼ぶのに使うソウル

    // モーションごとに2コマ (characterSprites はモーション順に2枚ずつ)、6フレーム間隔
    private static readonly int[][] animations = Enumerable.Range(0, 30).Select(i => new[] { i * 2, i * 2 + 1 }).ToArray();
    private static readonly int[] intervals = Enumerable.Repeat(6, 30).ToArray();

    private static readonly HitBoxInfo[] hitBoxes =
    {
        new HitBoxInfo { type = MeleeAttackType.MeleeAttackOnGround, offset = new Vector2(4f, 3f), size = new Vector2(6f, 2f), power = 12 },
        new HitBoxInfo { type = MeleeAttackType.MeleeAttackOnCrouch, offset = new Vector2(4f, 1.2f), size = new Vector2(6f, 2f), power = 12 },
        new HitBoxInfo { type = MeleeAttackType.MeleeAttackOnAir, offset = new Vector2(4f, 3f), size = new Vector2(6f, 3f), power = 12 },
    };
    #endregion

    /// <summary>
    /// Frames left in a slide. While it is above zero, attacks are blocked and MoveBeforeControl
    /// takes over movement; taking damage resets it.
    /// </summary>
    private int slideCount;

    protected override int[][] CharacterAnimations => animations;
    protected override int[] AnimationIntervals => intervals;
    protected override int FallMotion => (int)ReimuMotion.Fall;
    protected override (int still, int forward, int backward) FlyingMotions => ((int)ReimuMotion.Float, (int)ReimuMotion.FowardFloat, (int)ReimuMotion.BackwardFloat);
    protected override (float speed, float jump, int motion) Backstep => (BACKFLIP_SPEED, BACKFLIP_JUMP, (int)ReimuMotion.Backflip);
    protected override (int hurt, int backstep, int normal) LandingMotions => ((int)ReimuMotion.HurtLand, (int)ReimuMotion.Land, (int)ReimuMotion.Land);
    // しゃがみとスライディングは当たり判定が低くなる
    protected override bool IsLow => motionIndex == (int)ReimuMotion.Crouch || motionIndex == (int)ReimuMotion.AttackOnCrouch
        || motionIndex == (int)ReimuMotion.AttackOnCrouch2 || motionIndex == (int)ReimuMotion.StartSliding
        || motionIndex == (int)ReimuMotion.Sliding;

    protected override bool MoveBeforeControl()
    {
        #region スライディング (バックステップでバックフリップにつなぐ)
        // The slide moves SLIDE_SPEED per frame in the facing direction with gravity applied, 0.5
        // out of water. On its last frame x stops and EndSliding plays.
        if (slideCount > 0)
        {
            moveAmount.x = (isFacingRight ? SLIDE_SPEED : -SLIDE_SPEED) * speed;
            moveAmount.y = Mathf.Max(moveAmount.y + gravity * fall, maxGravity * fall);
            if (--slideCount == 0)
            {
                moveAmount.x = 0;
                SetMotion((int)ReimuMotion.EndSliding);
            }
            // Returning true skips the rest of Move. A backstep press instead ends the slide and
            // falls through, so Move's backstep check turns it into the backflip if Reimu is on
            // the ground.
            if (!m_BackstepAction)
                return true;
            slideCount = 0;
        }
        #endregion

        // 歩いている向きと逆に入力すると振り向く
        if (isOnGround && inputY >= 0 && inputX != 0 && attackCount == 0 && (ReimuMotion)motionIndex == ReimuMotion.Move && (inputX > 0) != isFacingRight)
            SetMotion((int)ReimuMotion.Turn);
        // The turn check compares the input with the facing from before Move updates it, so
        // walking right and pressing left plays Turn, which then chains into Move in
        // OnAnimationEnd.
        return false;
    }

    protected override bool MoveOnGround()
    {
        // A slash on the ground while not attacking starts the slide. Returning true skips
        // jumping, gravity and SetMoveMotion for this frame, and Move's earlier backstep check
        // wins if both keys are pressed.
        if (!m_SlashAction || !isOnGround || attackCount > 0)
            return false;
        slideCount = SLIDE_FRAME;
        SetMotion((int)ReimuMotion.StartSliding);
        return true;
    }

    protected override void SetMoveMotion(bool isCrouching)
    {
        var motion = (ReimuMotion)motionIndex;
        if (!isOnGround)
        {
            bool front = playerStatus.IsOn(PlayerStatus.Status.FrontJump);
            // In the air the motion follows y: above jumpToApexThreshhold it plays Leap1 or Jump1,
            // while still rising it plays Leap2 or Jump2, and otherwise it plays Fall for both
            // kinds of jump.
            SetMotion((int)(moveAmount.y > jumpToApexThreshhold ? (front ? ReimuMotion.Leap1 : ReimuMotion.Jump1)
                : moveAmount.y > 0 ? (front ? ReimuMotion.Leap2 : ReimuMotion.Jump2) : ReimuMotion.Fall));
        }
        else if (isCrouching)
            SetMotion((int)ReimuMotion.Crouch);
        else if (inputX != 0)
        {
            // StartMove is not set over Move or Turn, so walking keeps its loop.
            if (motion != ReimuMotion.Move && motion != ReimuMotion.Turn)
                SetMotion((int)ReimuMotion.StartMove);
        }
        else if (motion == ReimuMotion.Move || motion == ReimuMotion.StartMove || motion == ReimuMotion.Turn)
            SetMotion((int)ReimuMotion.Break);
        else if (motion == ReimuMotion.Crouch)
            SetMotion((int)ReimuMotion.StandUp);
    }

    protected override void Attack()
    {
        // attackCount counts down once per call, and reaching zero removes any hitbox still
        // active.
        if (attackCount > 0 && --attackCount == 0)
            currentMeleeAttackHitBoxInfo = null;

        if (m_ChangeSWAction)
        {
            selectedSubWeapons.ChangeSubWeapon();
            inGameInterfaceEvent.UpdateUI(InGameInterface.Type.SubWeaponFrame, 0);
        }

        // Sub-weapon changes are handled above this check, so they still work while hurt, locked,
        // sliding or attacking.
        if (damageCount > 0 || playerStatus.IsOn(PlayerStatus.Status.Lock) || slideCount > 0 || attackCount > 0)
            return;

        // 仲間を呼ぶ (ソウルを使う)
        if (m_UseSWAction && selectedSubWeapons[1] != null && UseSoul(SUMMON_SOUL))
        {
            // A summon needs the use key, a weapon in slot 1 and 10 soul. UseSoul comes last in
            // the check, so soul is spent only once the other conditions hold. A summon plays no
            // attack motion and sets no attackCount.
            UseSubweapon(transform.position + Vector3.up * 2.5f, VoiceType.Attack);
            return;
        }

        if (!m_AttackAction)
            return;

        bool isOnGround = playerStatus.IsOn(PlayerStatus.Status.Ground);
        // The index is 2 in the air, 1 on the ground with the stick held below -0.4, and 0
        // otherwise; the same index picks both the hitbox and the motion.
        int index = !isOnGround ? 2 : Singleton<InputManager>.Instance.ReadMoveNavigate(moveInputAction).y < -0.4f ? 1 : 0;
        currentMeleeAttackHitBoxInfo = hitBoxes[index];
        currentAttackPower = currentMeleeAttackHitBoxInfo.power;
        attackedEnemyColliders.Clear();
        // With two frames of 6 ticks per motion, OnAnimationEnd clears the swing's hitbox after
        // about 12 ticks. The follow-through motion fills the rest of the 24, and new actions stay
        // blocked until it ends.
        attackCount = ATTACK_FRAME;
        SetMotion((int)(new[] { ReimuMotion.AttackOnGround, ReimuMotion.AttackOnCrouch, ReimuMotion.AttackOnAir })[index]);
        PlayVoice(VoiceType.Attack);
    }

    protected override void OnAnimationEnd()
    {
        switch ((ReimuMotion)motionIndex)
        {
            case ReimuMotion.StartMove:
            case ReimuMotion.Turn:
                SetMotion((int)ReimuMotion.Move);
                break;
            case ReimuMotion.StartSliding:
                SetMotion((int)ReimuMotion.Sliding);
                break;
            case ReimuMotion.AttackOnGround:
            case ReimuMotion.AttackOnCrouch:
            case ReimuMotion.AttackOnAir:
                currentMeleeAttackHitBoxInfo = null;   // 振り終わり
                // motionIndex + 1 expects each follow-through motion, such as AttackOnGround2, to
                // come directly after its swing in ReimuMotion.
                SetMotion(motionIndex + 1);
                break;
            case ReimuMotion.AttackOnCrouch2:
                SetMotion((int)ReimuMotion.Crouch);
                break;
            case ReimuMotion.AttackOnAir2:
                SetMotion((int)ReimuMotion.Fall);
                break;
            case ReimuMotion.Break:
            case ReimuMotion.StandUp:
            case ReimuMotion.Land:
            case ReimuMotion.HurtLand:
            case ReimuMotion.EndSliding:
            case ReimuMotion.AttackOnGround2:
                SetMotion((int)ReimuMotion.Idle1);
                break;
            case ReimuMotion.Idle1:
            case ReimuMotion.Move:
            case ReimuMotion.Fall:
            case ReimuMotion.Float:
            case ReimuMotion.FowardFloat:
            case ReimuMotion.BackwardFloat:
            case ReimuMotion.Sliding:
                // These looping motions restart at frame 0. Motions not listed here, such as
                // Crouch, Backflip or Damaged, fall to the default.
                animationCount = 0;
                break;
            default:
                animationCount--;   // 最後のコマで止める
                break;
        }
    }

    protected override void ChangeDamagedMotionByDamageEffect(DamageEffect damageEffect)
    {
        // The damage effect is ignored: every hit plays Damaged, and any swing or slide in
        // progress is dropped.
        IsNoAttacked = false;
        attackCount = 0;
        slideCount = 0;
        currentMeleeAttackHitBoxInfo = null;
        SetMotion((int)ReimuMotion.Damaged);
    }
}
