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
}
