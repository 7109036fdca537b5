using UnityEngine;

/// <summary>
/// Scene objects that the game looks up by name, found on first use.
/// </summary>
public class References
{
	private GameObject topMenuRoot;

	public GameObject TopMenuRoot {
		get {
			if (topMenuRoot == null) {
				topMenuRoot = GameObject.Find ("TopMenuRoot");
			}
			return topMenuRoot;
		}
	}
}
