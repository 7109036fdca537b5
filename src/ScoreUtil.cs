/*
 * Holds the battery label, set by StateGame.Init and rewritten by PlayerController.
 */
using UnityEngine.UI;

public class ScoreUtil
{
	public static Text batteriesText;
}
