/*
 * Plays the opening from launch. The intro pages change over time, one Return asks for another,
 * and a second Return skips to the title menu. The test then checks that the menu highlight wraps
 * both ways and that NEW GAME starts Introduction.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void IntroPagesSkipToTitleMenuThatMovesAndStartsTheStory()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 2");
			Assert.True(run.Shows("A car on a cliff road,"));
			run.Do("wait 4");
			Assert.True(run.Shows("The engine will not turn over."));
			Assert.False(run.Shows("A car on a cliff road,"));

			run.Do("press Return");
			Assert.True(run.Shows("Press START again to skip."));
			run.Do("press Return", "wait 8");
			// Screen lists each visible text with its colour, and NEW GAME starts highlighted.
			Assert.Equal(new[] { "NEW GAME  #FFCC33FF", "OPTIONS  #FFFFFFFF", "QUIT  #FFFFFFFF" }, run.Screen());

			run.Do("press DownArrow", "press DownArrow", "press DownArrow");
			Assert.Equal("#FFCC33FF", run.ColourOf("NEW GAME"));
			run.Do("press UpArrow");
			Assert.Equal("#FFCC33FF", run.ColourOf("QUIT"));
			run.Do("press DownArrow", "press Space", "wait 30");
			Assert.Contains("starting Introduction at Start", run.Log);
			Assert.True(run.Shows("Take a breath"));
		}
	}
}
