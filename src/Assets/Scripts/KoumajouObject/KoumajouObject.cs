/*
 * Runs one data-driven game object each physics step: ObjectData holds a list of motions, and the
 * motion at motionIndex sets the movement, homing, hurt box, attack, item pickup, sounds, spawned
 * objects and animation. SetData has to run first, because it fetches the components, the player
 * and the layer masks and then calls Initialize. FixedUpdate then calls Draw, the slow-magic
 * check, Cliping, Aging, Action (which runs Move and UpdateCollision) and Animate, in that order.
 * Objects spawned with call_add_enable become children: the parent's childDictionary and the
 * child's parentInfo decide which facing, position, hit, damage and death effects pass between
 * them. DisableObject breaks those links, destroys the per-instance model and collision objects
 * and deactivates the GameObject, and SetData later rebuilds all of that state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class KoumajouObject : MonoBehaviour
{
    /// <summary>
    /// Distance on each axis below which IsCloseEnough treats a homing target as reached: a gap of
    /// (0.3, -0.4) counts as reached, (0.6, 0) does not.
    /// </summary>
    private const float HomingLimit = 0.5f;
    /// <summary>
    /// Sentinel compared against the motion angle fields (atk_lay_angle, homing_offset,
    /// call_direction, damage_call_direction, atk_call_direction). When a field equals it, the code
    /// derives the angle instead: from direction, or at random for homing_offset.
    /// </summary>
    private const float UnsetAngle = -17.453293f;

    /// <summary>
    /// -1 puts the object on the side that attacks the player; any other value makes its attacks
    /// test the Enemy layer instead. The value is passed on to every object it spawns, and a few
    /// specific values change multi-hit handling in UpdateCollision.
    /// </summary>
    [ReadOnly][SerializeField] private int partner = -1;
    [ReadOnly][SerializeField] private bool isFacingRight = true;
    /// <summary>
    /// Colliders already struck by the current ally attack. It always starts with the object's own
    /// collider, so an object never damages itself. It is cleared when a motion starts (for ally
    /// attackers) and whenever attackCount runs below zero.
    /// </summary>
    private Dictionary<Collider2D, KoumajouObject> attackedObjects = new Dictionary<Collider2D, KoumajouObject>();
    /// <summary>
    /// Children spawned with call_add_enable, mapped to the ShareInfo that says what this object
    /// passes to each of them. ChangeLife reads its Damage, Hit and Dead flags when spreading
    /// damage or death.
    /// </summary>
    private Dictionary<KoumajouObject, ShareInfo> childDictionary = new Dictionary<KoumajouObject, ShareInfo>();
    /// <summary>
    /// Parent displacement queue, written by the parent with PushBack in Action and Move and read
    /// at index 0 in Move. Action resizes it to call_add_xy_delay + 1 entries, all set to zero.
    /// </summary>
    [SerializeField][ReadOnly] private CircularBuffer<Vector3> parentPos = new CircularBuffer<Vector3>(1);
    /// <summary>
    /// Parent facing queue, filled the same way as parentPos. Action resizes it to call_add_delay +
    /// 1 entries set to the child's own facing, and Move copies entry 0 into isFacingRight while
    /// parentInfo.Turn is set.
    /// </summary>
    [SerializeField][ReadOnly] private CircularBuffer<bool> parentFacing = new CircularBuffer<bool>(1);

    [Header("Data")]
    [ReadOnly][SerializeField] protected ObjectData data;

    [Header("Animations")]
    [ReadOnly][SerializeField] public int motionIndex;


    [Header("States")]
    [ReadOnly][SerializeField] private int life;
    /// <summary>
    /// When true, Cliping never disables the object, however far it is from the player.
    /// </summary>
    [ReadOnly][SerializeField] private bool isInstall;
    /// <summary>
    /// Steps left before Aging disables the object. It counts only while the object is not stunned
    /// and only when isEnableCallLimit is set.
    /// </summary>
    [ReadOnly][SerializeField] private int limit;

    [Header("LayerMask")]
    [ReadOnly][SerializeField] private bool isInitailizedLayerMask = false;
    [ReadOnly][SerializeField] private LayerMask platformLayerMask;
    [ReadOnly][SerializeField] private LayerMask enemyLayerMask;
    [ReadOnly][SerializeField] private LayerMask playerLayerMask;

    #region Events
    /// <summary>
    /// Raised at the end of DisableObject with this instance. Unlike OnDead, it is not cleared
    /// afterwards, so its subscribers stay attached for the next use.
    /// </summary>
    public event UnityAction<KoumajouObject> OnDisable;
    /// <summary>
    /// Raised by ChangeLife each time the object dies. DisableObject clears it so its subscribers
    /// do not carry over to the next use.
    /// </summary>
    public event UnityAction OnDead;
    #endregion
    #region Event Channels
    [Header("Event Channels")]
    [SerializeField] private ScenarioEventChannelSO scenarioEventChannel;
    [SerializeField] private VoidEventChannelSO stageClearEventChannel;
    #endregion
    #region Components
    private SpriteRenderer spriteRenderer;
    private BoxCollider2D boxCollider2D;
    /// <summary>
    /// The motion's own material, which Draw restores after a white flash. Initialize sets it on
    /// every motion change.
    /// </summary>
    private Material initialMatetial;
    /// <summary>
    /// Spawner that linked this object with call_add_enable. It becomes null when the spawner is
    /// disabled, which stops all parent-based behaviour in Move and ChangeLife.
    /// </summary>
    private KoumajouObject parent;
    /// <summary>
    /// What this child takes from its parent: Turn copies the parent's facing, x and y add the
    /// parent's per-step displacement, and Hit, Damage and Dead control what ChangeLife passes up
    /// to the parent. The parent sets these flags in Action right after spawning the child.
    /// </summary>
    private ShareInfo parentInfo;
    /// <summary>
    /// Used in two directions. As a value in the parent's childDictionary it describes what the
    /// parent pushes down to a child. As a child's parentInfo it describes what the child takes
    /// from, or sends up to, its parent.
    /// </summary>
    public struct ShareInfo
    {
        public bool Turn;
        public bool Hit;
        public bool Damage;
        public bool Dead;
        /// <summary>
        /// Copy the parent's displacement on the x and y axes respectively.
        /// </summary>
        public bool x;
        public bool y;
    }


    #endregion

    private Player player;
    /// <summary>
    /// True when SetData received a non-zero limit. Without it Aging never ends the object.
    /// </summary>
    private bool isEnableCallLimit;
    /// <summary>
    /// Ray-attack angle in radians, used when atk_x1 is 100. When facing left it is mirrored as -π
    /// - angle, so an angle of 0.3 becomes about -3.44.
    /// </summary>
    private float attackAngle;
    /// <summary>
    /// Index into CurrentMotion.anime for sprite motions. It is reset to 0 by Initialize and by a
    /// looping motion.
    /// </summary>
    private int animationCount;
    /// <summary>
    /// Steps left before the next sprite frame. Animate checks it for zero and then decrements it.
    /// </summary>
    private int frameCount;
    /// <summary>
    /// Steps since the motion started. It is compared with SE_frame, voice_frame, call_frame and
    /// atk_delay, and is reset by Initialize and by loop_state 1.
    /// </summary>
    private int delayCount;
    /// <summary>
    /// Stun counter set by ChangeLife from hit_lock. While it is above zero, Move and Animate are
    /// skipped, Aging does not count, and Action's timed events pause.
    /// </summary>
    private int hitLockCount;
    /// <summary>
    /// Steps until the next homing recompute. A value of -1 (homing_type 0) is only ever
    /// decremented further, so homing is not recomputed again until Initialize resets the counter
    /// to 0.
    /// </summary>
    private int homingCount;
    /// <summary>
    /// Countdown for ally attacks with atk_state 1. When it drops below zero the hit list is
    /// cleared and it restarts at atk_invin. With atk_invin 3 it goes 2, 1, 0, -1, so targets can
    /// be hit again every 4th step.
    /// </summary>
    private int attackCount;
    private int attackDamageCount;
    /// <summary>
    /// Remaining white-flash steps. ChangeLife sets it to 5, and every Draw call decrements it.
    /// </summary>
    private int flashCount;
    private bool isFlashing;
    /// <summary>
    /// Frame position in the model animation. Animate advances it by model_speed each step and
    /// Initialize resets it to model_start.
    /// </summary>
    private float modelFrameCount;
    /// <summary>
    /// Accumulated velocities: Move adds the motion's gravity_x (mirrored by facing) and gravity_y
    /// every step. Initialize clears them, and collisions zero them.
    /// </summary>
    private float gravityX;
    private float gravityY;
    /// <summary>
    /// Extra homing speed. It grows by homing_gravity at each recompute until it equals
    /// homing_gravity_max.
    /// </summary>
    private float homingGravity;
    /// <summary>
    /// Homing velocity added to the movement. Most homing modes overwrite it at each recompute, but
    /// mode 6 accumulates it.
    /// </summary>
    private float homingX;
    private float homingY;
    /// <summary>
    /// Random drift picked once per motion in Initialize from the rnd_ ranges divided by 100. Move
    /// mirrors randomX by facing.
    /// </summary>
    private float randomX;
    private float randomY;
    /// <summary>
    /// Heading in radians. ChangeDirection keeps it in -π..π, while Initialize may start it
    /// anywhere from 0 to 2π. Homing, the rotation sync and the ray attack angle use it.
    /// </summary>
    private float direction;
    /// <summary>
    /// rotationZ, scaleX and scaleY are used when scale_enable is off. The matrix fields are
    /// precomputed by Action, Initialize and ChangeDirection and applied by Draw when scale_enable
    /// is on.
    /// </summary>
    private float rotationZ;
    private float matrixRotationZ;
    private float scaleX;
    private float scaleY;
    private float matrixScaleX;
    private float matrixScaleY;
    /// <summary>
    /// Opacity on a 0–255 scale, divided by 255 when applied. previousAlpha lets Draw skip setting
    /// the model materials when the value has not changed.
    /// </summary>
    private float alpha;
    private float previousAlpha;
    /// <summary>
    /// Slow-magic period set by SetSlowMaicEffect; 0 disables the effect. skipTimer cycles from
    /// skip down to 0 and is then reloaded.
    /// </summary>
    private int skip;
    private int skipTimer;
    /// <summary>
    /// World rotation of the collision object when it was created. Draw reapplies it every step so
    /// the collision mesh does not turn with the sprite.
    /// </summary>
    private Quaternion collisionObjectRotation;
    private GameObject collisionObject;
    private GameObject modelObject;
    private Material[] modelMaterials;
    private Animator modelAnimator;
    /// <summary>
    /// Length of the model's first clip in frames (length × frame rate). Frame counts are divided
    /// by it to get the normalized time that Animator.Play expects.
    /// </summary>
    private float animatorMaxFrame;

    public bool IsDied
    {
        get;
        private set;
    }
    public int Life
    {
        // Reports 0 while the current motion's loop_state is 9, which is the motion that ends with
        // DisableObject in Animate, even if life is still positive.
        get => CurrentMotion.loop_state != 9 ? life : 0;
    }
    public int DamageType
    {
        // Damage mode of the current motion: 1 takes damage and 2 only reacts. UpdateCollision
        // ignores any other value.
        get => CurrentMotion.damage_enable;
    }
    public bool IsFacingRight
    {
        get => isFacingRight;
    }
    public float MoveAmountXOnCheckGround
    {
        // Slide amount, negated when facing left.
        get => isFacingRight ? CurrentMotion.slide_on_collision : -CurrentMotion.slide_on_collision;
    }
    public float MoveAmountY
    {
        get => CurrentMotion.move_y;
    }
    public bool IsCollideableBottom
    {
        get => data.col_state_bottom;
    }
    public bool IsCollideableTop
    {
        get => data.col_state_top;
    }
    public bool IsCollideableSide
    {
        get => data.col_state_side;
    }
    public Vector2 HitBoxSize
    {
        get => boxCollider2D.size;
    }
    public Vector2 HitBoxOffset
    {
        get => boxCollider2D.offset;
    }
    protected MotionData CurrentMotion
    {
        // Plain indexing, so motionIndex has to be a valid index into data.motions. The same holds
        // for every index passed to SetMotion: motion_jump, the on_*_jump and hitjump values,
        // dead_motion and family_motion.
        get => data.motions[motionIndex];
    }

    /// <summary>
    /// Per-target cooldown. An attack from partner 116, 117 or 118 sets it to 4 and skips the
    /// target while it is non-zero. FixedUpdate decrements it once per unpaused step.
    /// </summary>
    public int m_DamageStayFrame;

    private void FixedUpdate()
    {
        //일시정지 중이면 멈춤.
        if (player.IsPausing)
        {
            // Pausing returns before anything else, so the damage-stay countdown, the flash
            // countdown and drawing all freeze too.
            return;
        }

        //데미지 홀드 프레임 감소
        if (m_DamageStayFrame > 0) m_DamageStayFrame--;

        // Draw runs even while the screen fades out, so visual state such as flashes keeps
        // updating even though game logic is frozen.
        Draw();
        //페이드 아웃 중이면 스킵.
        if (!Singleton<FadeManager>.Instance.IsFadingOut)
        {
            //슬로우 마법(시간 정지) 상태면 1프레임 행동 후 다음 프레임만큼 대기.
            if (skip > 0)
            {
                // The timer cycles from skip down to 0 and is then reloaded. With skip 2 it reads
                // 2, 1, 0, 2, 1, 0…, so it equals skip on one step in every three.
                if (skipTimer > 0)
                {
                    skipTimer--;
                }
                else
                {
                    skipTimer = skip;
                }
            }
            //슬로우인 상태에서 멈춰야 하는가?
            if (skip > 0)
            {
                var state = data.slow_magic_resist;
                // slow_magic_resist 0 freezes the object on every step; 2 freezes it only on steps
                // where the timer equals skip; any other value lets it act normally. On a frozen
                // step only UpdateCollision runs, and despite the variable's name that is the
                // branch taken when it is true.
                bool isNotSkip = state == 0 || (state == 2 && skipTimer == skip);
                if (isNotSkip)
                {
                    // Hurt boxes, attacks and item pickups still work while the object is frozen,
                    // and their hit jumps can still change its motion.
                    var index = UpdateCollision();
                    if (index != -1)
                    {
                        SetMotion(index);
                    }
                    return;
                }
            }
            //플레이어와의 거리에 의해 비활성화 되는가?
            if (Cliping())
            {
                DisableObject();
                return;
            }
            //시간에 의해 비활성화되는가?
            if (Aging())
            {
                DisableObject();
                return;
            }
            //움직이자.
            Action();
            //애니메이션 하자.
            Animate();
        }
    }

    #region Private Methods
    /// <summary>
    /// 그리자.
    /// </summary>
    private void Draw()
    {
        //모델이 있는 경우
        if (data.model_enable)
        {
            // Model objects are mirrored by negating the x scale rather than by rotating them.
            if (isFacingRight)
            {
                modelObject.transform.localScale = Vector3.one * data.model_scale;
            }
            else
            {
                Vector3 newScale = Vector3.one * data.model_scale;
                newScale.x *= -1;
                modelObject.transform.localScale = newScale;
            }
            //페이드 인/아웃
            if (CurrentMotion.ieffect_enable != 0)
            {
                // Material alphas are only written when alpha has changed since the last write.
                if (previousAlpha != alpha)
                {
                    for (int i = 0; i < modelMaterials.Length; i++)
                    {
                        modelMaterials[i].SetFloat("_Alpha", alpha / 255);
                    }
                    previousAlpha = alpha;
                }
            }
            //하얀 텍스쳐 및 되돌리기
            if (flashCount > 0)
            {
                // The shader's hit flag is set once when flashing starts and cleared once when
                // flashCount reaches zero. Calls from Initialize and ChangeDirection also count
                // down, so a flash can end sooner than five steps.
                flashCount--;
                if (!isFlashing)
                {
                    isFlashing = true;
                    for (int i = 0; i < modelMaterials.Length; i++)
                    {
                        modelMaterials[i].SetFloat("_isHit", 1);
                    }
                }
            }
            else if (isFlashing)
            {
                isFlashing = false;
                for (int i = 0; i < modelMaterials.Length; i++)
                {
                    modelMaterials[i].SetFloat("_isHit", 0);
                }
            }
        }
        //모델이 없는 경우
        else
        {
            // A motion with no sprite frames draws nothing; Initialize has already disabled the
            // sprite renderer for it.
            if (CurrentMotion.anime_total == 0)
                return;

            //하얀 텍스쳐 및 되돌리기
            if (flashCount > 0)
            {
                flashCount--;
                if (!isFlashing)
                {
                    isFlashing = true;
                    // Flashing swaps in the shared white material, and initialMatetial swaps the
                    // motion's material back afterwards.
                    spriteRenderer.material = Singleton<ObjectManager>.Instance.GetWhiteMaterial();
                }
            }
            else if (isFlashing)
            {
                isFlashing = false;
                spriteRenderer.material = initialMatetial;
            }
            //페이드 인/아웃
            if (flashCount <= 0 && CurrentMotion.ieffect_enable != 0)
            {
                // Alpha is applied only when the object is not flashing, so the white material is
                // shown at the colour's current alpha.
                var color = spriteRenderer.color;
                spriteRenderer.color = new Color(color.r, color.g, color.b, alpha / 255);
            }
            //회전 각도만 공유
            if (CurrentMotion.scale_enable)
            {
                // scale_enable motions use the matrix values prepared elsewhere. Only the facing
                // sign is applied here.
                float facingScale = isFacingRight ? 1 : -1;
                // A frame index beyond data.sprites shows no sprite instead of throwing.
                bool _isNotEnoughToDraw = CurrentMotion.anime[animationCount] > data.sprites.Length - 1;
                spriteRenderer.sprite = _isNotEnoughToDraw ? null : data.sprites[CurrentMotion.anime[animationCount]];
                transform.localScale = new Vector3(matrixScaleX * facingScale, matrixScaleY, 1);
                transform.rotation = Quaternion.Euler(0, 0, matrixRotationZ * Mathf.Rad2Deg);
                // For the data named "ch04a" facing left, the next sprite index is shown and the x
                // scale is not mirrored, so that data supplies its own left-facing frames.
                if (data.name == "ch04a" && !isFacingRight)
                {
                    spriteRenderer.sprite = CurrentMotion.anime[animationCount] + 1 > data.sprites.Length - 1 ? null : data.sprites[CurrentMotion.anime[animationCount] + 1];
                    transform.localScale = new Vector3(matrixScaleX, matrixScaleY, 1);
                }
            }
            //개별 계산
            else
            {
                float facingScale = isFacingRight ? 1 : -1;
                // With homing_rot_sync the heading is added to the rotation, mirrored by facing.
                // For rotationZ 0, direction 0.5 and facing left, the sprite turns -0.5 rad, about
                // -28.6°.
                if (CurrentMotion.homing_rot_sync)
                {
                    float syncedRotation = rotationZ;
                    syncedRotation += direction * facingScale;
                    transform.rotation = Quaternion.Euler(0, 0, syncedRotation * Mathf.Rad2Deg);
                }
                else
                {
                    transform.rotation = Quaternion.Euler(0, 0, rotationZ * Mathf.Rad2Deg);
                }
                bool _isNotEnoughToDraw = CurrentMotion.anime[animationCount] > data.sprites.Length - 1;
                spriteRenderer.sprite = _isNotEnoughToDraw ? null : data.sprites[CurrentMotion.anime[animationCount]];
                transform.localScale = new Vector3(scaleX * facingScale, scaleY, 1);
            }
            //회전 보정
            if (collisionObject != null)
            {
                // The collision mesh is a child transform, so its rotation is put back after the
                // parent's rotation changes.
                collisionObject.transform.rotation = collisionObjectRotation;
            }
        }
    }
    /// <summary>
    /// 벽까지의 레이캐스트
    /// </summary>
    private bool CastRayToWall(Vector2 start, Vector2 end, bool isDrawingGizmo = true)
    {
        // Returns false immediately when the data disables side collisions. The Vector2 arguments
        // become Vector3 with z 0 in the 3D Physics.Raycast, so only 3D colliders on the platform
        // layer can be hit.
        if (!IsCollideableSide)
        {
            return false;
        }
        // Debug.DrawLine only shows in the editor's scene view and has no effect on the result.
        if (isDrawingGizmo)
        {
            Debug.DrawLine(start, end, Color.cyan);
        }

        Vector2 direction = (end - start).normalized;
        float distance = (end - start).magnitude;

        RaycastHit hit;
        if (Physics.Raycast(start, direction, out hit, distance, platformLayerMask))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// 천장까지의 레이캐스트
    /// </summary>
    private bool CastRayToCeiling(Vector2 start, Vector2 end, bool isDrawingGizmo = true)
    {
        // Same as the wall cast, but gated by the top-collision flag and drawn in magenta.
        if (!IsCollideableTop)
        {
            return false;
        }
        if (isDrawingGizmo)
        {
            Debug.DrawLine(start, end, Color.magenta);
        }

        Vector2 direction = (end - start).normalized;
        float distance = (end - start).magnitude;

        RaycastHit hit;
        if (Physics.Raycast(start, direction, out hit, distance, platformLayerMask))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// 바닥까지의 레이캐스트
    /// </summary>
    private bool CastRayToGround(Vector2 start, Vector2 end, bool isDrawingGizmo = true)
    {
        // Same as the wall cast, but gated by the bottom-collision flag.
        if (!IsCollideableBottom)
        {
            return false;
        }
        if (isDrawingGizmo)
        {
            Debug.DrawLine(start, end, Color.magenta);
        }

        Vector2 direction = (end - start).normalized;
        float distance = (end - start).magnitude;

        RaycastHit hit;
        if (Physics.Raycast(start, direction, out hit, distance, platformLayerMask))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 행동.
    /// </summary>
    private void Action()
    {
        //경직 카운트 감소.
        if (hitLockCount > 0)
        {
            // The stun count is decremented first, so an object stunned for 1 step at the start of
            // Action already moves on this step.
            hitLockCount--;
        }
        //회전 방향제 계산.
        float facingScale = isFacingRight ? 1 : -1;
        //점프에 의한 모션 인덱스 변경.
        int _result = -1;
        //동체 이동.
        if (hitLockCount == 0)
        {
            var leadIndex = Move();
            if (leadIndex != -1)
            {
                _result = leadIndex;
            }
        }
        //회전 갱신.
        var leadMotion = UpdateCollision();
        if (leadMotion != -1)
        {
            _result = leadMotion;
        }
        //경직 중이면
        if (hitLockCount > 0)
        {
            //모션 갱신
            if (_result != -1)
            {
                SetMotion(_result);
            }
            //자식 객체들에 대해서 설정된 정보대로 버퍼에 현재 부모 객체 정보 푸시.
            if (childDictionary.Count > 0)
            {
                var pos = Vector2.zero;
                var facing = isFacingRight;
                foreach (var child in childDictionary)
                {
                    var childObject = child.Key;
                    if (childObject.parentInfo.Turn)
                    {
                        childObject.parentFacing.PushBack(facing);
                    }
                    if (childObject.parentInfo.x || childObject.parentInfo.y)
                    {
                        childObject.parentPos.PushBack(pos);
                    }
                }
            }
            return;
        }
        //투명도 갱신.
        if (CurrentMotion.ieffect_enable != 0)
        {
            // Alpha changes by ieffect_alpha_plus every step and is not clamped here. Draw divides
            // it by 255.
            alpha += CurrentMotion.ieffect_alpha_plus;
        }
        //공격 각도 갱신.
        if (CurrentMotion.atk_x1 == 100)
        {
            // With the sentinel angle, the ray follows the current heading every step (mirrored
            // when facing left). Otherwise it rotates by atk_lay_angle_plus per step in the facing
            // direction.
            if (CurrentMotion.atk_lay_angle == UnsetAngle)
            {
                if (isFacingRight)
                {
                    attackAngle = direction + CurrentMotion.atk_lay_angle_plus;
                }
                else
                {
                    attackAngle = -Mathf.PI - (direction + CurrentMotion.atk_lay_angle_plus);
                }
            }
            else
            {
                attackAngle += CurrentMotion.atk_lay_angle_plus * facingScale;
            }
        }
        //무적 상태일 때 카운트 증감.
        if (partner != -1)
        {
            // Ally attacks with atk_state 1 hit repeatedly: clearing the hit list lets the same
            // targets be struck again, and the own collider is re-added so the object still never
            // hits itself.
            if (CurrentMotion.atk_state == 1)
            {
                attackCount--;
                if (attackCount < 0)
                {
                    attackedObjects.Clear();
                    attackedObjects.Add(boxCollider2D, this);
                    attackCount = CurrentMotion.atk_invin;
                }
            }
        }
        //회전 갱신
        rotationZ += CurrentMotion.rot_z_plus * facingScale;
        //크기 갱신
        if (CurrentMotion.scale_enable)
        {
            // Scale grows by a fixed amount per step. A non-zero scale mode squares the value, so
            // a scaleX of 1.5 draws as 2.25.
            scaleX += CurrentMotion.scale_x_plus;
            scaleY += CurrentMotion.scale_y_plus;
            if (!data.model_enable)
            {
                float setScaleX = CurrentMotion.scale_x_mode == 0 ? scaleX : scaleX * scaleX;
                float setScaleY = CurrentMotion.scale_y_mode == 0 ? scaleY : scaleY * scaleY;
                if (CurrentMotion.homing_rot_sync)
                {
                    float syncedRotation = rotationZ;
                    syncedRotation += direction * facingScale;
                    matrixScaleX = setScaleX;
                    matrixScaleY = setScaleY;
                    matrixRotationZ = syncedRotation;
                }
                else
                {
                    matrixScaleX = setScaleX;
                    matrixScaleY = setScaleY;
                    matrixRotationZ = rotationZ;
                }
            }
        }
        //SE 재생
        for (var seIndex = 0; seIndex < CurrentMotion.SE_total; seIndex++)
        {
            // A sound plays on the step where its frame equals delayCount. delayCount only rises
            // by one per unstunned Action or resets to 0, so each entry fires at most once per
            // pass through that value.
            if (CurrentMotion.SE_frame[seIndex] == delayCount)
            {
                AudioClip clip = CurrentMotion.SE_clip[seIndex];
                // In special mode, a clip with the name "101" is replaced by the manager's
                // SpecialHit clip.
                if (Singleton<ObjectManager>.Instance.isSpecial)
                {
                    if (clip.name == "101")
                    {
                        clip = Singleton<ObjectManager>.Instance.SpecialHit;
                    }
                }
                // Type 1 passes true as the second argument together with the full range settings.
                // Every other type passes false and sends the range settings only when
                // SE_range_enable is set.
                switch (CurrentMotion.SE_type[seIndex])
                {
                    //오브젝트에 의해 생성되는 사운드
                    case 1:
                        {
                            var soundEffectInfo = new SEInfo()
                            {
                                clip = clip,
                                isEnabledRange = CurrentMotion.SE_range_enable[seIndex],
                                isFollowingTarget = true,
                                range = CurrentMotion.SE_range[seIndex],
                                atten = CurrentMotion.SE_atten[seIndex],
                                volume = CurrentMotion.SE_volume[seIndex],
                            };
                            Singleton<AudioManager>.Instance.PlaySoundEffect(soundEffectInfo, true, transform);
                        }
                        break;
                    //플레이어에 의해 생성되는 사운드
                    default:
                        {
                            if (CurrentMotion.SE_range_enable[seIndex])
                            {
                                var soundEffectInfo = new SEInfo()
                                {
                                    clip = clip,
                                    isFollowingTarget = true,
                                    isEnabledRange = true,
                                    range = CurrentMotion.SE_range[seIndex],
                                    atten = CurrentMotion.SE_atten[seIndex],
                                    volume = CurrentMotion.SE_volume[seIndex]
                                };
                                Singleton<AudioManager>.Instance.PlaySoundEffect(soundEffectInfo, false, transform);
                            }
                            else
                            {
                                var soundEffectInfo = new SEInfo()
                                {
                                    clip = clip,
                                    isFollowingTarget = false,
                                    isEnabledRange = false,
                                    volume = CurrentMotion.SE_volume[seIndex]
                                };
                                Singleton<AudioManager>.Instance.PlaySoundEffect(soundEffectInfo, false, transform);
                            }
                        }
                        break;
                }
            }
        }
        //보이스 재생
        if (CurrentMotion.voice_enable)
        {
            if (CurrentMotion.voice_frame == delayCount)
            {
                // Random.Range(0, 100) on ints gives 0–99, so percent runs from 1 to 100. The
                // voice plays when voice_cancel is below it: a voice_cancel of 30 plays on 31–100,
                // a 70% chance; 0 always plays and 100 never does.
                float percent = Random.Range(0, 100) + 1;
                if (CurrentMotion.voice_cancel < percent)
                {
                    int rand = Random.Range(0, CurrentMotion.voice_handle_total);
                    var clip = CurrentMotion.voiceClips[rand];
                    Singleton<AudioManager>.Instance.PlayVoice(clip, 255, transform, true);
                }
            }
        }

        //오브젝트 호출
        for (int callIndex = 0; callIndex < CurrentMotion.call_total; callIndex++)
        {
            // Spawns are timed the same way as sounds, by comparing call_frame with delayCount.
            if (CurrentMotion.call_frame[callIndex] == delayCount)
            {
                bool calledObjectFacingRight = true;
                // A call_vector outside 0–2 keeps the default of facing right.
                switch (CurrentMotion.call_vector[callIndex])
                {
                    case 0://기본
                        calledObjectFacingRight = true;
                        break;
                    case 1://반전
                        calledObjectFacingRight = false;
                        break;
                    case 2://보스 기준
                        calledObjectFacingRight = isFacingRight;
                        break;
                }

                // Only spawns with call_add_enable get this object as their parent. Without it
                // they are independent.
                var calledObjectParent = CurrentMotion.call_add_enable[callIndex] ? this : null;
                KoumajouObject callKoumajouObj = null;
                // Type 0 uses call_pos as an absolute position, type 1 places the spawn relative
                // to this object with x mirrored by this object's facing, and type 2 uses the
                // camera position doubled.
                switch (CurrentMotion.call_type[callIndex])
                {
                    //기본
                    case 0:
                        callKoumajouObj = Singleton<ObjectManager>.Instance.
                            GetKoumajouObject(CurrentMotion.call_preset[callIndex],
                            CurrentMotion.call_pos[callIndex],
                            calledObjectFacingRight,
                            CurrentMotion.call_motion[callIndex],
                            CurrentMotion.call_limit[callIndex],
                            CurrentMotion.call_install[callIndex],
                            partner,
                            calledObjectParent);
                        break;
                    //보스 기준
                    case 1:
                        {
                            Vector3 pos = Vector3.zero;
                            if (isFacingRight)
                            {
                                // Example: at x 10, facing left, with call_pos.x 3, the spawn
                                // appears at x 7.
                                pos.x = transform.position.x + CurrentMotion.call_pos[callIndex].x;
                            }
                            else
                            {
                                pos.x = transform.position.x - CurrentMotion.call_pos[callIndex].x;
                            }
                            pos.y = transform.position.y + CurrentMotion.call_pos[callIndex].y;
                            pos.z = transform.position.z + CurrentMotion.call_pos[callIndex].z;

                            callKoumajouObj = Singleton<ObjectManager>.Instance.
                                GetKoumajouObject(CurrentMotion.call_preset[callIndex],
                                pos,
                                calledObjectFacingRight,
                                CurrentMotion.call_motion[callIndex],
                                CurrentMotion.call_limit[callIndex],
                                CurrentMotion.call_install[callIndex],
                                partner,
                                calledObjectParent);
                        }
                        break;
                    //카메라 기준
                    case 2:
                        {
                            var cameraPos = Camera.main.transform.position;
                            cameraPos *= 2;
                            callKoumajouObj = Singleton<ObjectManager>.Instance.
                                GetKoumajouObject(CurrentMotion.call_preset[callIndex],
                                cameraPos,
                                calledObjectFacingRight,
                                CurrentMotion.call_motion[callIndex],
                                CurrentMotion.call_limit[callIndex],
                                CurrentMotion.call_install[callIndex],
                                partner,
                                calledObjectParent);
                        }
                        break;
                }
                if (CurrentMotion.call_add_enable[callIndex])
                {
                    // call_add_hit, call_add_damage and call_add_dead share one scheme: 1 sets the
                    // flag in this object's ShareInfo (passed down to the child), 2 sets it in the
                    // child's parentInfo (passed up to this object), and 3 sets both.
                    var shareInfo = new ShareInfo()
                    {
                        Turn = false,
                        Hit = false,
                        Damage = false,
                        Dead = false,
                        x = false,
                        y = false
                    };
                    switch (CurrentMotion.call_add_hit[callIndex])
                    {
                        case 1:
                            shareInfo.Hit = true;
                            break;
                        case 2:
                            callKoumajouObj.parentInfo.Hit = true;
                            break;
                        case 3:
                            shareInfo.Hit = true;
                            callKoumajouObj.parentInfo.Hit = true;
                            break;
                    }
                    switch (CurrentMotion.call_add_damage[callIndex])
                    {
                        case 1:
                            shareInfo.Damage = true;
                            break;
                        case 2:
                            callKoumajouObj.parentInfo.Damage = true;
                            break;
                        case 3:
                            shareInfo.Damage = true;
                            callKoumajouObj.parentInfo.Damage = true;
                            break;
                    }
                    switch (CurrentMotion.call_add_dead[callIndex])
                    {
                        case 1:
                            shareInfo.Dead = true;
                            break;
                        case 2:
                            callKoumajouObj.parentInfo.Dead = true;
                            break;
                        case 3:
                            shareInfo.Dead = true;
                            callKoumajouObj.parentInfo.Dead = true;
                            break;
                    }
                    if (CurrentMotion.call_add_turn[callIndex])
                    {
                        callKoumajouObj.parentInfo.Turn = true;
                        // Turn only flows from parent to child. The buffer length is the delay
                        // plus one, and every slot starts with the child's current facing.
                        callKoumajouObj.parentFacing.
                            Resize(CurrentMotion.call_add_delay[callIndex] + 1, callKoumajouObj.isFacingRight);
                    }
                    if (CurrentMotion.call_add_x[callIndex] || CurrentMotion.call_add_y[callIndex])
                    {
                        if (CurrentMotion.call_add_x[callIndex])
                        {
                            callKoumajouObj.parentInfo.x = true;
                        }
                        if (CurrentMotion.call_add_y[callIndex])
                        {
                            callKoumajouObj.parentInfo.y = true;
                        }
                        // The position buffer is pre-filled with zero displacement, so the child
                        // gets no parent offset until the parent's pushes reach index 0.
                        callKoumajouObj.parentPos.
                            Resize(CurrentMotion.call_add_xy_delay[callIndex] + 1, Vector2.zero);
                    }

                    // If the spawned object is already a key, its ShareInfo is replaced instead of
                    // being added twice.
                    if (!childDictionary.ContainsKey(callKoumajouObj))
                    {
                        childDictionary.Add(callKoumajouObj, shareInfo);
                    }
                    else
                    {
                        childDictionary[callKoumajouObj] = shareInfo;
                    }
                }
                // ChangeDirection adds to the spawn's own starting heading. With the sentinel
                // value, this object's current heading is added instead of a fixed angle.
                if (CurrentMotion.call_direction[callIndex] != UnsetAngle)
                {
                    callKoumajouObj.ChangeDirection(CurrentMotion.call_direction[callIndex]);
                }
                else
                {
                    callKoumajouObj.ChangeDirection(direction);
                }
            }
        }

        //이벤트 트리거 검사.
        switch (CurrentMotion.play_event)
        {
            // Event 1 loads the scenario numbered play_event_state[0], flagging a following
            // scenario whenever that number is non-zero. It plays the scenario and then disables
            // this object.
            case 1:
                {
                    int scenarioIndex = CurrentMotion.play_event_state[0];
                    bool hasNextScenario = CurrentMotion.play_event_state[0] != 0;
                    scenarioEventChannel.Load(scenarioIndex, hasNextScenario);
                    scenarioEventChannel.Play();
                    DisableObject();
                }
                break;
            // Event 99 raises stage clear and disables this object. The rest of Action still runs
            // afterwards on the deactivated object.
            case 99:
                {
                    Debug.Log("스테이지 클리어");
                    stageClearEventChannel.RiseEvent();
                    DisableObject();
                }
                break;
        }
        //지연 시간 카운트
        delayCount++;
        //점프 판정에 의해 모션 인덱스 변경.
        if (_result != -1)
        {
            // The motion changes last, so this step's sounds, spawns and events all came from the
            // old motion.
            SetMotion(_result);
        }
    }

    /// <summary>
    /// 회전 갱신.
    /// </summary>
    private int UpdateCollision()
    {
        // The stun state is captured before any hits are handled. A stunned object that is still
        // alive returns -1 at the end, so hit and item jumps cannot interrupt its stun.
        bool isLocked = hitLockCount > 0;
        var hitJump = -1;
        if (CurrentMotion.hit_enable && !IsDied)
        {

            // Hit sizes are half-extents and are doubled, and the pivot's x is mirrored by facing.
            // hitSizeX 0.5 gives a box 1 unit wide.
            Vector2 offset = new Vector2(isFacingRight ? CurrentMotion.hitPivotX : -CurrentMotion.hitPivotX, CurrentMotion.hitPivotY);
            Vector2 size = new Vector2(CurrentMotion.hitSizeX, CurrentMotion.hitSizeY) * 2;
            boxCollider2D.size = size;
            boxCollider2D.offset = offset;
        }
        //공격 판정 갱신
        if (CurrentMotion.atk_enable && CurrentMotion.atk_delay <= delayCount)
        {
            //아군 판정
            if (partner != -1)
            {
                Collider2D[] hits = null;
                // The box attack centres on the atk_x1/atk_y1 offset (x mirrored) with doubled
                // half-sizes. Ally boxes rotate with the object's z angle, while the enemy check
                // in the else branch uses angle 0.
                if (CurrentMotion.atk_x1 != 100)
                {
                    int facingScale = isFacingRight ? 1 : -1;

                    Vector2 point = new Vector2(CurrentMotion.atk_x1 * facingScale, CurrentMotion.atk_y1) + (Vector2)transform.position;
                    Vector2 size = new Vector2(CurrentMotion.atk_x2, CurrentMotion.atk_y2);
                    hits = Physics2D.OverlapBoxAll(point, size * 2, transform.eulerAngles.z, enemyLayerMask);
                }
                else
                {
                    // The ray attack starts at the unmirrored atk_x2/atk_y2 offset and runs for
                    // |atk_y1|. (sin(π/2 - a), cos(π/2 - a)) equals (cos a, sin a), so an
                    // attackAngle of 0 points right and π/2 points up.
                    Vector2 origin = (Vector2)transform.position + new Vector2(CurrentMotion.atk_x2, CurrentMotion.atk_y2);
                    float distance = Mathf.Abs(CurrentMotion.atk_y1);
                    float cycle = Mathf.PI / 2;
                    Vector2 direction = new Vector2(Mathf.Sin(-attackAngle + cycle), Mathf.Cos(-attackAngle + cycle));
                    var _hits = Physics2D.RaycastAll(origin, direction, distance, enemyLayerMask);
                    Debug.DrawRay(origin, direction * distance, Color.blue);
                    hits = _hits.Select(hit => hit.collider).ToArray();
                }
                foreach (Collider2D hit in hits)
                {
                    // Colliders already in the hit list are skipped. This is how one swing damages
                    // each target once.
                    if (!attackedObjects.ContainsKey(hit))
                    {
                        KoumajouObject otherKoumajouObject = hit.GetComponent<KoumajouObject>();
                        // The cooldown is checked and set before the target's own eligibility is
                        // checked, so these partners start a 4-step cooldown on any object they
                        // touch.
                        if (otherKoumajouObject != null && (partner == 116 || partner == 117 || partner == 118))
                        {
                            if (otherKoumajouObject.m_DamageStayFrame != 0)
                            {
                                continue;
                            }
                            otherKoumajouObject.m_DamageStayFrame = 4;
                        }

                        // Only enemy-side objects (partner -1) that have an active hurt box and
                        // are still alive are affected.
                        if (otherKoumajouObject != null && otherKoumajouObject.partner == -1 && otherKoumajouObject.CurrentMotion.hit_enable && !otherKoumajouObject.IsDied)
                        {
                            // The target's motion index is saved first because ChangeLife and
                            // SetMotion can switch it. CallObjectWhenAttack then looks at the
                            // damage mode the target had at the moment of the hit.
                            var motion = otherKoumajouObject.motionIndex;
                            int damageType = otherKoumajouObject.CurrentMotion.damage_enable;
                            //피해 적용
                            switch (damageType)
                            {
                                //피해를 받음
                                case 1:
                                    {
                                        // isLocked is false, so ally hits do not stun the target
                                        // through this call. Damage still spreads to the target's
                                        // linked parent and children.
                                        var index = otherKoumajouObject.ChangeLife(-CurrentMotion.atk_power, partner, isLocked: false, isShared: true, isHit: true);
                                        if (index != -1)
                                        {
                                            otherKoumajouObject.SetMotion(index);
                                        }
                                    }
                                    break;
                                //피해 없이 반응만 함
                                case 2:
                                    {
                                        var index = otherKoumajouObject.ChangeLife(0, partner, isLocked: false, isShared: true, isHit: true);
                                        if (index != -1)
                                        {
                                            otherKoumajouObject.SetMotion(index);
                                        }
                                    }
                                    break;
                            }
                            //중복 검사 목록에 추가(apd) 등의 연사 공격은 예외
                            if (partner != 117 && partner != 118)
                            {
                                attackedObjects.Add(hit, otherKoumajouObject);
                            }
                            if (CurrentMotion.atk_hitjump_enable)
                            {
                                hitJump = CurrentMotion.atk_hitjump;
                            }
                            // true spawns the motion's atk_call_preset. false, used when the
                            // target's damage mode was 0, spawns the player's effect preset
                            // instead.
                            CallObjectWhenAttack(otherKoumajouObject.data.motions[motion].damage_enable != 0);
                            otherKoumajouObject.CallObjectWhenDamaged();
                        }
                    }
                }
            }
            //적군 판정
            else
            {
                //플레이어가 무적 상태면 체크 안 함.
                //단, 피해량이 1000 이상인 공격은 무적을 무시함.
                if (player.InvincibleCount == 0 || CurrentMotion.atk_power >= 1000)//무적을 무시하는 공격
                {
                    if (player.Life > 0)
                    {
                        bool isHit = false;
                        if (CurrentMotion.atk_x1 != 100)
                        {
                            int facingScale = isFacingRight ? 1 : -1;

                            Vector2 point = new Vector2(CurrentMotion.atk_x1 * facingScale, CurrentMotion.atk_y1) + (Vector2)transform.position;
                            Vector2 size = new Vector2(CurrentMotion.atk_x2, CurrentMotion.atk_y2);
                            isHit = Physics2D.OverlapBox(point, size * 2, 0f, playerLayerMask) != null;
                        }
                        else
                        {
                            Vector2 origin = (Vector2)transform.position + new Vector2(CurrentMotion.atk_x2, CurrentMotion.atk_y2);
                            float distance = Mathf.Abs(CurrentMotion.atk_y1);
                            float cycle = Mathf.PI / 2;
                            Vector2 direction = new Vector2(Mathf.Sin(-attackAngle + cycle), Mathf.Cos(-attackAngle + cycle));
                            var hits = Physics2D.Raycast(origin, direction, distance, playerLayerMask);
                            Debug.DrawRay(origin, direction * distance, Color.blue);
                            isHit = hits.collider != null;
                        }
                        if (isHit)
                        {
                            // A separate invincibility flag, checked after a hit is found. When it
                            // is set, nothing happens at all, including the hit jump.
                            if (!player.IsInvincibility)
                            {
                                int power = CurrentMotion.atk_power;

                                // Integer division: power 30 becomes 7 on difficulty 3 and 15 on
                                // difficulty 0. Other difficulties take full damage.
                                if (player.Difficulty == 3)
                                {
                                    power = power / 4;
                                }
                                else if (player.Difficulty == 0)
                                {
                                    power = power / 2;
                                }

                                //피해 적용.
                                if (player.Life - power > 0)
                                {
                                    DamagedInfo info = null;
                                    // atk_state 0 uses fixed knockback values, 1 uses the motion's
                                    // values with the player's facing, and any other value uses
                                    // the motion's values with the facing opposite to this
                                    // object's.
                                    if (CurrentMotion.atk_state == 0)
                                    {
                                        info = new DamagedInfo()
                                        {
                                            isFacingRight = player.IsFacingRight,
                                            damageCount = 20,
                                            invincibleCount = 65,
                                            moveAmount = new Vector2(-0.68f, 0.52f),
                                            gravity = new Vector2(0.018f, -0.024f),
                                            shouldPlaySound = true,
                                            damageEffect = DamageEffect.Normal,
                                        };
                                    }
                                    else if (CurrentMotion.atk_state == 1)
                                    {
                                        info = new DamagedInfo()
                                        {
                                            isFacingRight = player.IsFacingRight,
                                            damageCount = CurrentMotion.atk_lock,
                                            invincibleCount = CurrentMotion.atk_invin,
                                            moveAmount = new Vector2(CurrentMotion.atk_move_x, CurrentMotion.atk_move_y),
                                            gravity = new Vector2(CurrentMotion.atk_grav_x, CurrentMotion.atk_grav_y),
                                            shouldPlaySound = CurrentMotion.atk_sound,
                                            damageEffect = (DamageEffect)CurrentMotion.atk_effect,
                                        };
                                    }
                                    else
                                    {
                                        info = new DamagedInfo()
                                        {
                                            isFacingRight = (!isFacingRight),
                                            damageCount = CurrentMotion.atk_lock,
                                            invincibleCount = CurrentMotion.atk_invin,
                                            moveAmount = new Vector2(CurrentMotion.atk_move_x, CurrentMotion.atk_move_y),
                                            gravity = new Vector2(CurrentMotion.atk_grav_x, CurrentMotion.atk_grav_y),
                                            shouldPlaySound = CurrentMotion.atk_sound,
                                            damageEffect = (DamageEffect)CurrentMotion.atk_effect,
                                        };
                                    }
                                    player.TakeDamge(info);
                                }
                                else
                                {
                                    //파츠 초기화
                                    Singleton<ObjectManager>.Instance.ClearParts = 0;
                                    player.SetDamageEffect((DamageEffect)CurrentMotion.atk_effect);
                                }
                                player.Life -= power;

                                if (CurrentMotion.atk_hitjump_enable)
                                {
                                    hitJump = CurrentMotion.atk_hitjump;
                                }
                                CallObjectWhenAttack(true);
                                //카메라 흔들기
                                if (CurrentMotion.atk_power >= 40)
                                {
                                    Singleton<ObjectManager>.Instance.m_Camera.ShakeCamera(1.6f, 14);
                                    Singleton<InputManager>.Instance.ActiveVibration(0.3f, 0.3f, 0.15f);
                                    if (player.Life > 0)
                                    {
                                        player.PlayVoice(VoiceType.HurtBig);
                                    }
                                }
                                else if (CurrentMotion.atk_power >= 30)
                                {
                                    Singleton<ObjectManager>.Instance.m_Camera.ShakeCamera(1.2f, 5);
                                    Singleton<InputManager>.Instance.ActiveVibration(0.15f, 0.15f, 0.15f);
                                    if (player.Life > 0)
                                    {
                                        player.PlayVoice(VoiceType.HurtBig);
                                    }
                                }
                                else if (player.Life > 0)
                                {
                                    player.PlayVoice(VoiceType.Hurt);
                                }

                                // Achievement updates depend on the object type. A DeathPoint hit
                                // counts differently depending on whether the object is inside the
                                // camera view (viewport x and y in 0–1 and in front of the
                                // camera).
                                switch (data.type)
                                {
                                    case ObjectData.ObjectType.DeathPoint:
                                        Vector3 viewportPos = Camera.main.WorldToViewportPoint(transform.position);
                                        if (viewportPos.x >= 0 && viewportPos.x <= 1 && viewportPos.y >= 0 && viewportPos.y <= 1 && viewportPos.z > 0)
                                        {
                                            Singleton<ObjectManager>.Instance.achievement.SetData(42, 1);
                                        }
                                        else
                                        {
                                            Singleton<ObjectManager>.Instance.achievement.SetData(30, 1);
                                        }
                                        break;
                                    case ObjectData.ObjectType.Remillia:
                                        if (player.Life <= 0 && motionIndex == 42)
                                        {
                                            Singleton<ObjectManager>.Instance.achievement.SetData(35, 1);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }
        //아이템 습득 판정 갱신
        if (CurrentMotion.item_enable)
        {
            // The pickup box uses the same mirrored-pivot and doubled-size rules as the hurt box,
            // tested against the Player layer.
            Vector2 offset = new Vector2(isFacingRight ? CurrentMotion.itemPivotX : -CurrentMotion.itemPivotX, CurrentMotion.itemPivotY);
            Vector2 size = new Vector2(CurrentMotion.itemSizeX, CurrentMotion.itemSizeY) * 2;
            var collider = Physics2D.OverlapBox((Vector2)transform.position + offset, size, transform.eulerAngles.z, playerLayerMask);
            if (collider != null)
            {
                // The jump chosen before the item is saved so that a refused teleport can restore
                // it.
                var hitJumpBeforeItem = hitJump;
                // The item's jump replaces any attack jump from this step unless the object is
                // dead.
                if(CurrentMotion.item_hitjump_enable && !IsDied) hitJump = CurrentMotion.item_hitjump;
                switch (CurrentMotion.item_effect)
                {
                    //파워포인트
                    case 1:
                        {
                            // Nothing in this branch disables the object, so the effect repeats on
                            // every step the player overlaps it while item_enable stays on in the
                            // current motion.
                            switch (CurrentMotion.item_effect_1)
                            {
                                //1
                                case 0:
                                    player.Soul += 1;
                                    Singleton<ObjectManager>.Instance.achievement.SetData(10, 1);
                                    break;
                                //5
                                case 1:
                                    player.Soul += 5;
                                    Singleton<ObjectManager>.Instance.achievement.SetData(10, 5);
                                    break;
                                //20
                                case 2:
                                    player.Soul += 20;
                                    Singleton<ObjectManager>.Instance.achievement.SetData(10, 20);
                                    break;
                                //100
                                case 3:
                                    player.Soul += 100;
                                    Singleton<ObjectManager>.Instance.achievement.SetData(10, 100);
                                    break;
                                //HP25
                                case 5:
                                    player.Life += 25;
                                    Singleton<ObjectManager>.Instance.achievement.SetData(31, 1);
                                    break;
                                //HP50
                                case 6:
                                    player.Life += 50;
                                    Singleton<ObjectManager>.Instance.achievement.SetData(31, 1);
                                    break;
                                //HP100
                                case 7:
                                    player.Life += 100;
                                    Singleton<ObjectManager>.Instance.achievement.SetData(31, 1);
                                    break;
                                //SP250
                                case 9:
                                    player.SubGauge += 250;
                                    break;
                                //SP500
                                case 10:
                                    player.SubGauge += 500;
                                    break;
                                //SP1000
                                case 11:
                                    player.SubGauge += 1000;
                                    break;
                                //자신의 생명력 회복
                                case 96:
                                    // Heals this object itself, not the player, capped at
                                    // data.life.
                                    life += 8;
                                    if (life > data.life)
                                    {
                                        life = data.life;
                                    }
                                    break;
                                //잔기
                                case 97:
                                    player.Stock = player.Stock + 1;
                                    // Passes the current stage number minus one as the value, with
                                    // the third argument set to true.
                                    Singleton<ObjectManager>.Instance.achievement.SetData(14, Singleton<ObjectManager>.Instance.stageManager.GetStage() - 1, true);
                                    break;
                                //튜토리얼
                                case 101:
                                case 102:
                                case 103:
                                case 104:
                                case 105:
                                case 106:
                                case 107:
                                case 108:
                                case 109:
                                case 110:
                                case 111:
                                case 112:
                                    // Codes 101–112 are passed on to the player unchanged.
                                    player.PlayTutorial(CurrentMotion.item_effect_1);
                                    break;
                            }
                        }
                        break;
                    //이벤트
                    case 2:
                        {
                            switch (CurrentMotion.item_effect_1)
                            {
                                //순간이동
                                case 0:
                                    {
                                        // Moves the player to the absolute x and y stored in
                                        // item_effect_2 and item_effect_3, keeping the player's z.
                                        player.transform.position = new Vector3(CurrentMotion.item_effect_2, CurrentMotion.item_effect_3, player.transform.position.z);
                                    }
                                    break;
                                //OZ 특수 이벤트용 순간이동
                                case 1:
                                    {
                                        // Refused while the player's invincibility count is
                                        // non-zero; the saved jump is then restored.
                                        if (player.InvincibleCount > 0)
                                        {
                                            hitJump = hitJumpBeforeItem;
                                            break;
                                        }
                                        Vector3 pos = transform.position;
                                        // The target is offset from this object in tenths, with x
                                        // mirrored: item_effect_2 15 while facing left gives x -
                                        // 1.5.
                                        pos.x += (isFacingRight ? 1 : -1) * (CurrentMotion.item_effect_2 * 0.1f);
                                        pos.y += CurrentMotion.item_effect_3 * 0.1f;
                                        Vector3 playerPos = player.transform.position;
                                        float distY = pos.y - playerPos.y;
                                        float distX = pos.x - playerPos.x;
                                        Vector3 start = new Vector3(playerPos.x, playerPos.y+0.7f, playerPos.z);
                                        Vector3 end = new Vector3(playerPos.x, playerPos.y + 3.5f, playerPos.z);
                                        // The move is refused when the Util wall cast, ceiling
                                        // cast, or (only when moving downward) ground cast from
                                        // the player toward the target reports a platform hit.
                                        if (Util.CastRayToWall(start, end, distX, out RaycastHit hit, platformLayerMask) ||
                                            Util.CastRayToCeiling(playerPos, distY+1f, out RaycastHit hit2, platformLayerMask) ||
                                            distY < 0 && Util.CastRayToGround(playerPos, distY, out RaycastHit hit3, platformLayerMask))
                                        {
                                            hitJump = hitJumpBeforeItem;
                                            break;
                                        }
                                        pos.z = playerPos.z;
                                        player.transform.position = pos;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    //화면 흔들기
                    case 12:
                        {
                            // item_effect_1 is divided by 10 as a float, so 16 gives 1.6.
                            Singleton<ObjectManager>.Instance.m_Camera.ShakeCamera(CurrentMotion.item_effect_1 / 10f, CurrentMotion.item_effect_2);
                        }
                        break;
                }
            }
        }
        if (isLocked && !IsDied)
        {
            return -1;
        }
        else
        {
            return hitJump;
        }
    }

    private bool IsCloseEnough(float targetX, float targetY)
    {
        if (Mathf.Abs(targetX) < HomingLimit && Mathf.Abs(targetY) < HomingLimit)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wraps an angle by one turn: 4 becomes about -2.28. Only one correction is made, so inputs
    /// beyond ±3π stay out of range.
    /// </summary>
    private float ReComptueTurnRange(float turn)
    {
        if (turn > Mathf.PI)
        {
            turn = turn - 2 * Mathf.PI;
        }
        else if (turn < -Mathf.PI)
        {
            turn = turn + 2 * Mathf.PI;
        }
        return turn;
    }

    /// <summary>
    /// 이동.
    /// </summary>
    private int Move()
    {
        var _result = -1;
        float xForce, yForce;
        // Move works on a copy of the position and writes it back only at the end, so every
        // collision test uses the position from the start of the step.
        Vector3 origin = transform.position;
        //회전 방향 계산.
        float facingScale = isFacingRight ? 1 : -1;
        #region Gravity
        //중력을 갱신. 낙하 가속 x 회전.
        gravityX += CurrentMotion.gravity_x * facingScale;
        gravityY += CurrentMotion.gravity_y;
        #endregion
        #region Aiming

        if (CurrentMotion.homing_enable != 0)
        {
            // Homing is recomputed only when homingCount is 0. The schedule is set by homing_type
            // at the end of this block.
            if (homingCount == 0)
            {
                //호밍 중력이 필요하거나 최대치에 도달하지 않았으면 호밍 중력 합산.
                if (CurrentMotion.homing_gravity != 0 && homingGravity != CurrentMotion.homing_gravity_max)
                {
                    homingGravity += CurrentMotion.homing_gravity;
                    if (CurrentMotion.homing_gravity_max > 0)
                    {
                        if (homingGravity > CurrentMotion.homing_gravity_max)
                        {
                            homingGravity = CurrentMotion.homing_gravity_max;
                        }
                    }
                    else
                    {
                        if (homingGravity < CurrentMotion.homing_gravity_max)
                        {
                            homingGravity = CurrentMotion.homing_gravity_max;
                        }
                    }
                }
                float speed = CurrentMotion.homing_speed + homingGravity;
                switch (CurrentMotion.homing_enable)
                {
                    case 1:
                        //캐릭터로 에임.
                        {
                            var targetPosition = player.transform.position;
                            float diffX = targetPosition.x - origin.x;
                            // Aims 2.8 units above the player's position.
                            float diffY = targetPosition.y + 2.8f - origin.y;

                            //호밍삽입체로 소환된 객체이며, 거리차가 기준치 이내.
                            if (partner != -1 && IsCloseEnough(diffX, diffY))
                            {
                                //움직이지 않음.
                                homingX = diffX;
                                homingY = diffY;
                            }
                            else
                            {
                                float turn;
                                // homing_type 0 mirrors the x gap by facing before taking the
                                // angle; other types use the raw gap.
                                if (CurrentMotion.homing_type == 0)
                                {
                                    turn = Mathf.Atan2(diffY, diffX * facingScale) - direction;
                                }
                                else
                                {
                                    turn = Mathf.Atan2(diffY, diffX) - direction;
                                }
                                turn = ReComptueTurnRange(turn);
                                turn = Mathf.Clamp(turn, CurrentMotion.homing_limit, -CurrentMotion.homing_limit);
                                // The heading takes the turn plus homing_offset, and the velocity
                                // is speed along it. A heading of 0 with speed 0.2 gives homingX
                                // 0.2 and homingY 0.
                                direction += turn;
                                direction += CurrentMotion.homing_offset;
                                homingX = Mathf.Cos(direction) * speed;
                                homingY = Mathf.Sin(direction) * speed;
                            }
                        }
                        break;
                    case 2:
                        //회전 각도.
                        direction += CurrentMotion.homing_offset_plus;
                        direction = ReComptueTurnRange(direction);
                        homingX = Mathf.Cos(direction) * speed * facingScale;
                        homingY = Mathf.Sin(direction) * speed;
                        break;
                    case 3:
                        //지정 좌표를 향해 이동.
                        {
                            // Mode 3 heads for the fixed world point homing_x, homing_y.
                            float diffX = CurrentMotion.homing_x - origin.x;
                            float diffY = CurrentMotion.homing_y - origin.y;
                            if (IsCloseEnough(diffX, diffY))
                            {
                                //움직이지 않음.
                                homingX = diffX;
                                homingY = diffY;
                            }
                            else
                            {
                                float turn = Mathf.Atan2(diffY, diffX) - direction;
                                turn = ReComptueTurnRange(turn);
                                turn = Mathf.Clamp(turn, CurrentMotion.homing_limit, -CurrentMotion.homing_limit);
                                direction += turn;
                                direction += CurrentMotion.homing_offset;
                                homingX = Mathf.Cos(direction) * speed;
                                homingY = Mathf.Sin(direction) * speed;
                            }
                        }
                        break;
                    case 4:
                        //지정 오브젝트를 향해 이동.
                        {
                            // Mode 4 targets the player's position itself, without the 2.8 offset
                            // used by mode 1.
                            var targetPosition = player.transform.position;
                            float diffX = targetPosition.x - origin.x;
                            float diffY = targetPosition.y - origin.y;
                            if (partner != -1 && IsCloseEnough(diffX, diffY))
                            {
                                homingX = diffX;
                                homingY = diffY;
                            }
                            else
                            {
                                float turn = Mathf.Atan2(diffY, diffX) - direction;
                                turn = ReComptueTurnRange(turn);
                                turn = Mathf.Clamp(turn, CurrentMotion.homing_limit, -CurrentMotion.homing_limit);
                                direction += turn;
                                direction += CurrentMotion.homing_offset;
                                homingX = Mathf.Cos(direction) * speed;
                                homingY = Mathf.Sin(direction) * speed;
                            }
                        }
                        break;
                    case 5:
                        //부모 객체가 있으면 부모 객체를 목표로 함.
                        if (parent != null)
                        {
                            float diffX;
                            //부모 객체와 대치 방향이라면.
                            if (parentInfo.Turn && !parent.isFacingRight)
                            {
                                diffX = parent.transform.position.x - CurrentMotion.homing_x - origin.x;
                            }
                            else
                            {
                                diffX = parent.transform.position.x + CurrentMotion.homing_x - origin.x;
                            }
                            float diffY = parent.transform.position.y + CurrentMotion.homing_y - origin.y;
                            if (IsCloseEnough(diffX, diffY))
                            {
                                //움직이지 않음.
                                homingX = diffX;
                                homingY = diffY;
                            }
                            else
                            {
                                float turn = Mathf.Atan2(diffY, diffX) - direction;
                                turn = ReComptueTurnRange(turn);
                                turn = Mathf.Clamp(turn, CurrentMotion.homing_limit, -CurrentMotion.homing_limit);
                                direction += turn;
                                direction += CurrentMotion.homing_offset;
                                homingX = Mathf.Cos(direction) * speed;
                                homingY = Mathf.Sin(direction) * speed;
                            }
                        }
                        break;
                    case 6:
                        //캐릭터 / 회전 갱신
                        {
                            var targetPosition = player.transform.position;
                            float diffX = targetPosition.x - origin.x;
                            float turn = Mathf.Atan2(targetPosition.y + 2.8f - origin.y, diffX) - direction;
                            turn = ReComptueTurnRange(turn);
                            turn = Mathf.Clamp(turn, CurrentMotion.homing_limit, -CurrentMotion.homing_limit);
                            direction += turn;
                            direction += CurrentMotion.homing_offset;
                            // Unlike the other modes, mode 6 adds to the homing velocity at each
                            // recompute, so the velocity builds up over time.
                            homingX += Mathf.Cos(direction) * speed;
                            homingY += Mathf.Sin(direction) * speed;
                        }
                        break;
                }
                // homing_type 1 recomputes every step. 0 recomputes once per motion. N ≥ 2
                // recomputes and then waits N steps: with 3 the counter goes 3, 2, 1, 0, so a
                // recompute happens every 4th step.
                switch (CurrentMotion.homing_type)
                {
                    case 1:
                        break;
                    case 0:
                        homingCount = -1;
                        break;
                    default:
                        homingCount = CurrentMotion.homing_type;
                        break;
                }
            }
            else
            {
                homingCount--;
            }
        }
        #endregion

        // Motion speed and random drift are mirrored by facing; gravityX was already mirrored when
        // it accumulated, and homing is not mirrored here. move_x 0.1 and randomX 0.02 facing left
        // with no gravity or homing gives -0.12.
        xForce = CurrentMotion.move_x * facingScale + gravityX + randomX * facingScale + homingX;
        yForce = CurrentMotion.move_y + gravityY + randomY + homingY;
        Vector3 headPos = Vector3.zero;
        // The pre-move position is kept so the step's displacement can be pushed to the children
        // afterwards.
        if (childDictionary.Count > 0)
        {
            headPos.x = origin.x;
            headPos.y = origin.y;
        }
        #region Collision
        //차체 이동
        if (CurrentMotion.collision_side)
        {
            //벽 레이캐스트 좌표
            bool isWall = false;
            // The ray heights are data values in tenths. A second cast at 0.5 above the origin is
            // added only for fulcrum 1. Either hit blocks the x movement.
            var start = new Vector3(origin.x, origin.y + data.ray_side_posy1 * 0.1f, origin.z);
            var end = new Vector3(origin.x, origin.y + data.ray_side_posy2 * 0.1f, origin.z);
            if (Util.CastRayToWall(start, end, xForce * 1.2f, out RaycastHit hit, platformLayerMask))
            {
                isWall = true;
            }
            start = new Vector3(origin.x, origin.y+0.5f, origin.z);
            end = new Vector3(origin.x, origin.y + 0.5f, origin.z);
            if (data.fulcrum == 1 && Util.CastRayToWall(start, end, xForce * 1.2f, out hit, platformLayerMask))
            {
                isWall = true;
            }
            if (isWall)
            {

                if (data.name == "en10005")
                {

                    Debug.Log($"Wall : True");
                }
                // Hitting a wall cancels horizontal gravity and keeps the old x, and can request
                // on_side_jump.
                gravityX = 0;
                if (CurrentMotion.on_side_jump_enable)
                {
                    _result = CurrentMotion.on_side_jump;
                }
            }
            else
            {
                origin.x += xForce;
            }
        }
        else
        {
            origin.x += xForce;
        }
        //차체 도약
        if (CurrentMotion.collision_top && yForce > 0)
        {
            // The cast looks ahead by yForce + 1, plus half the texture height in tenths for
            // fulcrum 1.
            float consider = yForce + 1;
            if(data.fulcrum == 1) consider += data.tex_y_half/10f;
            if (Util.CastRayToCeiling(origin, consider, out RaycastHit hit, platformLayerMask))
            {
                // A ceiling hit cancels this step's rise and any upward gravity. The following
                // ground check then still runs, with yForce 0.
                yForce = 0;
                if (gravityY > 0)
                {
                    gravityY = 0;
                }
                if (CurrentMotion.on_top_jump_enable)
                {
                    _result = CurrentMotion.on_top_jump;
                }
            }
        }
        //차체 낙하
        //y축 좌표는 무조건 고려.
        if (CurrentMotion.collision_bottom && yForce <= 0)
        {
            if (Util.CastRayToGround(origin, yForce, out RaycastHit hit, platformLayerMask))
            {
                //바닥에 찔림.
                origin.y = hit.point.y;
                //도약.
                if (gravityY < 0)
                {
                    gravityY = 0;
                }
                if (CurrentMotion.on_ground_jump_enable)
                {
                    _result = CurrentMotion.on_ground_jump;
                }
            }
            else
            {
                origin.y += yForce;
            }
        }
        else
        {
            origin.y += yForce;
        }
        if (childDictionary.Count > 0)
        {
            // This step's own displacement, after collisions. Children that follow x or y add it
            // later through their buffers.
            Vector3 tailPos = new Vector3(origin.x - headPos.x, origin.y - headPos.y);
            //자식 객체들에 대해서 설정된 정보대로 버퍼에 현재 부모 객체 정보 푸시.

            foreach (var child in childDictionary)
            {
                var childObject = child.Key;
                if (childObject.parentInfo.Turn)
                {
                    childObject.parentFacing.PushBack(isFacingRight);
                }
                if (childObject.parentInfo.x || childObject.parentInfo.y)
                {
                    childObject.parentPos.PushBack(tailPos);
                }
            }
        }
        // A child applies the buffered parent displacement on top of its own movement, and the
        // copied facing takes effect for the next step's calculations.
        if (parent != null)
        {
            if (parentInfo.Turn)
            {
                isFacingRight = parentFacing[0];
            }
            if (parentInfo.x || parentInfo.y)
            {
                var pos = parentPos[0];
                if (parentInfo.x)
                {
                    origin.x += pos.x;
                }
                if (parentInfo.y)
                {
                    origin.y += pos.y;
                }
            }
        }
        #endregion

        transform.position = origin;
        return _result;
    }

    /// <summary>
    /// 노화 판정.
    /// </summary>
    private bool Aging()
    {
        // Without a limit the object never ages out. While stunned it does not count down.
        if (!isEnableCallLimit)
        {
            return false;
        }
        if (hitLockCount > 0)
        {
            return false;
        }
        // With limit 2 the calls go 2 to 1, 1 to 0, and then return true, so the object is removed
        // on the third counted step.
        if (limit == 0)
        {
            return true;
        }
        limit--;
        return false;
    }

    /// <summary>
    /// 플레이어와의 거리에 의한 수명 판정.
    /// </summary>
    private bool Cliping()
    {
        if (isInstall)
        {
            return false;
        }
        if (player == null)
        {
            return false;
        }
        // Objects 60 units or more from the player on either axis are disabled. Installed objects
        // and the case with no player are exempt.
        if
            (
            Mathf.Abs(player.transform.position.x - transform.position.x) < 60 &&
            Mathf.Abs(player.transform.position.y - transform.position.y) < 60
            )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 애니메이션.
    /// </summary>
    private void Animate()
    {
        // A stun freezes the animation as well as the movement.
        if (hitLockCount > 0)
        {
            return;
        }

        bool isAnimationDone = false;
        if (data.model_enable)
        {
            // Models advance by a fractional speed and finish once they pass model_end.
            modelFrameCount += CurrentMotion.model_speed;
            if (modelFrameCount > CurrentMotion.model_end)
            {
                isAnimationDone = true;
            }
        }
        else
        {
            //프레임수0이면 넘김.
            if (frameCount == 0)
            {
                animationCount++;
                if (animationCount >= CurrentMotion.anime_total)
                {
                    isAnimationDone = true;
                }
                else
                {
                    frameCount = CurrentMotion.anime_interval;
                }
            }
        }
        //모든 애니메이션을 출력하였으면
        if (isAnimationDone)
        {
            //반전
            if (CurrentMotion.turn)
            {
                // Turning happens once at the end of each pass, so a looping turn motion
                // alternates facing each loop.
                isFacingRight = !isFacingRight;
            }
            //이후 행동
            switch (CurrentMotion.loop_state)
            {
                //되돌림
                case 0:
                    // loop_state 0 jumps to motion_jump, 1 replays the same motion, 2 moves to the
                    // next index, and 9 disables the object.
                    SetMotion(CurrentMotion.motion_jump);
                    break;
                //반복함
                case 1:
                    //애니메이션의 경우 초기화
                    if (data.model_enable)
                    {
                        modelFrameCount = CurrentMotion.model_start;
                        // The animator runs at speed 0, so it shows only the normalized time
                        // passed to Play: frame count divided by animatorMaxFrame.
                        modelAnimator.Play(Define.MODEL_ANIMATION_NAME, 0, modelFrameCount / animatorMaxFrame);
                    }
                    else
                    {
                        animationCount = 0;
                        frameCount = CurrentMotion.anime_interval;
                    }
                    // A loop restarts the frame-timed events and homing but keeps accumulated
                    // gravity, rotation and scale.
                    delayCount = 0;
                    homingCount = 0;
                    break;
                //다음 모션으로 넘김.
                case 2:
                    SetMotion(motionIndex + 1);
                    break;
                //파괴함
                case 9:
                    //죽은 상태면.
                    if (IsDied)
                    {
                        //점수 추가.
                        Singleton<ScoreManager>.Instance.ApplyToScore(data.score);
                        switch (data.type)
                        {
                            //적 처치시 업적 갱신
                            case ObjectData.ObjectType.Monster:
                                Singleton<ObjectManager>.Instance.achievement.SetData(
                                    11, 1);
                                break;
                            case ObjectData.ObjectType.Fairy:
                                Singleton<ObjectManager>.Instance.achievement.SetData(
                                    43, data.fairyNum, true);
                                break;
                            case ObjectData.ObjectType.Doll:
                                Singleton<ObjectManager>.Instance.achievement.SetData(
                                    41, 1);
                                break;
                        }
                    }
                    DisableObject();
                    break;
            }
        }
        //애니메이션 의 경우 프레임 감소
        if (!data.model_enable)
        {
            // For sprites the counter drops every step. For models the frame is pushed to the
            // animator unless the pass just ended, where the loop or jump above has already set
            // it.
            frameCount--;
        }
        else if (!isAnimationDone)
        {
            modelAnimator.Play(Define.MODEL_ANIMATION_NAME, 0, modelFrameCount / animatorMaxFrame);
        }
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// 데이터 세팅해서 출현도록 하기.
    /// </summary>
    public void SetData(ObjectData data, Vector3 pos, bool isFacingRight, int motionIndex, int limit, bool isInstall, int partner, KoumajouObject parent)
    {
        // Components and the player are looked up only the first time, then reused across setups.
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        if (boxCollider2D == null)
        {
            boxCollider2D = GetComponent<BoxCollider2D>();
        }
        // The hurt box is a trigger, so it only reports overlaps and never blocks movement.
        boxCollider2D.isTrigger = true;
        if (player == null)
        {
            player = FindObjectOfType<Player>();
        }
        if (!isInitailizedLayerMask)
        {
            isInitailizedLayerMask = true;
            enemyLayerMask = LayerMask.GetMask("Enemy");
            platformLayerMask = LayerMask.GetMask("Platform");
            playerLayerMask = LayerMask.GetMask("Player");
        }
        this.data = data;
        transform.position = pos;
        this.isFacingRight = isFacingRight;
        this.motionIndex = motionIndex;
        this.limit = limit;
        // A limit of 0 means the object never ages out.
        isEnableCallLimit = (limit != 0);
        this.isInstall = isInstall;
        this.partner = partner;
        this.parent = parent;

        // Child links and parent buffers are reset, so an instance set up again keeps nothing from
        // its last use.
        childDictionary.Clear();
        parentFacing = new CircularBuffer<bool>(1);
        parentPos = new CircularBuffer<Vector3>(1);

        //충돌 오브젝트 적용
        if (data.collision != null && collisionObject == null)
        {
            // DisableObject destroys the collision object, so a new one is built on each setup. It
            // gets a MeshCollider on the Enemy layer with its renderer hidden.
            collisionObject = Instantiate(data.collision, transform);
            collisionObject.transform.localPosition = Vector3.zero;

            collisionObject.AddComponent<MeshCollider>();

            MeshRenderer mr = collisionObject.GetComponent<MeshRenderer>();
            mr.enabled = false;

            collisionObject.layer = LayerMask.NameToLayer("Enemy");
            collisionObjectRotation = collisionObject.transform.rotation;
        }

        //모델 오브젝트 적용
        if (data.model_enable)
        {
            if (data.model_handle == null)
            {
                // A model motion without a model prefab disables the object straight away.
                DisableObject();
                return;
            }
            modelObject = Instantiate(data.model_handle);
            modelObject.transform.SetParent(transform);
            modelObject.transform.localPosition = Vector3.zero;
            modelObject.transform.localScale = Vector3.one * data.model_scale;

            MeshRenderer[] renderers = modelObject.GetComponentsInChildren<MeshRenderer>();
            modelMaterials = new Material[renderers.Length];
            for (int i = 0; i < modelMaterials.Length; i++)
            {
                modelMaterials[i] = renderers[i].material;
            }
            modelAnimator = modelObject.GetComponentInChildren<Animator>();
            // The first clip on layer 0 sets the frame scale, and speed 0 keeps the animator from
            // advancing on its own.
            var clip = modelAnimator.GetCurrentAnimatorClipInfo(0)[0].clip;
            animatorMaxFrame = clip.length * clip.frameRate;
            modelAnimator.Play(Define.MODEL_ANIMATION_NAME, 0, CurrentMotion.model_start / animatorMaxFrame);
            modelAnimator.speed = 0;
        }
        IsDied = false;
        // Initialize needs data, the components and the model fields above, and it ends with Draw,
        // so it must come after them.
        Initialize();
        life = data.life;
        attackDamageCount = 0;
        flashCount = 0;
        // The share flags start off here; the spawning object sets the ones it wants after the
        // spawn call returns.
        parentInfo.Turn = false;
        parentInfo.Hit = false;
        parentInfo.Damage = false;
        parentInfo.Dead = false;
        parentInfo.x = false;
        parentInfo.y = false;
        attackedObjects.Clear();
        // The own collider goes into the hit list so the object's attacks never hit itself.
        attackedObjects.Add(boxCollider2D, this);
    }
    /// <summary>
    /// 자식 삭제
    /// </summary>
    public void DelteChild(KoumajouObject koumajouObj)
    {
        // Called by a child's DisableObject. Removing an object that is not a child does nothing.
        if (childDictionary.ContainsKey(koumajouObj))
        {
            childDictionary.Remove(koumajouObj);
        }
    }
    /// <summary>
    /// 각도 변경
    /// </summary>
    public void ChangeDirection(float value)
    {
        // The value is added, not assigned, and then wrapped by one turn: 3.0 + 0.5 = 3.5 becomes
        // about -2.78.
        direction += value;
        //360도 보정.
        if (direction < -Mathf.PI)
        {
            direction += 2 * Mathf.PI;
        }
        else if (direction > Mathf.PI)
        {
            direction -= 2 * Mathf.PI;
        }

        //화살
        if (CurrentMotion.scale_enable)
        {
            // The synced rotation is refreshed right away so a spawn aimed by its parent shows the
            // new heading without waiting for Action.
            if (CurrentMotion.homing_rot_sync)
            {
                float syncedRotation = rotationZ;
                syncedRotation += direction * (isFacingRight ? 1 : -1);
                matrixScaleX = scaleX;
                matrixScaleY = scaleY;
                matrixRotationZ = syncedRotation;
            }
        }
        if (CurrentMotion.atk_x1 == 100)
        {
            // A set atk_lay_angle replaces the current ray angle outright, dropping any per-step
            // rotation; the sentinel angle follows the new heading.
            float angle = CurrentMotion.atk_lay_angle == UnsetAngle ? direction + CurrentMotion.atk_lay_angle_plus : CurrentMotion.atk_lay_angle;
            if (isFacingRight)
            {
                attackAngle = angle;
            }
            else
            {
                attackAngle = -Mathf.PI - angle;
            }
        }
        // Drawing immediately means a spawn appears with its heading already applied, though it
        // also counts down flashCount.
        Draw();
    }
    /// <summary>
    /// 공격력 수정
    /// </summary>
    public void SetAttackDamageCount(int count)
    {
        attackDamageCount = count;
    }
    /// <summary>
    /// 대미지 후 오브젝트 소환
    /// </summary>
    public void CallObjectWhenDamaged()
    {
        // Called on the damaged object. What it spawns is never linked as a child.
        if (!CurrentMotion.damage_call_enable)
        {
            return;
        }
        bool calledObjectFacingRight = false;
        switch (CurrentMotion.damage_call_vector)
        {
            case 0:
                calledObjectFacingRight = true;
                break;
            case 1:
                calledObjectFacingRight = false;
                break;
            case 2:
                calledObjectFacingRight = isFacingRight;
                break;
        }
        KoumajouObject callKoumajouObj = null;
        switch (CurrentMotion.damage_call_type)
        {
            //기본
            case 0:
                var defaultCreationData = new KoumajouCreationData()
                {
                    name = CurrentMotion.damage_call_preset,
                    pos = CurrentMotion.damage_call_pos,
                    isFacingRight = calledObjectFacingRight,
                    motionIndex = CurrentMotion.damage_call_motion,
                    limit = CurrentMotion.damage_call_limit,
                    isInstall = CurrentMotion.damage_call_install,
                    partner = partner,
                    parent = null
                };

                callKoumajouObj = Singleton<ObjectManager>.Instance.GetKoumajouObject(defaultCreationData);
                break;
            //보스 기준
            case 1:
                var calledObjectPos = transform.position;
                // Unlike Action's type 1 spawns, the x offset is mirrored by the spawn's facing,
                // not by this object's facing.
                calledObjectPos.x += (calledObjectFacingRight ? 1 : -1) * CurrentMotion.damage_call_pos.x;
                calledObjectPos.y += CurrentMotion.damage_call_pos.y;
                calledObjectPos.z += CurrentMotion.damage_call_pos.z;

                var bossBasedCreationData = new KoumajouCreationData()
                {
                    name = CurrentMotion.damage_call_preset,
                    pos = calledObjectPos,
                    isFacingRight = calledObjectFacingRight,
                    motionIndex = CurrentMotion.damage_call_motion,
                    limit = CurrentMotion.damage_call_limit,
                    isInstall = CurrentMotion.damage_call_install,
                    partner = partner,
                    parent = null
                };

                callKoumajouObj = Singleton<ObjectManager>.Instance.GetKoumajouObject(bossBasedCreationData);
                break;
            //카메라 기준
            case 2:
                var cameraPos = Camera.main.transform.position;
                // Adding the position to itself doubles it, matching the camera-based spawns in
                // Action.
                cameraPos += cameraPos;
                var cameraBasedCreationData = new KoumajouCreationData()
                {
                    name = CurrentMotion.damage_call_preset,
                    pos = cameraPos,
                    isFacingRight = calledObjectFacingRight,
                    motionIndex = CurrentMotion.damage_call_motion,
                    limit = CurrentMotion.damage_call_limit,
                    isInstall = CurrentMotion.damage_call_install,
                    partner = partner,
                    parent = null
                };

                callKoumajouObj = Singleton<ObjectManager>.Instance.GetKoumajouObject(cameraBasedCreationData);
                break;
        }
        if (CurrentMotion.damage_call_direction != UnsetAngle)
        {
            callKoumajouObj.ChangeDirection(CurrentMotion.damage_call_direction);
        }
        else
        {
            callKoumajouObj.ChangeDirection(direction);
        }
    }
    /// <summary>
    /// 피격 후 오브젝트 소환
    /// </summary>
    public void CallObjectWhenAttack(bool enable)
    {
        if (!CurrentMotion.atk_call_enable)
        {
            return;
        }
        bool calledObjectFacingRight = false;
        switch (CurrentMotion.atk_call_vector)
        {
            case 0:
                calledObjectFacingRight = true;
                break;
            case 1:
                calledObjectFacingRight = false;
                break;
            case 2:
                calledObjectFacingRight = isFacingRight;
                break;
        }

        // Without enable, the player's effect preset is spawned at motion 3; with it, the motion's
        // own preset and motion.
        string preset = player.effectDataName;
        int motionIndex = 3;
        if (enable)
        {
            preset = CurrentMotion.atk_call_preset;
            motionIndex = CurrentMotion.atk_call_motion;
        }

        KoumajouObject callKoumajouObj = null;
        switch (CurrentMotion.atk_call_type)
        {
            //기본
            case 0:
                callKoumajouObj = Singleton<ObjectManager>.Instance.
                    GetKoumajouObject(preset,
                    CurrentMotion.atk_call_pos,
                    calledObjectFacingRight,
                    motionIndex,
                    CurrentMotion.atk_call_limit,
                    CurrentMotion.atk_call_install,
                    partner,
                    null);
                break;
            //보스 기준
            case 1:
                var pos = transform.position;
                // As in CallObjectWhenDamaged, the x offset is mirrored by the spawn's facing.
                pos.x += CurrentMotion.atk_call_pos.x * (calledObjectFacingRight ? 1 : -1);
                pos.y += CurrentMotion.atk_call_pos.y;
                pos.z += CurrentMotion.atk_call_pos.z;


                callKoumajouObj = Singleton<ObjectManager>.Instance.
                    GetKoumajouObject(preset,
                    pos,
                    calledObjectFacingRight,
                    motionIndex,
                    CurrentMotion.atk_call_limit,
                    CurrentMotion.atk_call_install,
                    partner,
                    null);

                break;
            //카메라 기준
            case 2:
                var cameraPos = Camera.main.transform.position;
                cameraPos *= 2;
                callKoumajouObj = Singleton<ObjectManager>.Instance.
                    GetKoumajouObject(preset,
                    cameraPos,
                    calledObjectFacingRight,
                    motionIndex,
                    CurrentMotion.atk_call_limit,
                    CurrentMotion.atk_call_install,
                    partner,
                    null);
                break;
        }

        if (CurrentMotion.atk_call_direction != UnsetAngle)
        {
            callKoumajouObj.ChangeDirection(CurrentMotion.atk_call_direction);
        }
        else
        {
            callKoumajouObj.ChangeDirection(direction);
        }
    }
    /// <summary>
    /// 생명력 수정. 공유 가능
    /// </summary>
    public int ChangeLife(int value, int atkType = 0, bool isDied = false, bool isLocked = true, bool isShared = true, bool isHit = true)
    {
        // Damage is passed as a negative value. Life is changed before any sharing, so the sharing
        // sees the new value.
        life += value;
        int motion = -1;

        if (isShared)
        {
            if (parent != null)
            {
                if (parentInfo.Damage)
                {
                    // Sharing goes only one level deep: the call passes isShared false, and a stun
                    // is passed only when both the caller's lock and the Hit flag allow it.
                    var index = parent.ChangeLife(value, atkType, isLocked: isLocked && parentInfo.Hit, isShared: false, isHit: parentInfo.Hit);
                    if (index != -1)
                    {
                        parent.SetMotion(index);
                    }
                }
            }
            foreach (var child in childDictionary)
            {
                var childObject = child.Key;
                var info = child.Value;

                if (info.Damage)
                {
                    var index = childObject.ChangeLife(value, atkType, isLocked: isLocked && info.Hit, isShared: false, isHit: info.Hit);
                    if (index != -1)
                    {
                        childObject.SetMotion(index);
                    }
                }
            }
        }

        if (life <= 0 || isDied)
        {
            // Achievements for named objects count only for objects without a parent.
            if (parent == null)
            {
                switch (data.name)
                {
                    case "en00001b":
                        Singleton<ObjectManager>.Instance.achievement.SetData(
                            32, 1);
                        break;
                    case "ob99001":
                    case "ob99002":
                    case "ob99003":
                    case "ob99004":
                    case "ob99005":
                    case "ob99006":
                        Singleton<ObjectManager>.Instance.achievement.SetData(
                            28, 1);
                        break;
                    case "ob00001":
                    case "ob00002":
                    case "ob00001b":
                        Singleton<ObjectManager>.Instance.achievement.SetData(
                            29, 1);
                        break;
                }
            }
            
            // Death returns dead_motion, which callers then apply. The early return skips the hit
            // jump, stun and flash below.
            motion = data.dead_motion;
            IsDied = true;
            OnDead?.Invoke();
            // Death spreads to parent and children flagged Dead, unless this call was itself a
            // forced, unshared death. The spread calls are forced and unshared, so they stop
            // there. An object killed by shared damage still spreads its death one more level.
            if (isShared || !isDied)
            {
                if (parent != null)
                {
                    if (parentInfo.Dead)
                    {
                        parent.SetMotion(
                            parent.ChangeLife(0, atkType, isDied: true, isLocked: isLocked && parentInfo.Hit, isShared: false, isHit: parentInfo.Hit));
                    }
                }
                foreach (var child in childDictionary)
                {
                    var childObject = child.Key;
                    var info = child.Value;
                    if (info.Dead)
                    {

                        childObject.SetMotion(
                            childObject.ChangeLife(0, atkType, isDied: true, isLocked: isLocked && info.Hit, isShared: false, isHit: info.Hit));
                    }
                }
            }

            return motion;
        }

        // A surviving hit can return the motion's hit-jump motion. Callers that apply it through
        // SetMotion run Initialize, which resets hitLockCount to 0, so the stun set just below
        // lasts only when no jump is applied.
        if (isHit && CurrentMotion.dmg_hitjump_enable)
        {
            motion = CurrentMotion.dmg_hitjump;
        }
        if (isLocked)
        {
            hitLockCount = CurrentMotion.hit_lock;
        }
        // Every surviving hit flashes white for 5 draws, even at 0 damage.
        flashCount = 5;
        return motion;
    }
    /// <summary>
    /// 비활성화.
    /// </summary>
    public void DisableObject()
    {
        // Children lose their parent link, so they stop following it and no longer share damage or
        // death with it.
        foreach(var child in childDictionary)
        {
            child.Key.parent = null;
        }
        if (parent != null)
        {
            parent.DelteChild(this);
        }

        if (collisionObject != null)
        {
            Destroy(collisionObject);
            collisionObject = null;
        }

        if (modelObject)
        {
            Destroy(modelObject);
            modelObject = null;
            modelAnimator = null;
            modelMaterials = null;
        }
        isFlashing = false;
        // The visual state is reset after deactivation so the next setup starts from unit scale,
        // no rotation and white colour.
        gameObject.SetActive(false);
        spriteRenderer.color = Color.white;
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;
        scaleX = 1;
        scaleY = 1;
        matrixScaleX = 1;
        matrixScaleY = 1;
        rotationZ = 0;
        matrixRotationZ = 0;
        OnDisable?.Invoke(this);
        OnDead = null;
    }
    /// <summary>
    /// 모션 변경.
    /// </summary>
    public void SetMotion(int index)
    {
        // The index must be valid for data.motions. Initialize resets the counters, the stun and
        // homing, and may change the motions of the parent or the children.
        motionIndex = index;
        Initialize();
    }
    /// <summary>
    /// (슬로우)한 프레임 간격으로 멈춤.
    /// </summary>
    public void SetSlowMaicEffect(int skip)
    {
        // Loading the timer with skip makes the next step count down rather than freeze. Passing 0
        // turns the slow effect off, because FixedUpdate only checks when skip is above 0.
        this.skip = skip;
        skipTimer = skip;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private void Initialize()
    {
        frameCount = CurrentMotion.anime_interval;
        // Motions with no sprite frames hide the sprite renderer; model motions can still be
        // drawn.
        spriteRenderer.enabled = CurrentMotion.anime_total == 0 ? false : true;
        delayCount = 0;
        hitLockCount = 0;
        homingCount = 0;
        gravityX = 0;
        gravityY = 0;
        homingX = 0;
        homingY = 0;
        homingGravity = 0;

        //투명도 조정
        alpha = CurrentMotion.ieffect_enable == 0 ? 255f : CurrentMotion.ieffect_alpha;
        previousAlpha = alpha;
        var color = spriteRenderer.color;
        color.a = alpha / 255;
        spriteRenderer.color = color;

        attackCount = CurrentMotion.atk_invin;

        if (!CurrentMotion.scale_enable)
        {
            scaleX = 1;
            scaleY = 1;
        }

        // The same material goes into both fields, so the flash in Draw restores exactly what the
        // motion started with.
        spriteRenderer.material = Singleton<ObjectManager>.Instance.GetMaterial(CurrentMotion.ieffect_type);
        initialMatetial = Singleton<ObjectManager>.Instance.GetMaterial(CurrentMotion.ieffect_type);
        boxCollider2D.enabled = CurrentMotion.hit_enable;

        //모델이 있는 경우
        if (data.model_enable)
        {
            if (data.model_handle == null)
            {
                DisableObject();
                return;
            }

            modelFrameCount = CurrentMotion.model_start;
            for (int i = 0; i < modelMaterials.Length; i++)
            {
                modelMaterials[i].SetFloat("_Alpha", alpha / 255);
            }
        }
        //존재하지 않는 경우
        else
        {
            animationCount = 0;
        }
        //Random essence.
        if (CurrentMotion.rnd_move_enable)
        {
            // Divided by 100, so a range of -50 to 50 gives a drift of roughly -0.5 to 0.5 per
            // step.
            randomX = Random.Range(CurrentMotion.rnd_min_x, CurrentMotion.rnd_max_x) / 100f;
            randomY = Random.Range(CurrentMotion.rnd_min_y, CurrentMotion.rnd_max_y) / 100f;
        }
        else
        {
            randomX = 0;
            randomY = 0;
        }

        //플레이어를 바라보도록 함.
        if (CurrentMotion.watch_target)
        {
            // The object faces the player's side at the start of the motion only; it does not keep
            // turning.
            if (player.transform.position.x < transform.position.x)
            {
                isFacingRight = false;
            }
            else
            {
                isFacingRight = true;
            }
        }

        //고유 회전 각도
        bool isRandomDirection = CurrentMotion.homing_offset == UnsetAngle;
        if (isRandomDirection)
        {
            // A random heading from 0 to 2π, which is not wrapped until ChangeDirection runs.
            direction = Random.Range(0f, 360f) * Mathf.Deg2Rad;
        }
        else
        {
            direction = CurrentMotion.homing_offset;
        }
        //회전 각도
        if (isFacingRight)
        {
            if (CurrentMotion.rot_z_keep)
            {
                // One step of spin is subtracted in advance because Action adds rot_z_plus before
                // the first draw, so the first drawn rotation is rot_z (or -rot_z when facing
                // left). rot_z_keep keeps the current angle but still makes this subtraction.
                rotationZ -= CurrentMotion.rot_z_plus;
            }
            else
            {
                rotationZ = CurrentMotion.rot_z - CurrentMotion.rot_z_plus;
            }
        }
        else
        {
            if (CurrentMotion.rot_z_keep)
            {
                rotationZ += CurrentMotion.rot_z_plus;
            }
            else
            {
                rotationZ = CurrentMotion.rot_z_plus - CurrentMotion.rot_z;
            }
        }

        if (CurrentMotion.scale_enable)
        {
            // One step of growth is subtracted in advance, as with the rotation: scale_x 1 with
            // plus 0.1 starts at 0.9 and draws as 1.0 after the first Action.
            scaleX = CurrentMotion.scale_x - CurrentMotion.scale_x_plus;
            scaleY = CurrentMotion.scale_y - CurrentMotion.scale_y_plus;

            if (!data.model_enable)
            {
                float setScaleX = CurrentMotion.scale_x_mode == 0 ? scaleX : scaleX * scaleX;
                float setScaleY = CurrentMotion.scale_y_mode == 0 ? scaleY : scaleY * scaleY;
                if (CurrentMotion.homing_rot_sync)
                {
                    float syncedRotation = rotationZ;
                    if (isFacingRight)
                    {
                        syncedRotation += direction;
                    }
                    else
                    {
                        syncedRotation -= direction;
                    }
                    matrixRotationZ = syncedRotation;
                }
                else
                {
                    matrixRotationZ = rotationZ;
                }
                matrixScaleX = setScaleX;
                matrixScaleY = setScaleY;
            }
        }

        // Ally attackers clear their hit list on each new attacking motion, so every motion can
        // hit the same targets once.
        if(partner != -1 && CurrentMotion.atk_enable)
        {
            attackedObjects.Clear();
            attackedObjects.Add(boxCollider2D, this);
        }

        // The ray angle is set at the start of the motion. A fixed angle is mirrored as -π - angle
        // when facing left.
        if (CurrentMotion.atk_x1 == 100)
        {
            if (CurrentMotion.atk_lay_angle == UnsetAngle)
            {
                if (isFacingRight)
                {
                    attackAngle = direction + CurrentMotion.atk_lay_angle_plus;
                }
                else
                {
                    attackAngle = -Mathf.PI - (direction + CurrentMotion.atk_lay_angle_plus);
                }
            }
            else
            {
                if (isFacingRight)
                {
                    attackAngle = CurrentMotion.atk_lay_angle;
                }
                else
                {
                    attackAngle = -Mathf.PI - CurrentMotion.atk_lay_angle;
                }
            }
        }
        //다른 객체에 대한 모션 요청.
        for (int familyIndex = 0; familyIndex < CurrentMotion.family_total; familyIndex++)
        {
            var familyType = CurrentMotion.family_target[familyIndex];
            // Family type 1 changes the parent's motion and type 2 changes every child's, skipping
            // any that are dead. These calls run Initialize on those objects, so the change can
            // cascade.
            switch (familyType)
            {
                //부모 객체의 모션 변경.
                case 1:
                    if (parent != null)
                    {
                        if (!parent.IsDied)
                        {
                            parent.SetMotion(CurrentMotion.family_motion[familyIndex]);
                        }
                    }
                    break;
                //모든 자식 객체의 모션 변경.
                case 2:
                    foreach (var child in childDictionary)
                    {
                        if (!child.Key.IsDied)
                        {
                            child.Key.SetMotion(CurrentMotion.family_motion[familyIndex]);
                        }
                    }
                    break;
            }
        }
        // The new motion is drawn immediately instead of waiting for the next FixedUpdate.
        Draw();
    }
    #endregion
    #region Getters

    public ObjectData.ObjectType GetObjType()
    {
        return data.type;
    }
    #endregion
}
