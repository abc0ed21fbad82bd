/*
 * Holds game-wide constants: caps and starting values for life, sub-weapon gauge, money, stock and
 * difficulty, default audio levels and screen mode, the save directory and the file names written
 * inside it, fade speed, and shared animation and sorting-layer names.
 */
using UnityEngine;

public class Define
{
    public const int LIFE_MAX = 100;            //体力の上限値
    public const int SUB_GAUGE_MAX = 1000;      //サブウエポンゲージの上限値
    public const int SOUL_MAX = 999;            //小銭の所持最大値
    public const int STOCK_MAX = 99;            //残機の上限値
    public const int STOCK_DEFAULT = 3;         //初期残機数
    public const int DIFFICULTY_DEFAULT = 1;    //難易度の初期値
    public const int BGM_DEFAULT = 40;          //BGMの初期値
    public const int SE_DEFAULT = 60;           //SEの初期値
    public const int VOICE_DEFAULT = 60;        //Voiceの初期値
    public const bool FULLSCREEN_DEFAULT = false;//アプリケーションのフルスクリーンの初期値
    public const int SOUL_DEFAULT = 50;         //初期所持金(この場合小銭)
    /// <summary>
    /// Static readonly rather than const because Application.persistentDataPath is only known at
    /// run time, so the path is built when the class is first used.
    /// </summary>
    public static readonly string SAVE_FILE_DIRECTORY_PATH = $"{Application.persistentDataPath}/SaveDataFile";  //セーブデータの保存ディレクトリパス
    public const float FADEING_SPEED = 9f;      //シーン遷移時などの暗転速度

    public const string MODEL_ANIMATION_NAME = "Animation_0";//モーションのアニメーション名は統一されるべき
    public const string KOUMAJOUOBJECT_SORTING_LAYER_NAME = "AfterDefault";//3D空間に2Dのスプライトを表示する際のソーティングレイヤーに与える名前を統一する

    //ファイル名設定
    public const string SAVE_FILE_NAME = "saveData.data";
    public const string SCORE_FILE_NAME = "scoreData.data";
    public const string CONFIG_FILE_NAME = "config.data";
    public const string ACHIEVEMENT_FILE_NAME = "achievement.data";
    public const string REBIND_FILE_NAME = "rebind.data";
}
