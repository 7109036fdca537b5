/*
 * A collectable whose per-frame update runs the base state update on its stored state.
 */
using UnityEngine;

public class BatteryController : Collectable {

	void Start () {
	
	}
	
	void Update () {
		StateUpdate ();
	}
}
