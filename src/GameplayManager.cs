/*
 * Runs a session of planet-hopping play. A singleton manager holds a paused, running or transition
 * state and its own deltaTime, which other scripts read, so pausing freezes them by feeding them
 * zero. Start and Restart build the planet and player through CreatePlanetAndPlayer. While
 * running, Update advances the survival clock, counts down a death timer that raises an alert and
 * then the death rule, and expires catnip. GoToNewPlanet starts a timed camera vortex; halfway
 * through it, MoveToNextPlanet builds a larger planet and checks missions against RunData's
 * per-run counters and the lifetime totals in game settings.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Per-run counters. CheckMission compares them with Mission.val when a mission has inOneRun set.
/// </summary>
public struct RunData
{
    public int teleportersPassed;

    public int coinsCollected;
    public int starsCollected;

    public int revivesUsed;
    public int usedCatnip;
    public int usedCardboardBox;
    public int usedCatDefense;
    public int usedMagnet;
    public int usedRevive;
    public int revivesBought;

    /// <summary>
    /// Zeroes every counter; called when all missions of the current level are complete.
    /// </summary>
    public void Reset()
    {
        teleportersPassed = 0;

        coinsCollected = 0;
        starsCollected = 0;
        
        revivesUsed = 0;
        usedCatnip = 0;
        usedCardboardBox = 0;
        usedCatDefense = 0;
        usedMagnet = 0;
        usedRevive = 0;
        revivesBought = 0;
    }
};

[RequireComponent(typeof(InputManager))]
public class GameplayManager :MonoBehaviour {
    Text time2Die;

    public static float cameraYOffset = 3.5f;

    /// <summary>
    /// Seconds of Running play, shown as mm:ss; only Restart sets it back to zero.
    /// </summary>
    public float timerSurvive;

    /// <summary>
    /// Set by the first Awake only; a later manager does not replace it.
    /// </summary>
    public static GameplayManager Instance { get; private set; }

    [HideInInspector]
    public float time;
    [HideInInspector]
    public float deltaTime; // overriding Time.deltaTime since we need to be able to control the rams.


    public enum State { Paused, Running, GoToNewPlanet};
    /// <summary>
    /// Recorded by setState, Pause and GoToNewPlanet so that Resume can return to it.
    /// </summary>
    State previousState;
    public State state;

    public enum MoveDir {Left, Right, NoMovement };
    public MoveDir moveDir;
    /// <summary>
    /// Last real direction the player was flipped to; SetMoveDir flips only when a new direction
    /// differs from it.
    /// </summary>
    public MoveDir lastDir;

    bool randomizePlanetColors;
    /// <summary>
    /// The transition lasts 4 seconds, and vortexAngle scales the camera swirl during it.
    /// </summary>
    const float transitionTime = 4;
    float transitionTimer;
    const float vortexAngle = 4000;

    public GameObject playerContainerPrefab;
    GameObject player;
    PlayerController playerController;

    public List<GameObject> planetPrefabs;

    public GameObject currentPlanet;
    int currentPlanetIndex;

    /// <summary>
    /// Ensures the next planet is built exactly once per transition.
    /// </summary>
    bool moveToNewPlanetCompleted;

    public RunData runData;

    bool alertOn;

    public bool missionsToShow;

    /// <summary>
    /// Settings for the next planet built; CreatePlanetAndPlayer applies them and then advances
    /// them.
    /// </summary>
    PlanetDifficultyParameters defaultSettings;

    bool catnipActive;
    /// <summary>
    /// Accumulates, so stacked catnip pickups extend the effect.
    /// </summary>
    float catnipTimer;

    [HideInInspector]
    public RulesManager rulesManager;
    [HideInInspector]
    public ArrowController arrow;

    GameObject root;

    BackgroundController bgController;

    /// <summary>
    /// Seconds until the death rule fires, set from the planet radius for each new planet.
    /// </summary>
    float deathTimer;

    /// <summary>
    /// Planets passed since Start or Restart; it drives the battery count of later planets.
    /// </summary>
    int currentPlanetNum;

    protected GameplayManager() {
    }

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public State getState()
    {
        return state;
    }
    /// <summary>
    /// A pause through here also zeroes deltaTime at once, before the next Update.
    /// </summary>
    public void setState(State s) {
        previousState = state;
        state = s;
        if(state == State.Paused) {
            deltaTime = 0f;
        }
    }

    public void Pause() {
        previousState = state;
        state = State.Paused;
        deltaTime = 0f;
    }

    /// <summary>
    /// deltaTime is not restored here; Update recomputes it on the next Running frame. Right after
    /// Start, previousState still holds the enum default Paused, so the first Resume goes to
    /// Running.
    /// </summary>
    public void Resume() {
        if(previousState == State.Paused) {
            state = State.Running;
            return;
        }
        // A transition whose timer has run out resumes as Running. One paused with time left, e.g.
        // 1.5 s, resumes the transition.
        if (previousState == State.GoToNewPlanet && transitionTimer < 0)
        {
            state = State.Running;
            return;
        }
        state = previousState;
    }

    /// <summary>
    /// Zeroing deltaTime freezes the scripts that read it for the whole transition, because Update
    /// only sets deltaTime in Running.
    /// </summary>
    public void GoToNewPlanet() {
        previousState = state;
        state = State.GoToNewPlanet;
        deltaTime = 0f;
        transitionTimer = transitionTime;
        moveToNewPlanetCompleted = false;
        Camera.main.gameObject.GetComponent<Vortex>().enabled = true;
    }

	/// <summary>
	/// Returns the player's x in screen pixels, or 0 when there is no player.
	/// </summary>
	public float GetPlayerX() {
        if(player != null)
        {
            Vector2 targetpos = Camera.main.WorldToScreenPoint(playerController.transform.position);
            return targetpos.x;
        }
        return 0f;
	}

    public bool IsCatnipActive() {
        return catnipActive;
    }

    /// <summary>
    /// Adds time to whatever is left, e.g. 3 s left plus 5 gives 8.
    /// </summary>
    public void SetCatnipActive(float time) {
        catnipTimer += time;
        catnipActive = true;
    }

	// Use this for initialization
	void Start () {
        
        //getting the root
        root = GameObject.Find("root");

        if (GameObject.Find("TimeSurvive") != null)
        {
            time2Die = GameObject.Find("TimeSurvive").GetComponent<Text>();
        }

        rulesManager = GetComponent<RulesManager>();
        if (GameObject.Find("background") != null)
        {
            bgController = GameObject.Find("background").GetComponent<BackgroundController>();
        }
        // Requires a scene object named "arrow" with an ArrowController; the other lookups
        // tolerate absence.
        arrow = GameObject.Find("arrow").GetComponent<ArrowController>();

        time = 0;

        // Moved here to avoid applying this effect on menu
        Camera.main.gameObject.GetComponent<Vortex>().enabled = false;

        currentPlanetNum = 0;

        catnipTimer = 0f;
        // First planet: radius 12, spawn spacing 0.5, 2 batteries.
        defaultSettings.radius = 12;
        defaultSettings.spawnPointDist = 0.5f;
        defaultSettings.numBatteries = 2;
        
        if (rulesManager)
        {
            rulesManager.ResetModifier();
        }

        moveDir = MoveDir.NoMovement;
        lastDir = MoveDir.NoMovement;

        currentPlanetIndex = 0;
        moveToNewPlanetCompleted = false;
        
        // Must come after root, rulesManager and arrow are found, because CreatePlanetAndPlayer
        // uses all three.
        CreatePlanetAndPlayer();
        playerController.DeactivateAllPowerups();
        // The game starts paused; a Resume is needed to begin play.
        setState(State.Paused);        
        lastDir = moveDir;
    }

    public void ActivateAlert()
    {
        // Requires a TopMenuRoot child at Canvas/Alert. alertOn keeps Update from activating it
        // again every frame.
        Game.UniqueInstance.Refs.TopMenuRoot.transform.Find("Canvas/Alert").gameObject.SetActive(true);
        alertOn = true;
    }

    public void DeactivateAlert()
    {
        Game.UniqueInstance.Refs.TopMenuRoot.transform.Find("Canvas/Alert").gameObject.SetActive(false);
        alertOn = false;
    }

    /// <summary>
    /// The first switch from NoMovement goes Right without flipping; after that each call toggles
    /// direction and flips, with Flip(true) meaning Left.
    /// </summary>
    public void SwitchDir () {
        if(state != State.Running) {
            return;
        }
        if (moveDir == MoveDir.NoMovement)
        {
            moveDir = MoveDir.Right;
        }
        else
        {
            moveDir = moveDir == MoveDir.Left ? MoveDir.Right : MoveDir.Left;

            if (player != null)
            {
                playerController.Flip(moveDir == MoveDir.Left ? true : false);
            }
        }
    }

    public void SetMoveDir (MoveDir dir) {
        if (state != State.Running)
        {
            return;
        }

        // NoMovement leaves lastDir alone, so stopping and then pressing the same direction again
        // does not flip twice.
        if (dir != MoveDir.NoMovement && dir != lastDir) {
            lastDir = dir;
            if (player != null)
            {
                playerController.Flip(dir == MoveDir.Left ? true : false);
            }
        }        

        moveDir = dir;
    }

	// Update is called once per frame
	void Update () {
		// Space starts a planet transition in any state, and Update ends there for that frame.
		if(Input.GetKeyDown(KeyCode.Space)) {
			GoToNewPlanet();
			return;
		}

        // C marks the first two missions of the current level complete, so it requires at least
        // two missions.
        if (Input.GetKeyDown(KeyCode.C))
        {
            Level temp = MissionManager.Instance.getCurrentLevel();
            for (int i = 0; i < 2; ++i)
            {
                Mission m = temp.missionList[i];
                m.completed = true;
            }
        }

        time += Time.deltaTime;
        if(state == State.Paused) {
            deltaTime = 0f;
        } else if (state == State.Running) {
            timerSurvive += Time.deltaTime;
            deathTimer -= Time.deltaTime;

            // Once the timer reaches zero, the death rule is set again on every Running frame.
            if (deathTimer <= 0)
            {
                rulesManager.SetDeathRule(true);
            }

            // The alert shows when ten seconds or fewer remain.
            if (deathTimer <= 10 && !alertOn)
            {
                ActivateAlert();
            }

            // Example: timerSurvive 125.7 shows as 02:05.
            int minutes = (int)timerSurvive / 60;

            if (time2Die == null)
            {
                // Looked up again if Start did not find the text.
                time2Die = GameObject.Find("TimeSurvive").GetComponent<Text>();
            }
            time2Die.text = string.Format("{0:00}:{1:00}", minutes, (int) timerSurvive % 60);
            deltaTime = Time.deltaTime;

            if (catnipActive) {
                catnipTimer -= Time.deltaTime;
                if (catnipTimer <= 0f) {
                    catnipActive = false;
                    // Remove effects from player.
                    if (player)
                    {
                        playerController.DeactivatePoweup(PowerupType.CatNip);
                    }
                }
            }
        } else if(state == State.GoToNewPlanet) {
            // In the first half of the transition (timer 4 down to 2) the angle rises from 0 to
            // 2000; e.g. timer 3 gives 4000 * 0.25 = 1000.
            if(transitionTimer > transitionTime / 2) {
                Camera.main.gameObject.GetComponent<Vortex>().angle = vortexAngle * (1 - transitionTimer / transitionTime);
            } else if(transitionTimer > 0) {
                // The planet is swapped on the first frame of the second half. The flag makes a
                // single long frame still trigger it once.
                if (!moveToNewPlanetCompleted) {// To handle a combination of frame drop + small time window and misss the if below
                    MoveToNextPlanet();
                    moveToNewPlanetCompleted = true;
                }
                // The angle falls back from 2000 to 0, continuing from the peak.
                Camera.main.gameObject.GetComponent<Vortex>().angle = vortexAngle * (transitionTimer / transitionTime);
            } else {
                // After the timer runs out, the vortex is switched off; the state stays
                // GoToNewPlanet until Resume turns it into Running.
                Camera.main.gameObject.GetComponent<Vortex>().angle = 0;
                Camera.main.gameObject.GetComponent<Vortex>().enabled = false;
            }

			transitionTimer -= Time.deltaTime;
        }
    }

    void LateUpdate()
    {
        // Randomize planet colors after the colways are set     

        if (randomizePlanetColors)
        {
            if (bgController)
            {
                bgController.RandomColor();
            }
            // Cleared so the colours are randomized once per planet build.
            randomizePlanetColors = false;
        }
    }

    void CreatePlanetAndPlayer() {
        // With no prefabs the planet in the scene is kept and used, and no settings are changed.
        if(planetPrefabs.Count == 0) {
            currentPlanet = root.GetComponentInChildren<Planet>().gameObject;
        } else {
            Destroy(currentPlanet);
            // Cycles through the prefabs in order, wrapping with the modulo.
            currentPlanet = Instantiate(planetPrefabs[(currentPlanetIndex++) % planetPrefabs.Count]);

            currentPlanet.GetComponent<Planet>().numBatteries = defaultSettings.numBatteries;
            currentPlanet.GetComponent<Planet>().radius = defaultSettings.radius;
            currentPlanet.GetComponent<Planet>().spawnPointDist = defaultSettings.spawnPointDist;

            // The settings are advanced after being applied, for the next planet. Trace: on Start
            // (num 0) the planet gets 2 batteries at radius 12; num 2 sets (3/3)+2 = 3 batteries,
            // so the planet built at num 3 has 3 batteries at radius 15.
            defaultSettings.numBatteries = ((currentPlanetNum + 1) / 3) + 2;
            defaultSettings.radius += 1;

            currentPlanet.GetComponent<Planet>().seed = Random.Range(0, int.MaxValue);
            currentPlanet.GetComponent<Planet>().Generate();

            currentPlanet.transform.parent = root.transform;
        }

        // The player is created once and reused across planets and restarts.
        if(player == null) {
            player = Instantiate(playerContainerPrefab);
            player.transform.parent = root.transform;
            playerController = player.GetComponentInChildren<PlayerController>();
        }
        playerController.currentPlanet = currentPlanet;
        playerController.Reset();

        if (rulesManager)
        {
            rulesManager.Init(currentPlanet.GetComponent<Planet>().spawnPointsList, currentPlanet, currentPlanet);
        }

        randomizePlanetColors = true;
        // Transform.Find returns null for a missing path, so every planet needs
        // planetObjects/teleporter and planetObjects/batteries.
        arrow.teleporter = currentPlanet.transform.Find("planetObjects/teleporter").gameObject;
        arrow.batteries = currentPlanet.transform.Find("planetObjects/batteries").gameObject;
        arrow.player = player;

        // Reads the radius after the increment above, so the first generated planet (radius 12)
        // gets 13 * 5 = 65 s. A scene planet without prefabs gets 12 * 5 = 60 s.
        deathTimer = defaultSettings.radius * 5;

        if (ScoreUtil.batteriesText != null)
            ScoreUtil.batteriesText.text = "0" + "/" + currentPlanet.GetComponent<Planet>().numBatteries;
    }

    /// <summary>
    /// Order matters: settings are saved and the planet count raised before the new planet is
    /// built, so its battery count uses the new count. Missions are checked and saved before the
    /// level-complete test.
    /// </summary>
    void MoveToNextPlanet() {
        DeactivateAlert();
        Game.UniqueInstance.GameSettings.SaveData();
        currentPlanetNum++;

        if (rulesManager)
        {
            rulesManager.UpgradeDifficulty();
        }

        CreatePlanetAndPlayer();

        playerController.Reset();

        arrow.Show();

        // Mission Generation
        CheckMissions();

        MissionManager.Instance.Save();

        // Starts true, so a level with no missions counts as complete.
        bool levelComplete = true;

        Level temp = MissionManager.Instance.getCurrentLevel();

        for (int i = 0; i < temp.missionList.Count; i++)
        {
            Mission m = temp.missionList[i];

            levelComplete &= m.completed;
        }

        if (levelComplete)
        {
            // Completing every mission raises the player level, clears achievement data and zeroes
            // the run counters.
            Game.UniqueInstance.GameSettings.PlayerLevel++;
            Game.UniqueInstance.GameSettings.ResetAchievementData();
            Instance.runData.Reset();
            MissionManager.Instance.UpdateTexts();

            
        }

        // Checks again so that missions already met by lifetime totals complete at once, then asks
        // the current flow state, which must be a StateGame, to show them.
        CheckMissions();
        ((StateGame)Game.UniqueInstance.MainLogicFlow.State).ShowMissions();
    }

    /// <summary>
    /// Sets missionsToShow for any completed mission with a reward, including ones completed
    /// earlier; it never clears it.
    /// </summary>
    public void CheckMissions()
    {
        Level temp = MissionManager.Instance.getCurrentLevel();
        for (int i = 0; i < temp.missionList.Count; i++)
        {

            Mission m = temp.missionList[i];

            CheckMission(m);

            if (m.completed && m.reward > 0)
            {
                missionsToShow = true;
            }
        }
    }

    /// <summary>
    /// Returns false for a mission that was already complete, otherwise whether it is complete now.
    /// inOneRun picks the per-run counters; without it the lifetime totals in game settings are
    /// used.
    /// </summary>
    bool CheckMission(Mission mission)
    {
        if (mission.completed) return false;

        // Coins
        if (mission.type == Mission.ObjectiveType.CollectCoins)
        {
            if (mission.inOneRun)
            {
                if (runData.coinsCollected >= mission.val)
                {
                    mission.completed = true;
                }
            }
            else
            {
                if (Game.UniqueInstance.GameSettings.CoinsLifetime >= mission.val)
                {
                    mission.completed = true;
                }
            }
        }

        // Stars
        else if (mission.type == Mission.ObjectiveType.CollectStars)
        {
            if (mission.inOneRun)
            {
                if (runData.starsCollected >= mission.val)
                {
                    mission.completed = true;
                }
            }
            else
            {
                if (Game.UniqueInstance.GameSettings.StarsCollected >= mission.val)
                {
                    mission.completed = true;
                }
            }
        }

        // Teleporter
        else if (mission.type == Mission.ObjectiveType.PassTeleporter)
        {
            if (mission.inOneRun)
            {
                if (runData.teleportersPassed >= mission.val)
                {
                    mission.completed = true;
                }
            }
            else
            {
                if (Game.UniqueInstance.GameSettings.TeleportersPassed >= mission.val)
                {
                    mission.completed = true;
                }
            }
        }

        // UseSpecificPowerups
        else if (mission.type == Mission.ObjectiveType.UseSpecificPowerups)
        {
            if (mission.inOneRun)
            {
                // Every flagged powerup must reach val on its own. Example: CatNip and Magnet
                // flagged with val 3 fail when Magnet has 2. With nothing flagged, the mission
                // completes immediately.
                bool use = true;
                if (mission.powerups[PowerupType.CardboardBox])
                {
                    if (runData.usedCardboardBox < mission.val)
                    {
                        use = false;
                    }
                }
                if (mission.powerups[PowerupType.CatNip])
                {
                    if (runData.usedCatnip < mission.val)
                    {
                        use = false;
                    }
                }
                if (mission.powerups[PowerupType.CatDefenseSystem])
                {
                    if (runData.usedCatDefense < mission.val)
                    {
                        use = false;
                    }
                }
                if (mission.powerups[PowerupType.Magnet])
                {
                    if (runData.usedMagnet < mission.val)
                    {
                        use = false;
                    }
                }
                if (use)
                {
                    mission.completed = true;
                }
            }
            else
            {
                bool use = true;
                if (mission.powerups[PowerupType.CardboardBox])
                {
                    if (Game.UniqueInstance.GameSettings.usedCardboardBox < mission.val)
                    {
                        use = false;
                    }
                }
                if (mission.powerups[PowerupType.CatNip])
                {
                    if (Game.UniqueInstance.GameSettings.usedCatnip < mission.val)
                    {
                        use = false;
                    }
                }
                if (mission.powerups[PowerupType.CatDefenseSystem])
                {
                    if (Game.UniqueInstance.GameSettings.usedCatDefense < mission.val)
                    {
                        use = false;
                    }
                }
                if (mission.powerups[PowerupType.Magnet])
                {
                    if (Game.UniqueInstance.GameSettings.usedMagnet < mission.val)
                    {
                        use = false;
                    }
                }
                if (use)
                {
                    mission.completed = true;
                }
            }
        }

        // UseRevive
        else if (mission.type == Mission.ObjectiveType.UseRevive)
        {
            if (mission.inOneRun)
            {
                if (runData.revivesUsed >= mission.val)
                {
                    mission.completed = true;
                }
            }
            else
            {
                if (Game.UniqueInstance.GameSettings.usedRevive >= mission.val)
                {
                    mission.completed = true;
                }
            }
        }

        // UpgradeAPowerup
        else if (mission.type == Mission.ObjectiveType.UpgradeAPowerup)
        {
            if (mission.inOneRun)
            {

            }
            else
            {
                // Counts how many of the first four powerup types are at or above upgradeValue.
                // Example: levels 3, 1, 4, 2 with upgradeValue 3 give 2, which meets val 2.
                int numComplete = 0;
                for (int i = 0; i < 4; ++i)
                {
                    if (Game.UniqueInstance.GameSettings.GetPowerupLevel((PowerupType)i) >= mission.upgradeValue)
                    {
                        numComplete++;
                    }                    
                }

                if (numComplete >= mission.val)
                {
                    mission.completed = true;
                }
            }
        }

        // UseMultipePowerups
        else if (mission.type == Mission.ObjectiveType.UseMultipePowerups)
        {
            if (mission.inOneRun)
            {
                int numComplete = 0;

                numComplete += runData.usedCardboardBox;
                numComplete += runData.usedCatDefense;
                numComplete += runData.usedCatnip;
                numComplete += runData.usedMagnet;

                // The total must exceed val, so with val 5 a total of 5 fails and 6 succeeds.
                if (numComplete > mission.val)
                {
                    mission.completed = true;
                }
            }
            else
            {
                int numComplete = 0;

                numComplete += (int)Game.UniqueInstance.GameSettings.usedCardboardBox;
                numComplete += (int)Game.UniqueInstance.GameSettings.usedCatDefense;
                numComplete += (int)Game.UniqueInstance.GameSettings.usedCatnip;
                numComplete += (int)Game.UniqueInstance.GameSettings.usedMagnet;

                if (numComplete > mission.val)
                {
                    mission.completed = true;
                }
            }
        }
        return mission.completed;
    }

    public void Restart()
    {
        // Applies the same level-up as MoveToNextPlanet; runData is zeroed only when the level was
        // complete.
        bool levelComplete = true;

        Level temp = MissionManager.Instance.getCurrentLevel();
        for (int i = 0; i < temp.missionList.Count; i++)
        {
            Mission m = temp.missionList[i];

            levelComplete &= m.completed;
        }

        if (levelComplete)
        {
            Game.UniqueInstance.GameSettings.PlayerLevel++;
            Game.UniqueInstance.GameSettings.ResetAchievementData();
            Instance.runData.Reset();
            MissionManager.Instance.UpdateTexts();

           
        }

        if (time2Die != null)
        {
            time2Die.text = "00:00";
        }

        timerSurvive = 0;

        DeactivateAlert();
        Camera.main.gameObject.GetComponent<Vortex>().enabled = false;
        // From here the reset matches Start: planet count, catnip, default planet settings,
        // directions and prefab cycle return to their initial values before the rebuild.
        currentPlanetNum = 0;

        catnipTimer = 0f;
        defaultSettings.radius = 12;
        defaultSettings.spawnPointDist = 0.5f;
        defaultSettings.numBatteries = 2;

        if (rulesManager)
        {
            rulesManager.ResetModifier();
        }

        moveDir = MoveDir.NoMovement;
        lastDir = MoveDir.NoMovement;

        currentPlanetIndex = 0;
        moveToNewPlanetCompleted = false;

        CreatePlanetAndPlayer();
        playerController.DeactivateAllPowerups();
        // A restart, like a fresh start, waits paused for Resume.
        setState(State.Paused);
        lastDir = moveDir;
    }

	public void ClearScreen() {
		if(player != null) {
			// Acts only when a player exists, passing a fixed range of 10 to the player
			// controller.
			playerController.DestroyObstaclesInRange(10f);
        }
	}
}
