/*
 * Drives the game through GameTest's helpers, which advance simulated seconds and run scripted
 * commands such as "key Escape", "click Pause" or "press GameDebug BackClicked". After each step
 * it checks the current state type, the GameplayManager state, which UI panels are active and what
 * was written to the captured output. The tests cover the main menu and saved coins at start,
 * moving between the menu and a run, and the order in which StateMachine calls states and its
 * notifier. They also cover loading the master scene only once, panel slides, and pausing a run,
 * including in the middle of a planet change.
 */
using System.Collections.Generic;
using System.Linq;
using Runner;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FlowTests : GameTest
{
	[Fact]
	public void StartLoadsTheSettingsAndShowsTheMainMenu()
	{
		Assert.IsType<StateMainMenu>(State);
		Assert.Equal(50, Settings.Coins);
		Assert.Equal("50", Text("Coins"));
		Assert.True(Ui("MainMenu").gameObject.activeSelf);
		Assert.Equal(GameplayManager.State.Paused, Gm.getState());

		// The first save runs with INFO logging off and must print nothing; the second, with INFO
		// back on, must print the line, so the pair shows that the level set through LogLevels
		// decides whether SaveData logs. The absence check has to come before the second save,
		// since the output only grows.
		Game.UniqueInstance.LogLevels.Set((int)Logger.Level.INFO, false);
		Settings.SaveData();
		Game.UniqueInstance.LogLevels.Set((int)Logger.Level.INFO, true);
		Assert.DoesNotContain("[INFO] SaveData", output.ToString());
		Settings.SaveData();
		Assert.Contains("[INFO] SaveData", output.ToString());
	}

	[Fact]
	public void PlayStartsTheRunAndBackReturnsToTheMenu()
	{
		Play();
		Assert.IsType<StateGame>(State);
		Assert.Equal(GameplayManager.State.Running, Gm.getState());
		// The menu is checked only after 0.3 s, so it need not be gone in the same frame in which
		// Play starts the run.
		Seconds(0.3f);
		Assert.False(Ui("MainMenu").gameObject.activeSelf);

		Run("key Escape");
		Assert.IsType<StateMainMenu>(State);
		Assert.Equal(GameplayManager.State.Paused, Gm.getState());
		Play();
		Assert.Equal(GameplayManager.State.Running, Gm.getState());

		Run("press GameDebug BackClicked");
		Assert.IsType<StateMainMenu>(State);
		Run("press GameDebug FacebookLoginClicked");
		Assert.Contains("FacebookLoginClicked ()", output.ToString());
	}

	/// <summary>
	/// Serves both as the states and as the notifier, writing each call into one shared log so the
	/// test can check their order; a missing state prints as an empty name, as in "changed &gt;a"
	/// and "changed b&gt;".
	/// </summary>
	class Recorder : IState, INotifyState
	{
		public List<string> log;
		public string name;
		public bool finished;
		public void Init(MonoBehaviour mb) { log.Add(name + ".Init"); }
		public void Update() { log.Add(name + ".Update"); }
		public bool IsFinished() { return finished; }
		public void Exit() { log.Add(name + ".Exit"); }
		public void OnGlobalClick(string msg) { }
		public void StateChanged(IState prev, IState next) { log.Add("changed " + (prev as Recorder)?.name + ">" + (next as Recorder)?.name); }
		public void StateFinished(IState state) { log.Add("finished " + ((Recorder)state).name); }
	}

	[Fact]
	public void StateMachineExitsNotifiesThenInitsAndClearsAFinishedState()
	{
		List<string> log = new List<string>();
		Recorder a = new Recorder { log = log, name = "a" }, b = new Recorder { log = log, name = "b" };
		StateMachine machine = new StateMachine(Gm);
		machine.RegisterStateNotifier(new Recorder { log = log });
		machine.State = a;
		machine.State = b;
		machine.Update();
		b.finished = true;
		// The expected log traces it: setting a notifies and then inits; setting b exits a first;
		// the first Update runs b; once b reports finished, the next Update exits it without
		// updating it, notifies the change to no state, reports b finished and leaves State null.
		machine.Update();
		Assert.Null(machine.State);
		Assert.Equal(new[] { "changed >a", "a.Init", "a.Exit", "changed a>b", "b.Init", "b.Update", "b.Exit", "changed b>", "finished b" }, log);
	}

	[Fact]
	public void TheMasterSceneIsLoadedOnce()
	{
		Assert.True(SceneManager.GetSceneByName("Master").isLoaded);
		// A second CheckForMasterScene, while Master is already loaded, must not build another
		// MasterController over the next three frames.
		new GameObject("second check").AddComponent<CheckForMasterScene>();
		Program.Frames(3);
		Assert.Single(Host.objects, o => o.GetComponent<MasterController>() != null);
	}

	[Fact]
	public void SlidesSendTheirEventsToTheState()
	{
		// A screen-space canvas sits at the centre of the screen; slides move in its own space.
		GameObject.Find("Canvas").transform.position = new Vector3(540, 960, 0);
		GameObject death = Ui("Death").gameObject;
		AnimationUtil.Show(death, "Play");
		Assert.True(death.activeSelf);
		Seconds(0.1f);
		// Mid-slide at 0.1 s the panel lies between its rest position and the screen height of
		// 1920, and x stays 0 because it moves only vertically.
		Assert.InRange(death.transform.localPosition.y, 1f, 1919f);
		Assert.Equal(0f, death.transform.localPosition.x);
		Seconds(0.15f);
		// By 0.25 s in all, the slide has ended at its rest position, and the state is still
		// StateGame.
		Assert.Equal(0f, death.transform.localPosition.y);
		Assert.IsType<StateGame>(State);

		AnimationUtil.Hide(death);
		Seconds(0.1f);
		Assert.Equal(0f, death.transform.localPosition.x);
		Seconds(0.15f);
		Assert.False(death.activeSelf);
		// Hiding slides it back out to y 1920 and deactivates it once done.
		Assert.Equal(1920f, death.transform.localPosition.y);

		death.SetActive(true);
		AnimationUtil.AddTranslateAnimation(death, Vector3.zero, new Vector3(100, 0, 0), 1f);
		Seconds(0.5f);
		// Half of the one-second move from 0 to 100 has passed, so x is 50, compared to one
		// decimal place.
		Assert.Equal(50f, death.transform.localPosition.x, 1);
		// A click on "Nothing" must still play the button click sound.
		Run("click Nothing");
		Assert.Contains("Sound: button_click", output.ToString());
	}

	[Fact]
	public void PauseFreezesTheRunAndATeleportRunsOnAfterResume()
	{
		Play();
		NoObstacles();
		Seconds(2.1f);
		Run("click Pause");
		Assert.Equal(GameplayManager.State.Paused, Gm.getState());
		Assert.True(Ui("Pause").gameObject.activeSelf);
		Assert.Equal(MissionManager.Instance.getCurrentLevel().missionList[0].text, Text("Pause/Mission0/Text"));
		Seconds(2);
		// 2.1 s of running followed by 2 s paused reads as "00:02", so the paused seconds are not
		// counted by the timer.
		Assert.Equal("00:02", Timer);
		Run("click Resume", "wait 1");
		Assert.Equal(GameplayManager.State.Running, Gm.getState());

		Run("key Space");
		Seconds(1);
		Run("click Pause");
		Seconds(5);
		// After Space, the run is paused 1 s later and the radius stays 12 through 5 paused
		// seconds; on resume the state is GoToNewPlanet, and 3.1 s later the radius is 13 and the
		// run is Running again, so the planet change waits out the pause and then finishes.
		Assert.Equal(12, Planet.radius);
		Run("click Resume");
		Assert.Equal(GameplayManager.State.GoToNewPlanet, Gm.getState());
		Seconds(3.1f);
		Assert.Equal(13, Planet.radius);
		Assert.Equal(GameplayManager.State.Running, Gm.getState());

		// Going from pause back to the menu and into Play again must leave a running game with the
		// Pause panel closed.
		Run("click Pause", "wait 10", "click Back", "wait 10", "click Play", "wait 10");
		Assert.Equal(GameplayManager.State.Running, Gm.getState());
		Assert.False(Ui("Pause").gameObject.activeSelf);
	}
}
