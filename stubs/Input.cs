// Stand-in for the engine's input devices and frame clock; the host presses keys, touches and the
// mouse through Host, and sets the frame time.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { A, C, Y, Space, Escape, LeftArrow, RightArrow }

	public enum TouchPhase { Began, Moved, Stationary }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static bool mouseHeld, mouseDown;

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static Vector3 mousePosition { get; internal set; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}
}
