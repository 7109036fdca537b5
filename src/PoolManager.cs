/*
 * Caches one ObjectPool per prefab in a static dictionary and creates a pool with 20 preloaded
 * instances on first request, so every caller asking for the same prefab shares that pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager
{
    static Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();

    public static ObjectPool GetPool(GameObject obj)
    {
        if (!pools.ContainsKey(obj))
        {
            ObjectPool pool = new ObjectPool(20, obj);
            pools.Add(obj, pool);
        }
        return pools[obj];
    }
}
