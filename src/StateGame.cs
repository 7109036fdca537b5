/*
 * Runs the in-game state of the main flow. Init finds the Missions, Pause and Death panels under
 * the top menu canvas, hands the mission rows and the battery label to MissionUtil and ScoreUtil,
 * and resumes play. Button messages reach OnGlobalClick, where the dead flag, set through
 * ShowDeath by PlayerController, decides which of pause, resume, revive and restart apply.
 * IsFinished is always false, so the state only ends when "Back" replaces it with the main menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Runner;

/// <summary>
/// The run: its panels (missions, pause, death) and buttons, and the end of each teleport.
/// </summary>
public class StateGame : IState
{
	private GameObject missions, pause, death;
	/// <summary>
	/// Set by ShowDeath and cleared by Revive or Restart; while true, Pause and Resume are ignored.
	/// </summary>
	private bool dead;

	public void Init (MonoBehaviour mb)
	{
		Transform canvas = Game.UniqueInstance.Refs.TopMenuRoot.transform.Find ("Canvas");
		missions = canvas.Find ("Missions").gameObject;
		pause = canvas.Find ("Pause").gameObject;
		death = canvas.Find ("Death").gameObject;
		MissionUtil.gameLevel = missions.transform.Find ("Level").GetComponent<Text> ();
		// Fills both mission arrays from children named Mission0, Mission1 and so on, one per slot
		// of MissionUtil.gameMisions.
		for (int i = 0; i < MissionUtil.gameMisions.Length; i++) {
			MissionUtil.gameMisions [i] = missions.transform.Find ("Mission" + i).gameObject;
			MissionUtil.pauseMissions [i] = pause.transform.Find ("Mission" + i).gameObject;
		}
		ScoreUtil.batteriesText = canvas.Find ("Batteries").GetComponent<Text> ();
		MissionManager.Instance.UpdateTexts ();
		GameplayManager.Instance.arrow.Show ();
		GameplayManager.Instance.Resume ();
	}

	// A finished teleport (still GoToNewPlanet, the vortex off again) runs the game on.
	public void Update ()
	{
		GameplayManager gm = GameplayManager.Instance;
		if (gm.getState () == GameplayManager.State.GoToNewPlanet && !Camera.main.GetComponent<Vortex> ().enabled) {
			AnimationUtil.Hide (missions);
			gm.Resume ();
		}
	}

	public bool IsFinished ()
	{
		return false;
	}

	public void Exit ()
	{
		AnimationUtil.Hide (pause);
	}

	public void OnGlobalClick (string msg)
	{
		GameplayManager gm = GameplayManager.Instance;
		GameSettings settings = Game.UniqueInstance.GameSettings;
		if (msg == "Back") {
			Game.UniqueInstance.MainLogicFlow.State = new StateMainMenu ();
		} else if (msg == "Pause" && !dead) {
			gm.Pause ();
			MissionManager.Instance.UpdateTexts ();
			AnimationUtil.Show (pause);
		} else if (msg == "Resume" && !dead) {
			AnimationUtil.Hide (pause);
			gm.Resume ();
		} else if (msg == "Revive" && dead && settings.Coins >= GameSettings.PricePerContinue) {
			settings.AddCoins (-(int)GameSettings.PricePerContinue);
			gm.runData.revivesUsed++;
			settings.usedRevive++;
			dead = false;
			AnimationUtil.Hide (death);
			gm.ClearScreen ();
			gm.Resume ();
		} else if (msg == "Restart" && dead) {
			dead = false;
			AnimationUtil.Hide (death);
			gm.Restart ();
			gm.Resume ();
		}
	}

	// Pays each completed mission's reward once, whatever its level, when there are missions to show,
	// then shows them.
	public void ShowMissions ()
	{
		GameplayManager gm = GameplayManager.Instance;
		if (gm.missionsToShow) {
			foreach (Mission m in MissionManager.Instance.levels.SelectMany (l => l.missionList)) {
				if (m.completed && m.reward > 0) {
					Game.UniqueInstance.GameSettings.AddCoins (m.reward);
					// Zeroing the reward keeps the same mission from paying again on a later
					// ShowMissions.
					m.reward = 0;
				}
			}
			gm.missionsToShow = false;
		}
		MissionManager.Instance.UpdateTexts ();
		AnimationUtil.Show (missions);
	}

	public void ShowDeath ()
	{
		dead = true;
		AnimationUtil.Show (death);
	}
}
