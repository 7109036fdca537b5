/*
 * Keeps the mission levels in a lazily created singleton that loads when it is constructed. Load
 * uses the saved binary file in persistent data if it exists and otherwise the bundled "missions"
 * text asset. Save writes the whole list back to persistent data. GetCompletionPercentage turns a
 * mission into a 0-1 progress fraction, reading either the current run data or the lifetime totals
 * in game settings. UpdateTexts pushes the current level's mission texts, rewards, ticks and
 * progress bars into the UI objects held in MissionUtil's static arrays, so those arrays must be
 * filled before it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;

[System.Serializable]
public class MissionManager
{

    /// <summary>
    /// Because the constructor calls Load, the first access to Instance reads the missions from
    /// disk or from resources.
    /// </summary>
    protected MissionManager()
    {
        Load();
    }

    private static MissionManager _instance;

    public List<Level> levels;

    public const long maxlevel = 14;

    /// <summary>
    /// The leading slash is needed because the name is appended directly to persistentDataPath.
    /// </summary>
    private static string missionsFileName = "/missions.txt";

    //Static Instance
    public static MissionManager Instance { get { if (_instance == null) { _instance = new MissionManager(); } return _instance; } private set { } }

    //Normalized percentage value 0-1
    public float GetCompletionPercentage(Mission mission, RunData runData)
    {
        // A completed mission reports full progress no matter what the counters say.
        if (mission.completed)
            return 1;
        // inOneRun selects the per-run counter or the lifetime total; for example, 30 coins
        // against a value of 50 gives 0.6, and 70 coins is capped at 1.
        if (mission.type == Mission.ObjectiveType.CollectCoins)
        {
            if (mission.inOneRun)
                return Mathf.Min(1, (float)runData.coinsCollected / (float)mission.val);
            else
                return Mathf.Min(1, (float)Game.UniqueInstance.GameSettings.CoinsLifetime / (float)mission.val);
        }
        else  if (mission.type == Mission.ObjectiveType.CollectStars)
        {
            if (mission.inOneRun)
                return Mathf.Min(1, (float)runData.starsCollected / (float)mission.val);
            else
                return Mathf.Min(1, (float)Game.UniqueInstance.GameSettings.StarsCollected / (float)mission.val);
        }
        else if (mission.type == Mission.ObjectiveType.PassTeleporter)
        {
            if (mission.inOneRun)
                return Mathf.Min(1, (float)runData.teleportersPassed / (float)mission.val);
            else
                return Mathf.Min(1, (float)Game.UniqueInstance.GameSettings.TeleportersPassed / (float)mission.val);
        }
        else if (mission.type == Mission.ObjectiveType.UseSpecificPowerups)
        {
            // Each selected powerup adds its usage count and another val to the requirement, so
            // usages are pooled. For example, with box and magnet selected and val 3, 4 box uses
            // plus 2 magnet uses give 6/6 = 1, even though the magnet was used only twice.
            if (mission.inOneRun)
            {
                int usedRequiredCount = 0;
                int requiredCount = 0;
                if (mission.powerups[PowerupType.CardboardBox])
                {
                    usedRequiredCount += runData.usedCardboardBox;
                    requiredCount += mission.val;
                }
                if (mission.powerups[PowerupType.CatNip])
                {
                    usedRequiredCount += runData.usedCatnip;
                    requiredCount += mission.val;
                }
                if (mission.powerups[PowerupType.CatDefenseSystem])
                {
                    usedRequiredCount += runData.usedCatDefense;
                    requiredCount += mission.val;
                }
                if (mission.powerups[PowerupType.Magnet])
                {
                    usedRequiredCount += runData.usedMagnet;
                    requiredCount += mission.val;
                }
                return Mathf.Min(1, (float)usedRequiredCount / (float)requiredCount);
            }
            else
            {
                // Same pooling as the per-run branch, but using the lifetime usage totals from
                // game settings cast to int.
                int usedRequiredCount = 0;
                int requiredCount = 0;
                if (mission.powerups[PowerupType.CardboardBox])
                {
                    usedRequiredCount += (int)Game.UniqueInstance.GameSettings.usedCardboardBox;
                    requiredCount += mission.val;
                }
                if (mission.powerups[PowerupType.CatNip])
                {
                    usedRequiredCount += (int)Game.UniqueInstance.GameSettings.usedCatnip;
                    requiredCount += mission.val;
                }
                if (mission.powerups[PowerupType.CatDefenseSystem])
                {
                    usedRequiredCount += (int)Game.UniqueInstance.GameSettings.usedCatDefense;
                    requiredCount += mission.val;
                }
                if (mission.powerups[PowerupType.Magnet])
                {
                    usedRequiredCount += (int)Game.UniqueInstance.GameSettings.usedMagnet;
                    requiredCount += mission.val;
                }
                return Mathf.Min(1, (float)usedRequiredCount / (float)requiredCount);
            }
        }
        else if (mission.type == Mission.ObjectiveType.UseRevive)
        {
            if (mission.inOneRun)
                return Mathf.Min(1, (float)runData.revivesUsed / (float)mission.val);
            else
                return Mathf.Min(1, (float)Game.UniqueInstance.GameSettings.usedRevive / (float)mission.val);
        }
        else if (mission.type == Mission.ObjectiveType.UpgradeAPowerup)
        {
            int upgradedPowerupCount = 0;
            // Casting 0 to 3 to PowerupType checks the first four powerup values. The result is
            // all or nothing: 1 once at least val of them reach upgradeValue, otherwise 0.
            for (int i = 0; i < 4; i++)
            {
                if (Game.UniqueInstance.GameSettings.GetPowerupLevel((PowerupType)i) >= mission.upgradeValue)
                    upgradedPowerupCount++;
            }
            if (upgradedPowerupCount >= mission.val)
                return 1;
            else
                return 0;
        }
        else if (mission.type == Mission.ObjectiveType.UseMultipePowerups)
        {
            if (mission.inOneRun)
            {
                // Any mix of the four powerups counts toward the target; for example, 2 catnip and
                // 1 magnet against a value of 6 gives 0.5.
                int usedPowerupCount = 0;
                usedPowerupCount += runData.usedCardboardBox;
                usedPowerupCount += runData.usedCatDefense;
                usedPowerupCount += runData.usedCatnip;
                usedPowerupCount += runData.usedMagnet;
                return Mathf.Min(1, (float)usedPowerupCount / (float)mission.val);
            }
            else
            {
                int usedPowerupCount = 0;
                usedPowerupCount += (int)Game.UniqueInstance.GameSettings.usedCardboardBox;
                usedPowerupCount += (int)Game.UniqueInstance.GameSettings.usedCatDefense;
                usedPowerupCount += (int)Game.UniqueInstance.GameSettings.usedCatnip;
                usedPowerupCount += (int)Game.UniqueInstance.GameSettings.usedMagnet;
                return Mathf.Min(1, (float)usedPowerupCount / (float)mission.val);
            }
        }
        else
            return 0;
    }

    public Level getCurrentLevel()
    {
        // PlayerLevel is used directly as a list index, so it must be less than the number of
        // levels.
        return levels[(int)Game.UniqueInstance.GameSettings.PlayerLevel];
    }

    public void UpdateTexts()
    {
        //Set Levelname
        int c_level = (int)Game.UniqueInstance.GameSettings.PlayerLevel;
        // The stored level is zero-based, while the displayed challenge number starts at 1.
        MissionUtil.gameLevel.text = "Challenge " + (c_level + 1);
        // Counts the in-game slots already used, so that unfinished missions are packed from the
        // top without gaps left by completed ones.
        int currentInstance = 0;

        for (int i = 0; i < levels[c_level].missionList.Count; i++)
        {

            // A mission is skipped when either UI slot at its index is missing; the slot arrays
            // hold three entries, so a level's mission list must fit in them.
            if (MissionUtil.gameMisions[i] == null || MissionUtil.pauseMissions[i] == null)
                continue;

            if (!levels[c_level].missionList[i].completed)
            {
                MissionUtil.gameMisions[currentInstance].SetActive(true);
                MissionUtil.gameMisions[currentInstance].transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = levels[c_level].missionList[i].text;
                MissionUtil.gameMisions[currentInstance].transform.FindChild("Reward/CoinsText").GetComponent<UnityEngine.UI.Text>().text = levels[c_level].missionList[i].reward.ToString();
                MissionUtil.gameMisions[currentInstance].transform.FindChild("Mission_Complete/Tick").gameObject.SetActive(levels[c_level].missionList[i].completed);
                MissionUtil.gameMisions[currentInstance].transform.FindChild("mission_progress").GetComponent<RectTransform>().localScale = new Vector3(GetCompletionPercentage(levels[c_level].missionList[i], GameplayManager.Instance.runData), 1, 1);
                currentInstance++;
            }

            // The pause menu shows every mission at its own index; for completed missions it shows
            // the tick and hides the reward.
            MissionUtil.pauseMissions[i].transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = levels[c_level].missionList[i].text;
            MissionUtil.pauseMissions[i].transform.FindChild("Reward/CoinsText").GetComponent<UnityEngine.UI.Text>().text = levels[c_level].missionList[i].reward.ToString();
            MissionUtil.pauseMissions[i].transform.FindChild("Mission_Complete/Tick").gameObject.SetActive(levels[c_level].missionList[i].completed);
            MissionUtil.pauseMissions[i].transform.FindChild("mission_progress").GetComponent<RectTransform>().localScale = new Vector3(GetCompletionPercentage(levels[c_level].missionList[i], GameplayManager.Instance.runData), 1, 1);
            MissionUtil.pauseMissions[i].transform.FindChild("Reward").gameObject.SetActive(!levels[c_level].missionList[i].completed);
        }


        // Hides the in-game slots left over after packing; for example, three missions with one
        // completed fill slots 0 and 1 and hide slot 2.
        for (int i = currentInstance; i < levels[c_level].missionList.Count; i++)
        {
            MissionUtil.gameMisions[i].SetActive(false);
        }
    }


    public void Load()
    {
        // The list is reset first, so any earlier contents are dropped before the new data is
        // read.
        levels = new List<Level>();
        BinaryFormatter bf = new BinaryFormatter();
        string filePath = Application.persistentDataPath + missionsFileName;
        // Saved progress in persistent data takes priority over the bundled defaults.
        if (File.Exists(filePath))
        {
            using (FileStream file = File.Open(filePath, FileMode.Open))
            {
                levels = (List<Level>)bf.Deserialize(file);
            }
        }
        else
        {
            filePath = Application.dataPath + missionsFileName;

            // The fallback expects the resource named "missions" to hold the same
            // binary-serialized level list that Save writes.
            TextAsset n = Resources.Load("missions") as TextAsset;
            Stream s = new MemoryStream(n.bytes);
            levels = (List<Level>)bf.Deserialize(s);


        }
    }

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing file, so every save replaces the whole mission list.
        FileStream file = File.Create(Application.persistentDataPath + missionsFileName);
        bf.Serialize(file, levels);
        file.Close();
    }
}

public class MissionUtil
{
    public static UnityEngine.UI.Text gameLevel;
    /// <summary>
    /// Each UI slot array is fixed at three entries.
    /// </summary>
    public static GameObject[] gameMisions = new GameObject[3];
    public static GameObject[] deathMisions = new GameObject[3];
    public static GameObject[] pauseMissions = new GameObject[3];
}
