/*
 * A serializable mission record and a level that holds a list of them. GameplayManager's
 * CheckMission reads type, inOneRun, val, powerups and upgradeValue to set completed. The
 * constructor sets entries for the first four PowerupType values to false, so looking up those
 * keys does not throw.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Mission
{
	public enum ObjectiveType { CollectCoins, CollectStars, PassTeleporter, UseGenericPowerups, UseSpecificPowerups, UseMultipePowerups, UpgradeAPowerup, UseRevive };
	public bool completed;
    public ObjectiveType type;
	public bool inOneRun;
	public int val;
	public Dictionary<PowerupType, bool> powerups;
	public string text;
    public int reward;

    public int upgradeValue;

    public bool reviveAllowed;

    public Mission()
    {
        powerups = new Dictionary<PowerupType, bool>();
        for (int i = 0; i < 4; ++i)
        {
            powerups[(PowerupType)i] = false;
        }
    }
}

[System.Serializable]
public class Level
{
	public List<Mission> missionList;

	public Level(List<Mission> list) {
		missionList = list;
	}
}
