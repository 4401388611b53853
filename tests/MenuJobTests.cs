/*
 * Covers the menu scenes around the game: the opening letters, the changelog, scene buttons,
 * outside links, the flash, settings and their persistence across restarts, clearing progress, New
 * Game Plus, the premium store and the end of the trial. NewMenu reaches the main menu on a new
 * machine. Buy makes the next billing answer a payment before clicking. Printed captures console
 * output while an action runs. Shown joins wrapped label lines so multi-line labels match as plain
 * text.
 */
using System;
using System.IO;
using EngineStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuJobTests
{
	/// <summary>A new machine at the main menu, the letters read and the difficulty chosen.</summary>
	static void NewMenu()
	{
		Play.NewMachine();
		Play.Click("Put the letter away");
		Play.Click("Put the letter away");
		Play.Click("I am a Mage");
	}

	/// <summary>A purchase that the test itself makes the billing stand-in pay.</summary>
	static void Buy(string label)
	{
		Billing.AnswerPaid();
		Play.Click(label);
	}

	/// <summary>What the program prints to the console (addresses, billing answers) while it acts.</summary>
	static string Printed(Action act)
	{
		// The old writer is put back in finally, so a failing action cannot leave later output
		// going into this buffer.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { act(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	/// <summary>The screen with a button's label lines joined as in a text.</summary>
	static string Shown => Play.Screen.Replace("\n    ", "\n");

	[Fact]
	public void TheLettersShowOnTheFirstTwoVisitsOnly()
	{
		Play.NewMachine();
		Assert.Equal("1st_letter", Play.Scene);
		Assert.Contains("The old mill by the stream is yours now.", Play.Screen);
		Assert.DoesNotContain("Read the second letter", Play.Screen);
		Play.Click("Put the letter away");
		Assert.Equal("2nd_letter", Play.Scene);
		Play.Click("Put the letter away");
		Assert.Equal("main_menu", Play.Scene);
		Play.Click("I am a Mage");

		// After a restart the letters no longer open on their own, but the second letter can still
		// be read from the menu.
		Play.Start();
		Assert.Equal("main_menu", Play.Scene);
		Play.Click("Read the letters");
		Play.Click("Read the second letter");
		Assert.Contains("the guild hall pays for honest errands", Play.Screen);
		Play.Click("Put the letter away");
		Assert.Equal("main_menu", Play.Scene);
	}

	[Fact]
	public void TheChangelogOpensOncePerNewVersionAndTogglesOnClick()
	{
		NewMenu();
		Assert.DoesNotContain("What's new:", Play.Screen);
		Play.Click("What's new");
		Assert.Contains("What's new: letters", Play.Screen);
		Play.Click("What's new");
		Assert.DoesNotContain("What's new:", Play.Screen);

		string version = Application.version;
		// A new version string makes the changelog open at the next start only. The old version is
		// put back in finally because other tests share it.
		Application.version = "1.1";
		try
		{
			Play.Start();
			Assert.Contains("What's new:", Play.Screen);
			Play.Start();
			Assert.DoesNotContain("What's new:", Play.Screen);
		}
		finally { Application.version = version; }
	}

	[Fact]
	public void MenuButtonsLeadToEachSceneAndBack()
	{
		NewMenu();
		foreach ((string button, string scene) in new[] { ("Settings", "settings_menu"), ("Premium store", "premium_menu") })
		{
			Play.Click(button);
			Assert.Equal(scene, Play.Scene);
			Play.Click("Back to the menu");
			Assert.Equal("main_menu", Play.Scene);
		}
		Play.Click("Start the adventure!");
		Play.Click("Menu");
		Assert.Equal("main_menu", Play.Scene);
		Play.Click("Continue the adventure!");
		Assert.Equal("game_mode", Play.Scene);
	}

	[Fact]
	public void TheLinksPrintTheirAddressesAndQuitEndsTheProgram()
	{
		NewMenu();
		string[] printed = Printed(() =>
		{
			Play.Click("More from this developer");
			Play.Click("Rate this game");
			Play.Click("Subscribe to news");
		}).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(3, printed.Length);
		Assert.Matches(@"^\[open address\] https://[^ ]+/developer\?id=\w+$", printed[0]);
		Assert.Matches(@"^\[open address\] market://details\?id=[\w.]+$", printed[1]);
		Assert.StartsWith("[open address] mailto:news@studio.example?subject=Subscription%20to%20news%20from%20", printed[2]);
		Assert.Contains("&body=I%20want%20to%20get%3A%0A%0A-%20news%20about%20", printed[2]);
		// Spaces in the mail text must be percent-encoded, never written as plus signs.
		Assert.DoesNotContain("+", printed[2]);

		Play.Click("Quit");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void TheFlashShowsOnceALaunch()
	{
		NewMenu();
		// Resetting the engine, registering the scenes and loading the menu act as a fresh launch,
		// where the flash shows once. Coming back from settings in the same launch shows no flash.
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene("main_menu");
		Engine.Frame();
		Assert.Contains("* flash *", Play.Screen);
		Play.Wait();
		Assert.DoesNotContain("* flash *", Play.Screen);

		Play.Click("Settings");
		ConsoleView.Click(Play.Button("Back to the menu"));
		Engine.Frame();
		Assert.Equal("main_menu", Play.Scene);
		Assert.DoesNotContain("* flash *", Play.Screen);
	}

	[Fact]
	public void EverySettingChangesShowsItsLabelAndIsReadBackAfterARestart()
	{
		NewMenu();
		Play.Click("Premium store");
		Buy("Unlock the full game");
		Buy("Become a supporter");
		Buy("Remove the waiting times");
		Play.Click("Back to the menu");
		Play.Click("Settings");
		// Settings that ask to confirm take ClickTwice. Each value set here must read back under
		// the same label after Play.Start.
		Play.ClickTwice("Current difficulty level");
		Play.Click("+1");
		Play.ClickTwice("Waiting times");
		Assert.Contains("Current difficulty level:\nAscendant", Shown);
		Assert.Contains("Limited to 5", Shown);
		Assert.Contains("Waiting times:\nEnabled!", Shown);
		Play.Click("Show audio and visual settings");
		Play.ClickTwice("Change the font");
		Play.ClickTwice("The brief flash after every action:\nEnabled");
		Play.Click("+0.1s");
		// Each volume is clicked once, after which it reads 40%.
		foreach (string volume in new[] { "sounds volume", "Music volume", "Ambience volume" }) Play.Click(volume);
		Play.ClickTwice("Sounds:");
		Assert.Contains("The brief flash after every action:\nDisabled", Shown);
		Assert.Contains("The brief flash after every action:\n0.6s", Shown);
		Assert.Contains("Sounds volume:\n40%", Shown);
		Assert.Contains("Sounds: / Off!", Shown);
		Assert.Equal(1, Play.Data.currentFont);
		Play.ClickTwice("Supporter button colours");
		Assert.False(Play.Data.premiumButtonColors);

		Play.Start();
		Play.Click("Settings");
		Assert.Contains("Current difficulty level:\nAscendant", Shown);
		Assert.Contains("Limited to 5", Shown);
		Play.Click("Show audio and visual settings");
		foreach (string label in new[] { "action:\nDisabled", "action:\n0.6s", "sounds volume:\n40%", "Music volume:\n40%", "Ambience volume:\n40%", "Sounds: / Off!" })
			Assert.Contains(label, Shown);
		// After the restart the font switch's sample text uses the font picked before it.
		Assert.Equal("sans", Play.Button("Change the font").GetComponent<SwitchSettingsButton>().sampleText.font.name);
		Assert.Equal((false, false), (Play.Data.premiumButtonColors, Play.Data.removeWaiting));
	}

	[Fact]
	public void ASettingThatAsksToConfirmChangesOnlyOnASecondClickInTime()
	{
		NewMenu();
		Play.Click("Settings");
		// A single click only asks to confirm, leaving Mage and normal in place.
		Play.Click("Current difficulty level");
		Assert.Contains("Current difficulty level:\nMage", Shown);
		Assert.Equal("normal", Play.Data.gameDifficulty);

		Button button = Play.Button("Current difficulty level");
		ConsoleView.Click(button);
		// A click followed by 42 frames still shows the confirm prompt. The second click then
		// applies Ascendant, stored as high under the difficulty preference.
		for (int frame = 0; frame < 42; frame++) Engine.Frame();
		Assert.Contains("Are you sure? Confirm!", Shown);
		ConsoleView.Click(button);
		Play.Wait();
		Assert.Contains("Current difficulty level:\nAscendant", Shown);
		Assert.Equal("high", PlayerPrefs.GetString("difficulty"));
	}

	[Fact]
	public void MutedSoundsPlayNothingAndADisabledFlashStaysClear()
	{
		NewMenu();
		Play.Click("Settings");
		Play.Click("Show audio and visual settings");
		Play.ClickTwice("Sounds:");
		Play.ClickTwice("The brief flash after every action");
		Play.Click("Back to the menu");

		ConsoleView.Click(Play.Button("Start the adventure!"));
		// Sounds were muted, so nothing is playing right after the adventure starts.
		Assert.False(Play.Data.SoundManager.isPlaying);
		Engine.Frame();
		Engine.Frame();
		GameObject flash = GameObject.FindWithTag("GameController").GetComponent<GameController>().flashPanel;
		// With the flash disabled the panel is still active but fully transparent.
		Assert.True(flash.activeSelf);
		Assert.Equal(0, flash.GetComponent<Image>().color.a);
	}

	[Fact]
	public void ClearingProgressStartsOver()
	{
		Play.NewGame();
		Play.Click("Go to Meadow");
		Play.Click("Menu");
		Play.Click("Settings");
		// Clearing progress returns to the difficulty choice, and a new adventure starts at the
		// Old Mill.
		Play.ClickTwice("Clear progress");
		Assert.Equal("main_menu", Play.Scene);
		Assert.Contains("Choose the difficulty", Play.Screen);
		Play.Click("I am a Mage");
		Play.Click("Start the adventure!");
		Assert.Contains("You stand in the yard of an old mill.", Play.Screen);
	}

	[Fact]
	public void NewGamePlusOpensAfterTheMatureDecisionAndKeepsLevelAndInspirations()
	{
		Play.NewGame();
		Play.Click("Menu");
		Play.Click("Settings");
		// New Game Plus stays locked until the mature decision.
		Assert.False(Play.Button("New Game Plus").interactable);
		Play.Click("Back to the menu");
		Play.Click("Continue the adventure!");
		Play.Click("Quiet Shrine");
		Play.Click("Study the carvings");
		Play.Click("Make a mature decision");
		Assert.Contains("\"Mature decision\"", Play.Screen);
		Assert.Equal(2, Play.Data.Player.level);

		Play.Click("Menu");
		Play.Click("Settings");
		Play.ClickTwice("Start New Game Plus");
		Play.Click("I am a Mage");
		Play.Click("Continue the adventure!");
		Assert.Contains("You stand in the yard of an old mill.", Play.Screen);
		// The new playthrough keeps level 2 and m_spark, and counts as iteration 1.
		Assert.Equal((2, 1), (Play.Data.Player.level, Play.Data.iteration));
		Assert.True(Play.Data.Contains(Play.Data.Inspirations, "m_spark"));
		Play.Click("Menu");
		Play.Click("Settings");
		Assert.Contains("New Game Plus in progress", Play.Screen);
	}

	[Fact]
	public void AHardResetDeletesTheSave()
	{
		Play.NewGame();
		string save = Path.Combine(Application.persistentDataPath, "saveInformations.dat");
		Assert.True(File.Exists(save));
		Play.Click("Menu");
		Play.Click("Settings");
		// The hard reset deletes the save file, so the next start asks for the difficulty again
		// and offers a new adventure.
		Play.ClickTwice("Hard reset");
		Assert.False(File.Exists(save));
		Play.Start();
		Play.Click("I am a Mage");
		Assert.Contains("Start the adventure!", Play.Screen);
	}

	[Fact]
	public void TheStoreShowsWhatAnUnpaidPlayerCanBuyAndGrantsOnlyAPaidPurchase()
	{
		NewMenu();
		Play.Click("Premium store");
		Assert.Contains("Unlock the full game to go on after the trial.", Play.Screen);
		Assert.Contains("This is the free trial", Play.Screen);
		Assert.True(Play.Button("Remove the waiting times").interactable);
		Assert.DoesNotContain("First expansion", Play.Screen);
		Assert.DoesNotContain("Become a supporter", Play.Screen);

		// An unpaid billing answer prints not paid and grants nothing, and the button stays
		// listed.
		Assert.Contains("[billing] UnlockFull: not paid", Printed(() => Play.Click("Unlock the full game")));
		Assert.False(Play.Data.premium_UnlockFull);
		Assert.Contains("] Unlock the full game", Play.Screen);

		// A paid unlock removes its button and reveals the supporter and expansion entries. The
		// trial notice stays gone after a restart.
		Buy("Unlock the full game");
		Assert.DoesNotContain("] Unlock the full game", Play.Screen);
		Assert.Contains("Become a supporter", Play.Screen);
		Play.Click("First expansion");
		Assert.Contains("The first expansion:", Play.Screen);
		Play.Click("Close");
		Assert.DoesNotContain("The first expansion:", Play.Screen);
		Play.Click("Back to the menu");
		Play.Click("Premium store");
		Assert.Contains("Two expansions are available.", Play.Screen);
		Assert.DoesNotContain("This is the free trial", Play.Screen);

		Play.Start();
		Play.Click("Premium store");
		Assert.DoesNotContain("This is the free trial", Play.Screen);
	}

	[Fact]
	public void TheTrialEndsAtBuildingReputationUnlessTheFullGameIsOwned()
	{
		Play.NewGame();
		Play.Click("Guild Hall");
		// Without the full game the guild errand ends the trial, and continuing returns there
		// until the unlock is bought.
		Play.Click("Run an errand for the guild");
		Assert.Equal("trial_end", Play.Scene);
		Play.Click("Back to the menu");
		Play.Click("Continue the adventure!");
		Assert.Equal("trial_end", Play.Scene);

		Play.Click("Premium store");
		Buy("Unlock the full game");
		Play.Click("Back to the menu");
		Play.Click("Continue the adventure!");
		Assert.Equal("game_mode", Play.Scene);
		Assert.Contains("Notices cover the walls of the guild hall.", Play.Screen);
	}
}
