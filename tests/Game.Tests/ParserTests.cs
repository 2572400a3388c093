/*
 * Checks that ConversationParser reads the Introduction section into deer lines, tags and player
 * options for each node, with their links, conditional sets and anger fields. It also checks that
 * a section name it cannot find gives null.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ParserTests
{
	[Fact]
	public void ParsesEachNodesDeerLineAndOptionsFromResources()
	{
		// Engine.Reset is called before the parser is built, and the assembly attribute above
		// makes the tests run one after another.
		Engine.Reset();
		ConversationParser parser = new GameObject("Parser").AddComponent<ConversationParser>();

		ConversationSet set = parser.ParseDialogue("Introduction");

		Assert.Contains("The road ends here.", set.DeerDialogue["Start"].Text);
		PlayerDialogueVO[] start = set.PlayerDialogue["Start"].ToArray();
		Assert.Equal(new[] { "Name", "Name" }, start.Select(o => o.Link));
		Assert.Equal("calm", start[0].SetCondition.Key);
		// The two Start options both link to Name and differ only in the calm value they set, 1
		// then 0, and in AngerSet, 0 then 2.
		Assert.Equal(new[] { "1", "0" }, start.Select(o => o.SetCondition.Value));
		Assert.Equal(new[] { 0, 2 }, start.Select(o => o.AngerSet));
		Assert.Equal(new[] { "Save" }, set.DeerDialogue["Named"].Tags);
		PlayerDialogueVO[] named = set.PlayerDialogue["Named"].ToArray();
		// The Named options have opposite bounds: the first has only AngerLess 2 and the second
		// only Anger 1, with -1 in the other field.
		Assert.Equal(new[] { -1, 1 }, named.Select(o => o.Anger));
		Assert.Equal(new[] { 2, -1 }, named.Select(o => o.AngerLess));
		Assert.Null(parser.ParseDialogue("NoSuchSection"));
	}
}
