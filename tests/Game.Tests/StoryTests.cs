/*
 * Checks how the story moves, using the Started helper, which lists in order the sections named in
 * the log's starting lines. The tests play Introduction by keys and use reflection on
 * ConversationManager and Director to filter options by conditionals and anger and to step through
 * a section structure. They also check that letters from a floated line are reused and where
 * player replies are placed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

public class StoryTests
{
	private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

	private static string[] Started(GameRun run)
	{
		// Multiline makes ^ match at the start of every log line, and group 1 is the section name.
		return Regex.Matches(run.Log, @"^starting (\w+) at", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void IntroductionPlaysByKeysAndNamesTheCarThenTheOpeningTakesChoices()
	{
		using (GameRun run = new GameRun())
		{
			SaveData.SetCurrentStructure(7); // the next new game plays the first structure: Wind, Tortoise, Owl
			run.NewGame();
			Assert.Contains("The road ends here.", run.Log);
			Assert.True(run.Shows("Take a breath") && run.Shows("Hit the wheel"));

			// LeftArrow takes Take a breath, and on the names screen RightArrow picks Rover, which
			// the next line then shows.
			run.Do("press LeftArrow", "wait 8");
			Assert.True(run.Shows("Bessie") && run.Shows("Rover"));
			run.Do("press RightArrow", "wait 8");
			Assert.Equal("Rover", SaveData.GetCarName());
			Assert.Contains(run.Screen(), line => line.StartsWith("We'll be fine,") && line.Contains("Rover"));
			// With anger 0, the Named node keeps We'll be fine and drops Shout for help, which
			// SaveTests sees after anger 2.
			Assert.DoesNotContain(run.Screen(), line => line.StartsWith("Shout for help"));

			run.Do("press Space", "wait 20");
			Assert.Equal(new[] { "Introduction", "Wind" }, Started(run));
			Assert.True(run.Shows("Panic") && run.Shows("Keep still"));
			// LeftArrow takes Panic, which raises anger to 1 and sets panic, while the calm 1 set
			// earlier is still held.
			run.Do("press LeftArrow", "wait 1");
			Assert.Equal(1, run.Find<MoodManager>().Anger);
			Assert.True(run.Find<ConversationManager>().ConditionalMatches("panic", "1"));
			Assert.True(run.Find<ConversationManager>().ConditionalMatches("calm", "1"));
		}
	}

	[Fact]
	public void OptionsFilterByConditionalsAndAngerBounds()
	{
		using (GameRun run = new GameRun())
		{
			ConversationManager manager = run.Find<ConversationManager>();
			MoodManager mood = run.Find<MoodManager>();
			// The helper puts a parsed section into the private _conversationSet and calls the
			// private GetPlayerDialogue for one node. Options are then filtered against the
			// current conditionals and anger without playing the story.
			System.Func<string, string, string[]> options = (section, node) =>
			{
				typeof(ConversationManager).GetField("_conversationSet", Private).SetValue(manager, run.Find<ConversationParser>().ParseDialogue(section));
				var list = (List<PlayerDialogueVO>)typeof(ConversationManager).GetMethod("GetPlayerDialogue", Private).Invoke(manager, new object[] { node });
				return list.Select(o => o.Text).ToArray();
			};

			// $if past:1,acceptNat:1: a missing key or a wrong value hides it; both matching show it.
			Assert.Equal(new[] { "It's getting worse" }, options("Storm", "Start"));
			manager.Conditionals["past"] = "1";
			manager.Conditionals["acceptNat"] = "0";
			Assert.Equal(new[] { "It's getting worse" }, options("Storm", "Start"));
			manager.Conditionals["acceptNat"] = "1";
			Assert.Equal(new[] { "We'll be fine", "It's getting worse" }, options("Storm", "Start"));

			// "$anger less 3" needs anger 2 or less; "$anger more 2" needs 3 or more.
			mood.Anger = 2;
			// Anger 2 passes only less 3 and anger 3 passes only more 2, so each value shows one
			// reply.
			Assert.Equal(new[] { "I'm here now" }, options("Lonely", "Alone"));
			mood.Anger = 3;
			Assert.Equal(new[] { "So?" }, options("Lonely", "Alone"));

			// When every option fails, all are kept.
			Assert.Equal(2, options("Squirrel", "Shoo").Length);
		}
	}

	[Fact]
	public void SectionsFollowAStructureWithWindThenTheSquirrelThenTheBadger()
	{
		using (GameRun run = new GameRun())
		{
			SaveData.SetCurrentStructure(5); // the next new game plays Wind, Squirrel, Badger
			run.NewGame();
			Director director = run.Find<Director>();
			var steps = new[] {
				("Introduction", 5), ("Wind", 5), ("PlayAGame", 10), ("Squirrel", 10),
				("ConstellationsEnd", 18), ("Badger", 10), ("Storm", 25) };
			foreach (var (section, seconds) in steps)
			{
				// Each step forces _currentSection and calls HandleEventConversationOver as if
				// that section had just ended, then waits for the next section to start.
				typeof(Director).GetField("_currentSection", Private).SetValue(director, System.Enum.Parse<ConversationKey>(section));
				typeof(Director).GetMethod("HandleEventConversationOver", Private).Invoke(director, null);
				run.Do("wait " + seconds);
			}
			// Seven ends give eight starts. Wind leads to IsThatIt, PlayAGame to Squirrel,
			// Squirrel to Constellations, ConstellationsEnd to Badger, and Storm to Reflection.
			Assert.Equal(new[] { "Introduction", "Wind", "IsThatIt", "Squirrel", "Constellations", "Badger", "Storm", "Reflection" }, Started(run));
		}
	}

	[Fact]
	public void TheLettersOfALineThatFloatedAwayComeBackFromThePoolToRestOnTheNextLine()
	{
		using (GameRun run = new GameRun(GameRun.SavedAt(ConversationKey.Owl, TimeOfDay.Night, 0f, "Gone")))
		{
			run.ToStartMenu().Do("press Space", "wait 3"); // "Up and away." floats up
			UnityEngine.Transform letters = run.Find<AnimateDialogue>().LetterParent;
			var floated = Enumerable.Range(0, letters.childCount).Select(i => letters.GetChild(i)).ToArray();
			// Ten letters float, which is the twelve characters of Up and away. less its two
			// spaces.
			Assert.Equal(10, floated.Length);
			run.Do("wait 3"); // the next, longer line is showing
			// Each floated letter object must be back under LetterParent, active and at y 0, which
			// shows the pool reused it.
			Assert.All(floated, letter => Assert.True(letter != null && letter.gameObject.activeSelf && letter.parent == letters && letter.localPosition.y == 0f));
		}
	}

	[Fact]
	public void RepliesDropAMidLineTagAndStayPutWhenTheRowFitsTheScreen()
	{
		using (GameRun run = new GameRun())
		{
			run.ToStartMenu();
			PlayerDialogue replies = run.Find<PlayerDialogue>();
			// With the canvas centred at 960, a row that fits leaves the replies at x 960. The
			// {type,action} tag is dropped from the shown text.
			replies.transform.parent.position = new UnityEngine.Vector3(960f, 540f, 0f); // the canvas at the screen's centre
			replies.DisplayNextPlayerOptions(new List<PlayerDialogueVO> {
				new PlayerDialogueVO { Text = "Yes" }, new PlayerDialogueVO { Text = "No" }, new PlayerDialogueVO { Text = "Look out {type,action}below" } });
			run.Do("wait 2");
			Assert.True(run.Shows("Look out below"));
			Assert.Equal(960f, replies.transform.position.x);
		}
	}
}
