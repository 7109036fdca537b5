/*
 * Keeps inactive instances of one prefab under a generated container object, handing them out
 * active and taking them back deactivated. The constructor pre-instantiates the requested number
 * of copies. GetObject instantiates a fresh copy when the pool is empty or when the entry it takes
 * has been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool
{
    List<GameObject> objects;

    GameObject prefab;

    GameObject container;

    string name;

    public ObjectPool(int size, GameObject obj)
    {
        prefab = obj;
        name = obj.ToString();
        // The random number in the name keeps container names apart when several pools are created
        // for prefabs with the same name.
        container = new GameObject(obj.ToString() + "container" + UnityEngine.Random.Range(0, 1.0f));
        objects = new List<GameObject>();
        for (int i = 0; i < size; i++)
        {
            GameObject clone = GameObject.Instantiate(prefab);            
            clone.transform.parent = container.transform;
            clone.SetActive(false);
            objects.Add(clone);
        }
    }

    public GameObject GetObject()
    {
        GameObject t;
        if (objects.Count > 0)
        {
            // Objects are taken from the front and returned to the back, so the oldest returned
            // object is reused first.
            t = objects[0];
            objects.RemoveAt(0);
            // Unity objects that have been destroyed compare equal to null, so a destroyed entry
            // is replaced with a new instance.
            if (t == null)
                t = GameObject.Instantiate(prefab);
        }
        else
        {
            t = GameObject.Instantiate(prefab);
        }
        t.SetActive(true);
        // Only direct children are reactivated; deeper descendants keep their current active
        // state.
        foreach (Transform child in t.transform)
        {
            child.gameObject.SetActive(true);
        }
        return t;
    }

    public void ReturnObject(GameObject obj)
    {
        // Ignores a repeated return, so the same object cannot be queued twice.
        if (objects.Contains(obj))
            return;
        obj.transform.parent = container.transform;
        obj.SetActive(false);
        objects.Add(obj);
    }

    public void ClearPool()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            // Only objects currently waiting in the pool are destroyed; objects handed out are not
            // tracked and stay alive.
            GameObject.Destroy(objects[i]);
        }
        objects.Clear();
    }
}
