using Xunit;

public class SettingsTests
{
	private const string Highlighted = "#FFCC33FF";

	private static GameRun OpenFromTitle(GameRun run)
	{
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
			Assert.Equal(Highlighted, run.ColourOf("DONE"));
			run.Do("press DownArrow");
			Assert.Equal(Highlighted, run.ColourOf("RESOLUTION"));
			run.Do("press UpArrow");
			Assert.Equal(Highlighted, run.ColourOf("DONE"));

			Press(run, "UpArrow", 6);
			Assert.Equal(Highlighted, run.ColourOf("SFX VOLUME"));
			run.Do("press LeftArrow");
			Assert.Contains("sfxVolume slider 0.90", run.Screen());
			Press(run, "DownArrow", 4);
			Assert.True(run.Shows("ON"));
			run.Do("press Space");
			Assert.False(run.Shows("ON"));

			Press(run, "DownArrow", 2);
			run.Do("press Space", "wait 1");
			Assert.False(run.Shows("DONE"));
			Assert.Equal(0.9f, SaveData.GetSFXVolume(), 3);
			Assert.False(SaveData.GetVibrate());
			run.Do("press DownArrow");
			Assert.Equal(Highlighted, run.ColourOf("QUIT"));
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
	public void StartLeavesWithoutApplyingAndResetRestoresTheDefaults()
	{
		using (GameRun run = OpenFromTitle(new GameRun()))
		{
			Press(run, "UpArrow", 5);
			Press(run, "LeftArrow", 2);
			Press(run, "DownArrow", 3);
			run.Do("press Space");
			Assert.Contains("musicVolume slider 0.80", run.Screen());
			Assert.False(run.Shows("ON"));

			run.Do("press Return", "wait 1");
			Assert.False(run.Shows("DONE"));
			Assert.Equal(1f, SaveData.GetMusicVolume());
			Assert.True(SaveData.GetVibrate());

			run.Do("press Space", "wait 1", "press UpArrow", "press Space");
			Assert.Contains("musicVolume slider 1.00", run.Screen());
			Assert.True(run.Shows("ON"));
			Assert.Equal(1f, SaveData.GetMusicVolume());
		}
	}
}
