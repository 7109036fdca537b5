/*
 * Runs one IState at a time for a host MonoBehaviour. Assigning State exits the old state,
 * notifies observers, then initializes the new one with the host. Update ticks the state until it
 * reports finished, then clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using Runner;

public class StateMachine
{
	IState currentState;
	MonoBehaviour mb;
	List<INotifyState> observers;

	public StateMachine (MonoBehaviour mb)
	{
		this.mb = mb;
		observers = new List<INotifyState> ();
	}

	void NotifyAllStateChanged (IState prev, IState next)
	{
		foreach (INotifyState observer in observers) {
			observer.StateChanged (prev, next);
		}
	}

	void NotifyAllStateFinished (IState state)
	{
		foreach (INotifyState observer in observers) {
			observer.StateFinished (state);
		}
	}

	public IState State {
		get {
			return currentState;
		}
		set {
			Debug.Log ("State change to " + value);

			// clean up old state
			if (currentState != null)
				currentState.Exit ();
			NotifyAllStateChanged (currentState, value);
			currentState = value;
			// load new state
			if (currentState != null)
				currentState.Init (mb);
		}
	}

	public void Update ()
	{
		// If there is no prev or next State, there is nothing to update.
		if (currentState == null)
			return;

		if (currentState != null && !currentState.IsFinished ()) {
			currentState.Update ();
		}

		// Checked again after Update so that a state finishing during its own Update is cleared in
		// the same frame. Observers get StateChanged(prev, null) before StateFinished(prev).
		if (currentState != null && currentState.IsFinished ()) {
			IState prevState = State;
			State = null;
			NotifyAllStateFinished (prevState);
		}
	}

	public void RegisterStateNotifier (INotifyState ins)
	{
		observers.Add (ins);
	}

	public void CleanUp ()
	{
		// Observers are cleared first, so the final State = null exits the state without notifying
		// anyone.
		observers.Clear ();
		State = null;
	}
}
