/*
 * Runs the movement that both player characters share each frame and applies it against the map.
 * Move turns the stick into inputX and inputY and fills moveAmount by working through damage
 * knockback, flying, the backstep lock, the subclass hooks, jumping and gravity.
 * UpdatePlayerCollision then moves the feet by moveAmount, stops at walls, ceilings and ground,
 * and keeps the Ground, Flyable and Flying flags in playerStatus. UpdateAttackCollision hits
 * enemies with whatever hitbox a subclass has put in currentMeleeAttackHitBoxInfo, and Animate
 * steps through frames and hands each finished motion to OnAnimationEnd.
 */
using UnityEngine;

/// <summary>咲夜と霊夢に共通の動き。位置は足元、マップとの判定は Platform への Util のレイキャスト</summary>
public abstract class PlayerCharacter : Player
{
    #region Const variables
    private const float HEIGHT = 5f;
    private const float CROUCH_HEIGHT = 3f;
    private const float HALF_WIDTH = 1f;
    #endregion

    // このフレームの入力と状態 (Move が読む)
    protected int inputX, inputY;
    protected bool isOnGround;
    protected float speed, fall;

    // キャラクターごとのモーション (0 は待機) と当たり判定が低くなるモーションか
    protected abstract int FallMotion { get; }
    protected abstract (int still, int forward, int backward) FlyingMotions { get; }
    protected abstract (float speed, float jump, int motion) Backstep { get; }
    protected abstract (int hurt, int backstep, int normal) LandingMotions { get; }
    protected abstract bool IsLow { get; }

    // キャラクター固有の動き: 操作の前と地上で (true ならこのフレームの移動はそこまで)、移動のモーション、アニメーションの最後のコマの後、敵に当てた後
    protected virtual bool MoveBeforeControl() => false;
    protected virtual bool MoveOnGround() => false;
    protected abstract void SetMoveMotion(bool isCrouching);
    protected abstract void OnAnimationEnd();
    protected virtual void OnDamageToEnemy() { }

    protected override void Move()
    {
        if (damageCount > 0)
        {
            MoveOnDamaged();
            return;
        }

        var input = Singleton<InputManager>.Instance.ReadMoveNavigate(moveInputAction);
        // Each stick axis becomes -1, 0 or 1 once it passes a 0.4 threshold: an x of 0.3 gives 0,
        // and an x of 0.5 gives 1.
        inputX = input.x > 0.4f ? 1 : input.x < -0.4f ? -1 : 0;
        inputY = input.y > 0.4f ? 1 : input.y < -0.4f ? -1 : 0;
        isOnGround = playerStatus.IsOn(PlayerStatus.Status.Ground);
        speed = isInWater ? inWaterMultiplier : 1f;
        fall = isInWater ? inWaterGravityMultiplier : 1f;

        if (jumpDelayCount > 0)
            jumpDelayCount--;

        #region 飛行 (サブゲージを消費、ジャンプでやめる)
        if (playerStatus.IsOn(PlayerStatus.Status.Flying))
        {
            // Flying lasts while jump is not pressed and the sub gauge can pay flyingEnergyPerTick
            // this frame. A jump press or an empty gauge turns flying off, and the rest of the
            // frame runs as normal control.
            if (!m_JumpAction && UseSubGauge(flyingEnergyPerTick))
            {
                moveAmount = new Vector2(inputX, inputY) * flyingSpeed * speed;
                if (attackCount == 0)
                    SetMotion(inputX == 0 ? FlyingMotions.still : (inputX > 0) == isFacingRight ? FlyingMotions.forward : FlyingMotions.backward);
                return;
            }
            playerStatus.Off(PlayerStatus.Status.Flying);
        }
        #endregion

        // バックステップ・被弾の硬直中は着地まで操作できない
        if (playerStatus.IsOn(PlayerStatus.Status.Lock))
        {
            // While locked, only gravity acts and moveAmount.x is kept, so a backstep keeps its
            // backward speed until landing clears the lock.
            moveAmount.y = Mathf.Max(moveAmount.y + gravity * fall, maxGravity * fall);
            return;
        }

        if (MoveBeforeControl())
            return;

        bool isCrouching = isOnGround && inputY < 0;
        // On the ground, crouching or attacking stops horizontal movement; in the air, steering
        // still works during attacks.
        moveAmount.x = isCrouching || isOnGround && attackCount > 0 ? 0 : inputX * dashSpeed * speed;
        if (inputX != 0 && attackCount == 0 && !isCrouching)
            isFacingRight = inputX > 0;

        #region ジャンプ
        if (m_BackstepAction && isOnGround && attackCount == 0)
        {
            playerStatus.On(PlayerStatus.Status.Lock);
            // The backstep pushes against the facing direction. Facing right out of water,
            // Sakuya's gives x -0.35 and y 0.3. This check runs before MoveOnGround, so it takes
            // priority over a subclass's ground move.
            moveAmount = new Vector2((isFacingRight ? -Backstep.speed : Backstep.speed) * speed, Backstep.jump);
            SetMotion(Backstep.motion);
            PlayVoice(VoiceType.Backstep);
            return;
        }

        if (MoveOnGround())
            return;

        if (m_JumpAction)
        {
            if (isOnGround && jumpDelayCount == 0)
            {
                moveAmount.y = minJumpPower;
                jumpFrameCount = 0;
                isOnGround = false;
                playerStatus.Off(PlayerStatus.Status.Ground);
                playerStatus.On(PlayerStatus.Status.Flyable);
                if (inputX != 0)
                    playerStatus.On(PlayerStatus.Status.FrontJump);
            }
            else if (!isOnGround && playerStatus.IsOn(PlayerStatus.Status.Flyable) && subGauge > 0)
            {
                // A second press in the air starts flying only once per airtime, because Flyable
                // is cleared here. Flyable is set again only by a new ground jump or by walking
                // off a ledge.
                playerStatus.Off(PlayerStatus.Status.Flyable);
                playerStatus.On(PlayerStatus.Status.Flying);
                moveAmount = Vector2.zero;
                jumpFrameCount = -1;
                return;
            }
        }

        // 押し続けると jumpFrame の間だけ高く跳ぶ
        if (jumpFrameCount >= 0 && jumpFrameCount < jumpFrame && m_JumpPressedAction)
        {
            // Each held frame adds an equal share, so holding for the whole window adds
            // bigJumpPower in total. Releasing sets jumpFrameCount to -1, which ends the window
            // for this jump.
            moveAmount.y += bigJumpPower / jumpFrame;
            jumpFrameCount++;
        }
        else
        {
            jumpFrameCount = -1;
        }

        moveAmount.y = Mathf.Max(moveAmount.y + gravity * fall, maxGravity * fall);
        #endregion

        if (attackCount == 0)
            SetMoveMotion(isCrouching);
    }

    protected override void MoveOnDamaged()
    {
        // Knockback is the fixed moveAmountOnDamaged plus a gravity term that grows by
        // gravityOnDamaged each frame, with y kept from dropping below maxGravity.
        moveAmount = moveAmountOnDamaged + currentGravityOnDamaged;
        moveAmount.y = Mathf.Max(moveAmount.y, maxGravity);
        currentGravityOnDamaged += gravityOnDamaged;

        if (--damageCount == 0)
        {
            playerStatus.Off(PlayerStatus.Status.Lock);
            SetMotion(playerStatus.IsOn(PlayerStatus.Status.Ground) ? 0 : FallMotion);
        }
    }

    protected override void UpdatePlayerCollision()
    {
        var pos = transform.position;

        // 壁
        if (moveAmount.x != 0)
        {
            // The wall ray runs from 1 to HEIGHT - 1 above the feet and reaches as far as the step
            // plus HALF_WIDTH, so a step of 0.5 to the right checks 1.5. On a hit, the whole x
            // step is dropped for this frame.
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
            // The landing work runs only on the first grounded frame: the air flags are cleared,
            // the jump delay starts, any attack is cancelled, and the landing motion is chosen by
            // whether the character is damaged, locked or neither.
            if (!playerStatus.IsOn(PlayerStatus.Status.Ground))
            {
                playerStatus.On(PlayerStatus.Status.Ground);
                playerStatus.Off(PlayerStatus.Status.Flying | PlayerStatus.Status.Flyable | PlayerStatus.Status.FrontJump);
                jumpDelayCount = jumpDelay;
                attackCount = 0;
                currentMeleeAttackHitBoxInfo = null;
                if (damageCount > 0)
                    SetMotion(LandingMotions.hurt);
                else if (playerStatus.IsOn(PlayerStatus.Status.Lock))
                {
                    playerStatus.Off(PlayerStatus.Status.Lock);
                    moveAmount.x = 0;
                    SetMotion(LandingMotions.backstep);
                }
                else
                    SetMotion(LandingMotions.normal);
            }
        }
        else
        {
            // With nothing below, the feet move by y. Walking off a ledge sets Flyable, so flying
            // can start from that fall.
            pos.y += moveAmount.y;
            if (playerStatus.IsOn(PlayerStatus.Status.Ground))
            {
                playerStatus.Off(PlayerStatus.Status.Ground);
                playerStatus.On(PlayerStatus.Status.Flyable);
            }
        }

        transform.position = pos;

        // The collider stands on the feet: it is 2 by 5 with an offset of 2.5, or 2 by 3 with an
        // offset of 1.5 while IsLow is true.
        float height = IsLow ? CROUCH_HEIGHT : HEIGHT;
        characterCollider.size = new Vector2(HALF_WIDTH * 2f, height);
        characterCollider.offset = new Vector2(0, height / 2f);
    }

    protected override void UpdateAttackCollision()
    {
        var box = currentMeleeAttackHitBoxInfo;
        if (box == null)
            return;

        // The hitbox offset is mirrored by facing, so Sakuya's ground box at (3, 2.5) is centred 3
        // to the left of the feet when facing left.
        var center = (Vector2)transform.position + new Vector2(isFacingRight ? box.offset.x : -box.offset.x, box.offset.y);
        foreach (var hit in Physics2D.OverlapBoxAll(center, box.size, 0f, enemyLayerMask))
        {
            var koumajouObject = hit.GetComponent<KoumajouObject>();
            // attackedEnemyColliders.Add succeeds only for a collider not already in the set, so
            // each enemy is hit once per swing until a subclass clears the set.
            if (koumajouObject != null && attackedEnemyColliders.Add(hit))
                DamageToEnemy(koumajouObject, (int)box.type);
        }
    }

    protected override void Animate()
    {
        if (--frameCount > 0)
            return;

        // When a frame's ticks run out, the next frame is loaded. After the last frame,
        // OnAnimationEnd decides whether to chain to another motion, loop by zeroing
        // animationCount, or hold by stepping it back.
        frameCount = AnimationIntervals[motionIndex];
        if (++animationCount >= CharacterAnimations[motionIndex].Length)
            OnAnimationEnd();
    }

    protected override void SetCharacterSprite(int motionIndex)
    {
        // Sprites are looked up through CharacterAnimations; with two sprites per motion, motion 3
        // frame 1 is sprite 7.
        characterSpriteRenderers[0].sprite = characterSprites[CharacterAnimations[motionIndex][animationCount]];
    }

    protected override void DamageToEnemy(KoumajouObject koumajouObject, int atkType = 0)
    {
        if (koumajouObject.IsDied || koumajouObject.DamageType == 0)
            return;

        // Only DamageType 1 takes currentAttackPower off life. Other nonzero types pass 0 but
        // still run the damage callbacks, and a ChangeLife result of -1 means the enemy's motion
        // is left unchanged.
        int index = koumajouObject.ChangeLife(koumajouObject.DamageType == 1 ? -currentAttackPower : 0, atkType);
        if (index != -1)
            koumajouObject.SetMotion(index);
        koumajouObject.CallObjectWhenDamaged();
        OnDamageToEnemy();
    }
}
