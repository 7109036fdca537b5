/*
 * Base class for pickups driven by a state value. SetState stores the state and then calls the
 * OnStateStarted hook for subclasses. StateUpdate does nothing while gameplay is paused and uses
 * the gameplay manager's deltaTime. In MoveToTarget it eases the object toward a stored target.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {

    public static float moveToTargetSpeed = 10.0f;

	public enum CollectableState {
		Falling,
		Bouncing,
		Disappearing,
		Collecting,
		MoveToTarget,
		OnGround,
		Idle
	}

    private GameObject moveTarget;
	protected CollectableState state;

    public virtual void MoveToTarget(GameObject target) {
        // The target is stored before the state switch, so the hook and the first update can
        // already use it.
        moveTarget = target;
        SetState(CollectableState.MoveToTarget);
    }

	public virtual void SetState(CollectableState newState) {
		state = newState;
		OnStateStarted (state);
	}

	public virtual void OnStateStarted(CollectableState newState) {
	
	}

	public virtual void StateUpdate(CollectableState state) {
		if (GameplayManager.Instance.state == GameplayManager.State.Paused) { return; }

		float deltaTime = GameplayManager.Instance.deltaTime;

        if (state == CollectableState.MoveToTarget) {
            Vector3 newPos = transform.position;
            // Each frame covers a fraction 10 * deltaTime of the remaining gap, e.g. 20% at 0.02
            // s, so the object slows as it nears; at 0.1 s or more it snaps.
            newPos = Vector3.Lerp(transform.position, moveTarget.transform.position, moveToTargetSpeed * deltaTime);
            this.transform.position = newPos;
        }
	}

	public virtual void StateUpdate() {
		StateUpdate (state);
	}
}
