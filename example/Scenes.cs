/*
 * Builds the Master and Game scenes in code and registers each builder with Host under its scene
 * name. BuildMaster makes the sound player and a canvas whose panels and labels carry the names
 * that the state classes and MissionManager look up, then adds MasterController last. BuildGame
 * makes an inactive prefabs root and the shadow sprite first, then the camera, the manager with
 * its rules, the obstacle, planet and player templates, the background and the HUD. Obstacle,
 * ObstacleRule, PlanetPrefab and PlayerPrefab read the two static fields, so they only work after
 * BuildGame has set them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

// The host's part of the scenes: what the Master and the game scene hold, and the prefabs, with
// blank placeholder sprites and inspector values that let the game play.
public static class Scenes
{
	/// <summary>
	/// Inactive parent of every template, so the templates are not active in the hierarchy and
	/// GameObject.Find never returns them; clones made by Instantiate have no parent and wake when
	/// copied.
	/// </summary>
	static Transform prefabs;
	static GameObject obstacleShadow;

	public static void Register()
	{
		Host.RegisterScene("Master", BuildMaster);
		Host.RegisterScene("Game", BuildGame);
	}

	/// <summary>
	/// Adds the components while the new object is still a root, then parents it with its local
	/// values kept, so a fresh object sits at its parent's origin.
	/// </summary>
	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (Type t in components) go.AddComponent(t);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Parents first, then adds the renderer and components; width and height are multiplied by 100
	/// into the sprite's rect, so the 0.6 by 0.2 shadow gets a 60 by 20 rect.
	/// </summary>
	static GameObject Sprite(string name, Transform parent, float width, float height, params Type[] components)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite { rect = new Rect(0, 0, width * 100, height * 100) };
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Starts inactive, one screen height above its parent's origin; while inactive GameObject.Find
	/// misses it, but Transform.Find, which the states use, still finds it.
	/// </summary>
	static GameObject Panel(string name, Transform parent)
	{
		GameObject panel = Make(name, parent, typeof(ButtonClickForwarder));
		panel.transform.localPosition = new Vector3(0, Screen.height, 0);
		panel.SetActive(false);
		return panel;
	}

	static Text Label(string name, Transform parent)
	{
		return Make(name, parent, typeof(Text)).GetComponent<Text>();
	}

	// The children that MissionManager.UpdateTexts looks up.
	static void Missions(Transform panel)
	{
		// Rows Mission0 to Mission2; mission_progress gets its RectTransform before parenting, so
		// it replaces that object's Transform.
		for (int i = 0; i < 3; i++)
		{
			Transform mission = Make("Mission" + i, panel).transform;
			Label("Text", mission);
			Label("CoinsText", Make("Reward", mission).transform);
			Make("Tick", Make("Mission_Complete", mission).transform);
			Make("mission_progress", mission, typeof(RectTransform));
		}
	}

	static void BuildMaster()
	{
		// Found later by name through GameObject.Find; each clip below carries only a name.
		GameObject sound = Make("SoundPlayer", null, typeof(AudioSource), typeof(SoundPlayer));
		SoundPlayer player = sound.GetComponent<SoundPlayer>();
		player.buttonClick = new AudioClip { name = "button_click" };
		player.obstacleHit = new AudioClip { name = "obstacle_hit" };
		player.pickUp = new AudioClip { name = "pick_up" };
		player.success = new AudioClip { name = "success" };
		player.teleporterSounds = new List<AudioClip> { new AudioClip { name = "teleporter_1" }, new AudioClip { name = "teleporter_2" } };

		// TopMenuRoot is the name References looks up; every panel sits under its child Canvas.
		Transform canvas = Make("Canvas", Make("TopMenuRoot", null).transform, typeof(ButtonClickForwarder)).transform;
		Label("Alert", canvas).gameObject.SetActive(false);
		GameObject menu = Panel("MainMenu", canvas);
		Make("Exclamation", Make("Shop", menu.transform).transform).SetActive(false);
		GameObject missions = Panel("Missions", canvas);
		Label("Level", missions.transform);
		Missions(missions.transform);
		Missions(Panel("Pause", canvas).transform);
		Panel("Death", canvas);
		Label("Batteries", canvas);
		// Coins is still an active root when CoinText is added, so its Awake runs here and
		// registers it in StoreUtil.coinTexts.
		Make("Coins", canvas, typeof(Text), typeof(CoinText));

		// The start comes last, once all that it looks up exists.
		Make("Master", null, typeof(MasterController));
	}

	static void BuildGame()
	{
		prefabs = Make("prefabs", null).transform;
		prefabs.gameObject.SetActive(false);
		obstacleShadow = Sprite("obstacle shadow", prefabs, 0.6f, 0.2f);

		// StateGame.Update watches this Vortex's enabled flag to tell when a teleport has ended.
		GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(Vortex));
		camera.transform.position = new Vector3(0, 0, -10);
		Make("root", null);

		GameObject manager = Make("GameplayManager", null, typeof(InputManager), typeof(RulesManager), typeof(GameplayManager));
		manager.GetComponent<InputManager>().inputScheme = InputManager.InputScheme.TapToMove;
		RulesManager rules = manager.GetComponent<RulesManager>();
		GameObject obstacle = Obstacle();
		// A rule as a child of the manager, where RulesManager.Init looks for its rules with
		// GetComponentsInChildren.
		ObstacleRule("rule", manager.transform, obstacle, 4f, 38, 2f);
		// RulesManager keeps this one disabled until SetDeathRule(true); the next line replaces
		// ObstacleRule's speeds of 2 to 3 with a fixed 5.
		rules.deathRule = ObstacleRule("deathRule", manager.transform, obstacle, 0.4f, 4, 0f);
		rules.deathRule.minSpeed = rules.deathRule.maxSpeed = 5f;
		GameplayManager gameplay = manager.GetComponent<GameplayManager>();
		gameplay.planetPrefabs = new List<GameObject> { PlanetPrefab(obstacle) };
		gameplay.playerContainerPrefab = PlayerPrefab();

		// After the GameplayManager, whose Start makes the planet that these look up.
		BackgroundController bg = Sprite("background", null, 5.12f, 5.12f, typeof(BackgroundController)).GetComponent<BackgroundController>();
		// Colour bounds for BackgroundController; each chained assignment gives one number to
		// several fields, so this line sets three maxima to 255.
		bg.maxHueT = bg.maxHueB = bg.maxHueBkgPlanets = 255;
		bg.hueExclusionMin = 60;
		bg.hueExclusionMax = 100;
		bg.minSaturationT = bg.minSaturationB = 100;
		bg.maxSaturationT = bg.maxSaturationB = bg.maxGlowSaturation = 200;
		bg.minValueT = 150;
		bg.maxValueT = bg.maxValuePl = bg.maxValueBkgPlanets = bg.glowValue = 255;
		bg.minValueB = bg.minSaturationPl = bg.minGlowSaturation = 100;
		bg.maxValueB = bg.minValuePl = bg.bkgParticlesValue = 200;
		bg.minHueDiff = bg.minPillowHueDiff = 40;
		bg.maxSaturationPl = bg.maxSaturationBkgPlanets = 150;
		bg.minSaturationBkgPlanets = bg.bkgParticlesSaturation = 50;
		bg.minValueBkgPlanets = 150;
		bg.glowAlpha = 128;
		bg.particleTextures = new List<Texture> { new Texture(), new Texture(), new Texture() };
		Make("planet light", null, typeof(Light));
		foreach (string particles in new[] { "particles_spirals", "particles_triangles", "particles_z" })
			Make(particles, null, typeof(ParticleSystem), typeof(ParticleSystemRenderer));

		GameObject arrow = Make("arrow", null, typeof(ArrowController));
		Sprite("arrow_idle", arrow.transform, 0.64f, 0.64f);
		Sprite("teleporter_active_arrow", arrow.transform, 0.64f, 0.64f);
		Label("TimeSurvive", null);
		Make("GameDebug", null, typeof(GameDebug));
		Make("CheckForMasterScene", null, typeof(CheckForMasterScene));
	}

	/// <summary>
	/// Shared obstacle-rule settings: random start position and speeds from 2 to 3, which a caller
	/// may overwrite on the returned rule, as BuildGame does for the death rule.
	/// </summary>
	static ObstacleSpawnRule ObstacleRule(string name, Transform parent, GameObject obstacle, float spawnTime, int increment, float startDelay)
	{
		ObstacleSpawnRule rule = Make(name, parent, typeof(ObstacleSpawnRule)).GetComponent<ObstacleSpawnRule>();
		rule.obstaclePrefab = obstacle;
		rule.shadowPrefab = obstacleShadow;
		rule.spawnTime = spawnTime;
		rule.increment = increment;
		rule.startDelay = startDelay;
		rule.randomizeStartPosition = true;
		rule.minSpeed = 2f;
		rule.maxSpeed = 3f;
		return rule;
	}

	static GameObject Obstacle()
	{
		GameObject burst = Make("burst", prefabs, typeof(DeathController));
		Make("sparks", burst.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>().duration = 0.5f;
		GameObject obstacle = Sprite("obstacle", prefabs, 0.6f, 0.6f, typeof(ObstacleController), typeof(ObstaclioController));
		obstacle.GetComponent<ObstaclioController>().deathPrefab = burst;
		return obstacle;
	}

	/// <summary>
	/// The planet's layer, teleporter, battery and rule templates are siblings under prefabs, not
	/// its children, so cloning the planet leaves these references on the templates rather than on
	/// copies.
	/// </summary>
	static GameObject PlanetPrefab(GameObject obstacle)
	{
		Planet planet = Make("planet", prefabs, typeof(Planet)).GetComponent<Planet>();
		planet.numMeshPoints = 20;
		planet.autoSpawnPoints = true;
		planet.speed = 0.05f;
		planet.planetGlowPrefab = Sprite("glow", prefabs, 2.2f, 2.2f);
		planet.teleporterPrefab = Sprite("portal", prefabs, 1f, 2f, typeof(TeleporterController));
		planet.batteryPrefab = Sprite("battery", prefabs, 0.4f, 0.6f, typeof(BatteryController));
		planet.planetMaterials = new List<Material> { new Material { mainTexture = new Texture() } };

		// Near layer at speed 0.2 with six objects up to 0.5 high; the far one has speed 0.1 and
		// four objects between 3 and 6.
		ParallaxLayer near = Make("hills", prefabs, typeof(ParallaxLayer)).GetComponent<ParallaxLayer>();
		near.speed = 0.2f;
		near.numObjects = 6;
		near.maxHeight = 0.5f;
		GameObject hill = Sprite("hill", prefabs, 3f, 1.5f, typeof(HueController));
		near.objectPrefabs = new List<GameObject> { hill };
		ParallaxLayer far = Make("sky", prefabs, typeof(ParallaxLayer)).GetComponent<ParallaxLayer>();
		far.speed = 0.1f;
		far.numObjects = 4;
		far.minHeight = 3f;
		far.maxHeight = 6f;
		GameObject pillow = Sprite("pillow", prefabs, 2f, 1f, typeof(HueController));
		pillow.GetComponent<HueController>().groupId = 1;
		hill.GetComponent<SpriteRenderer>().color = pillow.GetComponent<SpriteRenderer>().color = new Color(0.8f, 0.4f, 0.4f);
		far.objectPrefabs = new List<GameObject> { pillow, Sprite("far planet", prefabs, 1f, 1f, typeof(PlanetBkgHSVController)) };
		planet.parallaxLayers = new List<GameObject> { near.gameObject, far.gameObject };

		// Parented under prefabs, not the manager, so RulesManager.Init does not see it; the
		// planet carries it in spawnRulesPrefabs.
		ObstacleSpawnRule obstacles = ObstacleRule("obstacle rule", prefabs, obstacle, 3f, 25, 1f);
		CoinSpawnRule coins = Make("coin rule", prefabs, typeof(CoinSpawnRule)).GetComponent<CoinSpawnRule>();
		coins.coinPrefab = Sprite("coin", prefabs, 0.4f, 0.4f, typeof(CollectableController));
		coins.coinPrefab.GetComponent<CollectableController>().lifetime = 4f;
		coins.shadowPrefab = Sprite("coin shadow", prefabs, 0.4f, 0.1f);
		coins.spawnTime = 1.5f;
		coins.minSpeed = 2f;
		coins.maxSpeed = 3f;
		coins.increment = 6;
		planet.spawnRulesPrefabs = new List<GameObject> { obstacles.gameObject, coins.gameObject };
		return planet.gameObject;
	}

	static GameObject PlayerPrefab()
	{
		GameObject container = Make("player container", prefabs);
		// Named player, the name TeleporterController finds; it gets one child sprite per
		// PowerupType named by the enum value, as PlayerController.DeactivatePoweup looks them up.
		GameObject player = Sprite("player", container.transform, 0.8f, 0.8f, typeof(PlayerController));
		foreach (PowerupType type in Enum.GetValues(typeof(PowerupType)))
			Sprite(type.ToString(), player.transform, 1f, 1f);
		return container;
	}
}
