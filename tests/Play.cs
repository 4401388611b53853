using System;
using System.IO;
using System.Linq;
using EngineStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Plays the example's scenes as a player does: start the program, click by label, let time run, read the screen.</summary>
public static class Play
{
	/// <summary>A first start on a machine that has never run the game.</summary>
	public static void NewMachine()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
		Start();
	}

	/// <summary>Starts the program again on the same machine: the save file and settings stay.</summary>
	public static void Start()
	{
		Engine.Reset();
		UnityEngine.Random.InitState(7);
		Scenes.Register();
		SceneManager.LoadScene("main_menu");
		Wait();
	}

	/// <summary>Lets game time run until the screen is still; no script may have thrown.</summary>
	public static void Wait()
	{
		ConsoleView.RunUntilStill();
		Assert.Empty(Engine.Errors);
	}

	public static Button Button(string label) =>
		ConsoleView.Buttons().FirstOrDefault(b => ConsoleView.Label(b).Contains(label))
		?? throw new Xunit.Sdk.XunitException("No button \"" + label + "\" on the screen:\n" + Screen);

	public static void Click(string label)
	{
		Assert.True(ConsoleView.Click(Button(label)), "\"" + label + "\" can't be clicked");
		Wait();
	}

	/// <summary>Clicks, and fails instead of hanging when the game doesn't come back within ten seconds.</summary>
	public static void ClickInTime(string label) =>
		Assert.True(System.Threading.Tasks.Task.Run(() => Click(label)).Wait(TimeSpan.FromSeconds(10)), "\"" + label + "\" hangs the game");

	/// <summary>Clicks a button twice a moment apart, as the console does for "n n", then lets time run.</summary>
	public static void ClickTwice(string label)
	{
		Button button = Button(label);
		Assert.True(ConsoleView.Click(button), "\"" + label + "\" can't be clicked");
		for (float t = 0; t < ConsoleView.ClickGap; t += Engine.FrameTime) Engine.Frame();
		Assert.True(ConsoleView.Click(button), "\"" + label + "\" can't be clicked a second time");
		Wait();
	}

	/// <summary>Starts a new game from the menu on a new machine, after the two letters, with a chosen difficulty.</summary>
	public static void NewGame()
	{
		NewMachine();
		Click("Put the letter away");
		Click("Put the letter away");
		Click("I am a Mage");
		Click("Start the adventure!");
	}

	public static string Screen => ConsoleView.Screen();

	public static string Scene => Engine.ActiveScene;

	public static DataController Data => GameObject.FindWithTag("DataController").GetComponent<DataController>();
}
