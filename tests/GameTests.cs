/*
 * Checks the starting hub's screen, saving and reloading across a restart, and that a save holding
 * a serializable type the game does not save makes the start fail before that type is rebuilt.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using EngineStandIn;
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void TheStartingHubShowsItsDescriptionButtonsAndTopBar()
	{
		Play.NewGame();
		string screen = Play.Screen;
		Assert.Contains("You stand in the yard of an old mill.", screen);
		Assert.Contains("You can travel to Meadow.", screen);
		Assert.Contains("Health:\n10/10", screen);
		Assert.Contains("Willpower:\n10/10", screen);
		Assert.Contains("Go to Meadow", screen);
		// The status line takes turns between the location and the player's state, so after
		// waiting either may show.
		Play.Wait();
		Assert.Matches("Your current location is the Old Mill.|You feel normal.", Play.Screen);
	}

	[Fact]
	public void AHubThatAllowsSavingSavesAndTheNextStartGoesBackThere()
	{
		Play.NewGame();
		Assert.Contains("Your progress has been saved.", Play.Screen);
		Play.Click("Go to Meadow");
		Assert.Contains("Tall grass sways around you.", Play.Screen);

		Play.Start();
		Play.Click("Continue the adventure!");
		Assert.Contains("You stand in the yard of an old mill.", Play.Screen);
	}

	/// <summary>A type that no save holds; it marks when a load brings it to life.</summary>
	[Serializable]
	class Stranger
	{
		public static bool read;
		[OnDeserialized] void Read(StreamingContext context) => read = true;
	}

	[Fact]
	public void ASaveFileHoldingATypeThatTheGameDoesntSaveIsNotRead()
	{
		Play.NewGame();
		// The save is overwritten with a PlayerData whose Items field holds a Stranger.
		using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "saveInformations.dat")))
			new BinaryFormatter().Serialize(file, new PlayerData { Items = new Stranger() });
		// Start fails with an assertion about an empty collection, the engine records one
		// SerializationException, and Stranger's OnDeserialized never runs.
		Assert.Throws<Xunit.Sdk.EmptyException>(Play.Start);
		Assert.IsType<SerializationException>(Engine.Errors.Single());
		Assert.False(Stranger.read);
	}
}
