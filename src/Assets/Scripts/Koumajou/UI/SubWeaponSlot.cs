/*
 * Write-only setters that place one HUD wheel slot, swap and fade its icon, and scale it;
 * IconAlpha keeps the icon's colour and replaces only its alpha.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>HUD のサブウェポンホイールの枠一つ</summary>
public class SubWeaponSlot : MonoBehaviour
{
    [SerializeField] private Image icon;

    public Vector2 AnchoredPosition
    {
        set => ((RectTransform)transform).anchoredPosition = value;
    }

    public Sprite IconSprite
    {
        set => icon.sprite = value;
    }

    public float IconAlpha
    {
        set => icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, value);
    }

    public Vector3 LocalScale
    {
        set => transform.localScale = value;
    }
}
