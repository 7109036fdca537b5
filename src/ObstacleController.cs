/*
 * Moves a pooled falling object each frame, after other updates, toward a point one planet radius
 * below its shadow target. Once it falls below the planet's centre height, it returns itself and
 * the target to their pools. The spawn rules fill in target, planet, pools, speed and radius after
 * taking the object from the pool.
 */
using UnityEngine;

public class ObstacleController : MonoBehaviour
{
    public GameObject target;
    public GameObject planet;
    public float speed;
    public ObjectPool objectPool;
    public ObjectPool targetPool;
    public float planetRadius = 0;

    // Use this for initialization
    void Start()
    {
        if (planet != null)
            planetRadius = planet.GetComponent<Planet>().radius;
    }


    void LateUpdate()
    {
        if (GameplayManager.Instance.getState() == GameplayManager.State.Paused)
        {
            return;
        }
        if (planet == null)
            return;

        // Falling below the planet centre's height ends the object's life, and both it and its
        // shadow go back to their pools.
        if (transform.position.y < planet.transform.position.y)
        {
            ReturnToPool();
            return;
        }
        float mod = 1.0f;
        // Catnip halves the step; for example, speed 4 with a delta of 0.02 moves 0.08 normally
        // and 0.04 under catnip.
        if (GameplayManager.Instance.IsCatnipActive())
        {
            mod = 0.5f;
        }

        float deltaTime = GameplayManager.Instance.deltaTime;
        Vector3 targetPos = transform.position;
        targetPos = Vector2.MoveTowards(transform.position, target.transform.position + Vector3.down * planetRadius, mod * speed * deltaTime);
        // While the target is above the planet centre the object snaps to the target's x;
        // otherwise it keeps its own x, so only y changes.
        if (target.transform.position.y >= planet.transform.position.y)
        {
            targetPos.x = target.transform.position.x;
        }
        else
        {
            targetPos.x = transform.position.x;
        }
        if (gameObject != null)
            transform.position = targetPos;
    }

    public void ReturnToPool()
    {
        objectPool.ReturnObject(gameObject);        
        targetPool.ReturnObject(target);
    }
}
