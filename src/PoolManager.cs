using UnityEngine;
using System.Collections.Generic;

public class PoolManager
{
    static Dictionary<string, ObjectPool> pools = new Dictionary<string, ObjectPool>();

    public static ObjectPool GetPool(GameObject obj)
    {
        string key = obj.ToString();
        if (!pools.ContainsKey(key))
        {
            ObjectPool pool = new ObjectPool(20, obj);
            pools.Add(key, pool);
        }
        return pools[key];
    }
}
