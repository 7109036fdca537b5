/*
 * Button handlers for the debug screen. Back replaces whatever state the main state machine is
 * running with a new StateMainMenu. The Facebook handler only logs, and the other handlers do
 * nothing.
 */
using UnityEngine;
using Runner;
using UnityEngine.SceneManagement;

public class GameDebug : MonoBehaviour
{
	private Game game;

	// Use this for initialization
	void Start ()
	{
		game = Game.UniqueInstance;
		UpdateFacebookButton ();
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void BackClicked ()
	{
		Logger.Log (Logger.Level.INFO, "Back clicked.");
		Game.UniqueInstance.MainLogicFlow.State = new StateMainMenu ();
	}

	public void PayingPlayerClicked ()
	{
	}

	public void FacebookLoginClicked ()
	{
		Logger.Log (Logger.Level.INFO, "FacebookLoginClicked ()");
	}

	private void UpdateFacebookButton ()
	{
	}
}
