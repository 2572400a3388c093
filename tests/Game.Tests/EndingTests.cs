/*
 * Each ending is played from a save at the start of its section, and the tests check its effects,
 * its credits and the return to a fresh title screen. That title screen must have no save and must
 * show a completion count that reveals which endings count. ContinueAt loads the save and makes
 * the first choices possible; BackAtTitle checks the aftermath.
 */
using UnityEngine;
using Xunit;

public class EndingTests
{
	/// <summary>
	/// The menu lines are given as the screen shows them, text then colour. NEW GAME highlighted
	/// first, with no CONTINUE, shows that there is no save.
	/// </summary>
	private static readonly string[] Title = { "NEW GAME  #FFCC33FF", "OPTIONS  #FFFFFFFF", "QUIT  #FFFFFFFF" };

	/// <summary>A save at the start of the section (the game's SaveData, as Director.Init and GameEngine write it), continued in a new run.</summary>
	private static GameRun ContinueAt(ConversationKey section, string dataDir = null)
	{
		GameRun run = new GameRun(GameRun.SavedAt(section, TimeOfDay.Night, dataDir: dataDir)).ToStartMenu();
		// With a save, CONTINUE must be the first entry and the highlighted one.
		Assert.Equal("CONTINUE  #FFCC33FF", run.Screen()[0]);
		return run.Do("press Space", "wait 30");
	}

	/// <summary>Scene 0 anew (the car is back), its start menu without Continue; the run's progress is gone.</summary>
	private static void BackAtTitle(GameRun run, int completes)
	{
		Assert.NotNull(run.Find<Car>());
		Assert.Equal(Title, run.ToStartMenu().Screen());
		Assert.False(SaveData.HasSaveData());
		Assert.Equal(ConversationKey.Introduction, SaveData.GetStartSection());
		Assert.Equal(completes, SaveData.GetNumCompletes());
	}

	[Fact]
	public void EngineEndingsCloseTheBarsDecideTheEndingThenCreditsEachCounted()
	{
		string dataDir;
		using (GameRun run = ContinueAt(ConversationKey.Reflection))
		{
			// Right then left closes the bars and takes the engine ending: the car and the
			// AnimationManager are gone, and the credits follow.
			run.Do("press RightArrow", "wait 15", "press LeftArrow", "wait 30");
			Assert.Contains("Effect Triggered: closeBars", run.Log);
			Assert.Contains("Effect Triggered: endGame", run.Log);
			Assert.Null(run.Find<Car>());
			Assert.Null(run.Find<AnimationManager>());
			run.Do("wait 25");
			Assert.True(run.Shows("THE END"));
			run.Do("wait 50");
			BackAtTitle(run, 1);
			// The same data folder goes to the second run, so its completion count adds to the
			// first's: 1, then 2.
			dataDir = run.DataDir;
		}
		using (GameRun run = ContinueAt(ConversationKey.ReflectionMid, dataDir))
		{
			run.Do("press LeftArrow", "wait 55");
			Assert.True(run.Shows("THE END"));
			run.Do("wait 50");
			BackAtTitle(run, 2);
		}
	}

	[Fact]
	public void CrackEndingClearsTheSaveAndCrumblesTheCliffUnderTheCarAfterTheCredits()
	{
		using (GameRun run = ContinueAt(ConversationKey.Reflection))
		{
			// The reverse order of the engine test's choices gives the crack ending, with dark
			// credits and the save cleared before they finish.
			run.Do("press LeftArrow", "wait 15", "press RightArrow", "wait 30");
			Assert.Equal("#1A1A1AFF", run.ColourOf("THE END"));
			Assert.False(SaveData.HasSaveData());
			run.Do("wait 80");
			Assert.Equal("FallOff", run.Find<Car>().GetComponent<Animator>().CurrentState);
			run.Do("wait 15");
			BackAtTitle(run, 1);
		}
	}

	[Fact]
	public void FlatEndingTracksOutAndRollsWhiteCredits()
	{
		using (GameRun run = ContinueAt(ConversationKey.ReflectionMid))
		{
			run.Do("press RightArrow", "wait 15", "press RightArrow", "wait 30");
			Assert.Contains("starting ReflectionFlat at Start", run.Log);
			run.Do("press Space", "wait 15", "press Space", "wait 15");
			// The flat ending runs its track-out on the camera's animator and then rolls white
			// credits.
			Assert.Equal("FlatTrackOut", run.Find<Camera>().GetComponent<Animator>().CurrentState);
			run.Do("wait 15");
			Assert.Equal("#FFFFFFFF", run.ColourOf("THE END"));
			run.Do("wait 50");
			BackAtTitle(run, 1);
		}
	}

	[Fact]
	public void FuryEndingWaitsOnTheLightningThenRollsCreditsUncounted()
	{
		using (GameRun run = ContinueAt(ConversationKey.CliffBreakAway))
		{
			run.Do("press RightArrow", "wait 5");
			Assert.Contains("Lightning: final flash", run.Log);
			Assert.Null(run.Find<Car>());
			run.Do("wait 15", "press Space", "wait 30");
			Assert.Contains("WhiteFlash: off in 0 s over 10 s", run.Log);
			Assert.True(run.Shows("THE END"));
			run.Do("wait 50");
			// The fury ending leaves the completion count at 0.
			BackAtTitle(run, 0);
		}
	}
}
