/*
 * Base player component that gathers input every rendered frame and runs the character one physics
 * step at a time. Input flags are OR-accumulated in Update and cleared at the end of FixedUpdate,
 * so a press that lands between two physics steps is still seen once. Each step, ManageStatus
 * ticks counters, pushes HUD values and detects death, and Draw renders the sprite. Then either
 * the death arc runs, or the abstract Move, Attack, collision and Animate overrides run in that
 * order. Life, sub gauge, soul and stock are clamped in setters and helpers, and damage goes
 * through TakeDamge, which sets knockback and locks the character.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.InputSystem;

public abstract class Player : MonoBehaviour
{
    /// <summary>
    /// Number of physics steps the red life bar waits after a hit before catching up to current
    /// life; the Life setter adds it to damageCount and ManageStatus counts it down.
    /// </summary>
    public const int RED_HP_COUNT = 35;

    public readonly string effectDataName = "ef99990";
    public readonly string clockDataName = "ch000s05";
    /// <summary>
    /// Matched against AudioClip.name in soundEffects by PlaySoundEffect; a name with no matching
    /// clip only logs an error.
    /// </summary>
    public readonly string SEDamaged = "damage";
    public readonly string SEFire = "fire1";
    public readonly string SEDied = "pl_down";

    #region inspector

    [Header("Subweapon Container")]
    [SerializeField]
    protected SubWeaponContainer selectedSubWeapons;

    [Header("Gravity")]
    [SerializeField]
    protected float maxGravity = -0.64f;

    [SerializeField]
    protected float gravity = -0.024f;

    [Header("Movement")]
    [SerializeField]
    protected float dashSpeed = 0.29f;

    [Header("Flight")]
    [SerializeField]
    protected int flyingEnergyPerTick = 3;

    [SerializeField]
    protected float flyingSpeed = 0.13f;

    [Header("Jump")]
    [SerializeField]
    protected float jumpPower = 0.73f;

    [SerializeField]
    protected int jumpDelay = 7;

    [SerializeField]
    protected int jumpFrame = 6;

    [SerializeField]
    protected float jumpToApexThreshhold = 0.28f;

    /// <summary>
    /// Both are derived from jumpPower in Awake, so changing jumpPower in the inspector changes
    /// both; e.g. 0.73 gives about 0.487 and 0.243.
    /// </summary>
    protected float minJumpPower = 0;
    protected float bigJumpPower = 0;

    [Header("Controls")]
    [SerializeField]
    protected InputActionAsset playerActionAsset;

    /// <summary>
    /// Looked up by name in Awake; LockControl enables or disables all seven actions together.
    /// </summary>
    protected InputActionMap inGameActionMap;
    protected InputAction moveInputAction;
    protected InputAction jumpInputAction;
    protected InputAction attackInputAction;
    protected InputAction slashInputAction;
    protected InputAction backstepInputAction;
    protected InputAction useSubWeaponInputAction;
    protected InputAction changeSubWeaponInputAction;

    [Header("Graphics")]
    [SerializeField]
    protected Material materialForFlickering;

    [SerializeField]
    protected Transform model;

    /// <summary>
    /// Draw recolors and swaps materials on every renderer in this array, and
    /// initialMaterialInstances keeps each renderer's original material at the same index.
    /// </summary>
    [Tooltip("0은 베이스, 1은 추가적인 렌더러입니다.")]
    [SerializeField]
    protected SpriteRenderer[] characterSpriteRenderers;

    [SerializeField]
    protected Sprite[] characterSprites;

    [Header("LayerMask")]
    [SerializeField]
    protected LayerMask platformLayerMask;

    [SerializeField]
    protected LayerMask enemyLayerMask;

    [Header("AfterEffect")]
    [SerializeField]
    protected AfterImageEffect afterImageEffect;

    [Header("Character Collision")]
    [SerializeField]
    protected BoxCollider2D characterCollider;

    [Header("Sound Player")]
    [SerializeField]
    protected VoicePlayer voicePlayer;

    [Header("Sound Effects")]
    [SerializeField]
    protected AudioClip[] soundEffects;

    [Header("Option Data")]
    [SerializeField]
    protected ConfigData optionData;
    [SerializeField]
    private Achievement achievement;

    [Header("Events")]
    [SerializeField]
    protected InGameInterfaceEventChannelSO inGameInterfaceEvent;

    [SerializeField]
    protected IntEventChannelSO slowMagicEventChannel;


    [SerializeField]
    protected BoolEventChannelSO playerDieEventChannel;

    [SerializeField]
    protected BoolEventChannelSO pauseEventChannel;

    [SerializeField]
    protected BoolEventChannelSO lockPlayerControlEventChannel;

    [SerializeField]
    protected BoolEventChannelSO playerInvisibleEventChannel;

    #endregion inspector

    protected PlayerStatus playerStatus;

    protected Material[] initialMaterialInstances;
    protected Material flickeringMaterialInstance;

    protected HashSet<Collider2D> attackedEnemyColliders;

    protected KoumajouObject clockObject;

    protected HitBoxInfo currentMeleeAttackHitBoxInfo;

    protected bool isInvincible = false;

    protected int currentAttackPower;

    /// <summary>
    /// Changed only through SetPrivateSquare, which ignores calls that repeat the current value.
    /// </summary>
    protected bool isPrivateSquare;

    /// <summary>
    /// SetMotion resets animationCount and reloads frameCount from AnimationIntervals only when the
    /// motion index actually changes.
    /// </summary>
    protected int motionIndex;
    protected int animationCount;
    protected int frameCount;

    protected int attackCount;
    /// <summary>
    /// Set by UseSubweapon and cleared by Initialize and ResetMotion.
    /// </summary>
    protected int subWeaponLockCount;

    /// <summary>
    /// Copied from DamagedInfo; TakeDamge ignores a hit whose count is zero while life is above
    /// zero, and the Life setter adds it to the red-bar delay.
    /// </summary>
    protected int damageCount;
    protected int redLifeBarCount;

    protected int jumpFrameCount;
    protected int jumpDelayCount;

    /// <summary>
    /// ManageStatus decrements this once per physics step; while it is positive, Draw hides the
    /// sprite on every step where it is a multiple of three.
    /// </summary>
    protected int invincibleCount;
    /// <summary>
    /// Set to 15 on a hit taken while alive; Draw decrements it each step and shows the flicker
    /// material until it reaches zero.
    /// </summary>
    protected int flashCount;
    protected bool isFlickering;

    protected int stock;
    protected bool isDied;

    protected bool isInWater;

    protected Vector2 moveAmount;

    /// <summary>
    /// Knockback state: moveAmountOnDamaged is the starting velocity, and gravityOnDamaged is added
    /// into currentGravityOnDamaged each step by MoveOnDied. Horizontal parts are mirrored by
    /// facing in TakeDamge.
    /// </summary>
    protected Vector2 moveAmountOnDamaged;
    protected Vector2 gravityOnDamaged;
    protected Vector2 currentGravityOnDamaged;

    protected DamageEffect damageEffect;

    /// <summary>
    /// The m_ flags are raised in Update and cleared at the end of FixedUpdate. The three Pressed
    /// flags are overwritten every frame with the held state instead and are never cleared.
    /// </summary>
    protected bool m_AttackAction;

    protected bool m_JumpAction;

    protected bool m_JumpPressedAction;

    protected bool m_SlashAction;

    protected bool m_BackstepAction;

    protected bool m_ChangeSWAction;

    protected bool m_UseSWAction;

    protected bool m_AttackPressedAction;

    protected bool m_SlashPressedAction;

    bool attackAction;
    bool jumpAction;
    bool jumpPressedAction;
    bool slashAction;
    bool backstepAction;
    bool changeSWAction;
    bool useSWAction;
    /// <summary>
    /// Holds Time.time when Private Square starts; the elapsed whole seconds go to the achievement
    /// when it ends.
    /// </summary>
    float PrivateSquareTimer;

    public TutorialManager m_Tutorial;

    /// <summary>
    /// Clamped to 0..Define.SOUL_MAX; the setter does not touch the HUD because ManageStatus pushes
    /// soul every physics step.
    /// </summary>
    public int Soul
    {
        get => soul;
        set
        {
            soul = value;

            if (soul < 0)
            {
                soul = 0;
            }

            if (soul > Define.SOUL_MAX)
            {
                soul = Define.SOUL_MAX;
            }
        }
    }

    public bool IsNoDeath
    {
        get;
        set;
    } = true;

    public bool IsNoAttacked
    {
        get;
        protected set;
    } = true;

    public bool IsOnlyUseKnife
    {
        get;
        set;
    } = true;

    public bool IsOnlyUseJumpAttack
    {
        get;
        set;
    } = true;

    public int Life
    {
        get => life;
        set
        {
            // While no damage sequence is running, the red bar is snapped to the old life without
            // animation before the new value is applied.
            if (damageCount <= 0)
            {
                inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.RedLife, life);
            }

            // Losses larger than 2 are scaled by difficulty with integer division. Example from
            // life 20 set to 8: the delta is -12, which leaves 17 on difficulty 3 and 14 on
            // difficulty 0, and 8 otherwise. A loss of 3 on difficulty 3 becomes 0, so life is
            // unchanged. Gains and losses of 1 or 2 are applied as given.
            int damagedHitPoint = value - life;

            if (damagedHitPoint < -2 && optionData.difficulty == 3)
            {
                damagedHitPoint /= 4;
                life += damagedHitPoint;
            }
            else if (damagedHitPoint < -2 && optionData.difficulty == 0)
            {
                damagedHitPoint /= 2;
                life += damagedHitPoint;
            }
            else
            {
                life = value;
            }

            if (life < 0)
            {
                life = 0;
            }

            if (life > Define.LIFE_MAX)
            {
                life = Define.LIFE_MAX;
            }

            // redLife tracks life right away, but the red bar HUD only shows it once
            // redLifeBarCount has run out in ManageStatus.
            redLife = life;

            // Uses the scaled delta, so a loss that scaling reduced to 0 does not restart the
            // red-bar delay.
            if (damagedHitPoint < 0)
            {
                redLifeBarCount = damageCount + RED_HP_COUNT;
            }
        }
    }

    /// <summary>
    /// Only the upper bound is clamped, so stock can go negative; ApplyStock treats a value below
    /// zero as game over.
    /// </summary>
    public int Stock
    {
        get => stock;
        set
        {
            stock = value;

            if (stock > Define.STOCK_MAX)
            {
                stock = Define.STOCK_MAX;
            }

            inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.Stock, stock);
        }
    }

    /// <summary>
    /// Clamped to 0..Define.SUB_GAUGE_MAX, the same range ApplySubGauge keeps.
    /// </summary>
    public int SubGauge
    {
        get => subGauge;
        set
        {
            subGauge = value;

            if (subGauge < 0)
            {
                subGauge = 0;
            }

            if (subGauge > Define.SUB_GAUGE_MAX)
            {
                subGauge = Define.SUB_GAUGE_MAX;
            }
        }
    }

    public int InvincibleCount
    {
        get => invincibleCount;
    }

    public bool IsFacingRight
    {
        get => isFacingRight;
    }

    public bool IsPausing
    {
        get;
        set;
    }

    public int Difficulty
    {
        get => optionData.difficulty;
    }

    /// <summary>
    /// Draw mirrors the model's x scale from this flag each step that the character is visible.
    /// </summary>
    protected bool isFacingRight = true;

    protected Vector3 initailScale = Vector3.one;

    #region zero

    protected int life = Define.LIFE_MAX;
    protected int redLife = Define.LIFE_MAX;
    protected int subGauge = Define.SUB_GAUGE_MAX;
    protected int soul = Define.SOUL_DEFAULT;

    protected float inWaterMultiplier = 0.6666667f;
    protected float inWaterGravityMultiplier = 0.5f;

    /// <summary>
    /// AnimationIntervals is indexed by motion index in SetMotion and at index 0 in Initialize, so
    /// it needs an entry for every motion a subclass sets.
    /// </summary>
    protected abstract int[][] CharacterAnimations { get; }
    protected abstract int[] AnimationIntervals { get; }

    protected abstract void Move();

    protected abstract void MoveOnDamaged();

    protected abstract void Attack();

    protected abstract void UpdatePlayerCollision();

    protected abstract void UpdateAttackCollision();

    protected abstract void Animate();

    protected abstract void SetCharacterSprite(int motionIndex);

    protected abstract void DamageToEnemy(KoumajouObject koumajouObject, int atkType = 0);

    protected abstract void ChangeDamagedMotionByDamageEffect(DamageEffect damageEffect);

    #endregion zero

    protected Player() { }

    protected void Awake()
    {
        // Pause は自分を無効にするので OnEnable/OnDisable ではなく Awake/OnDestroy で購読する
        pauseEventChannel.OnEventRised += Pause;
        #region zero

        // These names must exist in the asset, because LockControl calls Enable and Disable on
        // every result.
        inGameActionMap = playerActionAsset.FindActionMap("InGame");
        moveInputAction = inGameActionMap.FindAction("Move");
        jumpInputAction = inGameActionMap.FindAction("Jump");
        attackInputAction = inGameActionMap.FindAction("Attack");
        slashInputAction = inGameActionMap.FindAction("Slash");
        backstepInputAction = inGameActionMap.FindAction("Backstep");
        useSubWeaponInputAction = inGameActionMap.FindAction("UseSubWeapon");
        changeSubWeaponInputAction = inGameActionMap.FindAction("ChangeSubWeapon");

        // playerStatus and the material copies are created here, so Initialize and ResetMotion
        // must not run before Awake.
        playerStatus = new PlayerStatus();
        playerStatus.Reset();

        attackedEnemyColliders = new HashSet<Collider2D>();

        minJumpPower = jumpPower / 1.5f;
        bigJumpPower = jumpPower - minJumpPower;

        // A copy, so the flicker material used by these renderers is separate from the inspector
        // asset.
        flickeringMaterialInstance = new Material(materialForFlickering);

        initialMaterialInstances = new Material[characterSpriteRenderers.Length];
        for (int i = 0; i < characterSpriteRenderers.Length; i++)
        {
            // Renderer.material returns this renderer's own material instance, which Draw restores
            // once flickering ends.
            initialMaterialInstances[i] = characterSpriteRenderers[i].material;
        }

        // Stored once, so Draw can flip only the x axis without building up scale changes.
        initailScale = model.localScale;

        #endregion zero
    }

    /// <summary>
    /// With shouldResetStock, stock comes from the options and soul is set to the default, plus 50
    /// in boss rush. Without it, stock is kept and soul is only raised to that floor, never
    /// lowered. All per-life state is then cleared and the HUD refreshed.
    /// </summary>
    public virtual void Initialize(bool shouldResetStock = false, bool isBossRush = false)
    {
        if (shouldResetStock)
        {
            stock = optionData.stock;
            soul = Define.SOUL_DEFAULT + (isBossRush ? 50 : 0);

            inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.Stock, stock);
            inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.Soul, soul);
        }
        else
        {
            if (soul < Define.SOUL_DEFAULT + (isBossRush ? 50 : 0))
            {
                soul = Define.SOUL_DEFAULT + (isBossRush ? 50 : 0);

                inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.Soul, soul);
            }
        }

        life = Define.LIFE_MAX;
        redLife = Define.LIFE_MAX;
        redLifeBarCount = 0;

        isDied = false;

        playerStatus.Reset();
        invincibleCount = 0;
        flashCount = 0;
        damageCount = 0;

        isInWater = false;

        isFacingRight = true;
        moveAmount = Vector2.zero;

        jumpFrameCount = -1;
        jumpDelayCount = 0;

        attackCount = 0;
        subGauge = Define.SUB_GAUGE_MAX;

        isPrivateSquare = false;
        subWeaponLockCount = 0;

        animationCount = 0;
        frameCount = AnimationIntervals[0];
        if (afterImageEffect.IsPlaying)
        {
            afterImageEffect.Stop();
        }

        inGameInterfaceEvent.SetActivate(true);

        inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.Life, Life);
        inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.RedLife, Life);
        inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.SubGauge, subGauge);
        inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.Score, Singleton<ScoreManager>.Instance.GetScore());
        inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.HighScore, Singleton<ScoreManager>.Instance.GetHighScore());
    }

    /// <summary>
    /// Clears motion, damage, invincibility and status flags, and returns to motion 0, but keeps
    /// life, stock, soul and sub gauge.
    /// </summary>
    public void ResetMotion()
    {
        moveAmount.y = 0;
        damageCount = 0;

        invincibleCount = 0;

        subWeaponLockCount = 0;

        playerStatus.Reset();

        jumpFrameCount = -1;
        SetMotion(0);

        // Ends Private Square if it is active, which also restores the BGM and records its elapsed
        // time.
        SetPrivateSquare(false);
        inGameInterfaceEvent.SetActivate(true);
        inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.Score, Singleton<ScoreManager>.Instance.GetScore());
        inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.HighScore, Singleton<ScoreManager>.Instance.GetHighScore());
    }

    /// <summary>
    /// Pause turns this component off, so OnDisable locks every input action while paused and
    /// OnEnable unlocks them on resume.
    /// </summary>
    protected void OnEnable()
    {
        LockControl(false);
        lockPlayerControlEventChannel.OnEventRised += LockControl;
        playerInvisibleEventChannel.OnEventRised += SetInvisible;
    }

    protected void OnDisable()
    {
        LockControl(true);
        lockPlayerControlEventChannel.OnEventRised -= LockControl;
        playerInvisibleEventChannel.OnEventRised -= SetInvisible;
    }

    public bool IsInvincibility { get; set; }

    private void Update()
    {
        // Input을 FixedUpdate 단위에서만 처리하면 입력이 씹힐 때가 있다. 입력이 씹힌 상태에서 Fixed Update가 한번 더 돌면 false 값으로 변해버려서.
        // 그래서 Update에서 bool을 true로 만들고 Fixed Update에서 false로 만들어준다.
        m_AttackAction |= Singleton<InputManager>.Instance.WasPerformedAttack(attackInputAction);
        // Jump and the other WasPerformed results are OR-ed into their flags, so a press survives
        // frames that have no physics step.
        m_JumpAction |= Singleton<InputManager>.Instance.WasPerformedJump(jumpInputAction);
        // Held-state flags are assigned rather than OR-ed, so they reflect the latest rendered
        // frame.
        m_JumpPressedAction = Singleton<InputManager>.Instance.isPressedJump(jumpInputAction);
        m_SlashAction |= Singleton<InputManager>.Instance.WasPerformedMultipleSlash(slashInputAction);
        m_BackstepAction |= Singleton<InputManager>.Instance.WasPerformedBackstep(backstepInputAction);
        m_ChangeSWAction |= Singleton<InputManager>.Instance.WasPressedChangeSubWeapon(changeSubWeaponInputAction);
        m_UseSWAction |= Singleton<InputManager>.Instance.isPressedUseSubWeapon(useSubWeaponInputAction);
        m_AttackPressedAction = Singleton<InputManager>.Instance.isPressedAttack(attackInputAction);
        m_SlashPressedAction = Singleton<InputManager>.Instance.isPressedMultipleSlash(slashInputAction);
    }

    void FixedUpdate()
    {
        // Status ticking and drawing run even while dead, fading out or IsPausing; only the
        // subclass steps are skipped. Pause() instead disables the whole component, which stops
        // this method.
        ManageStatus();
        Draw();

        if (isDied)
        {
            MoveOnDied();
        }
        else if (!Singleton<FadeManager>.Instance.IsFadingOut && !IsPausing)
        {
            // Subclass steps run in a fixed order: movement, then attack, then attack hitboxes,
            // then body collision, then animation.
            Move();
            Attack();
            UpdateAttackCollision();
            UpdatePlayerCollision();
            Animate();
        }

        // Update에서 Input을 받다 보니 한번 true가 되면 입력이 여러번 처리되어 계속 true로 남아있게됨. 이것을 방지하고자 아랫부분 추가
        m_AttackAction = false;
        m_JumpAction = false;
        m_SlashAction = false;
        m_BackstepAction = false;
        m_ChangeSWAction = false;
        m_UseSWAction = false;
    }

    /// <summary>
    /// true disables all seven actions and false enables them, matching the event channel's bool.
    /// </summary>
    public void LockControl(bool enable)
    {
        if (enable)
        {
            moveInputAction.Disable();
            jumpInputAction.Disable();
            attackInputAction.Disable();
            slashInputAction.Disable();
            backstepInputAction.Disable();
            useSubWeaponInputAction.Disable();
            changeSubWeaponInputAction.Disable();
        }
        else
        {
            moveInputAction.Enable();
            jumpInputAction.Enable();
            attackInputAction.Enable();
            slashInputAction.Enable();
            backstepInputAction.Enable();
            useSubWeaponInputAction.Enable();
            changeSubWeaponInputAction.Enable();
        }
    }

    /// <summary>
    /// Starts the ObjectManager skill check, plays the voice, stores the lock count and spawns the
    /// object of sub-weapon slot 1. PrivateSquare objects always get true for the facing argument,
    /// and the last argument is the sub-weapon type plus 100. Returns the spawned object.
    /// </summary>
    protected virtual KoumajouObject UseSubweapon(Vector3 pos, VoiceType voiceType, int subWeaponLockCount = 0)
    {
        StartCoroutine(Singleton<ObjectManager>.Instance.CheckSkillAction());
        PlayVoice(voiceType);

        this.subWeaponLockCount = subWeaponLockCount;

        bool facingTarget = selectedSubWeapons[1].type == SubWeaponData.Type.PrivateSquare || isFacingRight;

        return Singleton<ObjectManager>.Instance.GetKoumajouObject(selectedSubWeapons[1].objectName, pos, facingTarget, 0, 0, false, (int)selectedSubWeapons[1].type + 100, null);
    }

    /// <summary>
    /// While the Invisible flag is on, Draw paints every renderer clear and returns early.
    /// </summary>
    public void SetInvisible(bool enable)
    {
        if (enable)
        {
            playerStatus.On(PlayerStatus.Status.Invisible);
        }
        else
        {
            playerStatus.Off(PlayerStatus.Status.Invisible);
        }
    }

    public void SetCollisionEnable(bool enable)
    {
        characterCollider.enabled = enable;
    }

    #region Take Damage

    /// <summary>
    /// Sets up the hit reaction but does not change life itself. A hit with damageCount 0 is
    /// ignored unless life is already 0, which is how ManageStatus's death call gets through.
    /// </summary>
    public virtual void TakeDamge(DamagedInfo info)
    {
        if (info.damageCount == 0 && life > 0)
            return;

        ChangeDamagedMotionByDamageEffect(info.damageEffect);

        damageCount = info.damageCount;
        // Invincibility and the 15-step flash are only granted while alive.
        if (life > 0)
        {
            invincibleCount = info.invincibleCount;
            flashCount = 15;
        }

        // Facing comes from the hit, and horizontal knockback and gravity are mirrored by it; e.g.
        // an x of -0.03 becomes +0.03 when facing left.
        isFacingRight = info.isFacingRight;
        moveAmountOnDamaged.x = info.moveAmount.x * (isFacingRight ? 1f : -1f);
        gravityOnDamaged.x = info.gravity.x * (isFacingRight ? 1f : -1f);
        moveAmountOnDamaged.y = info.moveAmount.y;
        gravityOnDamaged.y = info.gravity.y;
        currentGravityOnDamaged = Vector2.zero;

        moveAmount = Vector2.zero;

        // Lock is set and Flying cleared, so a hit ends flight.
        playerStatus.On(PlayerStatus.Status.Lock);
        playerStatus.Off(PlayerStatus.Status.Flying);

        // Resets the jump state so a jump does not carry on through the hit.
        jumpDelayCount = jumpDelay + 1;
        jumpFrameCount = -1;

        // 사망
        if (life == 0)
        {
            PlaySoundEffect(SEDied);
            PlayVoice(VoiceType.Dead);
        }
        // 피격 (효과음 여부는 파라미터로 받음)
        else
        {
            if (info.shouldPlaySound)
            {
                PlaySoundEffect(SEDamaged);
                if (info.damageEffect != DamageEffect.Normal)
                {
                    PlaySoundEffect(SEFire);
                }
            }
        }
    }

    /// <summary>
    /// Kept so ManageStatus can pass the same effect into the death DamagedInfo.
    /// </summary>
    public void SetDamageEffect(DamageEffect damageEffect)
    {
        this.damageEffect = damageEffect;
    }

    #endregion

    public void SetFacing(PlayerFacing playerFacing)
    {
        // Values other than Right and Left leave facing unchanged.
        switch (playerFacing)
        {
            case PlayerFacing.Right:
                isFacingRight = true;
                break;
            case PlayerFacing.Left:
                isFacingRight = false;
                break;
        }
    }

    public void SetMapWaterEffect(bool isInWater)
    {

        // The splash effect spawns 2.6 units above the player only when the water state changes
        // and not while flying; the state itself is always stored.
        if (!playerStatus.IsOn(PlayerStatus.Status.Flying))
        {
            Vector3 pos = transform.position;
            pos += Vector3.up * 2.6f;

            if (!this.isInWater & isInWater)
            {
                Singleton<ObjectManager>.Instance.GetKoumajouObject(effectDataName, pos, true, 6);
            }
            else if (this.isInWater && !isInWater)
            {
                //exit water
                Singleton<ObjectManager>.Instance.GetKoumajouObject(effectDataName, pos, true, 7);
            }
        }

        this.isInWater = isInWater;
    }

    public void PlayVoice(VoiceType type)
    {
        voicePlayer.PlayVoice(type);
    }

    /// <summary>
    /// Takes the first clip whose name matches and plays it without range or target following.
    /// </summary>
    public void PlaySoundEffect(string name)
    {
        AudioClip seClip = soundEffects.Where(se => se.name == name).FirstOrDefault();
        if (seClip == null)
        {
            Debug.LogError(name + "라는 이름의 효과음이 존재하지 않습니다. from - " + gameObject.name);
            return;
        }

        SEInfo seInfo = new SEInfo
        {
            clip = seClip,
            isEnabledRange = false,
            isFollowingTarget = false
        };

        Singleton<AudioManager>.Instance.PlaySoundEffect(seInfo, false, transform);
    }

    /// <summary>
    /// Disabling the component stops Update and FixedUpdate and, through OnDisable, locks input.
    /// </summary>
    public void Pause(bool enable)
    {
        this.enabled = !enable;
    }

    private void OnDestroy()
    {
        pauseEventChannel.OnEventRised -= Pause;
    }

    /// <summary>
    /// Each step moves by the starting velocity plus accumulated gravity, then adds gravity. With
    /// the death values 0.11 and -0.002, the rise shrinks by 0.002 per step and turns into a fall
    /// after 55 steps.
    /// </summary>
    protected void MoveOnDied()
    {
        var position = transform.position;
        var horizontal = moveAmountOnDamaged.x + currentGravityOnDamaged.x;
        moveAmount.y = moveAmountOnDamaged.y + currentGravityOnDamaged.y;
        position.x += horizontal;
        position.y += moveAmount.y;
        transform.localPosition = position;
        currentGravityOnDamaged += gravityOnDamaged;
    }

    /// <summary>
    /// Calling this again with the current motion keeps animation progress.
    /// </summary>
    protected void SetMotion(int motionIndex, int animationCount = 0)
    {
        if (this.motionIndex != motionIndex)
        {
            this.motionIndex = motionIndex;
            this.animationCount = animationCount;
            frameCount = AnimationIntervals[motionIndex];
        }
    }

    /// <summary>
    /// Adds to stock, clamps the top and updates the HUD. Reaching 0 is not game over; only going
    /// below 0 is.
    /// </summary>
    protected void ApplyStock(int value, out bool isGameOver)
    {
        stock += value;
        if (stock > Define.STOCK_MAX)
        {
            stock = Define.STOCK_MAX;
        }
        inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.Stock, stock);

        isGameOver = stock < 0;
    }

    /// <summary>
    /// ManageStatus adds 2 per step here while not flying, and the clamp stops it at the maximum.
    /// </summary>
    protected void ApplySubGauge(int value)
    {
        subGauge += value;

        if (subGauge < 0)
        {
            subGauge = 0;
        }
        if (subGauge > Define.SUB_GAUGE_MAX)
        {
            subGauge = Define.SUB_GAUGE_MAX;
        }
    }

    /// <summary>
    /// All-or-nothing: with a gauge of 10 and a cost of 15 it returns false and nothing is spent.
    /// The HUD is sent the gauge value from before the spend.
    /// </summary>
    protected bool UseSubGauge(int value)
    {
        inGameInterfaceEvent.UpdateUIWithNoAnimation(InGameInterface.Type.SubGauge, subGauge);

        if (subGauge >= value)
        {
            subGauge -= value;

            return true;
        }

        return false;
    }

    /// <summary>
    /// All-or-nothing like UseSubGauge; the HUD picks up the new soul on the next ManageStatus.
    /// </summary>
    protected bool UseSoul(int value)
    {
        if (soul >= value)
        {
            soul -= value;

            return true;
        }

        return false;
    }

    protected virtual void Draw()
    {
        void ChangeSpriteBaseColor(Color color)
        {
            for (int i = 0; i < characterSpriteRenderers.Length; i++)
            {
                characterSpriteRenderers[i].color = color;
            }
        }

        // Invisible returns before the flicker, sprite and facing updates, so those freeze until
        // it is turned off.
        if (playerStatus.IsOn(PlayerStatus.Status.Invisible))
        {
            ChangeSpriteBaseColor(Color.clear);
            return;
        }

        // ManageStatus decrements before Draw runs, so from a count of 9 the sprite is hidden on
        // the steps where it reads 6 and 3.
        if (invincibleCount > 0 && invincibleCount % 3 == 0)
        {
            ChangeSpriteBaseColor(Color.clear);
            return;
        }
        ChangeSpriteBaseColor(Color.white);

        if (flashCount > 0)
        {
            isFlickering = true;

            flashCount--;

            for (int i = 0; i < characterSpriteRenderers.Length; i++)
            {
                // Materials are only reassigned when they differ, so the swap happens once per
                // flash.
                if (characterSpriteRenderers[i].material != flickeringMaterialInstance)
                {
                    characterSpriteRenderers[i].material = flickeringMaterialInstance;
                }
            }
        }
        else if (isFlickering)
        {
            // isFlickering lets the original materials be restored once, on the first step after
            // flashCount hits zero.
            isFlickering = false;

            for (int i = 0; i < characterSpriteRenderers.Length; i++)
            {
                characterSpriteRenderers[i].material = initialMaterialInstances[i];
            }
        }

        SetCharacterSprite(motionIndex);

        model.localScale = Vector2.Scale(initailScale, new Vector2(isFacingRight ? 1.0f : -1.0f, 1.0f));
    }

    /// <summary>
    /// Runs first in each physics step: counters, gauge refill, HUD pushes, red-bar timing and
    /// death detection, in that order.
    /// </summary>
    private void ManageStatus()
    {
        if (invincibleCount > 0)
        {
            invincibleCount--;
        }

        if (!playerStatus.IsOn(PlayerStatus.Status.Flying))
        {
            ApplySubGauge(2);
        }

        inGameInterfaceEvent.UpdateUI(InGameInterface.Type.Life, life);
        inGameInterfaceEvent.UpdateUI(InGameInterface.Type.SubGauge, subGauge);
        inGameInterfaceEvent.UpdateUI(InGameInterface.Type.Soul, soul);

        // While the delay runs the red bar stays put; after that it is pushed every step and
        // animates down to redLife.
        if (redLifeBarCount > 0)
        {
            redLifeBarCount--;
        }
        else
        {
            inGameInterfaceEvent.UpdateUI(InGameInterface.Type.RedLife, redLife);
        }

        inGameInterfaceEvent.UpdateUI(InGameInterface.Type.Score, Singleton<ScoreManager>.Instance.GetScore());
        inGameInterfaceEvent.UpdateUI(InGameInterface.Type.HighScore, Singleton<ScoreManager>.Instance.GetHighScore());

        // isDied makes this run once per life. The death knockback goes through TakeDamge, which
        // works because life is 0. Then the stock is spent and the die event carries whether stock
        // went below zero.
        if (life == 0 && isDied == false)
        {
            isDied = true;

            DamagedInfo info = new DamagedInfo
            {
                isFacingRight = isFacingRight,
                damageCount = 0,
                invincibleCount = 0,
                moveAmount = new Vector2(-0.03f, 0.11f),
                gravity = new Vector2(0, -0.002f),
                shouldPlaySound = true,
                damageEffect = damageEffect
            };

            TakeDamge(info);

            IsNoDeath = false;

            SetPrivateSquare(false);
            ApplyStock(-1, out bool isGameOver);

            playerDieEventChannel.RiseEvent(isGameOver);
        }
    }

    /// <summary>
    /// Repeat calls with the current value do nothing. Turning it on raises slow magic 2 and pauses
    /// the BGM; turning it off raises 0, resumes the BGM and sends the elapsed whole seconds to
    /// achievement 33. For example, on at 12.4 s and off at 17.9 s sends 5.
    /// </summary>
    public void SetPrivateSquare(bool enable)
    {
        if (isPrivateSquare == enable)
        {
            return;
        }

        isPrivateSquare = enable;

        if (enable)
        {
            slowMagicEventChannel?.RiseEvent(2);
            Singleton<AudioManager>.Instance.PauseBgm();
            PrivateSquareTimer = Time.time;
        }
        else
        {
            slowMagicEventChannel?.RiseEvent(0);
            Singleton<AudioManager>.Instance.UnPauseBgm();
            clockObject = null;
            achievement.SetData(33, Mathf.FloorToInt(Time.time - PrivateSquareTimer), false);
            PrivateSquareTimer = 0;
        }
    }

    public void PlayTutorial(int index)
    {
        // Subtracts 100 from the index before passing it to the tutorial manager.
        m_Tutorial.Play(index - 100);
    }
}

/// <summary>
/// Bit-flag set of player states, each enum value a separate power of two, combined with On and Off
/// and cleared by Reset.
/// </summary>
public class PlayerStatus
{
    [System.Flags]
    public enum Status
    {
        GameOver = 1,
        Lock = 2,
        Invisible = 4,
        Ground = 8,
        Flying = 16,
        Flyable = 32,
        FrontJump = 64,
    }

    protected Status status;

    public bool IsOn(Status status)
    {
        // True if any of the given bits is set, so passing combined flags asks "any", not "all".
        return (this.status & status) > 0;
    }

    public void Off(Status status)
    {
        this.status &= ~status;
    }

    public void On(Status status)
    {
        this.status |= status;
    }

    public void Reset()
    {
        status = 0;
    }
}

/// <summary>
/// Empty component with no members.
/// </summary>
public class PlayerUI : MonoBehaviour { }
