// Stand-in for the engine's own loop and devices: the calls that the host (the example and the tests)
// makes to run frames, feed input, set the screen and the save folder, and build scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly HashSet<string> loadedScenes = new HashSet<string>();
		internal static readonly List<string> pendingScenes = new List<string>();
		internal static string dataFolder = ".";
		internal static float time;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// What a scene holds, built when SceneManager.LoadScene asks for it.
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void SetDataFolder(string path)
		{
			Directory.CreateDirectory(path);
			dataFolder = path;
		}

		// A key pressed reads as GetKeyDown in the next frame only, and as GetKey until released.
		public static void Key(KeyCode key, bool pressed)
		{
			if (pressed && Input.held.Add(key)) Input.down.Add(key);
			if (!pressed) Input.held.Remove(key);
		}

		public static void Touch(Vector2 position, bool pressed)
		{
			if (!pressed) Input.touches.Clear();
			else if (Input.touches.Count == 0) Input.touches.Add(new Touch { position = position, phase = TouchPhase.Began });
			else Input.touches[0] = new Touch { position = position, phase = position.x == Input.touches[0].position.x && position.y == Input.touches[0].position.y ? TouchPhase.Stationary : TouchPhase.Moved };
		}

		public static void Mouse(Vector2 position, bool pressed)
		{
			Input.mousePosition = position;
			Input.mouseDown = pressed && !Input.mouseHeld;
			Input.mouseHeld = pressed;
		}

		// One frame: scenes asked for are built, then Start, Update, animations, LateUpdate, and the
		// destroys of the frame.
		public static void Frame(float deltaTime)
		{
			foreach (string scene in pendingScenes.ToArray())
			{
				pendingScenes.Remove(scene);
				loadedScenes.Add(scene);
				scenes[scene]();
			}
			Time.deltaTime = deltaTime;
			List<MonoBehaviour> behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in behaviours)
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "Update");
			foreach (Animation a in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Animation>()).ToList())
				if (a.isActiveAndEnabled) a.Step(deltaTime);
			foreach (MonoBehaviour b in behaviours)
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "LateUpdate");
			foreach (Object o in destroyQueue.ToArray()) o.DestroyNow();
			destroyQueue.Clear();
			time += deltaTime;
			Input.down.Clear();
			Input.mouseDown = false;
			for (int i = 0; i < Input.touches.Count; i++) Input.touches[i] = new Touch { position = Input.touches[i].position, phase = TouchPhase.Stationary };
		}

		// Removes every object, loaded scene and input, so that the next scene starts afresh.
		public static void Clear()
		{
			foreach (GameObject o in objects.ToArray()) if (o.transform.parent == null) o.DestroyNow();
			destroyQueue.Clear();
			loadedScenes.Clear();
			pendingScenes.Clear();
			Input.held.Clear();
			Input.down.Clear();
			Input.touches.Clear();
			Input.mouseHeld = Input.mouseDown = false;
		}

		internal static void Call(MonoBehaviour target, string name)
		{
			string key = target.GetType().FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) methods[key] = m = Method(target.GetType(), name, 0);
			if (m != null) m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		// Calls the method of that name on each MonoBehaviour of the object, private ones included.
		internal static void Send(GameObject target, string name, object[] args)
		{
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo m = Method(b.GetType(), name, args.Length);
				if (m != null) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}

		static MethodInfo Method(Type type, string name, int parameters)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters) return m;
			return null;
		}
	}
}
