using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/Koumajou Object/Koumajou Object Data Container")]
public class ObjectData : ScriptableObject
{
    [HeaderAttribute("Parameters")]
    public int fulcrum;      //基準点
    public int life;             //ライフ
    public int score;        //倒したときのスコア
    public Sprite[] sprites;
    public int tex_div_x;         //画像分割数X
    public int tex_div_y;         //画像分割数Y
    public int tex_size_x;        //分割サイズＸ
    public int tex_size_y;        //分割サイズＹ
    public float tex_size_x_f;        //分割サイズＸ
    public float tex_size_y_f;        //分割サイズＹ
    public float tex_x_half;        //分割サイズＸ
    public float tex_y_half;        //分割サイズＹ
    public bool model_enable;     //モデルの使用の有無
    public GameObject model_handle;     //ハンドル
    public float model_scale;        //モデルサイズ調整
    public int model_draw_type;  //モデルの表示形態
    public GameObject collision;       //本体の当たり判定
    public bool col_state_bottom;
    public bool col_state_side;
    public bool col_state_top;
    public float ray_side_posy1;       //側面の当たり判定用情報１
    public float ray_side_posy2;       //側面の当たり判定用情報２
    public int dead_motion;  //倒されたときのモーション
    /// <summary>
    /// Initialised here so a newly created asset starts with an empty list rather than null.
    /// </summary>
    public List<ModelInfo> model_sort = new List<ModelInfo>();           //モデルの登録情報
    /// <summary>
    /// Kept apart from motions.Length, and nothing in this class keeps the two equal, so update
    /// both when adding or removing a motion.
    /// </summary>
    public int motion_total; //モーションの総数
    /// <summary>
    /// Each element is one motion, and the jump fields in MotionData refer to motions by number.
    /// </summary>
    public MotionData[] motions; //モーションデータ
    public int slow_magic_resist; //スローに耐えるフレーム数
    public ObjectType type;

    //雑魚専用のパラメータ
    public int fairyNum;

    /// <summary>
    /// Unity saves enum fields as their integer value, counted from None = 0. Inserting or
    /// reordering members therefore changes what existing assets mean, so add new members at the
    /// end.
    /// </summary>
    public enum ObjectType
    {
        None, Monster, Fairy, Thorn, Doll,
        DeathPoint, Remillia, EndBoss_Parts, EndBoss, Elevator
    }
}

[System.Serializable]
public class MotionData
{
    //==============================================Motion
    [HeaderAttribute("Motion")]
    public int loop_state;  //ループ状態
    public int motion_jump; //ループしなかったとき移動するモーションNo.

    //==============================================Collision
    [HeaderAttribute("Collision")]
    public float slide_on_collision;//かぶると滑り落ちる距離
    public bool  collision_bottom;  //true時、本体が足で判定します
    public bool  collision_top;     //true時、本体が頭で判定します
    public bool  collision_side;    //true時、本体が側面で判定します
    /// <summary>
    /// Flag and motion number come in pairs for ground, top and side contact. Each number only
    /// matters when its flag is set.
    /// </summary>
    public bool   on_ground_jump_enable;    //地面に接触判定後にモーションが変わる使用の有無
    public int     on_ground_jump;          //地面に接触判定後に移動するモーション番号
    public bool   on_top_jump_enable;       //天井に接触判定後にモーションが変わる使用の有無
    public int     on_top_jump;             //天井に接触判定後に移動するモーション番号
    public bool   on_side_jump_enable;      //側面に接触判定後にモーションが変わる使用の有無
    public int     on_side_jump;            //側面に接触判定後に移動するモーション番号

    //==============================================Model
    [HeaderAttribute("Model")]
    public float model_start;       //モデルアニメフレーム開始位置
    public float model_end;         //モデルアニメフレーム終了位置
    public float model_speed;       //モデルアニメ速度

    //==============================================Animation
    [HeaderAttribute("Animation")]
    public int anime_interval;   //アニメーションのインターバル
    public int anime_total;      //アニメーションのコマ数
    public int[] anime;       //アニメーション設定

    //==============================================Chase
    [HeaderAttribute("Chase")]
    public bool   watch_target;     //見る対象がターゲットかどうか
    public bool    turn;            //終了時に向き反転するかどうか

    //==============================================Scale
    [HeaderAttribute("Scale")]
    public bool    scale_enable;    //拡大を使用するかどうか
    public float scale_x;        //拡大率.横
    public float scale_x_plus;       //拡大率変化量.横
    public int scale_x_mode;      //拡大率計算方法  0:増加量   1:変化量  2:終着地変化
    public float scale_y;        //拡大率.縦
    public float scale_y_plus;       //拡大率変化量.縦
    public int scale_y_mode;      //拡大率計算方法  0:増加量   1:変化量  2:終着地変化

    //==============================================Rotate
    [HeaderAttribute("Rotate")]
    public float rot_z;          //回転角.初期
    public float rot_z_plus;         //回転角.増加量
    public bool    rot_z_keep;      //次のモーション移行時、角度を引き継ぐかどうか

    //==============================================Move
    [HeaderAttribute("Move")]
    public float move_x;         //移動量X
    public float move_y;         //移動量Y

    //==============================================Accel
    [HeaderAttribute("Accel")]
    public float gravity_x;      //加速度.横
    public float gravity_y;      //加速度.縦

    //==============================================Random Move
    [HeaderAttribute("Random Move")]
    public bool    rnd_move_enable;     //ランダム移動の使用の有無
    public float rnd_min_x;          //移動量ランダム最小値横
    public float rnd_min_y;          //移動量ランダム最小値縦
    public float rnd_max_x;          //移動量ランダム最大値横
    public float rnd_max_y;          //移動量ランダム最大値縦

    //==============================================Homing, Vector Move
    [HeaderAttribute("Homing, Vector Move")]
    public int   homing_enable;           //ホーミング移動の使用の有無
    public float homing_limit;         //ホーミング発動開始フレーム
    public float homing_offset;        //射軸が対象から外れて良い角度
    public float homing_offset_plus;       //射軸が対象から外れて良い角度の増加量
    public int   homing_type;         //ホーミング移動方法  0:距離・角度から求める 1:速度で直進 2:位置で直進
    public float homing_speed;         //ホーミング移動速度///////////////
    public float homing_gravity;       //重力.ホーミング移動が速度系の場合に使用
    public float homing_gravity_max;     //重力限界
    public bool   homing_rot_sync;       //回転角をホーミング角度に合わせる
    public float homing_x;           //目標座標
    public float homing_y;           //目標座標

    //==============================================Attack
    [HeaderAttribute("Attack")]
    public bool  atk_enable;        //攻撃判定の使用の有無
    public float atk_x1;             //攻撃判定矩形情報-X軸１
    public float atk_y1;             //攻撃判定矩形情報-Y軸１
    public float atk_x2;             //攻撃判定矩形情報-X軸２
    public float atk_y2;         //攻撃判定矩形情報-Y軸２
    public float atk_lay_angle;      //攻撃判定角度
    public float atk_lay_angle_plus; //回転による攻撃判定角度の変化値
    public int   atk_power;          //攻撃力
    public int   atk_delay;      //次攻撃可能までの間隔（複数回攻撃判定がある場合）
    public int   atk_state;      //攻撃対象の状態
    public int   atk_lock;       //攻撃ガード不能フレーム数
    public int   atk_invin;      //攻撃貫通フレーム数
    public float atk_move_x;         //攻撃の移動速度。横
    public float atk_move_y;         //攻撃の移動速度。縦
    public float atk_grav_x;         //攻撃の加速度。横
    public float atk_grav_y;         //攻撃の加速度。縦
    public bool  atk_sound;      //攻撃音の有無
    public int   atk_effect;     //攻撃によるHIT演出
    public bool  atk_hitjump_enable; //モーション変化の使用の有無
    public int   atk_hitjump;    //対象にヒットした時のモーション変化
    /// <summary>
    /// The atk_call_* fields together describe one summon. They apply when atk_call_enable is set,
    /// and atk_call_type uses the 0 to 3 codes listed.
    /// </summary>
    public bool  atk_call_enable;    //攻撃召喚/対象召喚使用の有無
    public string atk_call_preset;   //今回の呼び出しデータの名称
    public int   atk_call_motion;//対象を召喚した際のモーション
    public int   atk_call_type;  //対象の決定方法   0:攻撃者の子 1:攻撃者と同じ親 2:攻撃者と同じ所持者 3:名前から対象決定
    public Vector3 atk_call_pos; //召喚位置
    public int   atk_call_limit; //呼び出し限界数
    public int   atk_call_vector;    //呼び出された個体の初期向いている方向
    public bool  atk_call_install;   //攻撃者が消えても残るかどうか
    public float atk_call_direction; //表示角度

    //==============================================Hit Box
    [HeaderAttribute("Hit Box")]
    public bool  hit_enable;     //被弾判定の使用の有無
    public int   damage_enable;  //ダメージ判定の使用の有無
    public int   hit_lock;       //ダメージ無敵フレーム数
    public bool  dmg_hitjump_enable; //ダメージを受けた際のモーションループを使用するかどうかの設定
    public int   dmg_hitjump;    //ダメージを受けた際にループするモーション
    public float hitPivotX;          //客体に発生する矩形の情報-X軸１///////////
    public float hitPivotY;          //客体に発生する矩形の情報-Y軸１///////////
    public float hitSizeX;           //客体に発生する矩形の情報-X軸２///////////
    public float hitSizeY;       //客体に発生する矩形の情報-Y軸２///////////
    /// <summary>
    /// The damage_call_* group mirrors atk_call_*, with the same type codes.
    /// </summary>
    public bool  damage_call_enable; //ダメージを受けた際の召喚を使用するかどうか
    public string damage_call_preset;//今回の呼び出しデータの名称
    public int     damage_call_motion;   //対象を召喚した際のモーション
    public int       damage_call_type;     //対象の決定方法   0:攻撃者の子 1:攻撃者と同じ親 2:攻撃者と同じ所持者 3:名前から対象決定
    public Vector3 damage_call_pos; //召喚位置
    public int     damage_call_limit;    //呼び出し限界数
    public int       damage_call_vector;   //呼び出された個体の初期向いているの方向
    public bool      damage_call_install;  //攻撃者が消えても残るかどうか
    public float damage_call_direction;  //表示角度

    //==============================================Drop Item.ダメージを受けてからアイテム生成　アイテム生成時にモーション変化
    [HeaderAttribute("Drop Item")]
    public bool   item_hitjump_enable;   //アイテム生成時にモーション変化を使用するかのスイッチ
    public int     item_hitjump;         //アイテム生成時に変化させたいならばここにモーションナンバーを代入
    public bool   item_enable;           //アイテム生成機能の使用の有無
    public float itemPivotX;             //アイテムの生成位置。初期値がこれ
    public float itemPivotY;             //アイテムの生成位置。初期値がこれ
    public float itemSizeX;              //アイテムの生成位置。初期値がこれ
    public float itemSizeY;              //アイテムの生成位置。初期値がこれ
    public int     item_effect;          //生成時の効果　小銭に付いている
    public int     item_effect_1;        //生成時の効果１　残機用
    public int     item_effect_2;        //生成時の効果２　魔能力用
    public int     item_effect_3;        //生成時の効果３　魔能力用

    //==============================================Call Object.オブジェクトを呼び出す
    [HeaderAttribute("Call Object")]
    public int    call_total;          //オブジェクト呼び出し数
    public string[] call_preset;      //呼び出すデータ の名前
    public int[]   call_frame;        //　 呼び出すフレーム数
    public int[]   call_motion;       //呼び出したオブジェクトが使うモーション指定
    public int[]     call_type;         //呼び出し方法指定
    public Vector3[] call_pos;          //呼び出し場所・呼び出した場所からのズレ
    public int[]   call_limit;        //呼び出し数限界
    public int[]     call_vector;       //呼び出しオブジェクトの初期向き
    public bool[]  call_install;      //呼び出し元が消えたときに呼び出したオブジェクトも消す
    public float[] call_direction;     //呼び出し向き

    //==============================================Parent, Child.親子関係を条件とする
    [HeaderAttribute("Parent, Child")]
    public bool[] call_add_enable;    //オブジェクト呼び出し設定を使用するかどうか
    public bool[] call_add_turn;      //自分以外が移動する指定かどうか
    public int[]   call_add_delay;     //保守、攻撃するものがいなくなったら消滅するまでの時間
    public int[]   call_add_hit;       //親や子がダメージを受けた際の演出
    public int[]   call_add_damage;    //親や子によるダメージ度合い
    public int[]   call_add_dead;      //親や子が倒された時の反応
    public bool[]  call_add_x;            //横の移動同調するかどうか
    public float[] call_add_x_per;        //移動の同調比
    public bool[]  call_add_y;            //縦の移動同調するかどうか
    public float[] call_add_y_per;       //移動の同調比
    public int[]    call_add_xy_delay;    //ディレイ

    //==============================================Prent, Child Control.親子やり取り
    [HeaderAttribute("Prent, Child Control")]
    public int    family_total;     //親子やり取りの総数
    public int[]	family_target;     //親子間を横断する方向  0:親  1:子
    public int[]    family_id;         //呼び出しスロットIDの指定
    public int[]    family_motion;

    //==============================================Effect
    [HeaderAttribute("Effect")]
    public int ieffect_enable;    //効果を使用するかどうか
    public int ieffect_type;          //効果の種別
    public float ieffect_alpha;       //効果の初期値。透明度
    public float ieffect_alpha_plus;      //効果の初期値。透明度増加量

    //==============================================SE
    [HeaderAttribute("SE")]
    public int     SE_total;         //再生させるSe数
    public AudioClip[] SE_clip;      //再生させるSEのファイル名
    public int[]        SE_volume;    //再生させる音量
    public int[]        SE_frame;     //そのモーションの何フレーム目で再生させるか
    public int[]        SE_type;      //SEを鳴らす場所  0:プレイヤーに合わせて1:オブジェクトの位置
    /// <summary>
    /// SE_range and SE_atten only apply where SE_range_enable is true for the same index.
    /// </summary>
    public bool[]       SE_range_enable;  //SEの可視範囲の設定を使用するかどうか
    public float[]      SE_range;     //SEの可視範囲
    public float[]      SE_atten;     //減衰率

    //==============================================Sound
    [HeaderAttribute("Sound")]
    public bool   voice_enable;   //ボイスを使用するかどうか
    public int     voice_volume;     //音量
    public int     voice_cancel;
    public int     voice_frame;
    public int     voice_handle_total;
    public AudioClip[] voiceClips;

    //==============================================Event
    [HeaderAttribute("Event")]
    public int    play_event;     //イベントを使うかどうか
    public int[]  play_event_state;
}
