/*
 * Drives the game from text commands: Start builds the game scene with a fixed screen and save
 * folder, then Main reads standard input line by line, and Run turns each line into input held
 * across 1/30 s frames, printing only a status line or an unknown-command message.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Plays the host's part: loads the game scene, runs frames at 1/30 s and feeds the input that it
// reads, one command a line. The save folder is the first argument.
public static class Program
{
	public const float FrameTime = 1f / 30f;

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "save");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Run(line);
			if (output != null) Console.WriteLine(output);
		}
	}

	public static void Start(string saveFolder)
	{
		Host.SetScreen(1080, 1920);
		Host.SetDataFolder(saveFolder);
		Scenes.Register();
		// Single mode clears every object and all input first; the scene is built only at the
		// start of the next frame, so Frames must follow.
		SceneManager.LoadScene("Game", LoadSceneMode.Single);
		Frames(3);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Host.Frame(FrameTime);
	}

	// wait N, key K, hold K N, touch X Y N, mouse X Y N, click MSG, press OBJECT METHOD, status.
	public static string Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return null;
		switch (w[0])
		{
			case "wait":
				Frames(int.Parse(w[1]));
				break;
			case "key":
			case "hold":
				KeyCode key = Enum.Parse<KeyCode>(w[1]);
				Host.Key(key, true);
				// A key held for one frame (key) or N frames (hold) reads as pressed-down only in
				// the first of them.
				Frames(w[0] == "key" ? 1 : int.Parse(w[2]));
				Host.Key(key, false);
				break;
			case "touch":
			case "mouse":
				Vector2 at = new Vector2(float.Parse(w[1]), float.Parse(w[2]));
				Action<Vector2, bool> device = w[0] == "touch" ? Host.Touch : Host.Mouse;
				// The point stays pressed for N frames, then one more frame runs with it released
				// so the game sees the lift.
				for (int i = 0; i < int.Parse(w[3]); i++)
				{
					device(at, true);
					Frames(1);
				}
				device(at, false);
				Frames(1);
				break;
			case "click":
				ButtonClickForwarder button = GameObject.Find("Canvas").GetComponent<ButtonClickForwarder>();
				button.PlayClickSound();
				button.OnClick(w[1]);
				break;
			case "press":
				// Words between the command and the last one form the object name, so "press Pause
				// Button Show" sends Show to "Pause Button".
				GameObject.Find(string.Join(" ", w.Skip(1).Take(w.Length - 2))).SendMessage(w[w.Length - 1]);
				break;
			case "status":
				return Status();
			default:
				return "unknown command: " + line;
		}
		return null;
	}

	public static string Status()
	{
		GameplayManager gm = GameplayManager.Instance;
		string flow = Game.UniqueInstance.MainLogicFlow.State is StateMainMenu ? "menu" : "game";
		string missions = string.Join(",", MissionManager.Instance.getCurrentLevel().missionList.Select(m => m.completed ? "done" : "open"));
		// The radius is cast to int before subtracting, so a radius of 12.5 reports 12 - 11 = 1.
		return string.Format("status: {0} {1} planet={2} coins={3} batteries={4} time={5} level={6} missions={7}",
			flow, gm.getState(), (int)gm.currentPlanet.GetComponent<Planet>().radius - 11, Game.UniqueInstance.GameSettings.Coins,
			GameObject.Find("Batteries").GetComponent<Text>().text, GameObject.Find("TimeSurvive").GetComponent<Text>().text,
			Game.UniqueInstance.GameSettings.PlayerLevel, missions);
	}
}
