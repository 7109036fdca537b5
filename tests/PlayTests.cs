/*
 * Plays the game on its planets and checks movement, input, generation, obstacles, difficulty, the
 * countdown, coins, batteries, revive and catnip. Nearly every test calls Play first and
 * NoObstacles after it, so random obstacles cannot end the run. Time passes in frames at 30 a
 * second through Seconds and Program.Frames. What a test observes comes from the scene graph, the
 * settings, the UI texts and the sounds written to standard output.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class PlayTests : GameTest
{
	/// <summary>
	/// Gives degrees clockwise from straight up: (0, 1) gives 0 and (1, 0) gives 90. Comparing the
	/// teleporter's angle before and after shows how far the world turned.
	/// </summary>
	static float AngleFromTop(Vector3 p) { return Mathf.Atan2(p.x, p.y) * Mathf.Rad2Deg; }

	[Fact]
	public void TheCatWalksInItsRangeThenTheWorldScrolls()
	{
		Play();
		NoObstacles();
		Transform teleporter = Planet.transform.Find("planetObjects/teleporter");
		Transform layer = Planet.transform.Find("parallaxContainer").GetChild(0);
		float teleporterAngle = AngleFromTop(teleporter.position);
		// A short walk keeps the cat in its range, facing left, with the teleporter's angle
		// unchanged.
		Run("hold LeftArrow 3");
		Assert.True(Cat.transform.localScale.x < 0);
		Assert.True(Cat.transform.position.x < 0);
		Assert.True(Cat.GetComponent<PlayerController>().IsInRange());
		Assert.Equal(teleporterAngle, AngleFromTop(teleporter.position), 3);

		// Holding for a second carries the cat out of its range, where it stops near x = -2. From
		// then on the planet turns instead.
		Host.Key(KeyCode.LeftArrow, true);
		Seconds(1);
		Assert.False(Cat.GetComponent<PlayerController>().IsInRange());
		Assert.InRange(Cat.transform.position.x, -2.1f, -2f);
		float turned = AngleFromTop(teleporter.position) - teleporterAngle;
		Program.Frames(3);
		Host.Key(KeyCode.LeftArrow, false);
		// Three frames at 4 units a second on radius 12, turned the other way.
		Assert.Equal(turned + 4f / 30 * 3 / 12 * Mathf.Rad2Deg, AngleFromTop(teleporter.position) - teleporterAngle, 2);
		// The turn also rotates the first parallax layer and moves the planet texture offset below
		// zero.
		Assert.NotEqual(0f, layer.localRotation.z);
		Vector4 offset = (Vector4)Planet.GetComponent<Renderer>().block.values["_MainTex_ST"];
		Assert.True(offset.z < 0);
	}

	[Fact]
	public void TouchMouseAndKeysReachTheGameplayManager()
	{
		Play();
		NoObstacles();
		// On the right at y 100 gives Right, and on the left at y 1000 keeps Right. On the left at
		// y 700 gives Left, and releasing gives NoMovement.
		Host.Touch(new Vector2(900, 100), true);
		Program.Frames(1);
		Assert.Equal(GameplayManager.MoveDir.Right, Gm.moveDir);
		Host.Touch(new Vector2(100, 1000), true);
		Program.Frames(1);
		Assert.Equal(GameplayManager.MoveDir.Right, Gm.moveDir);
		Host.Touch(new Vector2(100, 700), true);
		Program.Frames(1);
		Assert.Equal(GameplayManager.MoveDir.Left, Gm.moveDir);
		Host.Touch(new Vector2(0, 0), false);
		Program.Frames(1);
		Assert.Equal(GameplayManager.MoveDir.NoMovement, Gm.moveDir);
		// The mouse gives the same result: 900 is Right, and then 800 is Left.
		Host.Mouse(new Vector2(900, 100), true);
		Program.Frames(1);
		Assert.Equal(GameplayManager.MoveDir.Right, Gm.moveDir);
		Host.Mouse(new Vector2(800, 100), true);
		Program.Frames(1);
		Assert.Equal(GameplayManager.MoveDir.Left, Gm.moveDir);
		Host.Mouse(new Vector2(800, 100), false);
		// A press compares against the cat, here walked right of the middle.
		Run("hold RightArrow 30");
		Host.Mouse(new Vector2(700, 700), true);
		Program.Frames(1);
		Assert.Equal(GameplayManager.MoveDir.Left, Gm.moveDir);
		Host.Mouse(new Vector2(700, 700), false);

		// In this scheme a key sets Right and each tap flips the direction, turning the cat to
		// face left.
		Gm.GetComponent<InputManager>().inputScheme = InputManager.InputScheme.TapToSwitchDirection;
		Run("key A");
		Assert.Equal(GameplayManager.MoveDir.Right, Gm.moveDir);
		Run("touch 100 100 1");
		Assert.Equal(GameplayManager.MoveDir.Left, Gm.moveDir);
		Assert.True(Cat.transform.localScale.x < 0);
	}

	[Fact]
	public void PlanetsGrowFromTheirSeed()
	{
		// Before Play, the first planet is built from its seed with radius 12.
		Transform batteries = Planet.transform.Find("planetObjects/batteries");
		Assert.Equal(12, Planet.radius);
		// Spawn points every 0.5 along half the circumference: (int)(π·12/0.5) + 1 = 75 + 1 = 76.
		Assert.Equal((int)(Mathf.PI * 12 / 0.5f) + 1, Planet.spawnPointsList.Count);
		Assert.Equal(2, Planet.transform.Find("spawnRules").childCount);
		Assert.Equal(12 * 0.917f, Planet.transform.Find("planetObjects/planet_glow").localScale.x, 3);
		// Integer arithmetic: 12·6/10 = 7 children in the first parallax layer.
		Assert.Equal(12 * 6 / 10, Planet.transform.Find("parallaxContainer").GetChild(0).childCount);
		Assert.False(Planet.transform.Find("planetObjects/teleporter").GetChild(0).gameObject.activeSelf);
		Assert.Equal(20, Planet.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.Equal(2, batteries.childCount);
		Vector3 battery = batteries.GetChild(0).position;
		// Regenerating from the same seed puts the first battery in the same place.
		Planet.Generate();
		Assert.Equal(battery, Planet.transform.Find("planetObjects/batteries").GetChild(0).position);

		Play();
		int[] counts = new int[5];
		for (int i = 1; i < 5; i++)
		{
			NoObstacles();
			Teleport();
			// Each teleport grows the radius by one, so radii 13 to 16 carry 2, 2, 3 and 3
			// batteries. counts[0] stays 0 because the loop starts at 1.
			Assert.Equal(12 + i, Planet.radius);
			counts[i] = Planet.transform.Find("planetObjects/batteries").childCount;
		}
		Assert.Equal(new[] { 0, 2, 2, 3, 3 }, counts);
		// With no prefabs the planet stays and is used again.
		Gm.planetPrefabs.Clear();
		Teleport();
		Assert.Equal(16, Planet.radius);
	}

	[Fact]
	public void ObstaclesFallOntoTheirShadowsAndBurst()
	{
		Play();
		NoObstacles();
		PlanetRule.Spawn();
		ObstacleController[] obstacles = Planet.GetComponentsInChildren<ObstacleController>();
		// One obstacle for each increment of spawn points, each directly above its shadow, which
		// lies on the surface at radius 12.
		Assert.Equal(Planet.spawnPointsList.Count / PlanetRule.increment, obstacles.Length);
		foreach (ObstacleController o in obstacles)
		{
			Assert.Equal(o.target.transform.position.x, o.transform.position.x, 3);
			Assert.Equal(12f, Vector3.Distance(o.target.transform.position, Planet.transform.position), 2);
		}
		// Waits at most 300 frames (10 seconds) for the first obstacle to land.
		for (int i = 0; i < 300 && obstacles[0].gameObject.activeSelf; i++) Program.Frames(1);
		DeathController burst = Planet.transform.Find("planetObjects").GetComponentInChildren<DeathController>();
		// Landing replaces the obstacle with a burst at its position and hides its shadow. The
		// burst is gone 0.6 seconds later.
		Assert.Equal(obstacles[0].transform.position, burst.transform.position);
		Assert.False(obstacles[0].target.activeInHierarchy);
		Seconds(0.6f);
		Assert.False(burst.gameObject.activeSelf);
		ObjectPool pool = PoolManager.GetPool(PlanetRule.obstaclePrefab);
		// The landed obstacle went back to its pool, so it is among the next 20 objects handed
		// out.
		Assert.Contains(obstacles[0].gameObject, Enumerable.Range(0, 20).Select(i => pool.GetObject()).ToArray());
	}

	[Fact]
	public void DifficultyRisesWithEachPlanetAndRestartResetsIt()
	{
		Play();
		ObstacleSpawnRule rule = Gm.transform.Find("rule").GetComponent<ObstacleSpawnRule>();
		rule.minSpeed = rule.maxSpeed = 2f;
		NoObstacles();
		Teleport();
		NoObstacles();
		rule.Spawn();
		// Speeds fixed at 2 come out as 2.2 on the second planet, and Restart brings them back to
		// 2.
		Assert.All(Planet.GetComponentsInChildren<ObstacleController>(), o => Assert.Equal(2.2f, o.speed, 3));
		DropObstacleOnCat();
		Run("click Restart");
		NoObstacles();
		rule.Spawn();
		Assert.All(Planet.GetComponentsInChildren<ObstacleController>(), o => Assert.Equal(2f, o.speed, 3));
	}

	[Fact]
	public void TheCountdownAlertsThenRainsUntilTheCatIsHit()
	{
		Play();
		NoObstacles();
		ObstacleSpawnRule deathRule = Gm.GetComponent<RulesManager>().deathRule;
		// The alert is still hidden at 54.9 seconds and shown at 55.1.
		Seconds(54.9f);
		Assert.False(Ui("Alert").gameObject.activeSelf);
		Seconds(0.2f);
		Assert.True(Ui("Alert").gameObject.activeSelf);
		Assert.False(deathRule.enabled);
		// The death rule is switched on by 65.1 seconds, and the cat is hit within 5 more, so the
		// timer reads 01:05 to 01:09.
		Seconds(10);
		Assert.True(deathRule.enabled);
		Seconds(5);
		Assert.Equal(GameplayManager.State.Paused, Gm.getState());
		Assert.True(Ui("Death").gameObject.activeSelf);
		Assert.Matches("^01:0[5-9]$", Timer);
		Assert.Contains("Sound: obstacle_hit", output.ToString());
	}

	[Fact]
	public void CoinsFallBounceBlinkAndAreCollected()
	{
		Play();
		NoObstacles();
		Seconds(1.6f);
		CollectableController[] coins = Planet.GetComponentsInChildren<CollectableController>();
		// The second coin is chosen high on the planet and more than 4 from the middle, so the cat
		// does not touch it.
		CollectableController picked = coins[0], lying = coins.First(c => c.planetTarget.transform.position.y > 5 && Mathf.Abs(c.transform.position.x) > 4);
		picked.transform.position = Cat.transform.position;
		Program.Frames(1);
		Assert.False(picked.gameObject.activeSelf);
		// The balance goes from its default of 50 to 51, and the lifetime and run counts both
		// reach 1.
		Assert.Equal(51, Settings.Coins);
		Assert.Equal(1, Settings.CoinsLifetime);
		Assert.Equal(1, Gm.runData.coinsCollected);
		Assert.Contains("Sound: pick_up", output.ToString());
		Assert.True(Ui("MainMenu/Shop/Exclamation").gameObject.activeSelf);
		Seconds(0.5f);
		// The coin text counts up to the new balance: after 0.5 seconds it may still read 50, and
		// after 1.1 it reads 51.
		Assert.InRange(int.Parse(Text("Coins")), 50, 51);
		Seconds(0.6f);
		Assert.Equal("51", Text("Coins"));

		bool landed = false, blinked = false;
		// Up to 400 frames (about 13 seconds): the coin must land, being reparented to
		// planetObjects, and blink, with its renderer off on some frame, before it disappears.
		for (int i = 0; i < 400 && lying.gameObject.activeSelf; i++)
		{
			Program.Frames(1);
			landed |= lying.transform.parent.name == "planetObjects";
			blinked |= !lying.GetComponent<Renderer>().enabled;
		}
		Assert.True(landed && blinked);
		Assert.False(lying.gameObject.activeSelf);
	}

	[Fact]
	public void BatteriesOpenTheTeleporterThatLeadsToTheNextPlanet()
	{
		Play();
		Assert.Equal("0/2", Text("Batteries"));
		NoObstacles();
		Transform teleporter = Planet.transform.Find("planetObjects/teleporter");
		Transform arrow = GameObject.Find("arrow").transform;
		// Both batteries are collected, which opens the teleporter, and walking into it changes
		// the state to GoToNewPlanet.
		WalkThroughTeleporter();
		Assert.Equal("2/2", Text("Batteries"));
		Assert.True(teleporter.GetChild(0).gameObject.activeSelf);
		Assert.False(arrow.Find("arrow_idle").gameObject.activeSelf);
		Assert.Equal(GameplayManager.State.GoToNewPlanet, Gm.getState());
		Assert.Equal(1, Settings.TeleportersPassed);
		Assert.Equal(1, Gm.runData.teleportersPassed);
		Assert.Contains("Sound: teleporter_", output.ToString());
		Assert.True(Camera.main.GetComponent<Vortex>().enabled);
		// After the teleport the planet has radius 13, the battery count resets, and the vortex is
		// off again.
		Seconds(4.1f);
		Assert.Equal(13, Planet.radius);
		Assert.Equal("0/2", Text("Batteries"));
		Assert.Equal(GameplayManager.State.Running, Gm.getState());
		Assert.False(Camera.main.GetComponent<Vortex>().enabled);
		Assert.True(arrow.Find("arrow_idle").gameObject.activeSelf || arrow.Find("teleporter_active_arrow").gameObject.activeSelf || !arrow.GetComponentInChildren<SpriteRenderer>().enabled);
	}

	[Fact]
	public void ReviveCostsCoinsAndRestartBeginsAgain()
	{
		Play();
		NoObstacles();
		Seconds(1);
		DropObstacleOnCat();
		Assert.Equal(GameplayManager.State.Paused, Gm.getState());
		Assert.True(Ui("Death").gameObject.activeSelf);

		Settings.Coins = 24;
		// 24 coins cannot pay for a revive, so the game stays paused and the balance is unchanged.
		Run("click Revive", "wait 1");
		Assert.Equal(GameplayManager.State.Paused, Gm.getState());
		Assert.Equal(24, Settings.Coins);

		Settings.Coins = 30;
		Run("click Revive", "wait 10");
		Assert.Equal(GameplayManager.State.Running, Gm.getState());
		// With 30 coins the revive costs 25, and it clears obstacles within 10 units of the cat.
		Assert.Equal(5, Settings.Coins);
		Assert.Equal(1, Gm.runData.revivesUsed);
		Assert.Equal(1, Settings.usedRevive);
		Assert.False(Ui("Death").gameObject.activeSelf);
		Assert.DoesNotContain(Planet.GetComponentsInChildren<ObstacleController>(), o => Vector3.Distance(o.transform.position, Cat.transform.position) <= 10);

		Teleport();
		NoObstacles();
		DropObstacleOnCat();
		// Restart goes back to the first planet, radius 12, and resets the timer.
		Run("click Restart", "wait 1");
		Assert.Equal(GameplayManager.State.Running, Gm.getState());
		Assert.Equal("00:00", Timer);
		Assert.Equal(12, Planet.radius);
	}

	[Fact]
	public void CatnipStacksSlowsObstaclesAndEnds()
	{
		Play();
		NoObstacles();
		Transform[] powerups = Cat.transform.Cast<Transform>().ToArray();
		// The cat has four powerup children, all inactive at the start.
		Assert.Equal(4, powerups.Length);
		Assert.All(powerups, p => Assert.False(p.gameObject.activeSelf));
		Transform catnip = Cat.transform.Find("CatNip");
		catnip.gameObject.SetActive(true);
		PlanetRule.minSpeed = PlanetRule.maxSpeed = 3f;
		// Two calls stack: catnip is still active 1.5 seconds later and ends by 2.1.
		Gm.SetCatnipActive(1);
		Gm.SetCatnipActive(1);
		PlanetRule.Spawn();
		Transform obstacle = Planet.GetComponentInChildren<ObstacleController>().transform;
		float y = obstacle.position.y;
		Program.Frames(1);
		// A speed of 3 moves 3/30 = 0.1 a frame; catnip halves that to 0.05, and 0.1 returns once
		// it ends.
		Assert.Equal(0.05f, y - obstacle.position.y, 3);
		Seconds(1.5f);
		Assert.True(Gm.IsCatnipActive());
		Seconds(0.6f);
		Assert.False(Gm.IsCatnipActive());
		Assert.False(catnip.gameObject.activeSelf);
		y = obstacle.position.y;
		Program.Frames(1);
		Assert.Equal(0.1f, y - obstacle.position.y, 3);

		catnip.gameObject.SetActive(true);
		DropObstacleOnCat();
		// Restart also turns the catnip child off.
		Run("click Restart", "wait 1");
		Assert.False(catnip.gameObject.activeSelf);
	}
}
