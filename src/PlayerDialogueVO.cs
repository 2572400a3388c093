/// <summary>
/// One player reply parsed from a dialogue node. Anger and AngerLess of -1 disable those gates;
/// an AngerSet of 0 leaves the mood alone.
/// </summary>
public class PlayerDialogueVO
{
	public string Text;
	public string Link;
	/// <summary>
	/// Any value other than None ends the section and starts this one instead.
	/// </summary>
	public ConversationKey ConversationLink = ConversationKey.None;
	public bool AdvanceTime;
	public bool IgnoreLayout;
	public int Anger = -1;
	public int AngerLess = -1;
	public int AngerSet = 0;
	/// <summary>
	/// A field, not a property, so the parser can fill its Key and Value in place.
	/// </summary>
	public Conditional SetCondition;
	public Conditional[] Conditionals = null;
}
