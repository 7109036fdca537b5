/*
 * Checks how missions are judged, paid out, shown and stored. M builds a mission with a fixed
 * reward of 5 and an upgrade value of 1. The first test installs a hand-made level and sets counts
 * for the current run and for all time, then checks which missions count as completed. The second
 * plays through two teleports to see rewards paid and the level raised. The third loads missions
 * from the resource, saves one change, and restarts to read it back from the save folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Runner;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
	static Mission M(Mission.ObjectiveType type, bool inOneRun, int val, PowerupType? flagged = null)
	{
		Mission m = new Mission { type = type, inOneRun = inOneRun, val = val, reward = 5, upgradeValue = 1 };
		// Only the specific-powerup objectives in the first test pass a flag; every other mission
		// leaves its powerups untouched.
		if (flagged != null) m.powerups[flagged.Value] = true;
		return m;
	}

	[Fact]
	public void EachObjectiveCompletesInOneRunOrInAll()
	{
		// Each objective appears once counted in one run (read from runData) and once over all
		// runs (read from Settings), so one set of counts below completes some missions and not
		// others.
		List<Mission> missions = new List<Mission> {
			M(Mission.ObjectiveType.CollectCoins, true, 3), M(Mission.ObjectiveType.CollectCoins, false, 10),
			M(Mission.ObjectiveType.CollectStars, true, 2), M(Mission.ObjectiveType.CollectStars, false, 4),
			M(Mission.ObjectiveType.PassTeleporter, true, 2), M(Mission.ObjectiveType.PassTeleporter, false, 6),
			M(Mission.ObjectiveType.UseSpecificPowerups, true, 2, PowerupType.CatNip), M(Mission.ObjectiveType.UseSpecificPowerups, false, 2, PowerupType.Magnet),
			M(Mission.ObjectiveType.UseMultipePowerups, true, 2), M(Mission.ObjectiveType.UseMultipePowerups, false, 2),
			M(Mission.ObjectiveType.UpgradeAPowerup, false, 2), M(Mission.ObjectiveType.UpgradeAPowerup, false, 3),
			M(Mission.ObjectiveType.UseRevive, true, 1), M(Mission.ObjectiveType.UseRevive, false, 2),
			M(Mission.ObjectiveType.UseGenericPowerups, false, 0),
		};
		MissionManager.Instance.levels[0] = new Level(missions);
		Gm.runData.coinsCollected = 3;
		Gm.runData.starsCollected = 1;
		Gm.runData.teleportersPassed = 2;
		Gm.runData.usedCatnip = 2;
		Gm.runData.revivesUsed = 1;
		Settings.CoinsLifetime = 9;
		Settings.StarsCollected = 4;
		Settings.TeleportersPassed = 3;
		Settings.usedMagnet = 1;
		Settings.usedCatnip = 2;
		Settings.usedRevive = 1;
		// The two upgrades below need this balance so they can be bought.
		Settings.Coins = 1000;
		Settings.Upgrade(PowerupType.CardboardBox);
		Settings.Upgrade(PowerupType.Magnet);

		Gm.CheckMissions();
		// Traced pairwise: 3 coins this run meets 3, but 9 lifetime misses 10; 1 star misses 2,
		// but 4 lifetime meets 4; 2 teleporters meet 2, but 3 lifetime misses 6; 2 catnip meet 2,
		// but 1 magnet misses 2. Two upgrades meet 2 but not 3, and 1 revive meets 1 but not 2.
		Assert.Equal(new[] { true, false, false, true, true, false, true, false, false, true, true, false, true, false, false }, missions.Select(m => m.completed));
		Assert.True(Gm.missionsToShow);
		// 9 lifetime coins of 10 gives 0.9, while 3 of 6 teleporters and 1 of 2 magnets each give
		// 0.5.
		Assert.Equal(0.9f, MissionManager.Instance.GetCompletionPercentage(missions[1], Gm.runData), 3);
		Assert.Equal(0.5f, MissionManager.Instance.GetCompletionPercentage(missions[5], Gm.runData), 3);
		Assert.Equal(0.5f, MissionManager.Instance.GetCompletionPercentage(missions[7], Gm.runData), 3);
		// The unmet upgrade mission reports 0 rather than 2/3.
		Assert.Equal(0f, MissionManager.Instance.GetCompletionPercentage(missions[11], Gm.runData));
		Assert.Equal(1f, MissionManager.Instance.GetCompletionPercentage(missions[0], Gm.runData));
	}

	[Fact]
	public void TeleportsPayRewardsOnceAndRaiseTheLevelWhenAllAreDone()
	{
		Play();
		NoObstacles();
		List<Mission> missions = MissionManager.Instance.getCurrentLevel().missionList;
		// Key C completes the first two missions of the first level and leaves the third open.
		Run("key C");
		Assert.True(missions[0].completed && missions[1].completed && !missions[2].completed);
		long coins = Settings.Coins;
		Teleport();
		// Both rewards are paid when the teleport happens, and the paid mission's reward drops to
		// 0 so it cannot be paid again.
		Assert.Equal(coins + 10 + 15, Settings.Coins);
		Assert.Equal(0, missions[0].reward);
		Assert.False(Gm.missionsToShow);
		Assert.True(Ui("Missions").gameObject.activeSelf);
		// Only the open mission is listed, in the first slot, and the second slot is hidden.
		Assert.Equal(missions[2].text, Text("Missions/Mission0/Text"));
		Assert.False(Ui("Missions/Mission1").gameObject.activeSelf);
		Assert.Equal(0, Settings.PlayerLevel);

		coins = Settings.Coins;
		// Setting this count completes the third mission, so the next teleport pays its 20 and
		// finishes the level.
		Settings.CoinsLifetime = 20;
		// The teleport made a new planet with rules of its own, so they are switched off again.
		NoObstacles();
		Teleport();
		Assert.Equal(coins + 20, Settings.Coins);
		Assert.Equal(1, Settings.PlayerLevel);
		// Finishing the level resets the lifetime coin count along with raising the level.
		Assert.Equal(0, Settings.CoinsLifetime);
		Assert.Equal("Challenge 2", Text("Missions/Level"));
		Assert.Equal(MissionManager.Instance.levels[1].missionList[0].text, Text("Missions/Mission0/Text"));
	}

	[Fact]
	public void MissionsComeFromTheResourceThenFromTheSave()
	{
		Assert.Equal(15, MissionManager.Instance.levels.Count);
		Assert.All(MissionManager.Instance.levels, l => Assert.Equal(3, l.missionList.Count));
		// No missions file exists before play, so the 15 levels of 3 missions come from the
		// resource.
		Assert.False(File.Exists(Path.Combine(save, "missions.txt")));
		Play();
		Assert.Equal("Challenge 1", Text("Missions/Level"));
		Assert.Equal(MissionManager.Instance.levels[0].missionList[1].text, Text("Missions/Mission1/Text"));

		MissionManager.Instance.levels[0].missionList[1].completed = true;
		MissionManager.Instance.Save();
		// Start clears the MissionManager singleton, so the reload reads the saved file and
		// restores the one completed flag.
		Start();
		Assert.True(MissionManager.Instance.levels[0].missionList[1].completed);
		Assert.False(MissionManager.Instance.levels[0].missionList[0].completed);
	}
}
