using UnityEngine;

/// <summary>
/// The game's buttons on the keyboard, each true only in the frame its key goes down.
/// START is Return or Escape, ACTION is Space, and the direction buttons UP, LEFT and RIGHT are the
/// arrow keys. START and ACTION share no key, so a menu that reads both (select and back, or select
/// and unpause) never acts twice on one press.
/// </summary>
public class InputHandler : MonoBehaviour
{
	public bool ActionButton()
	{
		return Input.GetKeyDown(KeyCode.Space);
	}

	public bool StartKey()
	{
		return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape);
	}

	public bool LeftKey()
	{
		return Input.GetKeyDown(KeyCode.LeftArrow);
	}

	public bool RightKey()
	{
		return Input.GetKeyDown(KeyCode.RightArrow);
	}

	public bool UpKey()
	{
		return Input.GetKeyDown(KeyCode.UpArrow);
	}

	/// <summary>
	/// The three direction buttons that pick a reply; down is read by the menus only.
	/// </summary>
	public bool AnyArrowKey()
	{
		return UpKey() || LeftKey() || RightKey();
	}

	public bool AnyKey()
	{
		return ActionButton() || StartKey() || AnyArrowKey();
	}
}
