/*
 * Drives the in-game HUD: the player's life, red-life and sub-weapon gauge bars, the boss life bar
 * and portrait, the stock, soul, score and high-score digits, and a four-slot sub-weapon wheel.
 * Updates arrive as events from the interface channel subscribed in OnEnable. The animated path
 * moves a cached displayed value by a bounded step toward the target on each call. The
 * no-animation path sets the cached value and the widget directly, so later animated steps start
 * from there. Initialize must run before the first sub-weapon change, because it fills the slot
 * positions the wheel animation relies on.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InGameInterface : MonoBehaviour
{
    /// <summary>
    /// Selects which widget UpdateInterface and UpdateInterfaceNoAnimation act on.
    /// </summary>
    public enum Type
    {
        Stock = 0,
        Life = 1,
        RedLife = 2,
        SubGauge = 3,
        SubWeaponFrame = 4,
        Soul = 5,
        BossLife = 6,
        Score = 7,
        HighScore = 8
    }

    #region Const variables
    /// <summary>
    /// Start angle, in degrees, for the slot that wraps around. It equals DIRECTIONS[0] minus one
    /// full 38-degree move (7 - 38), so the slot slides in from above the first position.
    /// </summary>
    private const float DIRECTION_TO_START = -31f;
    private const float DEGREE_AMOUNT_OF_CHANGE_PER_TICK = 2f;
    /// <summary>
    /// About 0.30 alpha for slots that are not selected.
    /// </summary>
    private const float NOT_SELECTED_SUBWEAPON_ALPHA = 77f / 255f;
    private const float NOT_SELECTED_SUBWEAPON_SCALE = 0.6f;
    private const int LIFE_AMOUNT_OF_CHANGE_PER_TICK = 2;
    private const int SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK = 10;
    /// <summary>
    /// Number of fixed steps in one wheel rotation. 19 steps at 2 degrees each give 38 degrees,
    /// which is exactly the spacing between adjacent entries of DIRECTIONS.
    /// </summary>
    private const int SUBWEAPON_MOVE_COUNT = 19;
    /// <summary>
    /// Resting angles, 38 degrees apart, for slots 0 to 3. Slot 1, at 45 degrees, is the selected
    /// one.
    /// </summary>
    private readonly static float[] DIRECTIONS = new float[4] { 7f, 45f, 83f, 121f };
    #endregion

    #region Serialied fields
    [Header("Refs")]
    [SerializeField] private GameObject interfaceGameObejct;
    [SerializeField] private Image HPBar;
    [SerializeField] private Image HPRedBar;
    [SerializeField] private Image subGaugeBar;
    [SerializeField] private Image hitEffectImage;
    [Header("Boss Refs")]
    [SerializeField] private GameObject bossInterfaceGameObject;
    [SerializeField] private Image bossPortaitImage;
    [SerializeField] private Image bossHpBar;
    [SerializeField] private Sprite[] bossPortraiSprites;
    [Header("SubWeapon Slots")]
    [SerializeField] private SubWeaponContainer subweapons;
    [SerializeField] private SubWeaponSlot[] subWeaponSlots;
    [Header("Digit Image")]
    [SerializeField] private ImageDigits stockDigit;
    [SerializeField] private ImageDigits soulDigit;
    [SerializeField] private ImageDigits scoreDigit;
    [SerializeField] private ImageDigits highScoreDigit;
    [Header("Sound")]
    [SerializeField] private AudioClip subweaponChangeSound;
    [Header("Event Listeners")]
    [SerializeField] private InGameInterfaceEventChannelSO inGameInterfaceEvent = default;
    #endregion

    /// <summary>
    /// Resting positions computed once in Initialize from DIRECTIONS.
    /// </summary>
    private Vector3[] subWeaponSlotPositions;
    private Coroutine subWeaponChangeCorutine;
    /// <summary>
    /// life, redLife, subGauge and bossLife hold the values currently drawn. They lag behind the
    /// targets passed to UpdateInterface until enough calls have stepped them there.
    /// </summary>
    private int life;
    private int redLife;
    private int subGauge;
    private KoumajouObject boss;
    private int bossLife;
    /// <summary>
    /// Step size for the boss bar, set per boss so large life totals still drain in about 100
    /// calls.
    /// </summary>
    private int bossLifeAmountOfChangePerTick;
    /// <summary>
    /// Reciprocal of the boss's starting life, used to turn bossLife into a fill amount between 0
    /// and 1.
    /// </summary>
    private float bossLifePercent;
    /// <summary>
    /// Kept as a field so a restarted wheel animation can tell whether the previous one was stopped
    /// partway.
    /// </summary>
    private int moveCount;
    /// <summary>
    /// Uses activeInHierarchy, so this is also false while any parent of the boss interface is
    /// inactive.
    /// </summary>
    public bool IsBossAppeared => bossInterfaceGameObject.activeInHierarchy;

    private void OnEnable()
    {
        // Each handler added here is removed in OnDisable, so a disabled HUD receives no channel
        // events.
        inGameInterfaceEvent.OnChangeInterface += UpdateInterface;
        inGameInterfaceEvent.OnChangeInterfaceNoAnimation += UpdateInterfaceNoAnimation;
        inGameInterfaceEvent.OnSetActivate += SetPlayerInterfaceActivation;
        inGameInterfaceEvent.OnSetBossInterfaceActiave += SetBossInterfaceActivation;
        inGameInterfaceEvent.OnSetBossObject += SetInitialBossHP;
        inGameInterfaceEvent.OnSetBossPortrait += SetBossPartrait;
    }
    private void OnDisable()
    {
        inGameInterfaceEvent.OnChangeInterface -= UpdateInterface;
        inGameInterfaceEvent.OnChangeInterfaceNoAnimation -= UpdateInterfaceNoAnimation;
        inGameInterfaceEvent.OnSetActivate -= SetPlayerInterfaceActivation;
        inGameInterfaceEvent.OnSetBossInterfaceActiave -= SetBossInterfaceActivation;
        inGameInterfaceEvent.OnSetBossObject -= SetInitialBossHP;
        inGameInterfaceEvent.OnSetBossPortrait -= SetBossPartrait;
    }

    private void FixedUpdate()
    {
        // Polls the boss's life each physics step, so the boss bar follows damage without any
        // event being raised.
        if(IsBossAppeared && boss != null)
        {
            UpdateInterface(Type.BossLife, boss.Life);
        }
    }

    public void Initialize()
    {
        // Builds the four resting positions on the arc described by GetAnchoredPosition.
        subWeaponSlotPositions = new Vector3[]
        {
            GetAnchoredPosition(DIRECTIONS[0]),
            GetAnchoredPosition(DIRECTIONS[1]),
            GetAnchoredPosition(DIRECTIONS[2]),
            GetAnchoredPosition(DIRECTIONS[3])
        };
        for (int i = 0; i < subWeaponSlots.Length; i++)
        {
            subWeaponSlots[i].AnchoredPosition = subWeaponSlotPositions[i];
        }

        // Indexes subWeaponSlots by subweapons.MaxCount, so MaxCount must not exceed the slot
        // count. A null sub-weapon leaves its slot with no sprite.
        for (int i = 0; i < subweapons.MaxCount; i++)
        {
            subWeaponSlots[i].IconSprite = subweapons[i]?.sprite;
            subWeaponSlots[i].IconAlpha = (i == 1) ? 1f : NOT_SELECTED_SUBWEAPON_ALPHA;
            subWeaponSlots[i].LocalScale = (i == 1) ? Vector3.one : Vector3.one * NOT_SELECTED_SUBWEAPON_SCALE;
        }

        // Goes through the animated path, which moves the high-score digits by at most 10 per
        // call.
        UpdateInterface(Type.HighScore, Singleton<ScoreManager>.Instance.GetHighScore());
    }

    public void SetPlayerInterfaceActivation(bool enable)
    {
        interfaceGameObejct.SetActive(enable);
    }
    public void SetBossInterfaceActivation(bool enable)
    {
        bossInterfaceGameObject.SetActive(enable);
    }
    public void SetBossPartrait(int index)
    {
        // An index of -1 leaves the current portrait unchanged.
        if(index != -1)
        {
            bossPortaitImage.sprite = bossPortraiSprites[index];
        }
    }
    /// <summary>
    /// Stores the boss for FixedUpdate to poll and derives the bar scaling from the current life.
    /// For example, a life of 350 gives a step of 3 and a per-point fill of 1/350. A life of 50
    /// gives 50/100 = 0, which Mathf.Max raises to 1.
    /// </summary>
    public void SetInitialBossHP(KoumajouObject boss)
    {
        this.boss = boss;
        bossLifePercent = 1f / boss.Life;
        bossLifeAmountOfChangePerTick = Mathf.Max(1, boss.Life / 100);
        // Sets the bar straight to full, so the animated stepping starts from the boss's real life
        // and not from a stale bossLife.
        UpdateInterfaceNoAnimation(Type.BossLife, boss.Life);
    }

    /// <summary>
    /// Each call moves a displayed value at most one step toward the target and redraws it. Callers
    /// must keep calling to reach the target.
    /// </summary>
    private void UpdateInterface(Type type, int value)
    {
        switch (type)
        {
            case Type.Life:
                {
                    if(life == value)
                    {
                        break;
                    }
                    else if(life > value)
                    {
                        // The step is clamped so it never overshoots. With life 10 and a target of
                        // 3, the gap 7 is at least 2, so life becomes 8. With life 4 and a target
                        // of 3, the gap 1 is below 2, so life snaps to 3.
                        life = (LIFE_AMOUNT_OF_CHANGE_PER_TICK > (life - value)) ? value : life - LIFE_AMOUNT_OF_CHANGE_PER_TICK;
                    }
                    else
                    {
                        life = (LIFE_AMOUNT_OF_CHANGE_PER_TICK > (value - life)) ? value : life + LIFE_AMOUNT_OF_CHANGE_PER_TICK;
                    }
                    HPBar.fillAmount = life / (float)Define.LIFE_MAX;
                    break;
                }
            case Type.RedLife:
                {
                    if(redLife == value)
                    {
                        break;
                    }
                    else if(redLife > value)
                    {
                        // The red bar moves by one point per call, more slowly than the life bar's
                        // two.
                        redLife--;
                    }
                    else
                    {
                        redLife++;
                    }
                    HPRedBar.fillAmount = redLife / (float)Define.LIFE_MAX;
                    break;
                }
            case Type.SubGauge:
                {
                    if(subGauge == value)
                    {
                        break;
                    }
                    else if (subGauge > value)
                    {
                        subGauge = (SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK > (subGauge - value)) ? value : subGauge - SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK;
                    }
                    else
                    {
                        subGauge = (SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK > (value - subGauge)) ? value : subGauge + SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK;
                    }
                    subGaugeBar.fillAmount = subGauge / (float)Define.SUB_GAUGE_MAX;
                    break;
                }
            // The value is ignored here; each call rotates the wheel by one slot.
            case Type.SubWeaponFrame:
                {
                    ChangeSubWeapon();
                    break;
                }
            case Type.Soul:
                {
                    if(soulDigit.Number == value)
                    {
                        break;
                    }
                    else if(soulDigit.Number > value)
                    {
                        soulDigit.Number--;
                    }
                    else
                    {
                        soulDigit.Number++;
                    }
                    break;
                }
            case Type.BossLife:
                {
                    if (bossLife == value)
                    {
                        break;
                    }
                    else if (bossLife > value)
                    {
                        bossLife = (bossLifeAmountOfChangePerTick > (bossLife - value)) ? value : bossLife - bossLifeAmountOfChangePerTick;
                    }
                    else
                    {
                        bossLife = (bossLifeAmountOfChangePerTick > (value - bossLife)) ? value : bossLife + bossLifeAmountOfChangePerTick;
                    }
                    bossHpBar.fillAmount = bossLife * bossLifePercent;
                    break;
                }
            case Type.Score:
                {
                    if(scoreDigit.Number == value)
                    {
                        break;
                    }
                    else if(scoreDigit.Number > value)
                    {
                        // Score and high score reuse the sub-gauge step of 10 per call.
                        scoreDigit.Number = (SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK > (scoreDigit.Number - value)) ? value : scoreDigit.Number - SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK;
                    }
                    else
                    {
                        scoreDigit.Number = (SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK > (value - scoreDigit.Number)) ? value : scoreDigit.Number + SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK;
                    }
                    break;
                }
            case Type.HighScore:
                {
                    if (highScoreDigit.Number == value)
                    {
                        break;
                    }
                    else if (highScoreDigit.Number > value)
                    {
                        highScoreDigit.Number = (SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK > (highScoreDigit.Number - value)) ? value : highScoreDigit.Number - SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK;
                    }
                    else
                    {
                        highScoreDigit.Number = (SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK > (value - highScoreDigit.Number)) ? value : highScoreDigit.Number + SUBGAUGE_AMOUNT_OF_CHANGE_PER_TICK;
                    }
                    break;
                }
            // The stock count changes only through UpdateInterfaceNoAnimation.
            case Type.Stock:
                {
                    break;
                }
        }
    }
    /// <summary>
    /// Writes the target value immediately and syncs the cached field, so a later animated update
    /// steps from this value.
    /// </summary>
    private void UpdateInterfaceNoAnimation(Type type, int value)
    {
        switch (type)
        {
            case Type.Stock:
                {
                    stockDigit.Number = value;
                    break;
                }
            case Type.Life:
                {
                    life = value;
                    HPBar.fillAmount = life / (float)Define.LIFE_MAX;
                    break;
                }
            case Type.RedLife:
                {
                    redLife = value;
                    HPRedBar.fillAmount = redLife / (float)Define.LIFE_MAX;
                    break;
                }
            case Type.SubGauge:
                {
                    subGauge = value;
                    subGaugeBar.fillAmount = subGauge / (float)Define.SUB_GAUGE_MAX;
                    break;
                }
            case Type.Soul:
                {
                    soulDigit.Number = value;
                    break;
                }
            case Type.BossLife:
                {
                    bossLife = value;
                    bossHpBar.fillAmount = value * bossLifePercent;
                    break;
                }
            case Type.Score:
                {
                    scoreDigit.Number = value;
                    break;
                }
            case Type.HighScore:
                {
                    highScoreDigit.Number = value;
                    break;
                }
            case Type.SubWeaponFrame:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Rotates the slot array one place to the right. The old last slot is moved to the start angle
    /// and becomes slot 0, ready to slide into the first position. The reordered array is kept, so
    /// a slot's index in the array, not its object, decides where it sits.
    /// </summary>
    public void ChangeSubWeapon()
    {
        SubWeaponSlot last = subWeaponSlots.Last();
        last.AnchoredPosition = GetAnchoredPosition(DIRECTION_TO_START);
        subWeaponSlots[3] = subWeaponSlots[2];
        subWeaponSlots[2] = subWeaponSlots[1];
        subWeaponSlots[1] = subWeaponSlots[0];
        subWeaponSlots[0] = last;

        subWeaponSlots[0].IconSprite = subweapons[2]?.sprite;
        // Reassigns icons for slots 0 to 2 from sub-weapons 0 to 2. Slot 3 keeps the icon it
        // carried into that index.
        for (int i = 0; i < 3; i++)
        {
            subWeaponSlots[i].IconSprite = subweapons[i]?.sprite;
        }

        // Stopping the running animation first keeps two coroutines from writing the same slots.
        // moveCount is left above zero, and the new coroutine detects that.
        if(subWeaponChangeCorutine != null)
        {
            StopCoroutine(subWeaponChangeCorutine);
        }
        subWeaponChangeCorutine = StartCoroutine(ChangeSubWeaponSlot(subWeaponSlots));
        Singleton<AudioManager>.Instance.PlaySoundEffect(subweaponChangeSound);
    }

    private IEnumerator ChangeSubWeaponSlot(SubWeaponSlot[] slots)
    {
        // A stopped animation left scales and alphas mid-blend, so they are snapped to the final
        // look: only slot 1 full size and opaque. Positions need no snapping, because the loop
        // sets them on its first tick.
        if(moveCount > 0)
        {
            slots[0].LocalScale = Vector3.one * NOT_SELECTED_SUBWEAPON_SCALE;
            slots[0].IconAlpha = NOT_SELECTED_SUBWEAPON_ALPHA;
            slots[1].LocalScale = Vector3.one;
            slots[1].IconAlpha = 1f;
            slots[2].LocalScale = Vector3.one * NOT_SELECTED_SUBWEAPON_SCALE;
            slots[2].IconAlpha = NOT_SELECTED_SUBWEAPON_ALPHA;
            slots[3].LocalScale = Vector3.one * NOT_SELECTED_SUBWEAPON_SCALE;
            slots[3].IconAlpha = NOT_SELECTED_SUBWEAPON_ALPHA;
        }

        moveCount = SUBWEAPON_MOVE_COUNT;
        // The angle offset runs from 2 to 38 degrees over the 19 ticks. This carries each slot
        // from its old angle to the next resting angle; for example, slot 0 goes from -31 to 7.
        float deltaDegreed = DEGREE_AMOUNT_OF_CHANGE_PER_TICK;
        while(moveCount > 0)
        {
            slots[0].AnchoredPosition = GetAnchoredPosition(DIRECTION_TO_START + deltaDegreed);
            slots[1].AnchoredPosition = GetAnchoredPosition(DIRECTIONS[0] + deltaDegreed);
            // t = 1 - moveCount/19 runs from 0 on the first tick to 18/19 on the last. Slot 1
            // grows toward the selected look while slot 2 shrinks and fades.
            slots[1].LocalScale = Vector3.Lerp(Vector3.one * NOT_SELECTED_SUBWEAPON_SCALE, Vector3.one, 1f - moveCount / (float)SUBWEAPON_MOVE_COUNT);
            slots[1].IconAlpha = Mathf.Lerp(NOT_SELECTED_SUBWEAPON_ALPHA, 1f, 1f - moveCount / (float)SUBWEAPON_MOVE_COUNT);
            slots[2].AnchoredPosition = GetAnchoredPosition(DIRECTIONS[1] + deltaDegreed);
            slots[2].LocalScale = Vector3.Lerp(Vector3.one, Vector3.one * NOT_SELECTED_SUBWEAPON_SCALE, 1f - moveCount / (float)SUBWEAPON_MOVE_COUNT);
            slots[2].IconAlpha = Mathf.Lerp(1f, NOT_SELECTED_SUBWEAPON_ALPHA, 1f - moveCount / (float)SUBWEAPON_MOVE_COUNT);
            slots[3].AnchoredPosition = GetAnchoredPosition(DIRECTIONS[2] + deltaDegreed);

            deltaDegreed += DEGREE_AMOUNT_OF_CHANGE_PER_TICK;
            moveCount--;
            // Paces the animation by physics steps, matching the FixedUpdate polling of the boss
            // bar.
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Maps an angle in degrees to a point on a circle of radius 56 centred at (8, -8), stretched
    /// by 2.4 in x and 2.25 in y. Because sine is subtracted, larger angles move downward. For
    /// example, 7 degrees gives about (152.6, -33.3), and 90 degrees gives (19.2, -144).
    /// </summary>
    private Vector3 GetAnchoredPosition(float angle)
    {
        return new Vector3
            (
                (8 + 56 * Mathf.Cos(angle * Mathf.Deg2Rad)) * 2.4f,
                (-8 - 56 * Mathf.Sin(angle * Mathf.Deg2Rad)) * 2.25f,
                0
            );
    }
}
