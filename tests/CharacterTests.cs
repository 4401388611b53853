/*
 * Walks the character tab through the screen: equipment, the Arcanum's inspiration points, bonding
 * with a Mystery at set levels, the respec, the journal, and the divination and ending screens.
 * StartWithTheFirstInspiration and ReachTheNextBond build shared starting points in the Old Tower.
 * The tests then check both the screen text and values read from Play.Data.
 */
using System.Linq;
using EngineStandIn;
using UnityEngine.UI;
using Xunit;

public class CharacterTests
{
	static void Click(string label, int times)
	{
		// Each press is a separate Play.Click, so the screen is read fresh for every press.
		for (int i = 0; i < times; i++) Play.Click(label);
	}

	/// <summary>A new game in the Old Tower, whose glowing stone gives the first inspiration and a bond with fire.</summary>
	static void StartWithTheFirstInspiration()
	{
		Play.NewGame();
		Play.Click("Go to Old Tower");
		Play.Click("Touch the glowing stone");
	}

	/// <summary>A first inspiration (a bond with fire), a water inspiration from a scroll, level 3 and basic training: the character tab opens bonding.</summary>
	static void ReachTheNextBond()
	{
		StartWithTheFirstInspiration();
		Play.Click("Read the wet scroll");
		Play.Click("Read the old notes");
		Play.Click("Go to Tower Top");
		Play.Click("Character");
		// At the bond level the Character button opens bonding instead of the character screen.
		Assert.Equal("bonding_mode", Play.Scene);
		Assert.Contains("Your Arcanum has matured!", Play.Screen);
	}

	[Fact]
	public void TheCharacterTabOpensCategoriesShowsDetailsAndEquipsAndUnequipsAWeaponAndAnOutfit()
	{
		Play.NewGame();
		Play.Click("Go to Old Tower");
		Play.Click("Take the old sword");
		Play.Click("Take the grey cloak");
		Play.Click("Character");
		Play.Click("Items");
		Play.Click("Weapons");
		Play.Click("Old sword");
		Assert.Contains("Old sword\nA weapon.\n\nNotched, but still sharp.\n\nBase damage: 12", Play.Screen);
		Play.Click("Equip!");
		Play.Click("Outfits");
		Play.Click("Grey cloak");
		Play.Click("Equip!");
		Play.Click("You");
		Assert.Contains("Your currently equipped outfit:\nGrey cloak\nProtection: 10%", Play.Screen);
		Assert.Contains("Your currently equipped weapon:\nOld sword", Play.Screen);

		Play.Click("Old sword");
		// The equipped sword is unequipped from the You panel, which puts Fists back. The Items:
		// view then no longer lists the sword.
		Play.Click("Unequip!");
		Assert.Contains("Your currently equipped weapon:\nFists", Play.Screen);
		Play.Click("Items:");
		Assert.DoesNotContain("Old sword", Play.Screen);
	}

	[Fact]
	public void StudyingAMysteryLearnsAnInspirationAndTwentyInspirationsUnlockTheStatistics()
	{
		StartWithTheFirstInspiration();
		// The stone's inspiration plus five readings leave 24 points and 19 inspirations to go
		// before the statistics open. Each study costs one point and counts one, so the first
		// study leaves 23 points and 18 to go.
		Click("Read the old notes", 5);
		Play.Click("Character");
		Play.Click("You");
		Play.Click("Open the Arcanum");
		Assert.Contains("Available inspiration points: 24", Play.Screen);
		Assert.Contains("You need to learn 19 more inspirations", Play.Screen);

		Play.Click("Study the Mystery of Fire");
		Assert.Contains("You've learned a new spell!", Play.Screen);
		Assert.Contains("Available inspiration points: 23", Play.Screen);
		Assert.Contains("You need to learn 18 more inspirations", Play.Screen);
		// Eighteen more studies make twenty inspirations (the stone's plus nineteen) and leave 23
		// - 18 = 5 points. One point then buys a health point, leaving 4.
		Click("Study the Mystery of Fire", 18);
		Assert.DoesNotContain("You need to learn", Play.Screen);
		Play.Click("Increase your maximum health by 1 point");
		Assert.Contains("Current maximum health: 31", Play.Screen);
		Assert.Contains("Available inspiration points: 4", Play.Screen);
	}

	[Fact]
	public void AtTheNextBondLevelTheArcanumBondsWithAMysteryOrStaysVersatile()
	{
		ReachTheNextBond();
		Play.Click("Close");
		// Bonding with Earth takes a confirming second click, and Play.Wait lets the scene return
		// to the character screen.
		Play.ClickTwice("Bond your Arcanum with the Mystery of Earth");
		Play.Wait();
		Assert.Equal("character_mode", Play.Scene);
		Play.Click("You");
		// The water inspiration is refunded: two points from the levels and one back.
		Assert.Contains("Available Inspiration points: 3", Play.Screen);
		// Only c_spark remains among the learned inspirations.
		Assert.Equal(new[] { "c_spark" }, Play.Data.Inspirations.Cast<string>());

		Play.Click("Back to the game");
		Play.Click("Go to Old Tower");
		Play.Click("Read the old notes");
		Play.Click("Character");
		Play.Click("Close");
		// One more reading of the notes reaches the next bond. Staying versatile adds no new bond,
		// so the bonds stay fire and earth.
		Play.Click("Stay versatile");
		Play.Click("You");
		Assert.Contains("Your current level: 7\nNext Arcanum bond in 3 levels.", Play.Screen);
		Assert.Equal(new[] { "fire", "earth" }, Play.Data.arcanumBonds);
	}

	[Fact]
	public void WithTheFullGameAnExpansionMysteryAsksForItsPurchase()
	{
		ReachTheNextBond();
		// UnlockFull on the data grants the full game without going through the store.
		Play.Data.UnlockFull();
		Play.Click("Close");
		// With the full game owned, the expansion Mystery's bond button leads to the store scene
		// instead of bonding.
		Play.ClickTwice("\"Forsaken Arts\"\nexpansion to access the Mystery of Chaos");
		Assert.Equal("premium_menu", Play.Scene);
	}

	[Fact]
	public void WithTheFullGameARespecIsGivenOnceAPlaythroughThenAsksForTheSupporterPurchase()
	{
		StartWithTheFirstInspiration();
		Play.Data.UnlockFull();
		Play.Click("Read the old notes");
		// A new playthrough: the settings' New Game Plus, which opens after a quest of the menus' part.
		Play.Data.StartNewGamePlus();
		Play.Click("Menu");
		Play.Click("I am a Mage");
		Play.Click("Continue the adventure!");
		Play.Click("Character");
		Play.Click("You");
		// The respec empties the learned inspirations and returns their points. The button then
		// shows the supporter notice, so another respec in this playthrough asks for that
		// purchase.
		Play.ClickTwice("I wish to reassign all my previously used inspiration points");
		Play.Wait();
		Play.Click("You");
		Assert.Contains("Available Inspiration points: 3", Play.Screen);
		Assert.Equal(0, Play.Data.Inspirations.length);
		Assert.Contains("THIS FEATURE IS ONLY AVAILABLE FOR MIGHTY SUPPORTERS", Play.Screen);
	}

	[Fact]
	public void TheJournalListsUnfinishedQuestsFirstAndShowsAQuestsCurrentState()
	{
		Play.NewGame();
		Play.Click("Go to Old Tower");
		Play.Click("Read the pinned letter");
		Play.Click("Burn the letter");
		Play.Click("Look into the pond");
		Play.Click("Journal");
		string screen = Play.Screen;
		// Unfinished quests come first: Magic pond must appear before the finished Bad news entry.
		Assert.True(screen.IndexOf("] Magic pond") < screen.IndexOf("] [Finished]\n    Bad news"), screen);
		Play.Click("Bad news");
		Assert.Contains("[Finished]\nBad news\nYou burned the letter.", Play.Screen);
		Play.Click("Magic pond");
		Assert.Contains("Magic pond\nThe pond below the Old Tower shows faces", Play.Screen);
	}

	[Fact]
	public void TheTabletShowsTheDivinationAndTheEndingShowsTheEpilogueAndSaves()
	{
		StartWithTheFirstInspiration();
		Play.Click("Pick up the cracked tablet");
		Play.Click("Character");
		Play.Click("You");
		Play.Click("Look at the Divination");
		Assert.Equal("divination_screen", Play.Scene);
		Assert.Contains("A glowing stone in the Old Tower woke the magic in you.", Play.Screen);
		Assert.Contains("your choices will shape it.", Play.Screen);
		Play.Click("Return to the game");

		Play.Click("Go to Tower Top");
		// Ending the tale opens the victory screen, and returning leads into an epilogue hub. The
		// restart and Continue show that this hub was saved.
		Play.Click("Watch the sun set and end your tale");
		Assert.Equal("victory_screen", Play.Scene);
		Assert.Contains("Elementalist...", Play.Screen);
		Assert.Contains("So ends your tale.", Play.Screen);
		Play.Click("Return to the game");
		Assert.Contains("Quiet rooms where old mages rest.", Play.Screen);

		Play.Start();
		Play.Click("Continue the adventure!");
		Assert.Contains("Quiet rooms where old mages rest.", Play.Screen);
	}
}
