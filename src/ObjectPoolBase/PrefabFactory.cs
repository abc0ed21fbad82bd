/*
 * Creates each instance by cloning the prefab's whole GameObject and returning its component of
 * type T.
 */
using UnityEngine;

/// <summary>プレハブを複製して作る生成器</summary>
public class PrefabFactory<T> : IFactory<T> where T : Component
{
    private readonly T prefab;

    public PrefabFactory(T prefab)
    {
        this.prefab = prefab;
    }

    public T Create()
    {
        return Object.Instantiate(prefab.gameObject).GetComponent<T>();
    }
}
