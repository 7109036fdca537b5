/*
 * Returns its own object to the assigned pool on the first frame in which none of its child
 * particle systems is alive; Play does nothing.
 */
using UnityEngine;

public class DeathController : MonoBehaviour {

    ParticleSystem[] ps;
    public ObjectPool pool;

	// Use this for initialization
	void Start () {
        ps = GetComponentsInChildren<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
        bool destroy = true;
        for (int i = 0; i < ps.Length; ++i)
        {
            if (ps[i].IsAlive())
            {
                destroy = false;
            }
        }

        if (destroy == true)
        {
            pool.ReturnObject(gameObject);
        }
	}

    public void Play()
    {
    }
}
