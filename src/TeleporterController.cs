using UnityEngine;

/// <summary>
/// Once activated, the cat coming within reach while the game runs passes the teleporter and the
/// game moves to the next planet.
/// </summary>
public class TeleporterController : MonoBehaviour
{
    public float reach = 1f;
    bool open;
    GameObject player;

    public void activate()
    {
        open = true;
    }

    void Update()
    {
        if (!open || GameplayManager.Instance.getState() != GameplayManager.State.Running)
        {
            return;
        }
        if (player == null)
        {
            player = GameObject.Find("player");
        }
        if (Vector2.Distance(player.transform.position, transform.position) > reach)
        {
            return;
        }
        open = false;
        GameplayManager.Instance.runData.teleportersPassed++;
        Game.UniqueInstance.GameSettings.TeleportersPassed++;
        GameObject.Find("SoundPlayer").GetComponent<SoundPlayer>().PlayTeleporterSound();
        GameplayManager.Instance.GoToNewPlanet();
    }
}
