using UnityEngine;

/// <summary>言語選択の画像切り替え(OptionWindow のフィールドとしてのみ参照される)</summary>
public class SpriteSelector_s : MonoBehaviour
{
}
