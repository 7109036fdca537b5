/*
 * Handles UI and animation-event callbacks on a GameObject. It plays the click sound through the
 * scene's SoundPlayer and forwards OnClick messages and Disable requests, but only while the main
 * state machine has a current state.
 */
using UnityEngine;
using Runner;

public class ButtonClickForwarder : MonoBehaviour
{
	private SoundPlayer soundPlayer;

	// Use this for initialization
	void Start ()
	{
		soundPlayer = GameObject.Find ("SoundPlayer").GetComponent<SoundPlayer> ();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void PlayClickSound ()
	{
		// Looked up again here in case Start has not run yet.
		if(soundPlayer == null) {
			soundPlayer = GameObject.Find ("SoundPlayer").GetComponent<SoundPlayer> ();
		}
		soundPlayer.PlaySound(soundPlayer.buttonClick);
	}

	public void OnClick(string msg) {
		if(Game.UniqueInstance.MainLogicFlow.State != null) {
			Game.UniqueInstance.MainLogicFlow.State.OnGlobalClick(msg);
		}
	}

	public void Disable(UnityEngine.Object obj) {
		if(Game.UniqueInstance.MainLogicFlow.State != null) {
			(obj as GameObject).SetActive(false);
		}
	}
}
