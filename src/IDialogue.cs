/*
 * Declares what each dialogue option supports: setup, text, layout queries, selection state,
 * fade-out and automatic choosing.
 */
using UnityEngine;

public interface IDialogue 
{
	void Init(PlayerDialogue playerDialogue, InputHandler inputs);
	void SetText(string text);
	void Setup(PlayerDialogueVO dialogueVO);
	void FadeOut();
	GameObject GetGameObject();
	Vector2 TargetDelta();
	bool IsTwoTiers();
	Transform GetTransform();
	void Select();
	void Deselect();
	bool IsSelected();
	void AutoChoose();
}
