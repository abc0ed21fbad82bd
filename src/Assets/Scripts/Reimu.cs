using System.Linq;
using UnityEngine;
using M = ReimuMotion;
using S = PlayerStatus.Status;

/// <summary>霊夢 (特別モードのプレイヤー)。歩く・しゃがむ・跳ぶ・浮く、お祓い棒で叩く、スライディング (斬りのキー)、バックフリップ</summary>
public class Reimu : Player
{
    #region Const variables
    private const float HEIGHT = 5f;
    private const float CROUCH_HEIGHT = 3f;
    private const float HALF_WIDTH = 1f;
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

    private int slideCount;

    protected override int[][] CharacterAnimations => animations;
    protected override int[] AnimationIntervals => intervals;

    protected override void Move()
    {
        var motion = (M)motionIndex;
        if (damageCount > 0)
        {
            MoveOnDamaged();
            return;
        }

        var input = Singleton<InputManager>.Instance.ReadMoveNavigate(moveInputAction);
        int inputX = input.x > 0.4f ? 1 : input.x < -0.4f ? -1 : 0;
        int inputY = input.y > 0.4f ? 1 : input.y < -0.4f ? -1 : 0;
        bool isOnGround = playerStatus.IsOn(S.Ground);
        float speed = isInWater ? inWaterMultiplier : 1f;
        float fall = isInWater ? inWaterGravityMultiplier : 1f;

        if (jumpDelayCount > 0)
            jumpDelayCount--;

        #region 浮遊 (サブゲージを消費、ジャンプでやめる)
        if (playerStatus.IsOn(S.Flying))
        {
            if (!m_JumpAction && UseSubGauge(flyingEnergyPerTick))
            {
                moveAmount = new Vector2(inputX, inputY) * flyingSpeed * speed;
                if (attackCount == 0)
                    SetMotion((int)(inputX == 0 ? M.Float : (inputX > 0) == isFacingRight ? M.FowardFloat : M.BackwardFloat));
                return;
            }
            playerStatus.Off(S.Flying);
        }
        #endregion

        // バックフリップ・被弾の硬直中は着地まで操作できない
        if (playerStatus.IsOn(S.Lock))
        {
            moveAmount.y = Mathf.Max(moveAmount.y + gravity * fall, maxGravity * fall);
            return;
        }

        #region スライディング (バックステップでバックフリップにつなぐ)
        if (slideCount > 0)
        {
            moveAmount.x = (isFacingRight ? SLIDE_SPEED : -SLIDE_SPEED) * speed;
            moveAmount.y = Mathf.Max(moveAmount.y + gravity * fall, maxGravity * fall);
            if (--slideCount == 0)
            {
                moveAmount.x = 0;
                SetMotion((int)M.EndSliding);
            }
            if (!m_BackstepAction)
                return;
            slideCount = 0;
        }
        #endregion

        bool isCrouching = isOnGround && inputY < 0;
        moveAmount.x = isCrouching || isOnGround && attackCount > 0 ? 0 : inputX * dashSpeed * speed;
        if (inputX != 0 && attackCount == 0 && !isCrouching)
        {
            if (isOnGround && motion == M.Move && (inputX > 0) != isFacingRight)
                SetMotion((int)M.Turn);
            isFacingRight = inputX > 0;
        }

        #region ジャンプ
        if (m_BackstepAction && isOnGround && attackCount == 0)
        {
            playerStatus.On(S.Lock);
            moveAmount = new Vector2((isFacingRight ? -BACKFLIP_SPEED : BACKFLIP_SPEED) * speed, BACKFLIP_JUMP);
            SetMotion((int)M.Backflip);
            PlayVoice(VoiceType.Backstep);
            return;
        }

        if (m_SlashAction && isOnGround && attackCount == 0)
        {
            slideCount = SLIDE_FRAME;
            SetMotion((int)M.StartSliding);
            return;
        }

        if (m_JumpAction)
        {
            if (isOnGround && jumpDelayCount == 0)
            {
                moveAmount.y = minJumpPower;
                jumpFrameCount = 0;
                isOnGround = false;
                playerStatus.Off(S.Ground);
                playerStatus.On(S.Flyable);
                if (inputX != 0)
                    playerStatus.On(S.FrontJump);
            }
            else if (!isOnGround && playerStatus.IsOn(S.Flyable) && subGauge > 0)
            {
                playerStatus.Off(S.Flyable);
                playerStatus.On(S.Flying);
                moveAmount = Vector2.zero;
                jumpFrameCount = -1;
                return;
            }
        }

        // 押し続けると jumpFrame の間だけ高く跳ぶ
        if (jumpFrameCount >= 0 && jumpFrameCount < jumpFrame && m_JumpPressedAction)
        {
            moveAmount.y += bigJumpPower / jumpFrame;
            jumpFrameCount++;
        }
        else
        {
            jumpFrameCount = -1;
        }

        moveAmount.y = Mathf.Max(moveAmount.y + gravity * fall, maxGravity * fall);
        #endregion

        #region モーション
        if (attackCount > 0)
            return;

        if (!isOnGround)
        {
            bool front = playerStatus.IsOn(S.FrontJump);
            SetMotion((int)(moveAmount.y > jumpToApexThreshhold ? (front ? M.Leap1 : M.Jump1)
                : moveAmount.y > 0 ? (front ? M.Leap2 : M.Jump2) : M.Fall));
        }
        else if (isCrouching)
            SetMotion((int)M.Crouch);
        else if (inputX != 0)
        {
            if (motion is not (M.Move or M.Turn))
                SetMotion((int)M.StartMove);
        }
        else if (motion is M.Move or M.StartMove or M.Turn)
            SetMotion((int)M.Break);
        else if (motion == M.Crouch)
            SetMotion((int)M.StandUp);
        #endregion
    }

    protected override void MoveOnDamaged()
    {
        moveAmount = moveAmountOnDamaged + currentGravityOnDamaged;
        moveAmount.y = Mathf.Max(moveAmount.y, maxGravity);
        currentGravityOnDamaged += gravityOnDamaged;

        if (--damageCount == 0)
        {
            playerStatus.Off(S.Lock);
            SetMotion((int)(playerStatus.IsOn(S.Ground) ? M.Idle1 : M.Fall));
        }
    }

    protected override void Attack()
    {
        if (attackCount > 0 && --attackCount == 0)
            currentMeleeAttackHitBoxInfo = null;

        if (m_ChangeSWAction)
        {
            selectedSubWeapons.ChangeSubWeapon();
            inGameInterfaceEvent.UpdateUI(InGameInterface.Type.SubWeaponFrame, 0);
        }

        if (damageCount > 0 || playerStatus.IsOn(S.Lock) || slideCount > 0 || attackCount > 0)
            return;

        // 仲間を呼ぶ (ソウルを使う)
        if (m_UseSWAction && selectedSubWeapons[1] != null && UseSoul(SUMMON_SOUL))
        {
            UseSubweapon(transform.position + Vector3.up * 2.5f, VoiceType.Attack);
            return;
        }

        if (!m_AttackAction)
            return;

        bool isOnGround = playerStatus.IsOn(S.Ground);
        int index = !isOnGround ? 2 : Singleton<InputManager>.Instance.ReadMoveNavigate(moveInputAction).y < -0.4f ? 1 : 0;
        currentMeleeAttackHitBoxInfo = hitBoxes[index];
        currentAttackPower = currentMeleeAttackHitBoxInfo.power;
        attackedEnemyColliders.Clear();
        attackCount = ATTACK_FRAME;
        SetMotion((int)(new[] { M.AttackOnGround, M.AttackOnCrouch, M.AttackOnAir })[index]);
        PlayVoice(VoiceType.Attack);
    }

    protected override void UpdatePlayerCollision()
    {
        var pos = transform.position;

        // 壁
        if (moveAmount.x != 0)
        {
            float reach = moveAmount.x + (moveAmount.x > 0 ? HALF_WIDTH : -HALF_WIDTH);
            if (!Util.CastRayToWall(pos + Vector3.up, pos + Vector3.up * (HEIGHT - 1f), reach, out _, platformLayerMask, false))
                pos.x += moveAmount.x;
        }

        // 天井
        if (moveAmount.y > 0 && Util.CastRayToCeiling(pos + Vector3.up * (HEIGHT - 1f), moveAmount.y, out _, platformLayerMask, false))
        {
            moveAmount.y = 0;
            jumpFrameCount = -1;
        }

        // 地面
        if (moveAmount.y <= 0 && Util.CastRayToGround(pos, moveAmount.y, out RaycastHit hit, platformLayerMask, false))
        {
            pos.y = hit.point.y;
            moveAmount.y = 0;
            if (!playerStatus.IsOn(S.Ground))
            {
                playerStatus.On(S.Ground);
                playerStatus.Off(S.Flying | S.Flyable | S.FrontJump);
                jumpDelayCount = jumpDelay;
                attackCount = 0;
                currentMeleeAttackHitBoxInfo = null;
                if (playerStatus.IsOn(S.Lock) && damageCount == 0)
                {
                    playerStatus.Off(S.Lock);
                    moveAmount.x = 0;
                }
                SetMotion((int)(damageCount > 0 ? M.HurtLand : M.Land));
            }
        }
        else
        {
            pos.y += moveAmount.y;
            if (playerStatus.IsOn(S.Ground))
            {
                playerStatus.Off(S.Ground);
                playerStatus.On(S.Flyable);
            }
        }

        transform.position = pos;

        // しゃがみとスライディングは当たり判定が低くなる
        float height = (M)motionIndex is M.Crouch or M.AttackOnCrouch or M.AttackOnCrouch2 or M.StartSliding or M.Sliding ? CROUCH_HEIGHT : HEIGHT;
        characterCollider.size = new Vector2(HALF_WIDTH * 2f, height);
        characterCollider.offset = new Vector2(0, height / 2f);
    }

    protected override void UpdateAttackCollision()
    {
        var box = currentMeleeAttackHitBoxInfo;
        if (box == null)
            return;

        var center = (Vector2)transform.position + new Vector2(isFacingRight ? box.offset.x : -box.offset.x, box.offset.y);
        foreach (var hit in Physics2D.OverlapBoxAll(center, box.size, 0f, enemyLayerMask))
        {
            var koumajouObject = hit.GetComponent<KoumajouObject>();
            if (koumajouObject != null && attackedEnemyColliders.Add(hit))
                DamageToEnemy(koumajouObject, (int)box.type);
        }
    }

    protected override void Animate()
    {
        if (--frameCount > 0)
            return;

        frameCount = AnimationIntervals[motionIndex];
        if (++animationCount < CharacterAnimations[motionIndex].Length)
            return;

        switch ((M)motionIndex)
        {
            case M.StartMove or M.Turn:
                SetMotion((int)M.Move);
                break;
            case M.StartSliding:
                SetMotion((int)M.Sliding);
                break;
            case M.AttackOnGround or M.AttackOnCrouch or M.AttackOnAir:
                currentMeleeAttackHitBoxInfo = null;   // 振り終わり
                SetMotion(motionIndex + 1);
                break;
            case M.AttackOnCrouch2:
                SetMotion((int)M.Crouch);
                break;
            case M.AttackOnAir2:
                SetMotion((int)M.Fall);
                break;
            case M.Break or M.StandUp or M.Land or M.HurtLand or M.EndSliding or M.AttackOnGround2:
                SetMotion((int)M.Idle1);
                break;
            case M.Idle1 or M.Move or M.Fall or M.Float or M.FowardFloat or M.BackwardFloat or M.Sliding:
                animationCount = 0;
                break;
            default:
                animationCount--;   // 最後のコマで止める
                break;
        }
    }

    protected override void SetCharacterSprite(int motionIndex)
    {
        characterSpriteRenderers[0].sprite = characterSprites[CharacterAnimations[motionIndex][animationCount]];
    }

    protected override void DamageToEnemy(KoumajouObject koumajouObject, int atkType = 0)
    {
        if (koumajouObject.IsDied || koumajouObject.DamageType == 0)
            return;

        int index = koumajouObject.ChangeLife(koumajouObject.DamageType == 1 ? -currentAttackPower : 0, atkType);
        if (index != -1)
            koumajouObject.SetMotion(index);
        koumajouObject.CallObjectWhenDamaged();
    }

    protected override void ChangeDamagedMotionByDamageEffect(DamageEffect damageEffect)
    {
        IsNoAttacked = false;
        attackCount = 0;
        slideCount = 0;
        currentMeleeAttackHitBoxInfo = null;
        SetMotion((int)M.Damaged);
    }
}
