/*
 * Treats the three subWeapons slots as a stack: Push copies the matching weapon from allSubWeapons
 * into the next slot, Pop clears the top, and Current reads it, with order mapping stack depth 0,
 * 1, 2 to slots 1, 2, 0.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/SubWeapon/Selected SubWeapons")]
public class SubWeaponContainer : ScriptableObject
{
    [SerializeField]
    SubWeaponData[] subWeapons = default;
    [SerializeField]
    SubWeaponData[] allSubWeapons = default;

    readonly int[] order = { 1, 2, 0 };
    int index = -1;

    public int MaxCount => order.Length;

    public SubWeaponData Current
    {
        get => index == -1 ? null : subWeapons[order[index]];
        private set => subWeapons[order[index]] = value;
    }

    public SubWeaponData this[int i]
    {
        get => subWeapons[i];
        set => subWeapons[i] = value;
    }

    public void Clear()
    {
        for (int i = 0; i < subWeapons.Length; i++)
            subWeapons[i] = null;
        index = -1;
    }

    /// <summary>
    /// Rotates slot contents 0 to 1, 1 to 2, 2 to 0 without touching index, so Current then reads
    /// whichever weapon moved into the top slot.
    /// </summary>
    public void ChangeSubWeapon()
    {
        var tmp = subWeapons[2];
        subWeapons[2] = subWeapons[1];
        subWeapons[1] = subWeapons[0];
        subWeapons[0]= tmp;
    }

    public void Push(SubWeaponData.Type type)
    {
        // A full stack (index 2) ignores further pushes, as does a type missing from
        // allSubWeapons, leaving index unchanged.
        if (index >= MaxCount - 1)
            return;
        var subweapon = allSubWeapons
            .Where(subweapon => subweapon.type == type).FirstOrDefault();
        if (subweapon != null)
        {
            index++;
            Current = subweapon;
        }
    }

    public void Pop()
    {
        if (index < 0)
            return;
        Current = null;
        index--;
    }
}
