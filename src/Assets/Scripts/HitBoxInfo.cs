/// <summary>プレイヤーの近接攻撃の当たり判定の情報(中身は各キャラクターで使う)</summary>
[System.Serializable]
public class HitBoxInfo
{
}
