using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Runner;
using Stores;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, from a cleared scene and an empty save folder of its own,
// and reads what it writes to standard output.
public abstract class GameTest : IDisposable
{
	protected readonly string save = Path.Combine(Path.GetTempPath(), "cat-tests-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Console.SetOut(output);
		Start();
	}

	// The game's global state outlives a scene; a new start clears it as a new process would.
	protected void Start()
	{
		Host.Clear();
		((IDictionary)typeof(PoolManager).GetField("pools", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		typeof(MissionManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		StoreUtil.coinTexts.Clear();
		UnityEngine.Random.InitState(5);
		Program.Start(save);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Host.Clear();
		Directory.Delete(save, true);
	}

	protected static GameplayManager Gm { get { return GameplayManager.Instance; } }
	protected static GameSettings Settings { get { return Game.UniqueInstance.GameSettings; } }
	protected static IState State { get { return Game.UniqueInstance.MainLogicFlow.State; } }
	protected static GameObject Cat { get { return GameObject.Find("player"); } }
	protected static Planet Planet { get { return Gm.currentPlanet.GetComponent<Planet>(); } }
	protected static Transform Ui(string path) { return GameObject.Find("TopMenuRoot").transform.Find("Canvas/" + path); }
	protected static string Text(string path) { return Ui(path).GetComponent<Text>().text; }
	protected static string Timer { get { return GameObject.Find("TimeSurvive").GetComponent<Text>().text; } }

	protected static void Run(params string[] commands)
	{
		foreach (string c in commands) Program.Run(c);
	}

	protected static void Seconds(float seconds) { Program.Frames((int)Math.Round(seconds * 30)); }

	protected static void Play() { Run("click Play", "wait 2"); }

	// Space starts a teleport; the game runs on after its four seconds.
	protected static void Teleport()
	{
		Run("key Space");
		Seconds(4.1f);
	}

	// Switches off every obstacle rule of the planet and the rules manager.
	protected static void NoObstacles()
	{
		foreach (ObstacleSpawnRule r in Planet.GetComponentsInChildren<ObstacleSpawnRule>().Concat(Gm.GetComponentsInChildren<ObstacleSpawnRule>())) r.enabled = false;
	}

	protected static ObstacleSpawnRule PlanetRule { get { return Planet.GetComponentInChildren<ObstacleSpawnRule>(); } }

	// One obstacle of the planet's rule, put where the cat stands, for a frame.
	protected static void DropObstacleOnCat()
	{
		PlanetRule.Spawn();
		Planet.GetComponentInChildren<ObstacleController>().transform.position = Cat.transform.position;
		Program.Frames(1);
	}

	// Walks as the arrow shows: to the highest battery, then to the teleporter, until a teleport starts.
	protected static void WalkThroughTeleporter()
	{
		Transform batteries = Planet.transform.Find("planetObjects/batteries");
		for (int i = 0; i < 2000 && Gm.getState() == GameplayManager.State.Running; i++)
		{
			Transform target = batteries.childCount > 0 ? batteries.Cast<Transform>().OrderByDescending(t => t.position.y).First() : Planet.transform.Find("planetObjects/teleporter");
			Run(target.position.x > Cat.transform.position.x ? "hold RightArrow 1" : "hold LeftArrow 1");
		}
	}
}
