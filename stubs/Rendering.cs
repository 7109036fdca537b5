// Stand-in for the engine's camera, renderers, lights and particles. Nothing is drawn: renderers keep
// their values and bounds, and the orthographic camera converts between world and screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The first camera of an active object.
		public static Camera main
		{
			// Any camera on an active object counts, even a disabled or untagged one, unlike
			// Unity, where main is the first enabled camera tagged MainCamera.
			get { return Host.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Only the camera's position is used, here and in ScreenToWorldPoint, and its rotation
			// is ignored, unlike Unity, which maps through the camera's full transform.
			return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (s.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect, c.y + (s.y / pixelHeight - 0.5f) * 2f * orthographicSize, c.z + s.z);
		}
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Texture GetTexture(string name) { return name == "_MainTex" ? mainTexture : null; }
	}

	public sealed class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetVector(string name, Vector4 value) { values[name] = value; }
		public void SetColor(string name, Color value) { values[name] = value; }
		public void SetTexture(string name, Texture value) { values[name] = value; }
	}

	public sealed class Sprite : Object
	{
		public Rect rect;
		public float pixelsPerUnit = 100f;
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv;
		public int[] triangles;
		public Vector3[] normals;
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		internal readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

		// Centred on the object, sized by what it draws.
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(Size(), transform.lossyScale)); } }
		internal virtual Vector3 Size() { return Vector3.zero; }

		public void GetPropertyBlock(MaterialPropertyBlock properties)
		{
			properties.values.Clear();
			foreach (KeyValuePair<string, object> v in block.values) properties.values[v.Key] = v.Value;
		}
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			block.values.Clear();
			foreach (KeyValuePair<string, object> v in properties.values) block.values[v.Key] = v.Value;
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
		internal override Vector3 Size() { return sprite == null ? Vector3.zero : (Vector3)(sprite.rect.size / sprite.pixelsPerUnit); }
	}

	public sealed class MeshRenderer : Renderer
	{
		internal override Vector3 Size()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null || filter.mesh == null || filter.mesh.vertices.Length == 0) return Vector3.zero;
			Vector3[] v = filter.mesh.vertices;
			return new Vector3(v.Max(p => p.x) - v.Min(p => p.x), v.Max(p => p.y) - v.Min(p => p.y), v.Max(p => p.z) - v.Min(p => p.z));
		}
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
	}

	// Plays whenever its object becomes active and stays alive for its duration.
	public sealed class ParticleSystem : Component
	{
		public float duration = 1f;
		public Color startColor = Color.white;
		float playedAt;
		internal override void Activated() { playedAt = Host.time; }
		public bool IsAlive() { return Host.time - playedAt < duration; }
	}
}
