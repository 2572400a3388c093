/*
 * Runs the story of a Unity scene as a chain of conversation sections. Init picks a narrative
 * structure (an ordered list of events) and restores or resets mood and the start point, and
 * StartConversation then launches the first section. Each section end arrives through a
 * ConversationManager event, and HandleEventConversationOver picks the next section from the
 * events still pending, the conversation conditionals and the anger value, usually after a
 * coroutine delay. A section starts only once SoundProxy has loaded its audio:
 * StartNewConversationSection stores the request and StartSectionOnceAudioLoaded consumes it.
 * Endings lead through the credits to EventGameOver.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rewired;

/// <summary>
/// Awake looks up every manager with FindObjectOfType and OnEnable subscribes to them, so each one
/// must exist in the scene. Unity runs Awake before OnEnable on the same component.
/// </summary>
public class Director : MonoBehaviour
{
	/// <summary>
	/// On a resumed game Init overwrites this from SaveData. InitAnimators, StartGame and the
	/// public scene queries below all branch on it.
	/// </summary>
	public ConversationKey StartSection;
	/// <summary>
	/// Used as the entry node only when StartGame reaches its default branch. Sequence-based starts
	/// always begin at "Start".
	/// </summary>
	public string StartKey = "Start";
	/// <summary>
	/// When true, the wide shot after ChanceMeeting raises EventGameOver instead of going on to
	/// WanderLonelyBridge.
	/// </summary>
	public bool DemoMode = false;
	public delegate void DirectorEvent();
	public event DirectorEvent EventGameOver;
	/// <summary>
	/// Raised both when ConversationManager relays its own event and after PlayAGame, DadTalk or
	/// Frustration ends.
	/// </summary>
	public event DirectorEvent EventTimeReadyToAdvance;
	public event DirectorEvent Sunrise;
	/// <summary>
	/// Raised after each section starts, except CliffBreakAway, and whenever the conversation
	/// reports save progress.
	/// </summary>
	public event DirectorEvent ReadyToSave;
	private ConversationManager _conversationManager;
	private AnimationManager _animationManager;
	private CutsceneManager _cutsceneManager;
	/// <summary>
	/// HandleEventConversationOver and HandleEventTriggerReached switch on this value. It is
	/// normally set only after the section's audio has loaded.
	/// </summary>
	private ConversationKey _currentSection;
	private Squirrel _squirrel;
	private EffectsManager _effectsManager;
	private EndingDecider _endingDecider;
	private SoundEventHandler _soundEventHandler;
	private EndCredits _endCredits;
	private MoodManager _moodManager;
	/// <summary>
	/// Constellation sub-sections are not recorded here, so a save keeps the last section outside
	/// that set.
	/// </summary>
	public ConversationKey CurrentSaveableSection { get; private set; }
	public string CurrentSaveableKey { get; private set; }
	private PersistentData _data;

	// Key vars
	private ConversationKey _sectionToStart;
	/// <summary>
	/// Holds one pending start request across the asynchronous audio load. A second request made
	/// before the callback runs replaces the first.
	/// </summary>
	private string _keyToStart;

	/// <summary>
	/// Order matters because the saved index advances by one on each new game, so runs cycle A, H,
	/// B, G, C, E, D, F. This instance array can read the static fields because statics are
	/// initialised before any instance exists.
	/// </summary>
	NarrativeStructure[] STRUCTURES = new NarrativeStructure[] {
		STRUCTURE_A,
		STRUCTURE_H,
		STRUCTURE_B,
		STRUCTURE_G,
		STRUCTURE_C,
		STRUCTURE_E,
		STRUCTURE_D,
		STRUCTURE_F
	};

	/// <summary>
	/// Each list holds events in play order. The first is Wind or Squirrel, then an optional
	/// Tortoise or Squirrel, and the last is always exactly one of Owl or Badger.
	/// </summary>
	private static NarrativeStructure STRUCTURE_A = new NarrativeStructure(new NarrativeEvent[] { NarrativeEvent.Wind, NarrativeEvent.Tortoise, NarrativeEvent.Owl });
	private static NarrativeStructure STRUCTURE_B = new NarrativeStructure(new NarrativeEvent[] { NarrativeEvent.Wind, NarrativeEvent.Squirrel, NarrativeEvent.Owl });
	private static NarrativeStructure STRUCTURE_C = new NarrativeStructure(new NarrativeEvent[] { NarrativeEvent.Wind, NarrativeEvent.Tortoise, NarrativeEvent.Badger });
	private static NarrativeStructure STRUCTURE_D = new NarrativeStructure(new NarrativeEvent[] { NarrativeEvent.Wind, NarrativeEvent.Squirrel, NarrativeEvent.Badger });
	private static NarrativeStructure STRUCTURE_E = new NarrativeStructure(new NarrativeEvent[] { NarrativeEvent.Squirrel, NarrativeEvent.Tortoise, NarrativeEvent.Owl });
	private static NarrativeStructure STRUCTURE_F = new NarrativeStructure(new NarrativeEvent[] { NarrativeEvent.Squirrel, NarrativeEvent.Owl });
	private static NarrativeStructure STRUCTURE_G = new NarrativeStructure(new NarrativeEvent[] { NarrativeEvent.Squirrel, NarrativeEvent.Tortoise, NarrativeEvent.Badger });
	private static NarrativeStructure STRUCTURE_H = new NarrativeStructure(new NarrativeEvent[] { NarrativeEvent.Squirrel, NarrativeEvent.Badger });

	/// <summary>
	/// A working copy from which events are removed as they are seen, so Contains means "still to
	/// come".
	/// </summary>
	private NarrativeStructure _currentStructure;
	/// <summary>
	/// Indexes the untouched template, so it still lists events already removed from
	/// _currentStructure.
	/// </summary>
	private int _structureIndex;


	private void Awake()
	{
		_conversationManager = FindObjectOfType<ConversationManager>();
		_animationManager = FindObjectOfType<AnimationManager>();
		_cutsceneManager = FindObjectOfType<CutsceneManager>();
		_squirrel = FindObjectOfType<Squirrel>();
		_effectsManager = FindObjectOfType<EffectsManager>();
		_endingDecider = FindObjectOfType<EndingDecider>();
		_soundEventHandler = FindObjectOfType<SoundEventHandler>();
		_endCredits = FindObjectOfType<EndCredits>();
		_moodManager = FindObjectOfType<MoodManager>();
		_data = FindObjectOfType<PersistentData>();
	}

	private void OnEnable()
	{
		_conversationManager.EventSectionOver += HandleEventConversationOver;
		_conversationManager.EventConversationBroken += HandleEventConversationBroken;
		_conversationManager.EventTimeReadyToAdvance += HandleEventTimeReadyToAdvance;
		_conversationManager.EventEndCrack += HandleEventEndCrack;
		_conversationManager.EventEndNoCrack += HandleEventEndNoCrack;
		_conversationManager.EventEndStartEngine += EngineMidEnding;
		_conversationManager.EventSaveProgress += HandleSaveProgress;
		_animationManager.EventTriggerReached += HandleEventTriggerReached;
		_cutsceneManager.EventSquirrelTrigger += HandleEventSquirrelTrigger;
		_effectsManager.EventDecideEnding += HandleEventDecideEnding;
	}

	private void OnDisable()
	{
		_conversationManager.EventSectionOver -= HandleEventConversationOver;
		_conversationManager.EventConversationBroken -= HandleEventConversationBroken;
		_conversationManager.EventTimeReadyToAdvance -= HandleEventTimeReadyToAdvance;
		_conversationManager.EventEndCrack -= HandleEventEndCrack;
		_conversationManager.EventEndNoCrack -= HandleEventEndNoCrack;
		_conversationManager.EventEndStartEngine -= EngineMidEnding;
		_conversationManager.EventSaveProgress -= HandleSaveProgress;
		_animationManager.EventTriggerReached -= HandleEventTriggerReached;
		_cutsceneManager.EventSquirrelTrigger -= HandleEventSquirrelTrigger;
		_effectsManager.EventDecideEnding -= HandleEventDecideEnding;
	}
	
	private void OnApplicationQuit()
	{
		// Records which section was playing when the application closed.
		Tracking.TrackGameQuit(_currentSection.ToString());
	}
	
	/// <summary>
	/// Must be called before StartConversation. The structure is chosen first, then conversation
	/// and persistent data are initialised, and InitAnimators runs last so it sees the StartSection
	/// loaded from save.
	/// </summary>
	public void Init(bool newGame)
	{
		GetNarrativeEvents(newGame);
		_conversationManager.Init(newGame);
		_data.Init(newGame);
		Singleton<SoundProxy>.Instance.LoadEffectSounds();

		if(newGame)
		{
			_moodManager.Anger = 0;
			CurrentSaveableKey = "Start";
		}
		else
		{
			_moodManager.Anger = SaveData.GetMood();
			StartSection = SaveData.GetStartSection();
			StartKey = SaveData.GetStartKey();
			CurrentSaveableKey = StartKey;
		}

		InitAnimators();
	}

	public void StartConversation()
	{
		StartGame();
	}

	/// <summary>
	/// Poses the stag to match the section a resumed game starts in.
	/// </summary>
	private void InitAnimators()
	{
		if(StartSection == ConversationKey.Squirrel ||  StartSection == ConversationKey.SquirrelBadMood)
		{
			// "nodeer" is set to "1" when the squirrel comes first, straight after Introduction.
			// In that case the stag has not arrived yet.
			if(!_conversationManager.ConditionalMatches("nodeer", "1"))
			{
				_animationManager.StartStagAtCar();
			}
		}
		else if(StartSection == ConversationKey.LookingOut || StartSection == ConversationKey.ItMoved)
		{
			_animationManager.SetLookingOut();
		}
		else if(StartSection == ConversationKey.Lonely || StartSection == ConversationKey.WanderingNature || StartSection == ConversationKey.WanderLonelyBridge || StartSection == ConversationKey.DadTalk || StartSection == ConversationKey.PlayAGame || StartSection == ConversationKey.OldLife)
		{
			_animationManager.StartStagIdleAlt();
		} // started at a point where stag is visible & at car
		else if(StagConversation(StartSection))
		{
			_animationManager.StartStagAtCar();
		}
	}

	/// <summary>
	/// Some sections replay their lead-in sequence instead of jumping straight into the saved key.
	/// For example, ItMoved restarts at the LookingOut start.
	/// </summary>
	private void StartGame()
	{
		if(StartSection == ConversationKey.Squirrel || StartSection == ConversationKey.SquirrelBadMood)
		{
			//note; adding 5 seconds delay, as it feels bad for the game to start as soon as you press play
			StartCoroutine(SquirrelSequence(5f));
		}
		else if(StartSection == ConversationKey.WalkingIn)
		{
			// DelayWalkIn ends with WalkIn. When that animation reports its trigger, the IsThatIt
			// case in HandleEventTriggerReached starts WalkingIn.
			_currentSection = ConversationKey.IsThatIt; // Hack to get around it thinking the next section should be "wind"
			StartCoroutine(DelayWalkIn());
		}
		else if(StartSection == ConversationKey.LookingOut || StartSection == ConversationKey.ItMoved)
		{
			StartNewConversationSection(ConversationKey.LookingOut, "Start");
		}
		else if(StartSection == ConversationKey.Tortoise)
		{
			StartCoroutine(TortoiseSequence(5f));
		}
		else
		{
			// firstLaunch keeps the CurrentSaveableKey restored in Init instead of resetting it to
			// "Start".
			StartNewConversationSection(StartSection, StartKey, true);
		}
	}

	public Dictionary<string, string> GetConditionals()
	{
		return _conversationManager.Conditionals;
	}
	
	public int GetMood()
	{
		return _moodManager.Anger;
	}
	
	/// <summary>
	/// Animation triggers advance only the early sections. WalkingIn and any section not listed
	/// ignore them.
	/// </summary>
	private void HandleEventTriggerReached()
	{
		Debug.Log("trigger reached! current sectch: " + _currentSection);
		switch (_currentSection)
		{
			case ConversationKey.Squirrel:
			case ConversationKey.SquirrelBadMood:
			case ConversationKey.Wind:
			case ConversationKey.IsThatIt:
				StartNewConversationSection(ConversationKey.WalkingIn);
				break;
			
			case ConversationKey.WalkingIn:
				break;
			
			case ConversationKey.LookingOut:
				StartCoroutine(StartNewDelayedSection(ConversationKey.ChanceMeeting, 2f));
				break;
		}
	}

	/// <summary>
	/// The main branching step. Each case picks the next section, often through a delayed
	/// coroutine, and records the narrative events it uses so a resume skips them.
	/// </summary>
	private void HandleEventConversationOver()
	{
		Debug.Log("section over! " + _currentSection);
		Tracking.TrackSectionEnded(_currentSection.ToString());

		switch (_currentSection)
		{
			case ConversationKey.Introduction:
				// Only structures A to D begin with Wind. The others skip to the squirrel and set
				// "nodeer" to "1", which later tells the squirrel paths that the stag never came.
				if(_currentStructure.Events.Contains(NarrativeEvent.Wind))
				{
					_conversationManager.AddConditional("evWind", "1");
					StartNewConversationSection(ConversationKey.Wind);
					SeenNarrativeEvent(NarrativeEvent.Wind);
				}
				else
				{
					_conversationManager.AddConditional("nodeer", "1");
					_conversationManager.AddConditional("evSquirrel", "1");
					StartCoroutine(SquirrelSequence(5f));
					SeenNarrativeEvent(NarrativeEvent.Squirrel);
				}
				break;
			
			case ConversationKey.Wind:
				AchievementManager.Achieve(AchievementType.Wind);
				StartCoroutine(StartNewDelayedSection(ConversationKey.IsThatIt, 2f));
				break;
			
			case ConversationKey.IsThatIt:
				StartCoroutine(DelayWalkIn());
				break;
			
			case ConversationKey.WalkingIn:
				// The animation advances first, then ItMoved follows 6 s later.
				_animationManager.AdvanceState();
				StartCoroutine(StartNewDelayedSection(ConversationKey.ItMoved, 6f));
				break;
			
			case ConversationKey.ItMoved:
				StartCoroutine(StartNewDelayedSection(ConversationKey.LookingOut, 20f));
				break;
			
			case ConversationKey.LookingOut:
				// LookingOut starts no section itself. The next one, ChanceMeeting, begins when
				// the advanced animation reports its trigger.
				_soundEventHandler.HandleEventMusicTriggered(":replace::once:melancholy 2_3:1:0", true);
				_soundEventHandler.FadeMasterMusicVolume(VolumeType.Loud, 5f);
				_animationManager.AdvanceState();
				break;
			
			case ConversationKey.ChanceMeeting:
				// The cutscene's completion callback, WideShotMoveOutComplete, decides what
				// follows.
				StartCoroutine(StartNewDelayedCutscene(2f, Cutscene.FrontWideShotMoveOut, WideShotMoveOutComplete));
				break;
			
			case ConversationKey.WanderingNature:
			case ConversationKey.Lonely:
				// Anger above 4 means 5 or more: anger 5 leads to Frustration, while anger 4 leads
				// to PlayAGame.
				_conversationManager.AddConditional("dadtalk", "0");

				// If you've been a jerk, always go to frustration
				if(_moodManager.Anger > 4)
				{
					// Hack the transition from idle 1 > idle 2
					_animationManager.ToggleIdleAlt1(false);
					StartCoroutine(StartNewDelayedSection(ConversationKey.Frustration, 10f));
				}
				else
				{
					StartCoroutine(StartNewDelayedSection(ConversationKey.PlayAGame, 10f));
				}
				break;
				
			case ConversationKey.OldLife:
				if(SaveData.SeenAllBackstories())
				{
					AchievementManager.Achieve(AchievementType.Backstories);
				}

				if(_conversationManager.ConditionalMatches("dadseed", "1"))
				{
					_conversationManager.AddConditional("dadtalk", "1");
					StartNewConversationSection(ConversationKey.DadTalk);
				}
				else
				{
					_conversationManager.AddConditional("dadtalk", "0");
					// DadTalk is marked current and the handler re-enters itself, so it falls into
					// the PlayAGame/DadTalk/Frustration case without playing DadTalk. Tracking
					// also logs DadTalk as ended.
					_currentSection = ConversationKey.DadTalk;
					HandleEventConversationOver(); // just continue through early
				}
				break;
				
			case ConversationKey.PlayAGame:
			case ConversationKey.DadTalk:
			case ConversationKey.Frustration:
				_animationManager.ToggleIdleAlt1(false);
				// Starts the middle event of the structure before the night begins.
				DecideSecondNarrativeEvent();

				if(EventTimeReadyToAdvance != null)
				{
					EventTimeReadyToAdvance();
				}

				_effectsManager.HandleEventEffectTriggered("dayCloudsOut");
				break;
				
			case ConversationKey.Squirrel:
			case ConversationKey.SquirrelBadMood:
				AchievementManager.Achieve(AchievementType.Squirrel);

				// Reads the full template because Wind has already been removed from the working
				// copy. In B or D the squirrel comes after Wind, so the night and Constellations
				// follow. In E to H the squirrel came first, so the day continues with IsThatIt.
				if(STRUCTURES[_structureIndex].Events.Contains(NarrativeEvent.Wind))
				{
					_effectsManager.HandleEventEffectTriggered("nightSound");
					_effectsManager.HandleEventEffectTriggered("birdsExit");
					StartCoroutine(StartNewDelayedSection(ConversationKey.Constellations, 7f));
				}
				else
				{
					StartCoroutine(StartNewDelayedSection(ConversationKey.IsThatIt, 2f));
				}
				break;
				
			case ConversationKey.Tortoise:
				AchievementManager.Achieve(AchievementType.Tortoise);
				_effectsManager.HandleEventEffectTriggered("nightSound");
				_effectsManager.HandleEventEffectTriggered("birdsExit");
				StartCoroutine(StartNewDelayedSection(ConversationKey.Constellations, 7f));
				break;

			case ConversationKey.Constellations:
				// Selection runs in three rounds. First the player chooses between Zowie and
				// Avery, then between Ralphie and Worm, then the call passes an empty choice list.
				StartCoroutine(StartDelayedConstellationConversation(new ConversationKey[] {ConversationKey.ConstelZowie, ConversationKey.ConstelAvery}));
				break;
				
			case ConversationKey.ConstelZowie:
			case ConversationKey.ConstelAvery:
				StartCoroutine(StartDelayedConstellationConversation(new ConversationKey[] { ConversationKey.ConstelRalphie, ConversationKey.ConstelWorm }));
				break;

			case ConversationKey.ConstelRalphie:
			case ConversationKey.ConstelWorm:
				StartCoroutine(StartDelayedConstellationConversation(new ConversationKey[] {}));
				break;

			case ConversationKey.ConstellationsEnd:
			case ConversationKey.ConstellationsSkip:
				// Owl is chosen while it is still pending. Otherwise Badger runs, including on a
				// resume after Owl was already seen.
				if(_currentStructure.Events.Contains(NarrativeEvent.Owl))
				{
					_conversationManager.AddConditional("evOwl", "1");
					StartCoroutine(StartNewDelayedSection(ConversationKey.Owl, 15f));
					SeenNarrativeEvent(NarrativeEvent.Owl);
				}
				else
				{
					_conversationManager.AddConditional("evBadger", "1");
					StartCoroutine(StartNewDelayedSection(ConversationKey.Badger, 15f));
					SeenNarrativeEvent(NarrativeEvent.Badger);
				}

				_effectsManager.HandleEventEffectTriggered("nightCloudsIn");
				break;

			case ConversationKey.Owl:
			case ConversationKey.Badger:
				AchievementManager.Achieve(_currentSection == ConversationKey.Badger ? AchievementType.Badger : AchievementType.Owl);
				string stormStart = "Start";
				if(_conversationManager.ConditionalMatches("past", "0") && _conversationManager.ConditionalMatches("acceptNat", "0"))
				{
				}
				StartCoroutine(StartNewDelayedSection(ConversationKey.Storm, 7f, stormStart));
				break;

			case ConversationKey.Storm:
				AchievementManager.Achieve(AchievementType.Storm);
				_effectsManager.HandleEventEffectTriggered("nightCloudsOut");
				if(Sunrise != null)
				{
					Sunrise();
				}

				// Defaults to the good Reflection ending. "past" equal to "0" or anger of at least
				// 5 switches to ReflectionMid: anger 5 with "past" equal to "1" still gives
				// ReflectionMid.
				ConversationKey nextKey = ConversationKey.Reflection;

				if(_conversationManager.ConditionalMatches("past", "0"))
				{
					nextKey = ConversationKey.ReflectionMid;
				}
				else if(_moodManager.Anger >= 5)
				{
					nextKey = ConversationKey.ReflectionMid;
				}

				StartCoroutine(StartNewDelayedSection(nextKey, 20f));
				break;

			case ConversationKey.Reflection:
				TrackGameComplete(Ending.Good);
				EndGameWithEngine();
				break;
			
			case ConversationKey.ReflectionFlat:
			case ConversationKey.ReflectionMid:
				// ReflectionFlat and ReflectionMid both lead to the flat ending, which has no
				// engine sequence.
				StartCoroutine(FlatEnding());
				break;
		}
	}

	/// <summary>
	/// Uses the same engine-start routine as the good ending but records MidLeave.
	/// </summary>
	private void EngineMidEnding()
	{
		TrackGameComplete(Ending.MidLeave);
		EndGameWithEngine();
	}

	private void EndGameWithEngine()
	{
		_effectsManager.HandleEventEffectTriggered("birdsReturn");
		StartCoroutine(EndGameRoutine());
	}

	/// <summary>
	/// The completion count goes up before it is tracked, so the value sent includes this run.
	/// </summary>
	private void TrackGameComplete(Ending ending)
	{
		SaveData.IncrementNumCompletes();
		Tracking.TrackGameFinished(SaveData.GetNumCompletes());
		Tracking.TrackEndingHappened(ending, _moodManager.Anger);
	}

	/// <summary>
	/// Tracks the ending at once, triggers "flatTrackOut" after 10 s, and shows white credits 15 s
	/// later with no cliff crumble.
	/// </summary>
	private IEnumerator FlatEnding()
	{
		TrackGameComplete(Ending.MidStay);
		yield return new WaitForSeconds(10f);
		_effectsManager.HandleEventEffectTriggered("flatTrackOut");
		StartCoroutine(DelayShowEndCredits(15f, false, true));
	}

	/// <summary>
	/// Squirrel takes priority over Tortoise. "nodeer" is set to "0" here because the stag has
	/// already appeared on this path.
	/// </summary>
	private void DecideSecondNarrativeEvent()
	{
		if(_currentStructure.Events.Contains(NarrativeEvent.Squirrel))
		{
			_conversationManager.AddConditional("nodeer", "0");
			_conversationManager.AddConditional("evSquirrel", "1");
			StartCoroutine(SquirrelSequence(5f));
			SeenNarrativeEvent(NarrativeEvent.Squirrel);
		}
		else if(_currentStructure.Events.Contains(NarrativeEvent.Tortoise))
		{
			_conversationManager.AddConditional("evTurt", "1");
			StartCoroutine(TortoiseSequence(5f));
			SeenNarrativeEvent(NarrativeEvent.Tortoise);
		}
		else
		{
			Debug.LogWarning("<color=red>YOU NEED TO FILL THIS GAP BECAUSE THIS SHOULDN'T BE TORTOISE! IT SHOULD MAKE NIGHT TIME HAPPEN BUT NOT BE ANYTHING</color>");
			_conversationManager.AddConditional("evTurt", "1");
			StartCoroutine(TortoiseSequence(5f));
		}
	}

	/// <summary>
	/// Bad ending: credits after 25 s, followed by the cliff crumble.
	/// </summary>
	private void HandleEventEndCrack()
	{
		TrackGameComplete(Ending.Bad);
		StartCoroutine(DelayShowEndCredits(25f));
	}

	/// <summary>
	/// Credits after 25 s with no crumble, going straight to CreditsOver.
	/// </summary>
	private void HandleEventEndNoCrack()
	{
		Debug.Log("handle end no crack");
		StartCoroutine(DelayShowEndCredits(25f, false));
	}

	/// <summary>
	/// crumbleCliff chooses the callback run when the credits finish. PlayCrumble runs the cliff
	/// crumble and then CreditsOver; otherwise CreditsOver runs directly.
	/// </summary>
	private IEnumerator DelayShowEndCredits(float delay = 10f, bool crumbleCliff = true, bool white = false)
	{
		yield return new WaitForSeconds(delay);

		if(crumbleCliff)
		{
			ShowCredits(PlayCrumble, white);
		}
		else
		{
			ShowCredits(CreditsOver, white);
		}
	}

	/// <summary>
	/// Temporary prefs are cleared as soon as credits start, before the credits callback runs.
	/// </summary>
	private void ShowCredits(System.Action callback, bool white = false)
	{
		SaveData.ClearTempPrefs();
		_endCredits.Show(callback, white);
	}

	private void PlayCrumble()
	{
		_effectsManager.FinalCliffCrumble(CreditsOver);
	}

	/// <summary>
	/// The final step for every ending. Listeners of EventGameOver take over from here.
	/// </summary>
	private void CreditsOver()
	{
		if(EventGameOver != null)
		{
			EventGameOver();
		}
	}
	
	/// <summary>
	/// WaitForSeconds runs on scaled time, so the first 5 s wait at timeScale 0.5 lasts 10 real
	/// seconds and the 5 s wait at 0.7 lasts about 7.1. The whole routine takes roughly 10 + 4 + 4
	/// + 10 + 7.1 + 15, or about 50 real seconds, before the credits.
	/// </summary>
	private IEnumerator EndGameRoutine()
	{
		Time.timeScale = 0.5f;
		_effectsManager.HandleEventEffectTriggered("closeBars");
		yield return new WaitForSeconds(5f);
		Singleton<Sound>.Instance.Play(SoundClip.CarIgnitionFail1);
		Time.timeScale = 1f;
		yield return new WaitForSeconds(4f);
		Singleton<Sound>.Instance.FadeOut(SoundClip.CarIgnitionFail1, 3f);
		yield return new WaitForSeconds(4f);
		_effectsManager.HandleEventEffectTriggered("endGame");
		yield return new WaitForSeconds(10f);
		Time.timeScale = 0.7f;
		_effectsManager.HandleEventEffectTriggered("openBars");
		yield return new WaitForSeconds(5f);
		Time.timeScale = 1f;
		yield return new WaitForSeconds(15f);
		ShowCredits(CreditsOver);
	}



	/// <summary>
	/// Restarts the broken section from "Start" after 4 s. Frustration also clears the alternate
	/// idle, as in its other entry path.
	/// </summary>
	private void HandleEventConversationBroken(ConversationKey key)
	{
		if(key == ConversationKey.Frustration)
		{
			_animationManager.ToggleIdleAlt1(false);
		}

		StartCoroutine(StartNewDelayedSection(key, 4f));
	}

	private void HandleEventTimeReadyToAdvance()
	{
		if(EventTimeReadyToAdvance != null)
		{
			EventTimeReadyToAdvance();
		}
	}
	
	private IEnumerator StartDelayedConstellationConversation(ConversationKey[] keys, float delay = 0.5f)
	{
		yield return new WaitForSeconds(delay);
		_conversationManager.StartConstellationSelection(keys);
	}

	private IEnumerator DelayAdvanceAnimationState(float delay)
	{
		yield return new WaitForSeconds(delay);
		_animationManager.AdvanceState();
	}
	
	/// <summary>
	/// Music changes after 5 s and the stag walks in 10 s later. Its animation trigger then moves
	/// the story on.
	/// </summary>
	private IEnumerator DelayWalkIn()
	{
		yield return new WaitForSeconds(5f);
		_soundEventHandler.HandleEventMusicTriggered(":replace:deer_enters:0.6:0", true);
		yield return new WaitForSeconds(10f);
		_animationManager.WalkIn();
	}

	/// <summary>
	/// Tracks the start, updates the saveable position, stores the request and asks SoundProxy to
	/// load the section's audio. The conversation itself starts in StartSectionOnceAudioLoaded.
	/// </summary>
	private void StartNewConversationSection(ConversationKey key, string startKey = "Start", bool firstLaunch = false)
	{
		Tracking.TrackSectionStarted(key.ToString());

		if(!ConstellationSection(key))
		{
			CurrentSaveableSection = key;
			// A fresh section saves from its start, unless this is the first launch resuming at a
			// saved key.
			if(!firstLaunch)
			{
				CurrentSaveableKey = "Start";
			}
		}

    _sectionToStart = key;
    _keyToStart = startKey;

		// Hack - ReflectionMid reuses the Reflection audio
		if(key == ConversationKey.ReflectionMid)
		{
			key = ConversationKey.Reflection;
		}

    // Only the audio lookup is switched to Reflection. _sectionToStart still holds ReflectionMid,
    // so ReflectionMid is the conversation that starts.
    Singleton<SoundProxy>.Instance.LoadSection(key, StartSectionOnceAudioLoaded);
	}

	/// <summary>
	/// Records the node reached within CurrentSaveableSection and asks listeners to save.
	/// </summary>
	private void HandleSaveProgress(string key)
	{
		Debug.Log("<color=olive>Saving progress at: " + CurrentSaveableSection + " key " + key + "</color>");
		CurrentSaveableKey = key;

		if(ReadyToSave != null)
		{
			ReadyToSave();
		}
	}

  /// <summary>
  /// _currentSection changes here, so events that arrive while the audio is still loading are
  /// handled against the previous section.
  /// </summary>
  private void StartSectionOnceAudioLoaded()
  {
    Debug.Log("starting " + _sectionToStart + " at " + _keyToStart);

    _currentSection = _sectionToStart;
    _conversationManager.StartConversation(_currentSection, _keyToStart);

    // Starting CliffBreakAway does not trigger a save.
    if(_sectionToStart != ConversationKey.CliffBreakAway && ReadyToSave != null)
		{
			ReadyToSave();
		}
  }

	private IEnumerator StartNewDelayedCutscene(float delay, Cutscene cutscene, System.Action callback = null, bool controlledStop = false)
	{
		yield return new WaitForSeconds(delay);
		_cutsceneManager.StartCutscene(cutscene, callback, controlledStop);
	}

	/// <summary>
	/// The Tortoise section starts 25 s after the tortoise effect begins.
	/// </summary>
	private IEnumerator TortoiseSequence(float delay)
	{
		_effectsManager.EnterTortoise();
		yield return new WaitForSeconds(25f);
		StartNewConversationSection(ConversationKey.Tortoise);
	}

	/// <summary>
	/// The squirrel jumps after the given delay, and its conversation follows 1.5 s later. "panic"
	/// set to "1" selects SquirrelBadMood.
	/// </summary>
	private IEnumerator SquirrelSequence(float delay)
	{
		yield return new WaitForSeconds(delay);
		_squirrel.JumpOffTree();
		yield return new WaitForSeconds(1.5f);
		if(_conversationManager.ConditionalMatches("panic", "1"))
		{
			StartNewConversationSection(ConversationKey.SquirrelBadMood);
		}
		else
		{
			StartNewConversationSection(ConversationKey.Squirrel);
		}
	}

	private IEnumerator StartNewDelayedSection(ConversationKey key, float delay, string startKey = "Start")
	{
		yield return new WaitForSeconds(delay);
		StartNewConversationSection(key, startKey);
	}

	/// <summary>
	/// Continues to WanderLonelyBridge 5 s after the alternate idle is turned on, unless DemoMode
	/// ends the game here.
	/// </summary>
	private void WideShotMoveOutComplete()
	{
		if(DemoMode)
		{
			if(EventGameOver != null)
			{
				EventGameOver();
			}
		}
		else
		{
			_animationManager.ToggleIdleAlt1(true);
			StartCoroutine(StartNewDelayedSection(ConversationKey.WanderLonelyBridge, 5f));
		}
	}
	
	private void HandleEventSquirrelTrigger(string tag)
	{
		_squirrel.TriggerAnimation(tag);
		// The "Tilt" tag also tilts the car, as well as playing the squirrel animation.
		if(tag == "Tilt")
		{
			_effectsManager.TriggerSquirrelCarTilt();
		}
	}

	private void HandleEventDecideEnding()
	{
		_endingDecider.DecideEnding();
	}

	/// <summary>
	/// True for every section except Introduction, WalkingIn, ItMoved, LookingOut, Wind and
	/// IsThatIt.
	/// </summary>
	private bool StagConversation(ConversationKey key)
	{
		return key != ConversationKey.Introduction && key != ConversationKey.WalkingIn && key != ConversationKey.ItMoved && key != ConversationKey.LookingOut && key != ConversationKey.Wind && key != ConversationKey.IsThatIt;
	}

	private void GetNarrativeEvents(bool newGame)
	{
		SetCurrentStructure(newGame);

		for(int i = 0; i < _currentStructure.Events.Count; i++)
		{
			Debug.Log("<color=blue>" + _currentStructure.Events[i] + "</color>");
		}
	}

	/// <summary>
	/// A saved value of -1 means no structure has been stored. A new game then picks one at random;
	/// otherwise it takes the next index and wraps to 0: with 8 structures, saved 7 becomes 8,
	/// which is over 7, so 0. A resumed game keeps the saved index.
	/// </summary>
	private void SetCurrentStructure(bool newGame)
	{
		int currentStructure = SaveData.GetCurrentStructure();

		if(newGame)
		{
			if(currentStructure == -1)
			{
				currentStructure = Random.Range(0, STRUCTURES.Length);
			}
			else
			{
				currentStructure++;
				if(currentStructure > STRUCTURES.Length - 1)
				{
					currentStructure = 0;
				}
			}
		}

		_structureIndex = currentStructure;
		// A fresh list is built because NarrativeStructure copies share one List. Removing events
		// from a copy would otherwise empty the static template.
		_currentStructure = new NarrativeStructure();
		_currentStructure.Events = new List<NarrativeEvent>();

		for(int i = 0; i < STRUCTURES[currentStructure].Events.Count; i++)
		{
			_currentStructure.Events.Add(STRUCTURES[currentStructure].Events[i]);
		}

		// On resume, events already seen are dropped so they are not replayed. Remove takes only
		// the first match, which is enough because no template repeats an event.
		if(!newGame)
		{
			NarrativeEvent[] seen = SaveData.GetSeenEvents();
			Debug.Log("<color=yellow>seen: " + seen.Length + " events</color>");

			for(int i = 0; i < seen.Length; i++)
			{
				Debug.Log("SEEN: " + seen[i]);
				if(_currentStructure.Events.Contains(seen[i]))
				{
					Debug.Log("We've already seen " + seen[i] + " so removing it!");
					_currentStructure.Events.Remove(seen[i]);
				}
			}
		}

		// Saved on every call, even when the index did not change.
		SaveData.SetCurrentStructure(currentStructure);
	}

	/// <summary>
	/// Marks the event seen both in the working copy and in SaveData, so a later resume also skips
	/// it.
	/// </summary>
	private void SeenNarrativeEvent(NarrativeEvent narrativeEvent)
	{
		_currentStructure.Events.Remove(narrativeEvent);
		SaveData.UpdateNarrativeEventsSeen(narrativeEvent);
	}

	/// <summary>
	/// True when starting at Tortoise, or at the squirrel as a middle event, where "nodeer" is not
	/// "1".
	/// </summary>
	public bool StartFadingToNight()
	{
		bool nodeer = _conversationManager.ConditionalMatches("nodeer", "1");
		if(StartSection == ConversationKey.Tortoise || ((StartSection == ConversationKey.Squirrel || StartSection == ConversationKey.SquirrelBadMood) && !nodeer))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Lists the resume sections that already take place at night.
	/// </summary>
	public bool StartNight()
	{
		switch(StartSection)
		{
			case ConversationKey.Owl:
			case ConversationKey.Constellations:
			case ConversationKey.ConstellationsEnd:
			case ConversationKey.ConstelRalphie:
			case ConversationKey.ConstelWorm:
			case ConversationKey.ConstelZowie:
			case ConversationKey.ConstelAvery:
			case ConversationKey.Storm:
			case ConversationKey.Badger:
			case ConversationKey.ConstellationsSkip:
				return true;

			default:
				return false;
		}
	}

	/// <summary>
	/// Reports false for night and reflection sections, and true for all earlier ones.
	/// </summary>
	public bool DayClouds()
	{
		switch(StartSection)
		{
			case ConversationKey.Owl:
			case ConversationKey.Constellations:
			case ConversationKey.ConstellationsEnd:
			case ConversationKey.ConstelRalphie:
			case ConversationKey.ConstelWorm:
			case ConversationKey.ConstelZowie:
			case ConversationKey.ConstelAvery:
			case ConversationKey.Storm:
			case ConversationKey.Reflection:
			case ConversationKey.Badger:
			case ConversationKey.ReflectionFlat:
			case ConversationKey.ReflectionMid:
			case ConversationKey.ConstellationsSkip:
				return false;

			default:
				return true;
		}
	}

	/// <summary>
	/// Night clouds are present only from the Owl or Badger section through Storm.
	/// </summary>
	public bool NightCloudsOn()
	{
		switch(StartSection)
		{
			case ConversationKey.Storm:
			case ConversationKey.Badger:
			case ConversationKey.Owl:
				return true;

			default:
				return false;
		}
	}

	/// <summary>
	/// False for the early day sections and for a squirrel that came first ("nodeer" equal to "1").
	/// Every other section starts after the flyover.
	/// </summary>
	public bool PostCliffFlyover()
	{
		bool nodeer = _conversationManager.ConditionalMatches("nodeer", "1");
		if(StartSection == ConversationKey.Squirrel || StartSection == ConversationKey.SquirrelBadMood)
		{
			if(nodeer)
			{
				return false;
			}
		}

		switch(StartSection)
		{
			case ConversationKey.Wind:
			case ConversationKey.ItMoved:
			case ConversationKey.IsThatIt:
			case ConversationKey.Introduction:
			case ConversationKey.WalkingIn:
			case ConversationKey.LookingOut:
			case ConversationKey.ChanceMeeting:
				return false;

			default:
				return true;
		}
	}

	/// <summary>
	/// Also true when resuming at Owl, because resume removes Owl from the structure once it has
	/// been seen.
	/// </summary>
	public bool NeedOwl()
	{
		if(_currentStructure.Events.Contains(NarrativeEvent.Owl) || StartSection == ConversationKey.Owl)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when a resumed game starts at any of the three reflection sections.
	/// </summary>
	public bool AfterRain()
	{
		return StartSection == ConversationKey.Reflection || StartSection == ConversationKey.ReflectionFlat || StartSection == ConversationKey.ReflectionMid;
	}

	/// <summary>
	/// Constellations itself is not in this set, so it remains a save point while its sub-choices
	/// and the two not-found sections do not.
	/// </summary>
	private bool ConstellationSection(ConversationKey key)
	{
		switch(key)
		{
			case ConversationKey.ConstellationsEnd:
			case ConversationKey.ConstelRalphie:
			case ConversationKey.ConstelWorm:
			case ConversationKey.ConstelZowie:
			case ConversationKey.ConstelAvery:
			case ConversationKey.ConstellationsSkip:
			case ConversationKey.NotFoundOne:
			case ConversationKey.NotFoundTwo:
				return true;

			default:
				return false;
		}
	}
}

/// <summary>
/// A value type holding a List reference, so copies share the same list.
/// </summary>
public struct NarrativeStructure
{
	public List<NarrativeEvent> Events;

	public NarrativeStructure(NarrativeEvent[] events)
	{
		// ToList copies the array, so the list can change without altering the array passed in.
		Events = events.ToList();
	}
}
