/*
 * ISpawnRule lets a spawner be set up from outside with spawn points, an obstacle parent, a planet
 * and a speed factor, and then triggered. ObstacleSpawnRule sets itself up in Start when it sits
 * under a "spawnRules" child of a planet; otherwise it waits for an outside Init call. LateUpdate
 * runs the same start delay, lifetime and interval timers as the coin spawner and calls Spawn when
 * the interval expires. Each Spawn drops repeatNum + 1 waves, with each wave placing one obstacle
 * over every increment-th spawn point. Each wave is raised by an offset that grows from wave to
 * wave, and each obstacle gets a pooled shadow as its target.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ISpawnRule
{
    void Init(List<GameObject> spawnPs, GameObject obs, GameObject pl, float speed);
    void Spawn();
    void Spawn(List<GameObject> spawnPs, GameObject obs, GameObject pl, GameObject plObj);

}



public class ObstacleSpawnRule : MonoBehaviour, ISpawnRule
{

    public GameObject obstaclePrefab;
    public GameObject shadowPrefab;
    ObjectPool obstaclePool;
    ObjectPool shadowPool;

    GameObject obstacles;
    GameObject planetObjects;
    GameObject planet;
    List<GameObject> spawnPoints;
    public float spawnTime;
    public float minSpeed;
    public float maxSpeed;
    public int increment;
    public bool limitedLifetime;
    public float lifetime;
    public float startDelay;
    float spawnTimer;
    float lifetimeTimer;
    float startDelayTimer;
    float radius;
    float speedModifier;
    public bool randomizeStartPosition = false;    
    public int startPosOffset = 0;
    public int repeatNum;
    public float repeatOffset;
    public float startOffset;


    void Start()
    {
        // Sets itself up only when placed under a planet's spawnRules object; otherwise the fields
        // stay empty until Init is called from outside.
        if (transform.parent.name == "spawnRules")
        {
            planet = transform.parent.parent.gameObject;
            Init(planet.GetComponent<Planet>().spawnPointsList, planet, planet, 1.0f);
        }

        spawnTimer = spawnTime;
        startDelayTimer = startDelay;
        lifetimeTimer = lifetime;
    }

    public void Init(List<GameObject> spawnPs,GameObject obs, GameObject pl, float speed = 1.0f)
    {        
        // Pools are looked up once; PoolManager returns the same shared pool for a given prefab.
        if(obstaclePool == null)
        {
            obstaclePool = PoolManager.GetPool(obstaclePrefab);
        }
        if (shadowPool == null)
        {
            shadowPool = PoolManager.GetPool(shadowPrefab);
        }

        speedModifier = speed;
        planet = pl;        
        radius = planet.GetComponent<Planet>().radius;
        spawnPoints = spawnPs;
        obstacles = obs;
        // The planet must have a child named planetObjects, which becomes the parent of the
        // shadows.
        planetObjects = planet.transform.FindChild("planetObjects").gameObject;

        // Init restarts all three timers, so re-initialising also replays the start delay.
        spawnTimer = spawnTime;
        startDelayTimer = startDelay;
        lifetimeTimer = lifetime;
    }

    void LateUpdate()
    {
        if (GameplayManager.Instance.getState() == GameplayManager.State.Paused)
        {
            return;
        }
        float deltaTime = GameplayManager.Instance.deltaTime;
        if (startDelayTimer > 0)
        {
            startDelayTimer -= deltaTime;
            return;
        }
        if (limitedLifetime)
        {
            if (lifetimeTimer < 0)
            {
                enabled = false;
                return;
            }
            else
            {
                lifetimeTimer -= deltaTime;
            }
        }

        spawnTimer -= deltaTime;
        if (spawnTimer < 0)
        {
            // Spawn resets the interval itself, so both this call and outside calls restart the
            // countdown.
            Spawn(spawnPoints,obstacles, planet, planetObjects);
        }
    }

    public void Spawn()
    {
        Spawn(spawnPoints, obstacles, planet, planetObjects);
    }
    public void Spawn(List<GameObject> spawnPs, GameObject obs, GameObject pl, GameObject plObj)
    {
        spawnTimer = spawnTime;
        // The offset grows before the first wave; for example, startOffset 0, repeatOffset 2 and
        // repeatNum 2 give waves raised by 2, 4 and 6.
        float offset = startOffset;
        for (int j = 0; j < repeatNum + 1; j++)
        {
            offset += repeatOffset;

            if (obstaclePrefab != null)
            {
                // A local copy of the field; it is replaced by a random value in [0, increment)
                // when randomizeStartPosition is set.
                int startPosOffset = this.startPosOffset;
                if (randomizeStartPosition)
                {
                    startPosOffset = Random.Range(0, increment);
                }

                // Integer division: 10 spawn points with increment 3 give three obstacles at
                // offset, offset+3 and offset+6, with indices wrapped modulo 10.
                for (int i = 0; i < spawnPs.Count / increment; i++)
                {
                    GameObject cloneObstacle = obstaclePool.GetObject();
                    cloneObstacle.GetComponent<ObstacleController>().objectPool = obstaclePool;
                    cloneObstacle.GetComponent<ObstacleController>().targetPool = shadowPool;

                    GameObject cloneShadow = shadowPool.GetObject();
                    cloneShadow.transform.parent = plObj.transform;
                    cloneShadow.transform.position = Vector2.MoveTowards(spawnPs[(startPosOffset + i * increment) % spawnPs.Count].transform.position, plObj.transform.position, Camera.main.orthographicSize * 2);

                    // The height uses the planet and radius cached by Init plus one camera height
                    // and the wave offset, so later waves start higher and reach the planet later.
                    cloneObstacle.transform.position = new Vector3(cloneShadow.transform.position.x, planet.transform.position.y + radius + Camera.main.orthographicSize * 2 + offset, transform.position.z);
                    // Keeping the world position means the position computed above survives the
                    // reparenting under the planet.
                    cloneObstacle.transform.SetParent(pl.transform, true);
                    cloneObstacle.GetComponentInParent<ObstacleController>().target = cloneShadow;
                    cloneObstacle.GetComponentInParent<ObstacleController>().planet = pl;
                    cloneObstacle.GetComponent<ObstacleController>().planetRadius = pl.GetComponent<Planet>().radius;
                    // The random speed in [minSpeed, maxSpeed] is scaled by the factor passed to
                    // Init.
                    cloneObstacle.GetComponentInParent<ObstacleController>().speed = speedModifier * Random.Range(minSpeed, maxSpeed);

                }

            }
        }
    }
}
