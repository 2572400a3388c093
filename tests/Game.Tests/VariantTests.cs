/*
 * Runs the game with the --kiosk, --trailer and --demo launch flags. Kiosk mode shows a countdown
 * after five idle minutes and reloads to the intro unless a key cancels it. Trailer mode waits for
 * T before loading sunrise and playing the camera's Trailer state, then turns on the stars later.
 * Demo mode opens on a saved ChanceMeeting and returns to CONTINUE after the section and its
 * cutscene end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VariantTests
{
	private static bool CountingDown(GameRun run)
	{
		return run.Screen().Any(line => line.StartsWith("Looks like there's no one here. Resetting in... "));
	}

	private static string CameraState(GameRun run) { return run.Find<Camera>().GetComponent<Animator>().CurrentState; }

	[Fact]
	public void KioskCountsDownAfterFiveIdleMinutesAndReloadsUnlessInputCancels()
	{
		using (GameRun run = new GameRun(null, "--kiosk"))
		{
			// The countdown must not show after 265 s of waiting but must show 10 s later.
			run.NewGame().Do("wait 265");
			Assert.False(CountingDown(run));
			run.Do("wait 10");
			Assert.True(CountingDown(run));
			// A key press cancels the countdown, and 290 s later the story is still on its
			// options.
			run.Do("press DownArrow", "wait 290");
			Assert.False(CountingDown(run));
			Assert.True(run.Shows("Take a breath"));

			run.Do("wait 15");
			Assert.True(CountingDown(run));
			// Seven seconds into the next countdown the game has reloaded to the intro pages.
			run.Do("wait 7");
			Assert.True(run.Shows("A car on a cliff road,"));
			Assert.False(run.Shows("Take a breath"));
		}
	}

	[Fact]
	public void TrailerStartsSkyAndCameraOnTAndStarsThirteenSecondsLater()
	{
		using (GameRun run = new GameRun(null, "--trailer"))
		{
			GameObject stars = Engine.Objects.First(o => o.name == "TrailerStars");
			run.Do("wait 1");
			Assert.DoesNotContain("Loading time: Sunrise", run.Log);
			// Sunrise loads only after T. TrailerStars is still off 12 s later and on 2 s after
			// that.
			run.Do("press T", "wait 12");
			Assert.Contains("Loading time: Sunrise", run.Log);
			Assert.Equal("Trailer", CameraState(run));
			Assert.False(stars.activeSelf);
			run.Do("wait 2");
			Assert.True(stars.activeSelf);
			run.Do("wait 110");
			Assert.Contains("Sunset Complete", run.Log);
		}
	}

	[Fact]
	public void DemoPlaysItsIntroThenEndsTheGameAfterTheChanceMeetingCutscene()
	{
		using (GameRun run = new GameRun(GameRun.SavedAt(ConversationKey.ChanceMeeting, TimeOfDay.Sunrise, 1f), "--demo"))
		{
			run.Do("wait 2");
			Assert.Equal("Down", CameraState(run));
			Assert.Empty(run.Screen());
			run.Do("wait 8");
			Assert.True(run.Shows("CONTINUE"));

			run.Do("press Space", "wait 20", "press LeftArrow", "wait 10", "press LeftArrow", "wait 10");
			Assert.Contains("section over! ChanceMeeting", run.Log);
			Director director = run.Find<Director>();
			run.Do("wait 40");
			// The Director exists 40 s after the section ends and is destroyed by 70 s, when
			// CONTINUE shows without WanderLonelyBridge ever starting.
			Assert.True(director != null);
			run.Do("wait 30");
			Assert.True(director == null);
			Assert.True(run.Shows("CONTINUE"));
			Assert.DoesNotContain("WanderLonelyBridge", run.Log);
		}
	}
}
