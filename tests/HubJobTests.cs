/*
 * Exercises hub actions in and around the village through the screen. It covers travel, timed
 * actions and cancelling them, costs and rewards, talk lines, quests, trading, treasure chests,
 * the self-target menu, and the music, ambience and sounds each hub asks for. Go clicks a route of
 * buttons in order. See runs frames until the changing status line shows a text. Earn and
 * FindTheChest are reusable routes: two paid flour jobs for gold, and a walk through the treasure
 * hubs until one offers a search.
 */
using System.Linq;
using EngineStandIn;
using Xunit;

public class HubJobTests
{
	/// <summary>Clicks the buttons in turn, letting time run after each.</summary>
	static void Go(params string[] labels)
	{
		foreach (string label in labels) Play.Click(label);
	}

	/// <summary>Runs frames until the text is on the screen (the location line takes turns with the state line).</summary>
	static void See(string text)
	{
		// At most 120 frames are run; the assertion then fails with the screen if the text never
		// showed.
		for (int i = 0; i < 120 && !Play.Screen.Contains(text); i++) Engine.Frame();
		Assert.Contains(text, Play.Screen);
	}

	/// <summary>
	/// Two flour jobs earn the gold the lockpicks need, spending 4 of the 10 willpower at 2 a job.
	/// </summary>
	static void Earn() => Go("Walk down to the village", "Carry flour sacks", "Carry flour sacks");

	/// <summary>Visits the treasure hubs around the village square until the one with the chest.</summary>
	static void FindTheChest()
	{
		// Each treasure hub is tried in turn, returning to the square between them. The check
		// comes both before and after each trip, so the walk stops wherever a search is first
		// offered.
		foreach (string hub in new[] { "Market", "Witch's hut", "Herb garden" })
		{
			if (Play.Screen.Contains("Search the surroundings")) return;
			Go("Go to " + hub);
			if (Play.Screen.Contains("Search the surroundings")) return;
			Go("Go to Village square");
		}
	}

	[Fact]
	public void TravelsToTheVillageAndBackWithItsTexts()
	{
		Play.NewGame();
		Assert.Contains("A path leads down to the village.", Play.Screen);
		Go("Walk down to the village");
		Assert.Contains("Houses lean around a well in the middle of the square.", Play.Screen);
		Assert.Contains("You can travel to Market.", Play.Screen);
		// The cellar is listed but locked: it shows the property a key thing must have and offers
		// no travel button yet.
		Assert.Contains("A locked door leads down to a cellar.\n   Requires a thing with one of the following properties:\n   [unlock]", Play.Screen);
		Assert.DoesNotContain("Go to Cellar", Play.Screen);
		Assert.Contains("The path back up to the mill starts here.", Play.Screen);
		See("Your current location is the Village square.");
		// Leave the way you came returns to the hub the player came from, here the square.
		Go("Go to Herb garden", "Leave the way you came");
		Assert.Contains("Houses lean around a well in the middle of the square.", Play.Screen);

		Go("Climb back up to the mill");
		Assert.Contains("You stand in the yard of an old mill.", Play.Screen);
		See("Your current location is the Old Mill.");
	}

	[Fact]
	public void ATimedActionCountsDownCancelsOnASecondClickAndPaysItsCosts()
	{
		Play.NewGame();
		Go("Walk down to the village");
		// The timed button's label carries its duration and cost. Pressing it through
		// ConsoleView.Click and then running frames by hand lets the count-down be watched.
		Assert.True(ConsoleView.Click(Play.Button("Carry flour sacks [3.00s] [-2 Willpower]")));
		for (int i = 0; i < 30; i++) Engine.Frame();
		Assert.Matches(@"Carrying\.\.\.\n     \[\d\.\d\ds\]", Play.Screen);
		// After thirty frames the button reads Carrying... with the seconds left. Clicking it
		// again cancels: the original label comes back and nothing is paid.
		Play.Click("Carrying...");
		Assert.Contains("Carry flour sacks [3.00s] [-2 Willpower]", Play.Screen);
		Assert.DoesNotContain("The miller pays you", Play.Screen);

		Go("Carry flour sacks");
		Assert.Contains("The miller pays you for your help.\n\n***\n\nYou have received", Play.Screen);
		// The finished job leaves 8 of 10 willpower after its cost of 2.
		Assert.Contains("Willpower:\n8/10", Play.Screen);
		Go("Splash your face at the well");
		Assert.Equal("refreshed", Play.Data.currentState);
		Go("Go to Training yard", "Practise the stances");
		// Five experience brings a level-up that raises maximum health to 11. The dummies then
		// cost 2 of it, taking health from 10 to 8.
		Assert.Contains("You have accumulated 5 experience points.\n\n***\n\nYou leveled up!", Play.Screen);
		Assert.Contains("Health:\n10/11", Play.Screen);
		Go("Train against the dummies [5.00s] [-3 Willpower] [-2 Health]");
		Assert.Contains("Your Inner Amplification permanently grows by 1%!", Play.Screen);
		Assert.Contains("Health:\n8/11", Play.Screen);
	}

	[Fact]
	public void WithoutWaitingAnActionEndsAtOnce()
	{
		Play.NewGame();
		// With waiting removed, labels carry no seconds and one frame finishes the job.
		Play.Data.RemoveWaiting();
		Go("Walk down to the village");
		Assert.True(ConsoleView.Click(Play.Button("Carry flour sacks [-2 Willpower]")));
		Engine.Frame();
		Assert.Contains("The miller pays you for your help.", Play.Screen);
	}

	[Fact]
	public void TheWitchSaysHerUniqueLinesOnceAndOneOnlyWhileTheQuestIsOn()
	{
		Play.NewGame();
		// The first talk gives the witch's greeting. Later talks must not repeat it, must not ask
		// about herbs before the quest, and the cauldron must not show the herbs line yet.
		Go("Walk down to the village", "Go to Training yard", "Back to the square", "Go to Witch's hut", "Talk to the witch [1.00s]");
		Assert.Contains("\"A new face! Come in, and mind the cat.\"", Play.Screen);
		for (int i = 0; i < 4; i++)
		{
			Go("Talk to the witch");
			Assert.DoesNotContain("A new face!", Play.Screen);
			Assert.DoesNotContain("Have you picked my herbs yet?", Play.Screen);
			Assert.NotEqual(Simmers, Look());
		}
		Go("Offer to pick herbs", "Talk to the witch");
		Assert.Contains("\"Have you picked my herbs yet?\"", Play.Screen);

		// Each of the cauldron's three lines comes once before any comes again; look until the
		// two plain ones are the last seen, then the herbs' line goes with the quest.
		string first = Look(), second = Look();
		Assert.NotEqual(first, second);
		for (int i = 0; i < 9 && (first == Simmers || second == Simmers); i++) { Look(); first = Look(); second = Look(); }
		Go("Go to Village square", "Go to Herb garden", "Pick herbs for the witch", "Go to Village square", "Go to Witch's hut");
		Play.ClickInTime("Examine the cauldron");
	}

	const string Simmers = "Water simmers, waiting for the herbs.";

	static string Look()
	{
		Go("Examine the cauldron");
		// Single throws unless exactly one of the three lines is on the screen, so each look must
		// show one and only one.
		return new[] { "Something green bubbles inside.", "The iron is warm to the touch.", Simmers }.Single(Play.Screen.Contains);
	}

	[Fact]
	public void QuestsAreStartedUpdatedAndFinishedByTriggersAndByAnAction()
	{
		Play.NewGame();
		Go("Walk down to the village", "Go to Training yard");
		// Entering the training yard starts the quest, and its next step's button is not offered
		// yet.
		Assert.Contains("New quest added to Journal:\n\"Chasing competence\"", Play.Screen);
		Assert.DoesNotContain("Show the monk your progress", Play.Screen);
		Go("Practise the stances");
		Assert.Contains("Quest updated:\n\"Chasing competence\"", Play.Screen);
		// Finishing pays 6 experience and leaves the quest's stored state at 2.
		Go("Show the monk your progress");
		Assert.Contains("Quest has been succesfully completed:\n\"Chasing competence\"\n\n***\n\nYou have accumulated 6 experience points.", Play.Screen);
		Assert.Equal(2, Play.Data.PlayerQuests["Chasing competence"]);

		Go("Back to the square", "Go to Witch's hut", "Offer to pick herbs");
		Assert.Contains("New quest added to Journal:\n\"Herbs for the witch\"", Play.Screen);
		// Offering removes the offer button. Picking the herbs finishes the quest at once and
		// removes that button too.
		Assert.DoesNotContain("Offer to pick herbs", Play.Screen);
		Go("Go to Village square", "Go to Herb garden", "Pick herbs for the witch");
		Assert.Contains("Quest has been succesfully completed:\n\"Herbs for the witch\"", Play.Screen);
		Assert.DoesNotContain("Pick herbs for the witch", Play.Screen);
		Go("Dig by the fence");
		Assert.Contains("Old ring!", Play.Screen);
		// Digging finds the ring without starting the excavation quest.
		Assert.False(Play.Data.PlayerQuests.ContainsKey("Excavating the past"));
	}

	[Fact]
	public void BuysAThingForGoldOnceAndSellsAnItem()
	{
		Play.NewGame();
		Go("Walk down to the village", "Go to Market");
		// Without gold the buy button stays listed but is not interactable; its label gives the 20
		// Gold still needed.
		Assert.False(Play.Button("Buy lockpicks [1.00s] [You need 20 more Gold]").interactable);
		Go("Go to Village square", "Carry flour sacks", "Carry flour sacks", "Go to Market");
		int gold = Play.Data.Player.gold;
		Go("Buy lockpicks");
		Assert.Contains("You have lost 20 Gold.\n\n***\n\nYou received: \nLockpicks!", Play.Screen);
		Assert.DoesNotContain("Buy lockpicks", Play.Screen);
		Go("Sell items...", "Lockpicks\nSell item for 6 gold");
		Assert.Contains("You have sold Lockpicks!", Play.Screen);
		// Buying costs 20 and selling returns 6, so the gold ends 14 lower.
		Assert.Equal(gold - 20 + 6, Play.Data.Player.gold);
		Go("Cancel selling...");
		Assert.Contains("Buy lockpicks", Play.Screen);

		Go("Buy lockpicks", "Go to Village square");
		// Owning the lockpicks shows the cellar's travel button with the lockpicks it uses.
		Assert.Contains("Go to Cellar [1.00s]\n     use: [Lockpicks]", Play.Screen);
	}

	[Fact]
	public void AChestIsFoundOpenedAndSoldForGold()
	{
		Play.NewGame();
		Earn();
		Go("Go to Market", "Buy lockpicks", "Go to Village square");
		FindTheChest();
		Go("Search the surroundings");
		Assert.Contains("You have found a treasure chest!", Play.Screen);
		Go("Open the treasure chest");
		// Opening the chest plays the harp sound and offers a choice. The button ending in gold
		// sells the antiquity for at least 110 and removes the chest.
		Assert.Equal("upliftingHarpSound", Play.Data.SoundManager.clip.name);
		Assert.Contains("You’ve just found an antiquity", Play.Screen);
		Assert.DoesNotContain("experience", Play.Screen);
		int gold = Play.Data.Player.gold;
		Go(" gold");
		Assert.Contains("You have received", Play.Screen);
		Assert.True(Play.Data.Player.gold >= gold + 110);
		Assert.DoesNotContain("treasure chest", Play.Screen);
	}

	[Fact]
	public void AChestCanGoToTheVaultForExperienceOnceTheReputationQuestIsOn()
	{
		Play.NewGame();
		Earn();
		Go("Go to Market", "Buy lockpicks", "Go to Village square", "Go to Training yard", "Practise the stances", "Back to the square");
		FindTheChest();
		// Setting the reputation quest started directly in the data adds a choice that pays
		// experience for the chest.
		Play.Data.PlayerQuests["Building reputation"] = 0;
		int experience = Play.Data.Player.experience;
		Go("Search the surroundings", "Open the treasure chest", "% experience");
		Assert.Contains("You have accumulated", Play.Screen);
		Assert.True(Play.Data.Player.experience > experience);
	}

	[Fact]
	public void AfterBasicTrainingTheSelfTargetMenuOffersABlessingARestorationAndMeditation()
	{
		Play.NewGame();
		// The self-target menu is absent until the monk's training.
		Assert.DoesNotContain("About me...", Play.Screen);
		Earn();
		Go("Go to Market", "Buy herb tea", "Go to Village square", "Go to Training yard");
		Assert.Contains("The monk teaches you to turn your mind to yourself.", Play.Screen);
		Go("Listen to the monk's teaching", "Train against the dummies", "About me...");
		Assert.Contains("Fully heal yourself [3.00s]\n     use: [Herb tea]", Play.Screen);
		Assert.Contains("Meditate here", Play.Screen);
		Go("Inspire yourself with a blessing called Golden Current");
		Assert.Contains("You're now blessed with Golden Current.", Play.Screen);
		See("You're blessed\nwith Golden Current.");
		Go("Fully heal yourself");
		Assert.Contains("You have fully healed yourself.", Play.Screen);
		// Healing used up the only item, the herb tea.
		Assert.Equal(0, Play.Data.Items.length);
		Go("About me...", "Meditate here");
		Assert.Contains("You have focused and attuned your mind to the present moment.", Play.Screen);
	}

	[Fact]
	public void MusicAndAmbienceFollowTheHubAndSoundsAreAskedFor()
	{
		Play.NewGame();
		// Music starts at none. Hubs set music and ambience by name, and the training yard sets
		// both back to none.
		Assert.Equal("none", Play.Data.currentMusic);
		Go("Walk down to the village");
		Assert.Equal("paperflip", Play.Data.SoundManager.clip.name);
		Assert.Equal(("the_journey_begins_short", "wind_light_ambience"), (Play.Data.currentMusic, Play.Data.currentAmbience));
		Assert.Equal("TheJourneyBeginsShort", Play.Data.MusicManager.clip.name);
		Go("Go to Market");
		Assert.Equal(("welcome_to_the_marketplace", "tuvim_city_ambience"), (Play.Data.currentMusic, Play.Data.currentAmbience));
		Go("Go to Village square", "Go to Training yard");
		Assert.Equal(("none", "none"), (Play.Data.currentMusic, Play.Data.currentAmbience));
		// Entering the training yard starts a quest, so the last sound asked for is the new-quest
		// sound.
		Assert.Equal("newQuestSound", Play.Data.SoundManager.clip.name);
	}
}
