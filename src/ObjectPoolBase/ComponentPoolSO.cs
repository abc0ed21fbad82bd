/*
 * Pools components on a ScriptableObject. Members wait inactive on a stack, and Prewarm fills it
 * through a prefab factory built on first use. Request pops one, and Return pushes one back after
 * deactivating it and reparenting it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>コンポーネントのプール。待機中のメンバーは非アクティブで親(SetParent)の下に置く</summary>
public abstract class ComponentPoolSO<T> : ScriptableObject, IPool<T> where T : Component
{
    [SerializeField] private T prefab;

    private readonly Stack<T> available = new Stack<T>();
    private IFactory<T> factory;
    private Transform parent;

    private IFactory<T> Factory
    {
        get
        {
            if (factory == null)
                factory = new PrefabFactory<T>(prefab);
            return factory;
        }
    }

    public void SetParent(Transform parent)
    {
        this.parent = parent;
        foreach (T member in available)
            member.transform.SetParent(parent);
    }

    public void Prewarm(int size)
    {
        for (int i = 0; i < size; i++)
            Return(Factory.Create());
    }

    /// <summary>非アクティブのまま渡す。空なら追加で作る</summary>
    public T Request()
    {
        // Entries whose object was destroyed compare equal to null in Unity and are skipped; when
        // none remain, one new member is made.
        while (available.Count > 0)
        {
            T member = available.Pop();
            if (member != null)
                return member;
        }
        Prewarm(1);
        return available.Pop();
    }

    public void Return(T member)
    {
        // Null or already pooled members are ignored, so the same object cannot sit in the stack
        // twice.
        if (member == null || available.Contains(member))
            return;
        member.gameObject.SetActive(false);
        member.transform.SetParent(parent);
        available.Push(member);
    }
}
