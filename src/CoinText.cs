using UnityEngine;
using UnityEngine.UI;
using Stores;

/// <summary>
/// A coin label beside a Text; GoTo counts the shown number to a new value over some seconds.
/// </summary>
[RequireComponent(typeof(Text))]
public class CoinText : MonoBehaviour
{
	float from, to, duration, elapsed;

	void Awake ()
	{
		StoreUtil.coinTexts.Add (this);
	}

	public void GoTo (int value, float seconds)
	{
		int shown;
		int.TryParse (GetComponent<Text> ().text, out shown);
		from = shown;
		to = value;
		duration = seconds;
		elapsed = 0f;
	}

	void Update ()
	{
		if (elapsed >= duration) {
			return;
		}
		elapsed = Mathf.Min (elapsed + Time.deltaTime, duration);
		GetComponent<Text> ().text = ((int)(from + (to - from) * elapsed / duration)).ToString ();
	}
}
