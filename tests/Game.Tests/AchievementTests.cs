/*
 * Whole game runs are driven through GameRun with key presses and waits, and each test then checks
 * the analytics events, the Steam achievement unlocks or the gamepad motor levels that result. Pad
 * reads those motor levels from the first joystick of the first player. The vibration tests also
 * call VibrationsManager directly and overlap its fades to check that a new call replaces the one
 * still running.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine.Analytics;
using Xunit;

public class AchievementTests
{
	/// <summary>
	/// GetPlayers(false) leaves out Rewired's system player, so index 0 is the first real player;
	/// its first joystick is the pad whose motor levels the vibration asserts read.
	/// </summary>
	private static Joystick Pad { get { return ReInput.players.GetPlayers(false)[0].controllers.Joysticks[0]; } }

	[Fact]
	public void SectionsAndTheCarsNameAreSentAsAnalyticsEvents()
	{
		// Analytics.Events is read as one list across runs, so the count taken before the run lets
		// Skip keep only the events this run added.
		int before = Analytics.Events.Count;
		using (GameRun run = new GameRun())
		{
			run.NewGame().Do("press LeftArrow", "press Space", "wait 20", "press LeftArrow", "press Space", "wait 20",
				"press LeftArrow", "press Space", "wait 10");
			// Each event becomes its key followed by its data as key:value pairs joined by commas,
			// for example "SectionStarted SectionName:Introduction".
			List<string> events = Analytics.Events.Skip(before)
				.Select(e => e.Key + " " + string.Join(",", e.Value.Select(d => d.Key + ":" + d.Value))).ToList();
			Assert.Equal(new[] { "SectionStarted SectionName:Introduction", "CarNamed CarName:Bessie",
				"SectionEnded SectionName:Introduction" }, events.Take(3));
		}
	}

	[Fact]
	public void EndOfWindUnlocksItsSteamAchievement()
	{
		using (GameRun run = new GameRun(GameRun.SavedAt(ConversationKey.Wind, TimeOfDay.Sunrise)))
		{
			run.ToStartMenu().Do("press Space", "wait 35", "press Space", "wait 20");
			Assert.DoesNotContain("Achievement Unlocked", run.Log);
			// The last choice ends Wind, and only then may the section end, the achievement line
			// and ACH_WIND in SteamAchievements.Unlocked appear.
			run.Do("press LeftArrow", "press Space", "wait 10");
			Assert.Contains("section over! Wind", run.Log);
			Assert.Contains("Achievement Unlocked. Elastic Temper", run.Log);
			Assert.Contains("ACH_WIND", SteamAchievements.Unlocked);
		}
	}

	[Fact]
	public void StormCuesDriveTheMotorsUnlessVibrationIsOffInSettings()
	{
		using (GameRun run = new GameRun(GameRun.SavedAt(ConversationKey.Storm, TimeOfDay.Night)))
		{
			run.ToStartMenu().Do("press Space", "wait 40");
			Assert.Equal(0.3f, Pad.GetVibration(0), 2);
			Assert.Equal(0.3f, Pad.GetVibration(1), 2);
			// The first Escape pauses and both motors must drop to 0; the second resumes at 0.3. A
			// choice that ends the storm then stops both motors.
			run.Do("press Escape", "wait 2");
			Assert.Equal(0f, Pad.GetVibration(0));
			run.Do("press Escape", "wait 2");
			Assert.Equal(0.3f, Pad.GetVibration(0), 2);
			run.Do("press LeftArrow", "press Space", "wait 10");
			Assert.Equal(0f, Pad.GetVibration(0));
			Assert.Equal(0f, Pad.GetVibration(1));
		}
		using (GameRun run = new GameRun(GameRun.SavedAt(ConversationKey.Storm, TimeOfDay.Night)))
		{
			// OPTIONS, up from DONE to VIBRATION, switch it off, DONE; then CONTINUE.
			run.ToStartMenu().Do("press DownArrow", "press DownArrow", "press Space", "wait 3", "press UpArrow", "press UpArrow",
				"press Space", "press DownArrow", "press DownArrow", "press Space", "wait 3", "press UpArrow", "press UpArrow",
				"press Space", "wait 40");
			// The storm cue still reaches the game here, but the vibration setting is off, so both
			// motors stay at 0.
			Assert.Contains("Received vibrate: vibrateOn,0.3:fade", run.Log);
			Assert.Equal(0f, Pad.GetVibration(0));
			Assert.Equal(0f, Pad.GetVibration(1));
		}
	}

	[Fact]
	public void AVibrationFadeCancelsTheFadeStillRunning()
	{
		using (GameRun run = new GameRun())
		{
			run.NewGame();
			VibrationsManager vibrations = run.Find<VibrationsManager>();
			// These are three overlapping sequences. In each, the later call must cancel the fade
			// still running, so after each 3 s wait the motor holds the level of the last call:
			// 0.2, then 0, then 0.
			vibrations.StartVibration(0.8f, true, 1);
			run.Do("wait 1.5");
			vibrations.StopVibration(true, 2);
			run.Do("wait 0.5");
			vibrations.StartVibration(0.2f, true, 1);
			run.Do("wait 3");
			Assert.Equal(0.2f, Pad.GetVibration(0), 2);
			vibrations.StartVibration(0.8f, true, 2);
			run.Do("wait 0.5");
			vibrations.StopVibration(true, 1);
			run.Do("wait 3");
			Assert.Equal(0f, Pad.GetVibration(0));
			vibrations.StartVibration(0.8f, true, 2);
			run.Do("wait 0.5");
			// StopVibration with no arguments must also cancel the 2 s fade-in that began 0.5 s
			// earlier.
			vibrations.StopVibration();
			run.Do("wait 3");
			Assert.Equal(0f, Pad.GetVibration(0));
		}
	}
}
