using UnityEngine;
using System.Collections.Generic;

public class PoolManager
{
    static Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();

    public static ObjectPool GetPool(GameObject obj)
    {
        GameObject key = obj;
        if (!pools.ContainsKey(key))
        {
            ObjectPool pool = new ObjectPool(20, obj);
            pools.Add(key, pool);
        }
        return pools[key];
    }
}
