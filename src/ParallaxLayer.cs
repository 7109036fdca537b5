/*
 * Rotates a ring of decorative objects around this object while the player moves, and builds that
 * ring with Generate. Update turns at an angular rate derived from speed, radius and a constant,
 * but only when movement is left or right and the player is not in range. Generate clears the
 * existing children and spreads a radius-scaled number of random prefabs evenly around a circle at
 * random heights.
 */
using UnityEngine;
using System.Collections.Generic;


public class ParallaxLayer : MonoBehaviour
{
    const float magicNumber = 100;
    public float speed;
    public int numObjects;
    public List<GameObject> objectPrefabs;
    public float layerZ;
    public float minHeight;
    public float maxHeight;
    public float startAngle;
    GameObject player;
    public float radius;
    private float angle;
    void Start()
    {
        player = GameObject.Find("player");
        // The rate is computed once here; for example, speed 2 and radius 10 give 20 degrees per
        // unit of delta time, and later Generate calls do not update it.
        angle = (speed / radius) * magicNumber;        
    }

    void Update()
    {
        if (player == null)
            player = GameObject.Find("player");
        if (GameplayManager.Instance.getState() == GameplayManager.State.Paused)
        {
            return;
        }
        // While the player reports being in range, the layer holds still.
        if (player.GetComponent<PlayerController>().IsInRange())
            return;
        float deltaTime = GameplayManager.Instance.deltaTime;
        GameplayManager.MoveDir dir = GameplayManager.Instance.moveDir;
        if (dir != GameplayManager.MoveDir.NoMovement)
        {
            // The movement direction only selects the sign of the rotation axis; the speed is the
            // same either way.
            transform.Rotate(dir == GameplayManager.MoveDir.Right ? Vector3.forward : Vector3.back, deltaTime * angle);
        }
    }
    public void Generate(float r)
    {
        radius = r;
        // Only the radius is truncated before the multiplication; for example, radius 25.7 with
        // numObjects 4 gives 25 * 4 / 10 = 10 objects.
        int numObjects = (int)radius * this.numObjects / 10;

        // The index stays at 0 because DestroyImmediate removes the child at once, which shrinks
        // childCount and moves the next child to index 0.
        for (int i = 0; i < transform.childCount; )
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
        float angle = this.startAngle;
        float x, y;
        for (int i = 0; i < numObjects; i++)
        {
            GameObject clone = Instantiate(objectPrefabs[Random.Range(0, objectPrefabs.Count)]);

            float h = Random.Range(minHeight, maxHeight);
            // Sine gives x and cosine gives y, so angle 0 is straight up and increasing angles go
            // round toward positive x.
            x = Mathf.Sin(angle * Mathf.Deg2Rad) * (radius + h);
            y = Mathf.Cos(angle * Mathf.Deg2Rad) * (radius + h);
            clone.transform.localPosition = transform.position + new Vector3(x, y, layerZ);
            Vector3 dif = clone.transform.position - transform.position;
            // Subtracting 90 degrees from the outward direction points each object's up axis away
            // from the centre.
            float rot = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg - 90;
            clone.transform.rotation = Quaternion.AngleAxis(rot, Vector3.forward);
            // The spacing is even; for example, 10 objects are placed 36 degrees apart, starting
            // at startAngle.
            angle += 360f / numObjects;
            if (angle > 360)
            {
                angle -= 360;
            }
            clone.transform.parent = transform;
        }
    }
}
