using UnityEngine;
using Runner;

/// <summary>
/// The start of the game, in the Master scene: it loads the settings, creates the main logic flow
/// with the main menu, and runs the flow each frame. The game follows the main menu.
/// </summary>
public class MasterController : MonoBehaviour, INotifyState
{
	void Awake ()
	{
		Game game = Game.UniqueInstance;
		game.GameSettings = new GameSettings ();
		game.GameSettings.LoadData ();
		game.MainLogicFlow = new StateMachine (this);
		game.MainLogicFlow.RegisterStateNotifier (this);
		game.MainLogicFlow.State = new StateMainMenu ();
	}

	void Update ()
	{
		Game.UniqueInstance.MainLogicFlow.Update ();
	}

	public void StateChanged (IState prev, IState next)
	{
	}

	public void StateFinished (IState state)
	{
		if (state is StateMainMenu) {
			Game.UniqueInstance.MainLogicFlow.State = new StateGame ();
		}
	}
}
