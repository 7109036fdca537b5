using UnityEngine;

/// <summary>
/// One step of the main logic flow, driven by StateMachine.
/// </summary>
public interface IState
{
	void Init (MonoBehaviour mb);

	void Update ();

	bool IsFinished ();

	void Exit ();

	void OnGlobalClick (string msg);
}
