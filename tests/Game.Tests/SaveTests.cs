/*
 * Checks saving and loading across runs. A helper plays a new game past the Save tag on
 * Introduction's Named node and returns the data directory, and a fresh GameRun then loads that
 * directory. The tests cover continuing with the saved conditionals, mood and car name, a squirrel
 * save that opened the story, a save made during the constellation rounds, and the prompt that
 * guards New Game when a save already exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
	/// <summary>A new game played past Introduction's Save node: "Hit the wheel" (calm 0, anger 2), then the car named Bessie.</summary>
	private static string SavedAtNamed()
	{
		using (GameRun run = new GameRun())
		{
			run.NewGame().Do("press RightArrow", "wait 20", "press LeftArrow", "wait 1");
			// The log line and the save icon's alpha above 0.3 are the two visible signs that the
			// save happened.
			Assert.Contains("SAVING KEY: Named", run.Log);
			Assert.True(run.Find<SaveIcon>().GetComponent<Image>().color.a > 0.3f);
			// Only the directory path leaves the using block, and each caller builds a fresh
			// GameRun on it to read the save back.
			return run.DataDir;
		}
	}

	[Fact]
	public void ContinueResumesAtTheSavedNodeWithConditionalsMoodAndNames()
	{
		using (GameRun run = new GameRun(SavedAtNamed()))
		{
			run.ToStartMenu();
			// When a save is present, CONTINUE is the highlighted title entry, so Space alone
			// resumes.
			Assert.Equal("#FFCC33FF", run.ColourOf("CONTINUE"));
			run.Do("press Space", "wait 20");

			Assert.Contains("starting Introduction at Named", run.Log);
			Director director = run.Find<Director>();
			Assert.Equal("0", director.GetConditionals()["calm"]);
			Assert.Equal(2, director.GetMood());
			Assert.Equal("Bessie", run.Find<PersistentData>().CarName);
			Assert.True(run.Shows("Shout for help"));
		}
	}

	[Fact]
	public void ASaveAtASquirrelThatOpenedTheStoryResumesWithoutTheFlyoverPastTheCliff()
	{
		string data;
		using (GameRun first = new GameRun())
		{
			// The first run writes a save directly and is then disposed. Structure 1, the Squirrel
			// section and the nodeer conditional shape the state the second run loads.
			SaveData.SetCurrentStructure(1);
			SaveData.Save(TimeOfDay.Sunrise, 0f, ConversationKey.Squirrel, "Start", new Dictionary<string, string> { { "nodeer", "1" } }, 0);
			data = first.DataDir;
		}

		using (GameRun run = new GameRun(data))
		{
			run.ToStartMenu().Do("press Space", "wait 1");
			// PostCliffFlyover being false shows that the resumed Squirrel section skips the
			// flyover.
			Assert.False(run.Find<Director>().PostCliffFlyover());
		}
	}

	[Fact]
	public void ASaveDuringTheConstellationRoundsKeepsConstellationsToResumeAtNight()
	{
		using (GameRun run = new GameRun(GameRun.SavedAt(ConversationKey.Constellations, TimeOfDay.Sunset, 1f)))
		{
			run.ToStartMenu().Do("press Space", "wait 20");
			// Seven LeftArrow rounds play through until NotFoundTwo starts, yet the saved start
			// section stays Constellations.
			for (int i = 0; i < 7; i++) { run.Do("press LeftArrow", "wait 20"); }
			Assert.Contains("starting NotFoundTwo at Start", run.Log);
			Assert.Equal(ConversationKey.Constellations, SaveData.GetStartSection());
		}
	}

	[Fact]
	public void NewGameOverASaveAsksFirstNoKeepsItYesClearsOnlyTheRun()
	{
		using (GameRun run = new GameRun(SavedAtNamed()))
		{
			// The music volume is set before the wipe so that it can show Yes clears only the run
			// and not the settings.
			SaveData.SetMusicVolume(0.3f);
			run.ToStartMenu().Do("press DownArrow", "press Space", "wait 1");
			Assert.True(run.Shows("ARE YOU SURE?"));

			// Space on the prompt's default answer declines, which keeps the save and returns to
			// NEW GAME.
			run.Do("press Space", "wait 1");
			Assert.False(run.Shows("ARE YOU SURE?"));
			Assert.Equal("#FFCC33FF", run.ColourOf("NEW GAME"));
			Assert.True(SaveData.HasSaveData());

			// RightArrow moves to the other answer. Confirming starts Introduction from Start with
			// the default car name and mood 0, while the music volume stays 0.3.
			run.Do("press Space", "wait 1", "press RightArrow", "press Space", "wait 1");
			Assert.Contains("starting Introduction at Start", run.Log);
			Assert.Equal("car", SaveData.GetCarName());
			Assert.Equal(0, SaveData.GetMood());
			Assert.Equal(0.3f, SaveData.GetMusicVolume());
		}
	}
}
