/*
 * Drives the menu through Play: a fresh data folder, the letter and difficulty prompts, then a
 * restart on that folder to check what persisted.
 */
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartsANewAdventureThenContinuesItAfterARestart()
	{
		Play.NewGame();
		Assert.Equal("game_mode", Play.Scene);
		Assert.Contains("You stand in the yard of an old mill.", Play.Screen);
		Assert.Contains("Wait a while", Play.Screen);

		// Restarting keeps the same data folder, so the saved game is offered.
		Play.Start();
		Play.Click("Continue the adventure!");
		Assert.Equal("game_mode", Play.Scene);
		Assert.Contains("You stand in the yard of an old mill.", Play.Screen);
	}

	[Fact]
	public void TheDifficultyIsAskedOnTheFirstRunAndKept()
	{
		Play.NewMachine();
		Play.Click("Put the letter away");
		Play.Click("Put the letter away");
		Assert.Contains("Choose the difficulty", Play.Screen);
		Play.Click("I am a Novice");
		Assert.DoesNotContain("Choose the difficulty", Play.Screen);

		Play.Start();
		Assert.DoesNotContain("Choose the difficulty", Play.Screen);
		// Choosing Novice is stored as "low".
		Assert.Equal("low", Play.Data.gameDifficulty);
	}
}
