/*
 * Process-wide singleton holding the main state machine, the resources transform, the settings,
 * the scene and reference helpers, and the set of log levels that Logger prints.
 */
using UnityEngine;
using System.Collections;
using Runner;

public sealed class Game
{
	private StateMachine mlf;
	private Transform resources;
	private GameSettings _settings;
	private GameSceneManager _gameSceneManager;
	private References _refs;

	/// <summary>
	/// Holds one bit per Logger.Level, indexed by the enum's int value, and is sized from the
	/// enum's name count.
	/// </summary>
	public System.Collections.BitArray LogLevels = new System.Collections.BitArray (System.Enum.GetNames (typeof(Logger.Level)).Length);

	/// <summary>
	/// The nested class with an explicit static constructor delays creating the Game until
	/// UniqueInstance is first read, and the runtime performs that creation only once.
	/// </summary>
	private class SingletonCreator
	{
		static SingletonCreator ()
		{
		}

		internal static readonly Game uniqueInstance = new Game ();
	}

	public static Game UniqueInstance {
		get {
			return SingletonCreator.uniqueInstance;
		}
	}

	public StateMachine MainLogicFlow {
		get {
			return mlf;
		}
		set {
			mlf = value;
		}
	}

	public Transform Res {
		get {
			return resources;
		}
		set {
			resources = value;
		}
	}

	public GameSettings GameSettings {
		get {
			return _settings;
		}
		set {
			_settings = value;
		}
	}

	public GameSceneManager SceneManager {
		get {
			return _gameSceneManager;
		}
	}

	public References Refs {
		get {
			return _refs;
		}
	}

	private Game ()
	{
		LogLevels.Set ((int)Logger.Level.INFO, true);
		LogLevels.Set ((int)Logger.Level.WARNING, true);
		LogLevels.Set ((int)Logger.Level.ERROR, true);
		_gameSceneManager = new GameSceneManager ("Loading");
		_refs = new References ();
	}
}
