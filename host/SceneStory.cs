// Scene 0: the story's objects: the director, the conversation and its dialogue UI (the deer's
// line, the reply templates), the stag with its animator states, the credits and the ending.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	/// <summary>
	/// Set in BuildStory and read by BuildWorld, so BuildStory has to run first.
	/// </summary>
	private static GameObject _stag, _car;

	/// <summary>
	/// Builds the director, the conversation objects and their dialogue UI, the credits, the car
	/// and the stag.
	/// </summary>
	private static void BuildStory(Transform canvas)
	{
		Director director = Add<Director>("Director");
		director.StartSection = ConversationKey.Introduction;
		director.DemoMode = Demo;
		Add<ConversationParser>("ConversationParser");
		Add<ConversationManager>("ConversationManager");
		Add<ConstellationConversation>("ConstellationConversation");
		Add<EndingDecider>("EndingDecider");

		// The deer's line: sprite letters under LetterParent, and the laid-out text that `screen` reads.
		AnimateDialogue dialogue = Add<AnimateDialogue>("AnimateDialogue", canvas);
		dialogue.LetterParent = Obj("Letters", dialogue.transform).transform;
		// Templates has no parent, so the letter and reply templates built under it are not under
		// the canvas.
		GameObject templates = Obj("Templates", null, false);
		dialogue.LetterDefault = Obj("Letter", templates.transform);
		dialogue.LetterDefault.AddComponent<SpriteRenderer>();
		TextLayout layout = Add<TextLayout>("DeerLine", canvas);
		layout.gameObject.AddComponent<Text>().fontSize = 24;
		Set(dialogue, "m_textLayoutDefault", layout);
		Add<DeerDialogue>("DeerDialogue", canvas);

		PlayerDialogue replies = Add<PlayerDialogue>("PlayerDialogue", canvas);
		// One reply sits centred at y = -200. Two split to x = ±200. Three put the first centred
		// higher, at -120, and the others at x = ±250.
		replies.StartPositionOne = new Vector2(0f, -200f);
		replies.StartPositionsTwo = new[] { new Vector2(-200f, -200f), new Vector2(200f, -200f) };
		replies.StartPositionsThree = new[] { new Vector2(0f, -120f), new Vector2(-250f, -200f), new Vector2(250f, -200f) };
		replies.DefaultDialogue = ReplyTemplate(templates.transform);
		replies.AutoDialogue = AutoReplyTemplate(templates.transform);

		EndCredits credits = Add<EndCredits>("EndCredits", canvas);
		// Five lines, the last one empty. groups takes its length from lines, so adding a line
		// adds a group, named Credits0 to Credits4.
		string[] lines = { "THE END", "WRITTEN AND MADE BY THE DEVELOPERS", "MUSIC BY THE COMPOSER", "THANK YOU FOR PLAYING", "" };
		CanvasGroup[] groups = new CanvasGroup[lines.Length];
		for (int i = 0; i < lines.Length; i++)
		{
			groups[i] = Group("Credits" + i, credits.transform, 0f);
			// Dark text on the day sky; the flat ending asks for the white style.
			Tmp("Text", groups[i].transform, lines[i]).color = new Color(0.1f, 0.1f, 0.1f, 1f);
		}
		Set(credits, "_credits", groups);
		Set(credits, "_whiteColor", Color.white);

		_car = Obj("CarHolder");
		Car car = Add<Car>("Car", _car.transform);
		Animator carAnimator = car.gameObject.AddComponent<Animator>();
		carAnimator.AddState("Idle");
		// The cliff's stages (CliffBehaviour) move the car with it.
		foreach (string stage in new[] { "Crack", "Dip", "BreakAway", "FallOff" })
		{
			carAnimator.AddState(stage);
			// The triggers are CarCrack, CarDip, CarBreakAway and CarFallOff.
			carAnimator.AddTransition(null, stage, "Car" + stage);
		}
		_stag = Obj("Stag");
		Animator stag = _stag.AddComponent<Animator>();
		Set(_stag.AddComponent<AnimationManager>(), "_stag", stag);
		StagStates(stag);
		// Relies on the EndingDecider added above. FindObjectOfType looks it up again for each
		// field.
		Set(UnityEngine.Object.FindObjectOfType<EndingDecider>(), "_car", car.gameObject);
		Set(UnityEngine.Object.FindObjectOfType<EndingDecider>(), "_deer", _stag);
	}

	/// <summary>The stag's walk, as AnimationManager describes it; each state reports itself.</summary>
	private static void StagStates(Animator stag)
	{
		stag.AddState("Hidden");
		// The number is the state's length. The 0-length states, EatingGrass, WaitingAtCliff and
		// IdleAtCar, have no exit transition out of them here, so they move on only by trigger.
		StagState(stag, "WalkingIn", DeerAnimationState.WalkingIn, 8f);
		StagState(stag, "EatingGrass", DeerAnimationState.EatingGrass, 0f);
		StagState(stag, "WalkingToCliff", DeerAnimationState.WalkingToCliff, 6f);
		StagState(stag, "WaitingAtCliff", DeerAnimationState.WaitingAtCliff, 0f);
		StagState(stag, "WalkingToCar", DeerAnimationState.WalkingToCar, 6f);
		StagState(stag, "CloseUpAtCar", DeerAnimationState.CloseUpAtCar, 3f);
		StagState(stag, "IdleAtCar", DeerAnimationState.IdleAtCar, 0f);
		// Hidden, WalkingAway and Gone carry no StagAnimationBehaviour.
		stag.AddState("WalkingAway", 5f);
		stag.AddState("Gone");
		stag.AddTransition("Hidden", "WalkingIn", "WalkIn");
		// Exit transitions chain the walk: WalkingIn ends in EatingGrass, and WalkingToCar runs on
		// through CloseUpAtCar to IdleAtCar.
		stag.AddExitTransition("WalkingIn", "EatingGrass");
		stag.AddTransition("EatingGrass", "WalkingToCliff", "Advance");
		stag.AddExitTransition("WalkingToCliff", "WaitingAtCliff");
		stag.AddTransition("WaitingAtCliff", "WalkingToCar", "Advance");
		stag.AddExitTransition("WalkingToCar", "CloseUpAtCar");
		stag.AddExitTransition("CloseUpAtCar", "IdleAtCar");
		stag.AddTransition(null, "IdleAtCar", "AtCar");
		stag.AddTransition(null, "IdleAtCar", "IdleAlt");
		stag.AddTransition(null, "WaitingAtCliff", "LookingOut");
		stag.AddTransition(null, "WalkingAway", "WalkAway");
		stag.AddTransition("WalkingAway", "Gone", "WalkAwayEnd");
	}

	private static void StagState(Animator animator, string name, DeerAnimationState state, float length)
	{
		// A fresh behaviour for each state, so each keeps its own _animationState.
		StagAnimationBehaviour behaviour = new StagAnimationBehaviour();
		Set(behaviour, "_animationState", state);
		animator.AddState(name, length, behaviour);
	}

	private static GameObject ReplyTemplate(Transform templates)
	{
		PlayerDialogueOption option = Add<PlayerDialogueOption>("Reply", templates);
		Text text = Txt("Text", option.transform, "");
		// The Text starts with alpha 0.
		text.color = new Color(1f, 1f, 1f, 0f);
		Obj("Button", text.transform);
		Add<Image>("SpeechBubble", option.transform);
		option._textMesh = Tmp("TextMesh", option.transform, "", 0f);
		option.DefaultColour = new Color(0.2f, 0.2f, 0.2f, 1f);
		option.SelectedColour = new Color(0.9f, 0.9f, 0.9f, 1f);
		option.DefaultTextColour = Color.white;
		option.SelectedTextColour = Highlighted;
		option.DefaultActionColour = new Color(0.6f, 0.8f, 1f, 1f);
		option.SelectedActionColour = new Color(0.3f, 0.6f, 1f, 1f);
		return option.gameObject;
	}

	private static GameObject AutoReplyTemplate(Transform templates)
	{
		PlayerDialogueAutoOption option = Add<PlayerDialogueAutoOption>("AutoReply", templates);
		option.AllCanvasGroup = option.gameObject.AddComponent<CanvasGroup>();
		option.Content = Obj("Content", option.transform).transform;
		option.SpeechBubbleTransform = (RectTransform)Add<Image>("SpeechBubble", option.Content).transform;
		option.Text = Txt("Text", option.Content, "");
		option.TextTransform = (RectTransform)option.Text.transform;
		return option.gameObject;
	}
}
