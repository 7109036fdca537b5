using UnityEngine;

/// <summary>
/// The cat walks inside a free range about the top of its planet. Pushing at the edge of that range
/// it stops, and the world scrolls under it instead: the ground and the parallax layers in their
/// own Update, the planet's objects here.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public GameObject currentPlanet;
    // Half the free range, and the walking speed, in world units along the surface.
    public float range = 2f;
    public float speed = 4f;
    // How close the centre of a battery, coin or obstacle must come to touch the cat.
    public float reach = 0.8f;

    float angle;
    bool inRange = true;
    int collected;
    SoundPlayer soundPlayer;

    public void Reset()
    {
        angle = 0f;
        collected = 0;
        inRange = true;
        PlaceOnPlanet();
        Planet planet = currentPlanet.GetComponent<Planet>();
        Vector3 cameraPos = Camera.main.transform.position;
        Camera.main.transform.position = new Vector3(planet.transform.position.x, planet.transform.position.y + planet.radius + GameplayManager.cameraYOffset, cameraPos.z);
    }

    void PlaceOnPlanet()
    {
        Planet planet = currentPlanet.GetComponent<Planet>();
        float height = planet.radius + GetComponent<Renderer>().bounds.size.y / 2f;
        transform.position = planet.transform.position + new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f) * height;
        transform.rotation = Quaternion.AngleAxis(-angle, Vector3.forward);
    }

    public void Flip(bool left)
    {
        Vector3 scale = transform.localScale;
        scale.x = Mathf.Abs(scale.x) * (left ? -1 : 1);
        transform.localScale = scale;
    }

    public bool IsInRange()
    {
        return inRange;
    }

    void Update()
    {
        GameplayManager gm = GameplayManager.Instance;
        if (gm.getState() != GameplayManager.State.Running || currentPlanet == null)
        {
            return;
        }
        Planet planet = currentPlanet.GetComponent<Planet>();
        Walk(gm, planet);

        if (soundPlayer == null)
        {
            soundPlayer = GameObject.Find("SoundPlayer").GetComponent<SoundPlayer>();
        }

        Transform batteries = currentPlanet.transform.Find("planetObjects/batteries");
        for (int i = batteries.childCount - 1; i >= 0; i--)
        {
            Transform battery = batteries.GetChild(i);
            if (!Touches(battery))
            {
                continue;
            }
            // Taken out at once, so that the arrow no longer counts it.
            battery.parent = null;
            Destroy(battery.gameObject);
            collected++;
            if (batteries.childCount == 0)
            {
                planet.ActivateTeleporter();
            }
        }
        ScoreUtil.batteriesText.text = collected + "/" + planet.numBatteries;

        foreach (CollectableController coin in currentPlanet.GetComponentsInChildren<CollectableController>())
        {
            if (!Touches(coin.transform))
            {
                continue;
            }
            coin.SetState(Collectable.CollectableState.Collecting);
            Game.UniqueInstance.GameSettings.AddCoins(1);
            Game.UniqueInstance.GameSettings.CoinsLifetime++;
            gm.runData.coinsCollected++;
            soundPlayer.PlaySound(soundPlayer.pickUp);
        }

        foreach (ObstacleController obstacle in currentPlanet.GetComponentsInChildren<ObstacleController>())
        {
            if (Touches(obstacle.transform))
            {
                soundPlayer.PlaySound(soundPlayer.obstacleHit);
                gm.Pause();
                ((StateGame)Game.UniqueInstance.MainLogicFlow.State).ShowDeath();
                return;
            }
        }
    }

    // Inside the range the cat walks; at its edge it stays and the planet's objects turn the other
    // way by the arc it would have walked.
    void Walk(GameplayManager gm, Planet planet)
    {
        float dir = gm.moveDir == GameplayManager.MoveDir.Right ? 1 : gm.moveDir == GameplayManager.MoveDir.Left ? -1 : 0;
        float step = dir * speed * gm.deltaTime / planet.radius * Mathf.Rad2Deg;
        float maxAngle = range / planet.radius * Mathf.Rad2Deg;
        inRange = Mathf.Abs(angle + step) <= maxAngle;
        if (inRange)
        {
            angle += step;
        }
        else
        {
            angle = dir * maxAngle;
            planet.planetObjects.transform.Rotate(Vector3.forward, step);
        }
        PlaceOnPlanet();
    }

    bool Touches(Transform other)
    {
        return Vector2.Distance(transform.position, other.position) < reach;
    }

    public void DestroyObstaclesInRange(float range)
    {
        foreach (ObstacleController obstacle in currentPlanet.GetComponentsInChildren<ObstacleController>())
        {
            if (Vector2.Distance(transform.position, obstacle.transform.position) <= range)
            {
                obstacle.ReturnToPool();
            }
        }
    }

    public void DeactivatePoweup(PowerupType type)
    {
        Transform powerup = transform.Find(type.ToString());
        if (powerup != null)
        {
            powerup.gameObject.SetActive(false);
        }
    }

    public void DeactivateAllPowerups()
    {
        for (int i = 0; i < 4; ++i)
        {
            DeactivatePoweup((PowerupType)i);
        }
    }
}
