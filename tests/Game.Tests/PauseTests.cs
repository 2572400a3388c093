/*
 * Drives a full game run through the pause menu, using a helper that starts a new game, waits for
 * the deer's first line and presses Return to pause. One test checks that a paused story stops and
 * that the settings screen opened from pause comes back to pause, then that resuming lets the
 * story go on. The other checks that quitting first asks, that NO is the default, and that
 * confirming lands on an unpaused title at normal time scale.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
	private const string Highlighted = "#FFCC33FF";

	/// <summary>A new game, paused after the deer's first line.</summary>
	private static GameRun PausedAfterFirstLine()
	{
		GameRun run = new GameRun().ToStartMenu().Do("press Space", "wait 4");
		Assert.True(run.Shows("The road ends here."));
		// The callers expect Return here to have paused the game, which the RESUME highlight and
		// GameEngine.Paused confirm.
		return run.Do("press Return", "wait 1");
	}

	[Fact]
	public void PauseStopsTheStoryAndResumeRestartsIt()
	{
		using (GameRun run = PausedAfterFirstLine())
		{
			Assert.Equal(Highlighted, run.ColourOf("RESUME"));
			Assert.True(GameEngine.Paused);
			// Fifteen paused seconds must leave the first line on screen and never log the end of
			// the Start text.
			run.Do("wait 15");
			Assert.True(run.Shows("The road ends here."));
			Assert.False(run.Shows("Take a breath"));
			Assert.DoesNotContain("textStartfinished", run.Log);

			// UpArrow moves the highlight off RESUME to the settings entry, and Space opens it,
			// which hides the pause menu and shows DONE.
			run.Do("press UpArrow", "press Space", "wait 1");
			Assert.True(run.Shows("DONE"));
			Assert.False(run.Shows("RESUME"));
			// Space on DONE closes settings and returns to the pause menu with SETTINGS still
			// highlighted.
			run.Do("press Space", "wait 1");
			Assert.Equal(Highlighted, run.ColourOf("SETTINGS"));
			Assert.False(run.Shows("DONE"));

			run.Do("press DownArrow", "press Space", "wait 15");
			Assert.False(GameEngine.Paused);
			Assert.False(run.Shows("RESUME"));
			Assert.True(run.Shows("Take a breath"));
		}
	}

	[Fact]
	public void QuitAsksAndYesReturnsToAnUnpausedTitle()
	{
		using (GameRun run = PausedAfterFirstLine())
		{
			// The entry below RESUME asks QUIT TO TITLE with NO highlighted, so a Space at this
			// point cancels.
			run.Do("press DownArrow", "press Space", "wait 1");
			Assert.True(run.Shows("QUIT TO TITLE"));
			Assert.Equal(Highlighted, run.ColourOf("NO"));
			run.Do("press Space", "wait 1");
			Assert.Equal(Highlighted, run.ColourOf("QUIT"));
			Assert.False(run.Shows("QUIT TO TITLE"));

			// On the second prompt, DownArrow moves to the confirming answer. After it, pause is
			// off, Time.timeScale is 1 again and CanPause is false.
			run.Do("press Space", "wait 1", "press DownArrow", "press Space", "wait 4");
			Assert.False(GameEngine.Paused);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(run.Find<GameEngine>().CanPause);
			// Two Returns skip the intro pages. The RESUME check makes sure the pause menu does
			// not carry over onto the title.
			run.Do("wait 1", "press Return", "press Return", "wait 8", "press DownArrow");
			Assert.Equal(Highlighted, run.ColourOf("NEW GAME"));
			Assert.False(run.Shows("RESUME"));
		}
	}
}
