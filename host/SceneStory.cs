// Scene 0: the story's objects: the director, the conversation and its dialogue UI, the stag and
// the managers the director finds.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	private static void BuildStory()
	{
		Director director = Add<Director>("Director");
		director.DemoMode = Demo;
		GameObject conversation = Obj("Conversation");
		conversation.AddComponent<ConversationParser>();
		conversation.AddComponent<ConversationManager>();
		Add<ConstellationConversation>("ConstellationConversation");
		Add<CutsceneManager>("CutsceneManager");
		Add<EndingDecider>("EndingDecider");
		Add<EndCredits>("EndCredits");
		Add<AnimateDialogue>("AnimateDialogue");
		Add<DeerDialogue>("DeerDialogue");
		Add<PlayerDialogue>("PlayerDialogue");
		Animator stag = Add<Animator>("Stag");
		stag.gameObject.AddComponent<AnimationManager>();
	}

	private static void BuildPause()
	{
		Add<PauseMenu>("PauseMenu").gameObject.AddComponent<Image>();
		Add<SettingsMenu>("SettingsMenu");
	}

	private static void BuildWorld()
	{
		Add<DayToNight>("DayToNight");
		Add<EffectsManager>("EffectsManager");
		Add<Squirrel>("Squirrel").gameObject.AddComponent<Animator>();
		Add<Car>("Car").gameObject.AddComponent<Animator>();
	}

	private static void BuildSound()
	{
		Add<SoundProxy>("SoundProxy");
		Add<SoundManager>("SoundManager");
		Add<Sound>("Sound");
		Add<SoundEventHandler>("SoundEventHandler");
		Add<Snapshots>("Snapshots");
		Add<VibrationsManager>("VibrationsManager");
	}
}
