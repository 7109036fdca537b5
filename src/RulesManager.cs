using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the obstacle rules on this object's children with a speed modifier that grows with each
/// planet; the death rule rains obstacles once the survival countdown has run out.
/// </summary>
public class RulesManager : MonoBehaviour
{
    public ObstacleSpawnRule deathRule;
    public float difficultyStep = 0.1f;
    float speedModifier = 1.0f;

    public void Init(List<GameObject> spawnPoints, GameObject obstacles, GameObject planet)
    {
        ISpawnRule[] rules = GetComponentsInChildren<ISpawnRule>();
        for (int i = 0; i < rules.Length; i++)
        {
            rules[i].Init(spawnPoints, obstacles, planet, speedModifier);
        }
        SetDeathRule(false);
    }

    public void ResetModifier()
    {
        speedModifier = 1.0f;
    }

    public void UpgradeDifficulty()
    {
        speedModifier += difficultyStep;
    }

    public void SetDeathRule(bool active)
    {
        deathRule.enabled = active;
    }
}
