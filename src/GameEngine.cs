using UnityEngine;

/// <summary>
/// Starts the game: plays the intro (the demo's in demo mode), then brings up the title and the
/// start menu; Begin starts a run from the start menu and answers the Director's events.
/// </summary>
public class GameEngine : MonoBehaviour
{
	public static bool Paused { get; set; }

	public bool CanPause;
	public bool Steam = true;

	private Director _director;
	private DayToNight _dayToNight;
	private EffectsManager _effectsManager;
	private TextTitle _textTitle;
	private DemoIntro _demoIntro;
	private TitleMenu _titleMenu;
	private TitleCredits _titleCredits;
	private StartMenu _startMenu;
	private SaveIcon _saveIcon;

	private void Awake()
	{
		_director = FindObjectOfType<Director>();
		_dayToNight = FindObjectOfType<DayToNight>();
		_effectsManager = FindObjectOfType<EffectsManager>();
		_textTitle = FindObjectOfType<TextTitle>();
		_demoIntro = FindObjectOfType<DemoIntro>();
		_titleMenu = FindObjectOfType<TitleMenu>();
		_titleCredits = FindObjectOfType<TitleCredits>();
		_startMenu = FindObjectOfType<StartMenu>();
		_saveIcon = FindObjectOfType<SaveIcon>();
	}

	private void OnEnable()
	{
		_director.ReadyToSave += HandleReadyToSave;
		_director.EventTimeReadyToAdvance += _dayToNight.ReadyToAdvanceTime;
		_director.Sunrise += _dayToNight.Sunrise;
		_director.EventGameOver += HandleGameOver;
		if (_director.DemoMode) { _demoIntro.EventIntroComplete += HandleIntroComplete; }
		else { _textTitle.EventIntroComplete += HandleIntroComplete; }
	}

	private void OnDisable()
	{
		_director.ReadyToSave -= HandleReadyToSave;
		_director.EventTimeReadyToAdvance -= _dayToNight.ReadyToAdvanceTime;
		_director.Sunrise -= _dayToNight.Sunrise;
		_director.EventGameOver -= HandleGameOver;
		if (_director.DemoMode) { _demoIntro.EventIntroComplete -= HandleIntroComplete; }
		else { _textTitle.EventIntroComplete -= HandleIntroComplete; }
	}

	private void Start()
	{
		if (_director.DemoMode) { _demoIntro.FadeIn(); }
		else { _textTitle.Begin(); }
	}

	private void HandleIntroComplete()
	{
		_titleMenu.FadeIn();
		_startMenu.Begin();
	}

	/// <summary>
	/// The run starts where the Director's start point says, with the sky, weather and time of
	/// day that section had; pausing is allowed from then on.
	/// </summary>
	public void Begin(bool newGame)
	{
		_titleMenu.FadeOut();
		if (newGame) { _titleCredits.Begin(); }

		_director.Init(newGame);
		bool night = _director.StartNight();
		bool fadingToNight = _director.StartFadingToNight();
		bool day = _director.DayClouds();
		_effectsManager.Init(day, _director.NightCloudsOn(), fadingToNight, night, day, day, night,
			_director.PostCliffFlyover(), !_director.NeedOwl(), _director.AfterRain());

		if (night) { _dayToNight.StartAtNight(); }
		else if (fadingToNight) { _dayToNight.StartFadingToNight(); }
		else { _dayToNight.StartTransitions(newGame); }

		_director.StartConversation();
		CanPause = true;
	}

	private void HandleReadyToSave()
	{
		SaveData.Save(_dayToNight.CurrentTime, _dayToNight.GetFade(), _director.CurrentSaveableSection,
			_director.CurrentSaveableKey, _director.GetConditionals(), _director.GetMood());
		_saveIcon.FlashIcon();
	}

	private void HandleGameOver()
	{
		CanPause = false;
		FindObjectOfType<LoadingHandler>().Reload();
	}
}
