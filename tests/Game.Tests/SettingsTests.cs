/*
 * Drives the options screen from the title menu by key presses, using one helper that opens the
 * screen and another that repeats a key. One test checks that the highlight wraps around DONE and
 * that the sliders and the vibrate toggle change. It also checks that DONE writes these values to
 * SaveData, where a fresh run on the same directory reads them back. The other tests check that a
 * chosen resolution survives a scene reload and that reset then DONE gives the widest one, and
 * that leaving with Return keeps the stored values while reset restores the defaults on screen.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
	private const string Highlighted = "#FFCC33FF";

	private static GameRun OpenFromTitle(GameRun run)
	{
		// DownArrow moves the highlight from the first title entry to OPTIONS before Space opens
		// it.
		return run.ToStartMenu().Do("press DownArrow", "press Space", "wait 1");
	}

	private static void Press(GameRun run, string key, int times)
	{
		for (int i = 0; i < times; i++) { run.Do("press " + key); }
	}

	[Fact]
	public void OptionsWrapsChangesAndDoneSavesWhatTheNextRunReadsBack()
	{
		string data;
		using (GameRun run = OpenFromTitle(new GameRun()))
		{
			// The screen opens on DONE. One step down reaches RESOLUTION and one step up comes
			// back, so the two sit on either side of the wrap.
			Assert.Equal(Highlighted, run.ColourOf("DONE"));
			run.Do("press DownArrow");
			Assert.Equal(Highlighted, run.ColourOf("RESOLUTION"));
			run.Do("press UpArrow");
			Assert.Equal(Highlighted, run.ColourOf("DONE"));

			// Six steps up from DONE land on SFX VOLUME. Each LeftArrow lowers a slider by 0.1,
			// here from 1.00 to 0.90.
			Press(run, "UpArrow", 6);
			Assert.Equal(Highlighted, run.ColourOf("SFX VOLUME"));
			run.Do("press LeftArrow");
			Assert.Contains("sfxVolume slider 0.90", run.Screen());
			// Four steps down from there reach the vibrate toggle showing ON, and Space switches
			// it off.
			Press(run, "DownArrow", 4);
			Assert.True(run.Shows("ON"));
			run.Do("press Space");
			Assert.False(run.Shows("ON"));

			// Two more steps down reach DONE, which applies and closes, so SaveData now holds 0.9
			// and vibrate off.
			Press(run, "DownArrow", 2);
			run.Do("press Space", "wait 1");
			Assert.False(run.Shows("DONE"));
			Assert.Equal(0.9f, SaveData.GetSFXVolume(), 3);
			Assert.False(SaveData.GetVibrate());
			run.Do("press DownArrow");
			Assert.Equal(Highlighted, run.ColourOf("QUIT"));
			// The second run opens options on the same directory and must show the stored slider
			// value with no ON.
			run.Do("quit");
			data = run.DataDir;
		}

		using (GameRun run = OpenFromTitle(new GameRun(data)))
		{
			Assert.Contains("sfxVolume slider 0.90", run.Screen());
			Assert.False(run.Shows("ON"));
		}
	}

	[Fact]
	public void AMenuLoadedAgainKeepsTheScreensResolutionAndResetThenDoneGivesTheHighest()
	{
		using (GameRun run = OpenFromTitle(new GameRun()))
		{
			// RESOLUTION gets two lefts and one right, which leaves a 1600-wide mode. UpArrow goes
			// back to DONE, and Space applies it.
			run.Do("press DownArrow", "press LeftArrow", "press LeftArrow", "press RightArrow", "press UpArrow", "press Space", "wait 1");
			Assert.Equal(1600, Screen.width);

			// New Game, pause, quit to title: the scene loads again.
			run.Do("press UpArrow", "press Space", "wait 4", "press Return", "wait 1", "press DownArrow", "press Space", "wait 1", "press DownArrow", "press Space", "wait 5");
			// Opening options on the reloaded menu and leaving with DONE must keep the width at
			// 1600 rather than applying another on load.
			run.ToStartMenu().Do("press DownArrow", "press DownArrow", "press Space", "wait 1", "press Space", "wait 1");
			Assert.Equal(1600, Screen.width);

			// The entry above DONE is reset, which goes straight to 1920 x 1080, and DONE then
			// keeps that width.
			run.Do("press Space", "wait 1", "press UpArrow", "press Space");
			Assert.Equal(1920, Screen.width);
			Assert.True(run.Shows("1920 x 1080"));
			run.Do("press DownArrow", "press Space", "wait 1");
			Assert.Equal(1920, Screen.width);
		}
	}

	[Fact]
	public void StartLeavesWithoutApplyingAndResetRestoresTheDefaults()
	{
		using (GameRun run = OpenFromTitle(new GameRun()))
		{
			// Five steps up reach MUSIC VOLUME and two lefts make it 0.80. Three steps down reach
			// the vibrate toggle, and Space switches it off.
			Press(run, "UpArrow", 5);
			Press(run, "LeftArrow", 2);
			Press(run, "DownArrow", 3);
			run.Do("press Space");
			Assert.Contains("musicVolume slider 0.80", run.Screen());
			Assert.False(run.Shows("ON"));

			// Return leaves without DONE, so SaveData keeps volume 1 and vibrate on even though
			// the screen showed other values.
			run.Do("press Return", "wait 1");
			Assert.False(run.Shows("DONE"));
			Assert.Equal(1f, SaveData.GetMusicVolume());
			Assert.True(SaveData.GetVibrate());

			// Reopening and choosing reset puts the screen back to 1.00 and ON, while SaveData
			// still reads 1.
			run.Do("press Space", "wait 1", "press UpArrow", "press Space");
			Assert.Contains("musicVolume slider 1.00", run.Screen());
			Assert.True(run.Shows("ON"));
			Assert.Equal(1f, SaveData.GetMusicVolume());
		}
	}
}
