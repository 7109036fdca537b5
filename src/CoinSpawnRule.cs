/*
 * Periodically drops rounds of pooled coins onto the planet that is this object's grandparent.
 * Start caches the planet radius, the planet's spawn point children and the coin and shadow pools.
 * Update counts down a start delay, then an optional lifetime, then a repeating spawn timer, all
 * using the gameplay manager's delta time. Each time the spawn timer drops below zero, Spawn
 * places one coin over every increment-th spawn point. Each coin is paired with a shadow marker on
 * the planet objects container and is given both pools.
 */
using UnityEngine;
using System.Collections.Generic;
public class CoinSpawnRule : MonoBehaviour
{
    public GameObject coinPrefab;
    public GameObject shadowPrefab;
    ObjectPool coinPool;
    ObjectPool shadowPool;

    GameObject obstacles;
    GameObject planetObjects;
    /// <summary>
    /// Children of the planet's spawnPoints object in child order; Spawn picks from this list by
    /// index arithmetic.
    /// </summary>
    List<GameObject> spawnPoints;
    GameObject spawnPointsContainer;
    int numSpawnPoints;
    public float spawnTime;
    public float minSpeed;
    public float maxSpeed;
    /// <summary>
    /// Step between used spawn points; Spawn divides the spawn point count by it, so it must be
    /// positive.
    /// </summary>
    public int increment;
    public bool limitedLifetime;
    public float lifetime;
    public float startDelay;
    float spawnTimer;
    float lifetimeTimer;
    float startDelayTimer;
    float radius;


    void Start()
    {
        radius = transform.parent.parent.GetComponent<Planet>().radius;
        spawnPointsContainer = transform.parent.parent.FindChild("spawnPoints").gameObject;
        numSpawnPoints = spawnPointsContainer.transform.childCount;
        spawnPoints = new List<GameObject>();
        for (int i = 0; i < numSpawnPoints; i++)
        {
            spawnPoints.Add(spawnPointsContainer.transform.GetChild(i).gameObject);
        }

        coinPool = PoolManager.GetPool(coinPrefab);
        shadowPool = PoolManager.GetPool(shadowPrefab);
        // Reuses an existing obstacles child or creates one, so all coins from this rule share one
        // parent under this object.
        if (transform.FindChild("obstacles") == null)
        {
            obstacles = new GameObject("obstacles");
            obstacles.transform.parent = transform;
        }
        else
        {
            obstacles = transform.FindChild("obstacles").gameObject;
        }
        planetObjects = transform.parent.parent.FindChild("planetObjects").gameObject;

        // Timers start full, so the first coin round comes spawnTime after the start delay has run
        // out.
        spawnTimer = spawnTime;
        startDelayTimer = startDelay;
        lifetimeTimer = lifetime;
    }

    void Update()
    {
        if (GameplayManager.Instance.getState() == GameplayManager.State.Paused)
        {
            return;
        }
        float deltaTime = GameplayManager.Instance.deltaTime;
        // While the start delay is still positive, neither the lifetime nor the spawn timer counts
        // down.
        if (startDelayTimer > 0)
        {
            startDelayTimer -= deltaTime;
            return;
        }
        if (limitedLifetime)
        {
            // The check comes before the decrement, so spawning continues until the counter has
            // gone below zero; disabling the component then stops Update from being called.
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
            // The timer is reset to the full interval instead of carrying over the overshoot, so
            // each cycle lasts slightly longer than spawnTime.
            spawnTimer = spawnTime;
            Spawn();
        }
    }

    void Spawn()
    {
        if (coinPrefab != null)
        {
            radius = transform.parent.parent.GetComponent<Planet>().radius;
            // Example: 12 spawn points and increment 3 give a random offset of 0, 1 or 2 and four
            // coins at offset, offset+3, offset+6 and offset+9; the modulo wraps the index when
            // the count is not a multiple of increment.
            int startPosOffset = Random.Range(0, increment);
            for (int i = 0; i < numSpawnPoints / increment; i++)
            {

                GameObject cloneCoin = coinPool.GetObject();
                cloneCoin.GetComponent<CollectableController>().objectPool = coinPool;
                cloneCoin.GetComponent<CollectableController>().targetPool = shadowPool;
                cloneCoin.GetComponent<CollectableController>().SetState(Collectable.CollectableState.Falling);
                cloneCoin.transform.parent = obstacles.transform;
                GameObject cloneShadow = shadowPool.GetObject();
                cloneShadow.transform.parent = planetObjects.transform;
                // The shadow moves from the spawn point toward the planet objects centre by up to
                // twice the orthographic size, which is the full camera height; MoveTowards stops
                // at the centre and never passes it.
                cloneShadow.transform.position = Vector2.MoveTowards(spawnPoints[(startPosOffset + i * increment) % numSpawnPoints].transform.position, planetObjects.transform.position, Camera.main.orthographicSize * 2);
                // The coin starts at the shadow's x, one radius plus one camera height above the
                // planet objects centre, at this object's z.
                cloneCoin.transform.position = new Vector3(cloneShadow.transform.position.x, planetObjects.transform.position.y + radius + Camera.main.orthographicSize * 2, transform.position.z);
                // GetComponentInParent checks the coin itself first, so this reaches the same
                // controller that was configured above.
                cloneCoin.GetComponentInParent<CollectableController>().planetTarget = cloneShadow;
                cloneCoin.GetComponentInParent<CollectableController>().planet = transform.parent.parent.gameObject;
                cloneCoin.GetComponentInParent<CollectableController>().planetRadius = radius;
                cloneCoin.GetComponentInParent<CollectableController>().speed = Random.Range(minSpeed, maxSpeed);
            }
        }

    }
}
