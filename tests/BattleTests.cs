/*
 * Drives whole battles through the game's clickable screen and checks the text and scene that Play
 * reports. Each test starts a new game, sometimes picks up shrine gifts for items or spells, walks
 * to a hub and engages its enemy. Engage and EngageAt fix that route into a fight, and Turn fixes
 * the three clicks a round needs: confirm or decline a target, pick the action, confirm the
 * action. Between rounds the tests click "Continue the battle" before choosing again. Loops that
 * repeat rounds carry a turn limit, so a fight that does not end still reaches its assertions.
 */
using Xunit;

public class BattleTests
{
	/// <summary>A new game: takes the shrine's gifts, then engages the hound at the watchtower.</summary>
	static void Engage(params string[] gifts) => EngageAt("Go to Old Watchtower", gifts);

	/// <summary>A new game: takes the shrine's gifts, then engages the enemy of the hub the button leads to.</summary>
	static void EngageAt(string hub, params string[] gifts)
	{
		Play.NewGame();
		// Without gifts the shrine detour is skipped and the hub button is clicked from the
		// starting Old Mill. With gifts the route goes to the shrine, takes each gift and comes
		// back to the Old Mill, so the hub button must be reachable from there either way.
		if (gifts.Length > 0)
		{
			Play.Click("Go to Wayside Shrine");
			foreach (string gift in gifts) Play.Click(gift);
			Play.Click("Go to Old Mill");
		}
		Play.Click(hub);
		Play.Click("Engage the enemy...");
	}

	/// <summary>Confirms the chosen target (or none), then the action, and lets the turn resolve.</summary>
	static void Turn(string action, string confirm = "Confirm the target")
	{
		// The confirm label also chooses no target: passing "Don't target anyone" skips the
		// target, which every Wait turn relies on.
		Play.Click(confirm);
		Play.Click(action);
		Play.Click("Confirm the action");
	}

	[Fact]
	public void EngagingOpensTheBattleTabWithTheTargets()
	{
		Engage();
		string screen = Play.Screen;
		Assert.Contains("Myself", screen);
		// The screen shows wrapped button labels with the next line indented by four spaces, so
		// multi-line labels are matched with that indent.
		Assert.Contains("All\n    enemies", screen);
		Assert.Contains("Ash Hound\n    Health: 12/12 (100%)", screen);
		// A fresh game with no gifts offers no allies target.
		Assert.DoesNotContain("allies", screen);
	}

	[Fact]
	public void TheInfoPanelShowsTheFiguresOfTheChosenTarget()
	{
		Engage();
		Play.Click("Myself");
		Assert.Contains("Your currently equipped weapon: Fists", Play.Screen);
		// Clicks name a wrapped label with a bare line break, even though the screen shows it
		// indented.
		Play.Click("All\nenemies");
		Assert.Contains("You're targeting all of the enemies right now.", Play.Screen);
		Play.Click("Ash Hound");
		Assert.Contains("\nHealth: 12/12 (100%)\n", Play.Screen);
		Play.Click("Confirm the target");
		// Once the target is confirmed the action list follows, and the equipped Fists show there
		// as an action.
		Assert.Contains("] Fists\n", Play.Screen);
	}

	[Fact]
	public void TheActionsForATargetShowTheirCostsAndGreyWhatCantBePaid()
	{
		Engage("Take a healing draught", "Read the ember scroll");
		// Declining a target lists only actions that need none, such as Wait.
		Play.Click("Don't target anyone");
		Assert.Contains("] Wait\n", Play.Screen);
		Play.Click("Pick a target");
		Play.Click("Myself");
		Play.Click("Confirm the target");
		Assert.Contains("Healing Draught / Item / [-item]\n", Play.Screen);
		Play.Click("Change the target");
		Play.Click("Ash Hound");
		Play.Click("Confirm the target");
		Assert.Contains("] Fists\n", Play.Screen);
		// Against the hound both Fists and Ember Dart are offered, the dart costing 8 of the 10
		// willpower a new game starts with.
		Assert.Contains("Ember Dart / Willpower / [-8]\n", Play.Screen);
		// The category buttons filter the list. The basic inspirations filter hides the weapon and
		// the physical filter leaves nothing. No Filter shows the weapon without the dart, which
		// only returns under Any Mystery.
		Play.Click("BASIC\ninspirations");
		Assert.DoesNotContain("] Fists\n", Play.Screen);
		Play.Click("PHYSICAL");
		Assert.Contains("There is no such action available to you right now (unavailable)", Play.Screen);
		Play.Click("No\nFilter");
		Assert.Contains("] Fists\n", Play.Screen);
		Assert.DoesNotContain("Ember Dart", Play.Screen);
		Play.Click("Any\nMystery");
		Play.Click("Ember Dart");
		// Casting the dart leaves 2 of 10 willpower, short of its cost of 8, so in the next round
		// the dart is still listed but marked unavailable.
		Play.Click("Confirm the action");
		Play.Click("Continue the battle");
		Play.Click("Confirm the target");
		Assert.Contains("Ember Dart / Willpower / [-8] (unavailable)", Play.Screen);
	}

	[Fact]
	public void ATurnResolvesAndTheLogAndTopBarShowIt()
	{
		Engage("Read the ember scroll");
		Play.Click("Ash Hound");
		Turn("Ember Dart");
		Assert.Contains("You flick a glowing ember at Ash Hound!", Play.Screen);
		// Damage varies, so any single digit is accepted. The willpower line allows 2 or 3 of 10
		// left after the dart's cost of 8.
		Assert.Matches(@"You've dealt \d damage to Ash Hound\.", Play.Screen);
		Assert.Matches(@"Willpower: \([23]0%\)\n[23]/10", Play.Screen);
		Play.Click("Continue the battle");
		Play.Click("Ash Hound");
		Turn("Wait", "Don't target anyone");
		Assert.Contains("Ash Hound snaps at you!", Play.Screen);
		Assert.Contains("Ash Hound has dealt 2 damage to you.", Play.Screen);
		// The hound's 2 damage leaves 8 of 10 health, shown as 80%.
		Assert.Contains("Health: (80%)\n8/10", Play.Screen);
	}

	[Fact]
	public void AConjuredAllyAttacksItsPrimaryTargetInTheNextTurns()
	{
		Engage("Read the bone scroll");
		// The conjuring spell is cast at the allies group before any ally exists.
		Play.Click("All\nallies");
		Turn("Restless Bones");
		Assert.Contains("Bone Archer joins the battle as your ally.", Play.Screen);
		Play.Click("Continue the battle");
		Assert.Contains("Bone Archer\n    Health: 6/6 (100%)", Play.Screen);
		Play.Click("Confirm the target");
		// Choosing a primary target is an action confirmed like any other. It holds until that
		// enemy dies.
		Play.Click("Pick the primary target");
		Play.Click("Ash Hound");
		Play.Click("Confirm the action");
		Assert.Contains("All the allies' regular offensive moves will target Ash Hound until the enemy dies.", Play.Screen);
		Play.Click("Change the target");
		Play.Click("All\nallies");
		// The player waits without a target so the round passes, and the archer attacks the chosen
		// hound on its own.
		Turn("Wait", "Don't target anyone");
		Assert.Contains("Bone Archer looses a bone arrow at Ash Hound!", Play.Screen);
		Assert.Contains("Bone Archer has dealt 2 damage to Ash Hound.", Play.Screen);
	}

	[Fact]
	public void WinningPaysExperienceAndGoldAndClearsTheHub()
	{
		Engage("Read the ember scroll");
		Play.Click("Ash Hound");
		Turn("Ember Dart");
		// The dart opens the fight, then up to five rounds of Fists follow. The loop stops early
		// once the Resume exploration button shows, and the limit ends a fight that drags on.
		for (int turn = 0; turn < 5 && !Play.Screen.Contains("Resume exploration"); turn++)
		{
			Play.Click("Continue the battle");
			Turn("Fists");
		}
		Assert.Contains("You've killed Ash Hound", Play.Screen);
		Play.Click("Resume exploration");
		// Rewards vary within ranges: 1 or 2 experience and 17 to 22 gold.
		Assert.Matches(@"You have accumulated [12] experience points\.", Play.Screen);
		Assert.Matches(@"You have received (1[7-9]|2[0-2]) Gold\.", Play.Screen);
		// Back in the hub, the killed enemy and its engage button are gone.
		Assert.DoesNotContain("Ash Hound", Play.Screen);
		Assert.DoesNotContain("Engage the enemy...", Play.Screen);
	}

	[Fact]
	public void GivingUpTakesASecondClickThenTheLastSaveCanBeLoaded()
	{
		Engage();
		// The first give-up click only warns with [you die] and keeps the game scene; the second
		// opens the death screen.
		Play.Click("Give up the battle");
		Assert.Contains("[you die]", Play.Screen);
		Assert.Equal("game_mode", Play.Scene);
		Play.Click("Give up the battle");
		Assert.Equal("death_screen", Play.Scene);
		Assert.Contains("You're dead.", Play.Screen);
		Play.Click("Load the last save");
		// Loading the last save returns to the Old Mill, where the new game saved, with full
		// health.
		Assert.Contains("You stand in the yard of an old mill.", Play.Screen);
		Assert.Contains("Health:\n10/10", Play.Screen);
	}

	[Fact]
	public void FallingToNoHealthEndsOnTheDeathScreen()
	{
		Engage();
		Turn("Wait", "Don't target anyone");
		// Waiting every round lets the hound wear health down. If each bite deals 2, 10 health
		// lasts five rounds, which fits within the one round before the loop plus its limit of
		// eight.
		for (int turn = 0; turn < 8 && Play.Scene == "game_mode"; turn++)
		{
			Play.Click("Continue the battle");
			Turn("Wait", "Don't target anyone");
		}
		Assert.Equal("death_screen", Play.Scene);
	}

	[Fact]
	public void TheSentinelStrikesBackOnceARoundWithItsOneAttackAndItsMissesCurseNoOne()
	{
		EngageAt("Go to Sentinel Gate");
		Play.Click("Stone Sentinel");
		Turn("Fists");
		Play.Click("Continue the battle");
		Play.Click("Confirm the target");
		Play.Click("Fists");
		Play.ClickInTime("Confirm the action");
		// The retaliation shows but the sentinel's regular swing does not, and the player's state
		// stays normal, so nothing cursed the player.
		Assert.Contains("Stone Sentinel immediately retaliates!", Play.Screen);
		Assert.DoesNotContain("swings a heavy stone arm", Play.Screen);
		Assert.Equal("normal", Play.Data.currentState);
	}

	[Fact]
	public void AWoundStaysWhenTheNextBlowIsNoHarder()
	{
		EngageAt("Go to Sentinel Gate");
		Play.Click("Stone Sentinel");
		Turn("Fists");
		// The wound word varies, so any of the three is accepted.
		Assert.Matches("Stone Sentinel has been (hurt|injured|wounded)!", Play.Screen);
		Play.Click("Continue the battle");
		Turn("Fists");
		Play.Click("Continue the battle");
		// After a second blow that is no harder, the sentinel keeps a wound word before its name
		// and has 1 to 3 of 9 health left.
		Assert.Matches("(hurt|injured|wounded) Stone Sentinel\nHealth: [1-3]/9", Play.Screen);
	}

	[Fact]
	public void AnEnemyKeepsItsOwnVulnerabilityWhenItsHubIsRefreshed()
	{
		Play.NewGame();
		// Waiting refreshes the hubs first. The sentinel engaged afterwards must still show both
		// its resistance and its own vulnerability.
		Play.Click("Wait a while");
		Play.Click("Go to Sentinel Gate");
		Play.Click("Engage the enemy...");
		Play.Click("Stone Sentinel");
		Assert.Contains("resists 10% of elemental damage\n   has elemental vulnerability", Play.Screen);
	}

	[Fact]
	public void LeechingAndRegenerationCountOnlyForTheirOwnTurn()
	{
		Engage("Read the leech scroll", "Sleep on the cold stones");
		// Over four waiting rounds, no single round may show 3 or more health regenerated. The
		// last round's screen must still show some regeneration.
		for (int turn = 0; turn < 4; turn++)
		{
			if (turn > 0) Play.Click("Continue the battle");
			Turn("Wait", "Don't target anyone");
			Assert.DoesNotMatch(@"You have regenerated ([3-9]|\d\d) health points", Play.Screen);
		}
		Assert.Contains("You have regenerated", Play.Screen);
		Play.Click("Continue the battle");
		Play.Click("Ash Hound");
		// Leeching Touch on the hound restores 1 to 9 health. The following Wait round must not
		// leech again.
		Turn("Leeching Touch");
		Assert.Matches(@"You've leeched [1-9] health points?\.", Play.Screen);
		Play.Click("Continue the battle");
		Play.Click("Ash Hound");
		Turn("Wait", "Don't target anyone");
		Assert.DoesNotContain("You've leeched", Play.Screen);
	}
}
