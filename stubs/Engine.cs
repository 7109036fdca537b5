// Stand-in for the engine's object model: objects, components, the hierarchy and the messages the
// engine sends. It renders nothing; it is written from the game's callers, not from the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// A destroyed object compares equal to null, as the game's null checks expect.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static Object Instantiate(Object original) { return GameObject.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)GameObject.Clone(original); }

		// Destroy takes effect at the end of the frame, DestroyImmediate at once.
		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go) go.dying = true;
			Host.destroyQueue.Add(obj);
		}
		public static void DestroyImmediate(Object obj) { if (obj != null) obj.DestroyNow(); }
		internal virtual void DestroyNow() { destroyed = true; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, dying;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool Dying { get { return dying || (transform.parent != null && transform.parent.gameObject.Dying); } }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Activate();
		}

		// Awake (once) and the other start-of-life work of every component below an object that has
		// just become active.
		internal void Activate()
		{
			foreach (Component c in components.ToArray()) c.Activated();
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.active) child.gameObject.Activate();
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			// A UI object's RectTransform takes the place of its Transform; it is added first.
			if (type == typeof(RectTransform))
			{
				components.Remove(transform);
				transform = new RectTransform();
				Attach(transform);
				return transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy) c.Activated();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}
		// The object's own components, then those of its active children.
		void Collect<T>(List<T> found)
		{
			found.AddRange(components.OfType<T>());
			foreach (Transform child in transform.children)
				if (child.gameObject.active) child.gameObject.Collect(found);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { Host.Send(this, methodName, new object[0]); }
		public void SendMessage(string methodName, object value) { Host.Send(this, methodName, new[] { value }); }

		// Only active objects that are not being destroyed are found.
		public static GameObject Find(string name)
		{
			// Objects marked by Destroy are skipped at once, unlike Unity, where they stay
			// findable until destruction at the end of the frame; a name containing '/' is also
			// not treated as a path here.
			return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && !o.Dying);
		}

		internal override void DestroyNow()
		{
			destroyed = true;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components) c.destroyed = true;
			if (transform.parent != null) transform.parent.children.Remove(transform);
			Host.objects.Remove(this);
		}

		// Copies the whole hierarchy with its components and their public fields; references into
		// the copied hierarchy point at the copies.
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, null, map);
			// The copy takes the source's local position, rotation and scale as its root values,
			// unlike Unity, which gives the clone the original's world position and rotation; for
			// a template under a moved parent these differ.
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (!(pair.Key is Component)) continue;
				// Only public instance fields are copied; private serialized fields keep their
				// defaults and plain class instances are shared by reference, unlike Unity, which
				// copies every serialized field by value.
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			}
			copy.name = source.name + "(Clone)";
			if (copy.activeInHierarchy) copy.Activate();
			return map[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { active = source.active };
			if (source.transform is RectTransform) copy.AddComponent(typeof(RectTransform));
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(n);
				map[c] = n;
			}
			copy.transform.parentT = parent;
			if (parent != null) parent.children.Add(copy.transform);
			foreach (Transform child in source.transform.children) Copy(child.gameObject, copy.transform, map);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (value is Object o && map.TryGetValue(o, out mapped)) return mapped;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object e in list) copy.Add(Remap(e, map));
				return copy;
			}
			return value;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		internal virtual void Activated() { }
		internal override void DestroyNow()
		{
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal override void Activated()
		{
			if (awoken) return;
			awoken = true;
			Host.Call(this, "Awake");
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			bool was = gameObject.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = p == null ? scale : Vector3.Unscale(scale, p.lossyScale);
			}
			if (!was && gameObject.activeInHierarchy) gameObject.Activate();
		}

		Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			return Vector3.Unscale(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

		// Finds by a path of names below this object, inactive children included.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
		public Transform GetChild(int index) { return children[index]; }
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public sealed class RectTransform : Transform { }

	/// <summary>
	/// Never acted on: AddComponent here adds only the type asked for, unlike Unity, which also
	/// adds the required component.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public sealed class HideInInspector : Attribute { }
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		public static string persistentDataPath { get { return Host.dataFolder; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}

	public static class Resources
	{
		// Reads Resources/<name>.bytes beside the running program.
		public static Object Load(string path)
		{
			// Only a .bytes file is looked for and only a TextAsset results, unlike Unity, which
			// loads any asset type built from a Resources folder.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".bytes");
			return File.Exists(file) ? new TextAsset { name = path, bytes = File.ReadAllBytes(file) } : null;
		}
	}
}
