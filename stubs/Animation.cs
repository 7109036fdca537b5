// Stand-in for the engine's legacy animation: clips of eased curves on localPosition, played each
// frame after Update, whose events are sent by name to the object's MonoBehaviours.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class AnimationCurve
	{
		float t0, v0, t1, v1;

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve { t0 = timeStart, v0 = valueStart, t1 = timeEnd, v1 = valueEnd };
		}
		internal float length { get { return t1; } }
		internal float Evaluate(float t)
		{
			float s = Math.Clamp((t - t0) / (t1 - t0), 0f, 1f);
			return v0 + (v1 - v0) * s * s * (3f - 2f * s);
		}
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter = "";
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		public bool legacy;
		internal readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		/// <summary>
		/// relativePath and type are ignored and curves are keyed by property name alone, unlike
		/// Unity, which binds each curve to the object at that path and that component type.
		/// </summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { curves[propertyName] = curve; }
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
		internal float length { get { return curves.Values.Select(c => c.length).DefaultIfEmpty(0f).Max(); } }
	}

	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		string playing;
		float time;

		public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
		public void RemoveClip(string clipName)
		{
			clips.Remove(clipName);
			if (playing == clipName) playing = null;
		}
		public bool IsPlaying(string clipName) { return playing != null && playing == clipName; }
		public bool Play(string clipName)
		{
			playing = clipName;
			time = 0f;
			Sample();
			// Always true here; Unity returns false when no clip has that name.
			return true;
		}
		public void Sample()
		{
			if (playing == null) return;
			Vector3 p = transform.localPosition;
			foreach (KeyValuePair<string, AnimationCurve> c in clips[playing].curves)
			{
				float v = c.Value.Evaluate(time);
				if (c.Key == "localPosition.x") p.x = v;
				else if (c.Key == "localPosition.y") p.y = v;
				else if (c.Key == "localPosition.z") p.z = v;
			}
			transform.localPosition = p;
		}

		internal void Step(float deltaTime)
		{
			if (playing == null) return;
			AnimationClip clip = clips[playing];
			float previous = time;
			time = Math.Min(time + deltaTime, clip.length);
			Sample();
			if (time >= clip.length) playing = null;
			foreach (AnimationEvent e in clip.events.ToArray())
				if (e.time > previous && e.time <= time)
					Host.Send(gameObject, e.functionName, new object[] { e.objectReferenceParameter ?? (object)e.stringParameter });
		}
	}
}
