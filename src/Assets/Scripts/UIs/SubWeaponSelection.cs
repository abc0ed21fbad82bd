/*
 * One sub-weapon icon on the selection screen: it exposes its configured weapon type, shows its
 * focus frame while focused, and carries a plain selected flag.
 */
using UnityEngine;

/// <summary>サブウェポン選択画面の下段アイコン一つ</summary>
public class SubWeaponSelection : MonoBehaviour
{
    [SerializeField] private SubWeaponData.Type subweaponType;
    [SerializeField] private GameObject focusFrame;     // フォーカス中だけ表示

    public SubWeaponData.Type SubweaponType => subweaponType;

    public bool IsFocusing
    {
        // Setter only; with no frame assigned, focus changes are ignored.
        set { if (focusFrame != null) focusFrame.SetActive(value); }
    }

    public bool IsSelected { get; set; }
}
