/*
 * Shows one to three player reply bubbles and turns directional input into a choice.
 * DisplayNextPlayerOptions creates a bubble for each PlayerDialogueVO through GenerateSpeechBox,
 * which strips tags, fills in stored names, breaks long lines and positions the bubble by option
 * count. A coroutine then shifts the group left if the rightmost bubble runs off screen, and input
 * unblocks after one second. ChooseDialogue raises EventDialogueSelected, destroys the other
 * bubbles, applies any {setVariable} tag and fades out the chosen bubble.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;

public class PlayerDialogue : MonoBehaviour {
	/// <summary>
	/// Lines this long or longer get one line break inserted near their middle.
	/// </summary>
	const int MAX_CHARS_PER_LINE = 15;
	const float SCREEN_EDGE_PADDING = 20;
	const float IOS_OFFSET_SIDE = -91.8f;
	const float IOS_OFFSET_HEIGHT = 46.5f;
	const float IOS_OFFSET_DEPTH = -5.16f;
	const float IOS_SCALE = 1.1f;
	public GameObject DefaultDialogue;
	public GameObject AutoDialogue;

	public Vector2 StartPositionOne;

	public Vector2[] StartPositionsTwo;
	public Vector2[] StartPositionsThree;
	/// <summary>
	/// The empty default handler lets the event be raised with no subscribers.
	/// </summary>
	public event DialogueEvent EventDialogueSelected = (a) => {};

	List<GameObject> _activeGameObjectOptions;
	List<IDialogue> _activeOptions;
	IDialogue _selectedOption;


	public int MaxCharsPerLine = 15;
	public float WidthBetweenSpeechBubbles = 5f;
	public float TimeBeforeFadeOut = 1f;

	public float TiltedHeight = -44.2f;

	int _numActiveOptions;
	bool _inputsBlocked;
	float _startHeight;

	InputHandler _inputs;

	public Camera DialogueCamera;

	void Awake() {
		_activeGameObjectOptions = new List<GameObject>();
		_activeOptions = new List<IDialogue>();
		_startHeight = transform.localPosition.y;
		_inputs = FindObjectOfType<InputHandler>();
	}

	public void DisplayNextPlayerOptions(List<PlayerDialogueVO> options) {
		int i = 0;
		int count = options.Count;
		if(count > 0) {
			for(; i < count; i++) {
				GenerateSpeechBox(count, i, options[i]);
			}

			// When both lower bubbles of three are single-line, the top bubble drops 10 units.
			if(count == 3 && (_activeOptions[1].IsTwoTiers() == false && _activeOptions[2].IsTwoTiers() == false) ) {
				_activeOptions[0].GetTransform().localPosition -= new Vector3(0, 10, 0);
			}
			int rightIndex = count - 1;
			
			bool ignoreOffset = false;
			// The last option created is the rightmost one, so only its edge is checked against
			// the screen.
			StartCoroutine(CalculateOffsetRequired(_activeOptions[rightIndex], _activeGameObjectOptions[rightIndex].transform, ignoreOffset));
			StartCoroutine(DelayInputBlock(1, false));
		}
	}

	public void MoveDown() {
		transform.DOLocalMoveY(TiltedHeight , 5);
	}
	public void MoveBackUp() {
		transform.DOLocalMoveY(_startHeight , 5);
	}

	void GenerateSpeechBox(int numOptions, int index, PlayerDialogueVO dialogueVO) {
		string line = dialogueVO.Text;
		// Text containing "{auto" uses the AutoDialogue prefab instead of the default one.
		bool isAutoInput = line.Contains("{auto");
		GameObject prefabToUse = isAutoInput ? AutoDialogue : DefaultDialogue;
		GameObject instance = Instantiate(prefabToUse);
		instance.transform.SetParent(transform);
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;


		if(line.Contains("{setVariable:")) {
			// Example: "{setVariable:carname,Bessie}Go" becomes "BessieGo", keeping the value and
			// dropping the tag.
			line = ExtractVariable(line);
		}

		if(line.Contains("{")) {
			// Removes the first tag, from its '{' to its '}'.
			line = line.Remove(line.IndexOf("{"), line.IndexOf("}") - line.IndexOf("{")+1);
		}

		line = AssignPersistentVariables(line);
		
		if(line.Length >= MAX_CHARS_PER_LINE) {

			int direction = 1;
			
			bool hasReached = false;
			// The search starts at the middle and walks right to a space. If it nears within 3
			// characters of the end, it turns and walks left. Example: "Let's go to the lake"
			// (length 20) starts at 10 and breaks at 11, giving "Let's go to\n the lake".
			int splitIndex = line.Length/2;
			
			if(line.Contains(" ").Equals(true)) {
				while(line[splitIndex] != ' ') {
					if(splitIndex >= line.Length-3 && !hasReached) {
						hasReached = true;
						direction = -1;
					}
					splitIndex += direction;
				}	
			} else {
				// A line with no spaces breaks at its exact middle.
				splitIndex = line.Length/2;
			}
			
			line = line.Insert(splitIndex, "\n");
		}

		IDialogue option = instance.GetComponent<IDialogue>();
		option.Init(this, _inputs);
		option.SetText(line);
        option.Setup(dialogueVO);
		Vector3 position = Vector3.zero;
		switch(numOptions) {
		case 1:
			position = StartPositionOne;
			position.y -= option.IsTwoTiers()?0:10;
			break;
		case 2:
			position = StartPositionsTwo[index];
			if(index == 0) { 
				// Each side bubble is offset by half its own width plus the gap. Example: width
				// 155 and gap 5 give an x of -82.5.
				position.x = -(option.TargetDelta().x/2f) - WidthBetweenSpeechBubbles;
				position.y -= option.IsTwoTiers()?0:10;
			} else { 
				position.x = (option.TargetDelta().x/2f) + WidthBetweenSpeechBubbles;
				position.y -= option.IsTwoTiers()?0:10;
			}
			break;
		case 3:
			position = StartPositionsThree[index];
			if(index == 0) { 
				position.y += option.IsTwoTiers()?10:0;
			} else if(index == 1) { 
				position.x = -(option.TargetDelta().x/2f) - WidthBetweenSpeechBubbles;
			} else if(index == 2) { 
				position.x = (option.TargetDelta().x/2f) + WidthBetweenSpeechBubbles;
			}
			break;
		}

		instance.transform.localPosition = position;
		
		_activeGameObjectOptions.Add(instance);
		_activeOptions.Add(option);

		_numActiveOptions++;
	}

	void Update () {
		if(_inputsBlocked || GameEngine.Paused) { return; }
		
		// With one option, up, left or right only highlights it, while any arrow key or the action
		// button commits it.
		if(_numActiveOptions == 1) {
			if(AxisInput.Up || AxisInput.Left || AxisInput.Right) { SelectOption(0); }
			
			if(_inputs.AnyArrowKey() || _inputs.ActionButton()) {
				AutoSelectOption(_activeOptions[0]); 
				return;
			}
		} else if(_numActiveOptions == 2) {
			if(AxisInput.Left) { DeselectOption(1); SelectOption(0); }
			if(AxisInput.Right){ DeselectOption(0); SelectOption(1); }
			
			if(_inputs.LeftKey()) {
				AutoSelectOption(_activeOptions[0]); 
				return;
			} else if(_inputs.RightKey()) {
				AutoSelectOption(_activeOptions[1]); 
				return;
			}
			
		} else if(_numActiveOptions == 3) {
			// With three options, up picks the top bubble and left or right pick the lower ones.
			// The diagonal checks stop two highlights from competing.
			if(AxisInput.Up && !AxisInput.Left && !AxisInput.Right) { DeselectOption(1); DeselectOption(2); SelectOption(0); }
			
			if(AxisInput.Left  && !AxisInput.Up){ DeselectOption(0); DeselectOption(2); SelectOption(1); }
			if(AxisInput.Right && !AxisInput.Up){ DeselectOption(0); DeselectOption(1); SelectOption(2); }
			
			if(_inputs.UpKey())	{ 
				AutoSelectOption(_activeOptions[0]); return;
			} else if(_inputs.LeftKey()) {
				AutoSelectOption(_activeOptions[1]); return;
			} else if(_inputs.RightKey())	{ 
				AutoSelectOption(_activeOptions[2]); return;
			}
		}
	}

	IEnumerator DelayInputBlock(float delay, bool block) {
		yield return new WaitForSeconds(delay);
		ToggleInputsBlocked(block);
	}
	public void ToggleInputsBlocked (bool blocked) {
		_inputsBlocked = blocked;
	}

	void SelectOption(int index) {
		if(!_activeOptions[index].IsSelected()) {
			_activeOptions[index].Select();
		}
	}

	void DeselectOption(int index) {
		if(_activeOptions[index].IsSelected()) {
			_activeOptions[index].Deselect();
		}
	}

	void DeselectAll() {
		for(int i=0; i<_activeOptions.Count; i++) {
			_activeOptions[i].Deselect();
		}
	}

	void AutoSelectOption(IDialogue option) {
		// Blocking input before AutoChoose stops later frames from committing a second option.
		ToggleInputsBlocked(true);
		option.AutoChoose();
	}

	public void ChooseDialogue(PlayerDialogueVO dialogueVO, IDialogue activeOption) {
		EventDialogueSelected(dialogueVO);
		foreach(GameObject option in _activeGameObjectOptions) {
			if(option != activeOption.GetGameObject()) {
				Destroy(option);
			}
		}

		// The raw VO text is used here, because the displayed line no longer holds the
		// {setVariable} tag.
		ProcessVariable(dialogueVO.Text);

		_selectedOption = activeOption;
		_activeGameObjectOptions.Clear();
		_activeOptions.Clear();
		_numActiveOptions = 0;

		FadeOutSelectedOption();
	}

	public void FadeOutSelectedOption() {
		_selectedOption.FadeOut();
	}

	IEnumerator CalculateOffsetRequired(IDialogue dialogueOption, Transform rightOption, bool ignoreOffset=false) {
		// The group is reset to its base position first, and the coroutine waits for the end of
		// the frame before measuring.
		transform.localPosition = new Vector3(0, _startHeight, 0);
		yield return new WaitForEndOfFrame();

		float edge = rightOption.localPosition.x + dialogueOption.TargetDelta().x*0.5f;
		Vector3 localPos = new Vector3(edge, rightOption.localPosition.y, rightOption.localPosition.z);
		Vector3 worldPos = transform.TransformPoint(localPos);
		Vector3 screenEdgePos = DialogueCamera.WorldToScreenPoint(worldPos);

		// The overflow in pixels plus 20 padding is converted to world units at the bubble's
		// centre, and the whole group is moved left by that amount.
		if(screenEdgePos.x > Screen.width) {
			float diff = screenEdgePos.x - Screen.width;

			Vector3 newScreenPos = DialogueCamera.WorldToScreenPoint(rightOption.position)-new Vector3(diff+SCREEN_EDGE_PADDING,0,0);
			Vector3 newWorldPos = DialogueCamera.ScreenToWorldPoint(newScreenPos);

			float worldDiff = rightOption.position.x - newWorldPos.x;
			
			transform.position-= new Vector3(worldDiff, 0, 0);
		}
	}

	public delegate void DialogueEvent(PlayerDialogueVO dialogue);

	/// <summary>
	/// Swaps placeholder words for the stored names and fixes the possessive "Carlos's" to
	/// "Carlos'". The line is unchanged when no PersistentData exists.
	/// </summary>
	string AssignPersistentVariables(string line) {
		PersistentData data = FindObjectOfType<PersistentData>();
		if(data != null) {
			if(line.Contains("carname")) {
				line = line.Replace("carname", data.CarName);
				if(line.Contains("Carlos's")) {
					line = line.Replace("Carlos's", "Carlos'");
				}
			}
			if(line.Contains("squirrelname")) {
				line = line.Replace("squirrelname", data.SquirrelName);
			}
		}
		return line;
	}

	string ExtractVariable(string text) {
		string variable = text.Substring(text.IndexOf(',')+1, text.IndexOf('}')-text.IndexOf(',')-1);
		return variable+text.Substring(text.IndexOf('}')+1);
	}

	void ProcessVariable(string line) {
		if(!line.Contains("{setVariable")) { return; }
			int seperator = line.IndexOf(',');
			// Example: "{setVariable:carname,Bessie}" gives key "carname" and value "Bessie". Keys
			// other than the two listed are ignored.
			string key = line.Substring(line.IndexOf(':')+1, seperator-line.IndexOf(':')-1);
			string value = line.Substring(seperator+1, line.IndexOf('}')-seperator-1);
			PersistentData data = FindObjectOfType<PersistentData>();
			if(data != null) {
				switch(key) {
				case "carname":
					data.UpdateCarName(value);
					break;
				case "squirrelname":
					data.UpdateSquirrelName(value);
					break;
				}
			}
	}

}
