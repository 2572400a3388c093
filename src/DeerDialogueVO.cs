/// <summary>
/// The deer's line of a dialogue node and the node's tags (e.g. "Save").
/// </summary>
public class DeerDialogueVO
{
	public string Text;
	public string[] Tags;
}
