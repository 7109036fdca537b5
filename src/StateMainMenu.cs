using System.Collections.Generic;
using UnityEngine;
using Stores;

/// <summary>
/// The main menu: a run that exists is paused while it shows, and "Play" leaves it.
/// </summary>
public class StateMainMenu : IState
{
	private GameObject menu;
	private bool finished;

	public void Init (MonoBehaviour mb)
	{
		if (GameplayManager.Instance != null) {
			GameplayManager.Instance.Pause ();
		}
		menu = Game.UniqueInstance.Refs.TopMenuRoot.transform.Find ("Canvas/MainMenu").gameObject;
		StoreUtil.shopExclamationMarks = new List<GameObject> { menu.transform.Find ("Shop/Exclamation").gameObject };
		AnimationUtil.Show (menu);
	}

	public void Update ()
	{
	}

	public bool IsFinished ()
	{
		return finished;
	}

	public void Exit ()
	{
	}

	public void OnGlobalClick (string msg)
	{
		if (msg == "Play") {
			AnimationUtil.Hide (menu);
			finished = true;
		}
	}
}
