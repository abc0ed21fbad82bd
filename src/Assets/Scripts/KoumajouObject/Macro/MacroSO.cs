using UnityEngine;

[System.Serializable]
public class MacroSO : ScriptableObject
{
    public int fulcrum;
    public MacroSequence[] macroSequence = default;
    /// <summary>
    /// The index must lie within macroSequence, and an index out of range throws.
    /// </summary>
    public MacroSequence this[int index] => macroSequence[index];
}

[System.Serializable]
public class MacroSequence
{
    public int loop_state;   //ループ状態
    public int seq_frame;    //そのモーションを実行する時間(フレーム数)
    public int seq_jump;     //jump先(ループしなかった場合)
    public float move_x;     //横方向への速度(移動量)
    public float move_y;     //縦方向への速度(移動量)
    public float gravity_x;  //横方向への加速
    public float gravity_y;  //縦方向への加速
    public bool rnd_move_enable; //ランダム移動の使用の有無
    public float rnd_min_x;  //移動量ランダム(横方向-MIN)
    public float rnd_min_y;  //移動量ランダム(縦方向-MIN)
    public float rnd_max_x;  //移動量ランダム(横方向-MAX)
    public float rnd_max_y;  //移動量ランダム(縦方向-MAX)
    public float rot_z;      //回転(開始角度)
    public float rot_z_plus; //回転(増加量)
    public bool scale_enable;    //拡大の使用の有無
    public float scale_x;     //拡大(開始拡大率-横方向)
    public float scale_x_plus;    //拡大(増加量-横方向)
    public float scale_y;     //拡大(開始拡大率-縦方向)
    public float scale_y_plus;    //拡大(増加量-縦方向)
    public int ieffect_enable;   //効果ON/OFF
    public float ieffect_type;    //効果タイプ
    public float ieffect_alpha;   //効果(αの初期値)
    public float ieffect_alpha_plus;  //効果(フレーム毎の加算値)
    /// <summary>
    /// call_total counts entries in call_slot through call_y, which are parallel. Index i of each
    /// describes call i, so each needs at least call_total entries.
    /// </summary>
    public int call_total;    //呼び出しオブジェクトの総数
    public int[] call_slot;   //呼び出しスロット番号
    public string[] call_img; //呼び出しオブジェクト名
    public string[] call_preset; //呼び出しプリセット名
    public int[] call_seq;    //呼び出し先のシーケンスNo指定1
    public int[] call_type;   //呼び出し先のシーケンスNo指定2
    public int[] call_x;      //呼び出し時の座標1
    public int[] call_y;      //呼び出し時の座標2

}
