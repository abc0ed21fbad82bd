using System.Linq;
using UnityEngine;
using M = SakuyaMotion;
using S = PlayerStatus.Status;

/// <summary>咲夜 (通常ゲームのプレイヤー)。位置は足元、マップとの判定は Platform への Util のレイキャスト</summary>
public class Sakuya : Player
{
    #region Const variables
    private const float HEIGHT = 5f;
    private const float CROUCH_HEIGHT = 3f;
    private const float HALF_WIDTH = 1f;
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

    protected override void Move()
    {
        var motion = (M)motionIndex;
        if (motion == M.Dash)
            afterImageEffect.Updates(characterSpriteRenderers[0].sprite, isFacingRight, model.position);
        else if (afterImageEffect.IsPlaying)
            afterImageEffect.Stop();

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

        #region 飛行 (サブゲージを消費、ジャンプでやめる)
        if (playerStatus.IsOn(S.Flying))
        {
            if (!m_JumpAction && UseSubGauge(flyingEnergyPerTick))
            {
                moveAmount = new Vector2(inputX, inputY) * flyingSpeed * speed;
                if (attackCount == 0)
                    SetMotion((int)(inputX == 0 ? M.Flying : (inputX > 0) == isFacingRight ? M.ForwardFlying : M.BackwardFlying));
                return;
            }
            playerStatus.Off(S.Flying);
        }
        #endregion

        // バックステップ・被弾の硬直中は着地まで操作できない
        if (playerStatus.IsOn(S.Lock))
        {
            moveAmount.y = Mathf.Max(moveAmount.y + gravity * fall, maxGravity * fall);
            return;
        }

        bool isCrouching = isOnGround && inputY < 0;
        moveAmount.x = isCrouching || isOnGround && attackCount > 0 ? 0 : inputX * dashSpeed * speed;
        if (inputX != 0 && attackCount == 0 && !isCrouching)
            isFacingRight = inputX > 0;

        #region ジャンプ
        if (m_BackstepAction && isOnGround && attackCount == 0)
        {
            playerStatus.On(S.Lock);
            moveAmount = new Vector2((isFacingRight ? -BACKSTEP_SPEED : BACKSTEP_SPEED) * speed, BACKSTEP_JUMP);
            SetMotion((int)M.Backstep);
            PlayVoice(VoiceType.Backstep);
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
            SetMotion((int)(playerStatus.IsOn(S.Ground) ? M.Idle : M.Falling));
        }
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
                if (damageCount > 0)
                    SetMotion((int)M.HurtLanding);
                else if (playerStatus.IsOn(S.Lock))
                {
                    playerStatus.Off(S.Lock);
                    moveAmount.x = 0;
                    SetMotion((int)M.BackstpLanding);
                }
                else
                    SetMotion((int)M.Landing);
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

        // しゃがむと当たり判定が低くなる
        float height = (M)motionIndex is M.Crouch or M.AttackOnCrouch or M.ThrowingKnivesOnCrouch ? CROUCH_HEIGHT : HEIGHT;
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
