/*
 * Slides a GameObject's local position along eased curves by building a new legacy AnimationClip
 * on each call and playing it under the fixed name "AnimationDemo" on the object's Animation
 * component, which is added when missing. Each clip carries an OnClick animation event with the
 * caller's message, so Unity calls OnClick(string) on the object's components when the move ends.
 * Hide also schedules a Disable event that carries the object itself. All three methods share one
 * clip name, so a slide started while another is running replaces that clip instead of adding a
 * second one.
 */
using UnityEngine;
using Stores;

public class AnimationUtil
{
	public AnimationUtil ()
	{
	}

	/// <summary>
	/// Default slide duration in seconds. Hide and Show always use it, and AddTranslateAnimation
	/// uses it only when no clipLength is passed.
	/// </summary>
	private const float animLength = 0.2f;

	/// <summary>
	/// Slides go to local (0, Screen.height, 0), then sends eventMessage to OnClick and passes go
	/// to Disable. The curves start from the local position, so the slide begins in place.
	/// </summary>
	public static void Hide (GameObject go, string eventMessage = "Parametric Function Finished")
	{
		Vector3 curPos = go.transform.localPosition;
		// Screen.height is in pixels and is used here as a local Y offset. At a height of 1080, an
		// object at local (0, 0, 0) ends at (0, 1080, 0).
		Vector3 targetPos = new Vector3 (0, Screen.height, 0);
		AnimationCurve curveX = null;
		AnimationCurve curveY = null;
		AnimationCurve curveZ = null;
		AnimationClip _animationClip = null;
		// Anfang
		curveX = AnimationCurve.EaseInOut (0f, curPos.x, animLength, targetPos.x);
		curveY = AnimationCurve.EaseInOut (0f, curPos.y, animLength, targetPos.y);
		curveZ = AnimationCurve.EaseInOut (0f, curPos.z, animLength, targetPos.z);
		_animationClip = new AnimationClip ();
		_animationClip.legacy = true;
		_animationClip.SetCurve (string.Empty, typeof(Transform), "localPosition.x", curveX);
		_animationClip.SetCurve (string.Empty, typeof(Transform), "localPosition.y", curveY);
		_animationClip.SetCurve (string.Empty, typeof(Transform), "localPosition.z", curveZ);

		AnimationEvent eventAnimEnd = new AnimationEvent ();
		// This fires at 0.19 s, before the Disable event at 0.2 s, so OnClick is delivered before
		// Disable deactivates the object.
		eventAnimEnd.time = animLength - 0.01f;
		eventAnimEnd.stringParameter = eventMessage;
		eventAnimEnd.functionName = "OnClick";
		_animationClip.AddEvent (eventAnimEnd);

		AnimationEvent eventAnimDisableGUI = new AnimationEvent ();
		eventAnimDisableGUI.time = animLength;
		// Disable receives go itself as its UnityEngine.Object argument.
		// ButtonClickForwarder.Disable casts it back to GameObject and deactivates it.
		eventAnimDisableGUI.objectReferenceParameter = go;
		eventAnimDisableGUI.functionName = "Disable";
		_animationClip.AddEvent (eventAnimDisableGUI);
		
		// Legacy clips need an Animation component on go to play. One is added the first time go
		// is animated and reused after that.
		if (go.GetComponent<Animation> () == null) {
			go.AddComponent<Animation> ();
		}
		// Only a slide that is still running is cleared here. Sample writes that clip's current
		// pose into the transform before RemoveClip drops the clip.
		if (go.GetComponent<Animation> ().IsPlaying ("AnimationDemo")) {
			// Damit es nie doppelt liegt wird es sofort nach dem letzten Positionen entfernt
			go.GetComponent<Animation> ().Sample ();
			go.GetComponent<Animation> ().RemoveClip ("AnimationDemo");
		}
		// The new clip is registered under the shared name and played at once from time 0.
		go.GetComponent<Animation> ().AddClip (_animationClip, "AnimationDemo");
		go.GetComponent<Animation> ().Play ("AnimationDemo");
	}

	/// <summary>
	/// Slides go back to local (0, 0, 0) from wherever it is and sends eventMessage to OnClick at
	/// the end. Unlike Hide, it sends no Disable event.
	/// </summary>
	public static void Show (GameObject go, string eventMessage = "Parametric Function Finished")
	{
		// Activates go first, because an inactive object does not play animations. This undoes the
		// deactivation done by Hide's Disable event.
		go.SetActive (true);
		Vector3 curPos = go.transform.localPosition;
		Vector3 targetPos = Vector3.zero;
		AnimationCurve curveX = null;
		AnimationCurve curveY = null;
		AnimationCurve curveZ = null;
		AnimationClip _animationClip = null;
		// Anfang
		curveX = AnimationCurve.EaseInOut (0f, curPos.x, animLength, targetPos.x);
		curveY = AnimationCurve.EaseInOut (0f, curPos.y, animLength, targetPos.y);
		curveZ = AnimationCurve.EaseInOut (0f, curPos.z, animLength, targetPos.z);
		_animationClip = new AnimationClip ();
		_animationClip.legacy = true;
		_animationClip.SetCurve (string.Empty, typeof(Transform), "localPosition.x", curveX);
		_animationClip.SetCurve (string.Empty, typeof(Transform), "localPosition.y", curveY);
		_animationClip.SetCurve (string.Empty, typeof(Transform), "localPosition.z", curveZ);
		
		AnimationEvent eventAnimEnd = new AnimationEvent ();
		// Here OnClick fires at the very end of the clip, since no later event needs to follow it.
		eventAnimEnd.time = animLength;
		eventAnimEnd.stringParameter = eventMessage;
		eventAnimEnd.functionName = "OnClick";
		_animationClip.AddEvent (eventAnimEnd);
		
		if (go.GetComponent<Animation> () == null) {
			go.AddComponent<Animation> ();
		}
		if (go.GetComponent<Animation> ().IsPlaying ("AnimationDemo")) {
			// Damit es nie doppelt liegt wird es sofort nach dem letzten
			// Positionen entfernt
			go.GetComponent<Animation> ().Sample ();
			go.GetComponent<Animation> ().RemoveClip ("AnimationDemo");
		}
		go.GetComponent<Animation> ().AddClip (_animationClip, "AnimationDemo");
		go.GetComponent<Animation> ().Play ("AnimationDemo");
	}

	/// <summary>
	/// Plays a slide from StartPos to EndPos over clipLength seconds instead of from the current
	/// position, so the object jumps to StartPos on the first sampled frame. It neither activates
	/// nor disables go, and OnClick fires at clipLength.
	/// </summary>
	public static void AddTranslateAnimation (GameObject go, Vector3 StartPos, Vector3 EndPos, float clipLength = animLength, string eventMessage = "Parametric Function Finished")
	{

		AnimationCurve curveX = null;
		AnimationCurve curveY = null;
		AnimationCurve curveZ = null;
		AnimationClip _animationClip = null;
		// Anfang
		curveX = AnimationCurve.EaseInOut (0f, StartPos.x, clipLength, EndPos.x);
		curveY = AnimationCurve.EaseInOut (0f, StartPos.y, clipLength, EndPos.y);
		curveZ = AnimationCurve.EaseInOut (0f, StartPos.z, clipLength, EndPos.z);
		_animationClip = new AnimationClip ();
		_animationClip.legacy = true;
		_animationClip.SetCurve (string.Empty, typeof(Transform), "localPosition.x", curveX);
		_animationClip.SetCurve (string.Empty, typeof(Transform), "localPosition.y", curveY);
		_animationClip.SetCurve (string.Empty, typeof(Transform), "localPosition.z", curveZ);

		AnimationEvent eventAnimEnd = new AnimationEvent ();
		eventAnimEnd.time = clipLength;
		eventAnimEnd.stringParameter = eventMessage;
		eventAnimEnd.functionName = "OnClick";
		_animationClip.AddEvent (eventAnimEnd);

		if (go.GetComponent<Animation> () == null) {
			go.AddComponent<Animation> ();
		}
		if (go.GetComponent<Animation> ().IsPlaying ("AnimationDemo")) {
			// Damit es nie doppelt liegt wird es sofort nach dem letzten
			// Positionen entfernt
			go.GetComponent<Animation> ().Sample ();
			go.GetComponent<Animation> ().RemoveClip ("AnimationDemo");
		}
		go.GetComponent<Animation> ().AddClip (_animationClip, "AnimationDemo");
		go.GetComponent<Animation> ().Play ("AnimationDemo");
	}
}
