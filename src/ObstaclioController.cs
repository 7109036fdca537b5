/*
 * Turns an obstacle into a death effect once it comes within 0.2 units of the current planet's
 * surface. It returns the obstacle and its shadow through ObstacleController, then takes an object
 * from the deathPrefab pool. That object is placed at the obstacle, reset to zero rotation,
 * parented to the current planet's planetObjects and played.
 */
using UnityEngine;

public class ObstaclioController : MonoBehaviour
{
    public GameObject deathPrefab;
    GameObject death;

    ParticleSystem[] ps;
    // Use this for initialization
    void Start()
    {
    }

    public void PlayDeath()
    {
        GetComponent<ObstacleController>().ReturnToPool();
        death = PoolManager.GetPool(deathPrefab).GetObject();
        death.transform.position = transform.position;
        death.transform.rotation = Quaternion.Euler(0, 0, 0);
        death.transform.parent = GameplayManager.Instance.currentPlanet.GetComponent<Planet>().transform.Find("planetObjects").transform;
        death.GetComponent<DeathController>().Play();
        death.GetComponent<DeathController>().pool = PoolManager.GetPool(deathPrefab);
    }

    void LateUpdate()
    {
        // Compares the distance between centres with the planet radius plus 0.2, so contact is
        // triggered slightly before the obstacle reaches the surface.
        if (Vector3.Distance(transform.position, GameplayManager.Instance.currentPlanet.GetComponent<Planet>().transform.position) <= GameplayManager.Instance.currentPlanet.GetComponent<Planet>().radius + 0.2f)
        {
            PlayDeath();
        }
    }
}
