/*
 * Runs a pause menu as a state machine driven from Update. The start key pauses when the engine
 * allows it. While paused, the vertical axis or arrow keys move a wrapping selection, the action
 * button triggers the highlighted entry, and start resumes. The private menu state gates all of
 * this: it is set to Transitioning while DOTween fades run, and the fades' completion callbacks
 * restore it through SetMenuState, which also re-highlights. Pausing saves the time scale and
 * master volume and then mutes; unpausing restores both. Choosing quit opens a yes/no panel whose
 * yes branch fades an overlay and reloads. Settings can open from the pause list or from the
 * title, and closing from the title raises EventMainMenuSettingsClosed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
	/// <summary>
	/// None means the menu is not shown. In Transitioning, IncrementIndex, DecrementIndex,
	/// HighlightSelected, SelectHighlighted and UnpauseGame all do nothing, because they only act
	/// in Pause or Quit.
	/// </summary>
	private enum MenuState
	{
		None,
		Pause,
		Settings,
		SettingsMainMenu,
		Transitioning,
		Quit
	}

	/// <summary>
	/// Selection indices are 0 resume, 1 quit and 2 settings, matching HighlightSelected and
	/// SelectHighlighted.
	/// </summary>
	private const int NUM_OPTIONS = 3;
	private const float RESTART_ARROW_PADDING = 0;
	/// <summary>
	/// Pulls each pause-list arrow this many units inward from its text edge.
	/// </summary>
	private const float PAUSE_ARROW_PADDING = 24;

	public delegate void PauseEvent();
	public event PauseEvent EventMainMenuSettingsClosed;

	private MenuState _menuState;

	[Header("PAUSE MENU")]
	[SerializeField]
	private GameObject _pauseMenu;

	[SerializeField]
	private TextMeshProUGUI _resumeText;

	[SerializeField]
	private TextMeshProUGUI _settingsText;

	[SerializeField]
	private TextMeshProUGUI _quitText;

	[SerializeField]
	private Color _selectedTextColour;

	[SerializeField]
	private float _defaultSize = 0.5f;

	[SerializeField]
	private float _selectedSize = 0.55f;

	[SerializeField]
	private TextMeshProUGUI _yesNoMenuTitle;

	[SerializeField]
	private GameObject _pauseCanvas;

	[SerializeField]
	private CanvasGroup _canvasGroup;
	/// <summary>
	/// Image on this object whose colour is the accent that SetColours applies to every highlighted
	/// element; it is also handed to the settings menu.
	/// </summary>
	private Image _colorFader;
	[SerializeField]
	private CanvasGroup _pauseMenuCanvasGroup;
	[SerializeField]
	private CanvasGroup _restartMenuCanvasGroup;

	[SerializeField]
	private Image _logo;
	[SerializeField]
	private Image _leftTriangle;
	[SerializeField]
	private Image _rightTriangle;
	[SerializeField]
	private Image[] _lines;

	[SerializeField]
	private TextMeshProUGUI _restartNoText;

	[SerializeField]
	private TextMeshProUGUI _restartYesText;

	[SerializeField]
	private GameObject _settingsCanvas;
	[SerializeField]
	private SettingsMenu _settingsMenu;

	[SerializeField]
	private Image _whiteOverlay;

	[SerializeField]
	private CanvasGroup _pauseBars;

	[SerializeField]
	private AudioMixer _masterMixer;

	[SerializeField]
	private AudioMixer _sfxMixer;

	/// <summary>
	/// Currently highlighted pause entry; HighlightSelected returns it to white and default scale
	/// before switching to another.
	/// </summary>
	private TextMeshProUGUI _lastSelectedText;

	private int _selectedIndex = 0;
	private int _restartIndex = 0;
	/// <summary>
	/// Currently highlighted entry of the yes/no panel, kept separately from the pause list's
	/// highlight.
	/// </summary>
	private TextMeshProUGUI _selectedRestartText;

	private bool _paused = false;

	private GameEngine _gameEngine = null;
	private InputHandler _inputs = null;

	/// <summary>
	/// Latch so a held stick moves the selection once; Update clears it when vertical input returns
	/// to neutral.
	/// </summary>
	private bool _registeredDirection = false;

	/// <summary>
	/// Time scale at the moment of pausing; UnpauseGame restores it instead of assuming 1.
	/// </summary>
	private float _beforePausedTime = 0;

	/// <summary>
	/// Master mixer value read just before muting to -80, written back by UnpauseAudio.
	/// </summary>
	private float _unpausedVolume = 0;

	private Transform _leftTri = null;
	private Transform _rightTri = null;

#region UNITY FUNCTIONS

	private void Awake()
	{
		// Both are looked up once here; Update calls into both every frame.
		_gameEngine = FindObjectOfType<GameEngine>();
		_inputs = FindObjectOfType<InputHandler>();

		_leftTri = _leftTriangle.transform;
		_rightTri = _rightTriangle.transform;

		_colorFader = GetComponent<Image>();

		// Since settings menu are top level canvases, need to be active for OnEnable
		_settingsCanvas.gameObject.SetActive(true);
		_settingsMenu.Init(_colorFader);
		_settingsCanvas.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		// Paired with the removal in OnDisable, so the settings done button reaches
		// HandleSettingsMenuClosed only while this component is enabled.
		_settingsMenu.EventDoneButtonPressed += HandleSettingsMenuClosed;
	}

	private void OnDisable()
	{
		_settingsMenu.EventDoneButtonPressed -= HandleSettingsMenuClosed;
	}

	private void OnDestroy()
	{
		_settingsMenu.Destroy();
	}

#endregion

#region HELPER FUNCTIONS

	public void PauseFromButton()
	{
	}

	public void TogglePauseMenu(bool enabled)
	{
		_pauseMenu.SetActive(enabled);
	}

	/// <summary>
	/// Opens settings from the title without pausing. The pause list is hidden with alpha 0 while
	/// the backdrop fades in, and the fade's completion sets SettingsMainMenu.
	/// HandleSettingsMenuClosed then takes its title branch for any state other than Settings.
	/// </summary>
	public void ShowSettingsMenuFromTitle()
	{
		_menuState = MenuState.Transitioning;
		_pauseMenuCanvasGroup.alpha = 0;
		_canvasGroup.DOKill();
		_canvasGroup.DOFade(1, 0.3f).SetUpdate(true).OnComplete(
			() =>
			{
				SetMenuState(MenuState.SettingsMainMenu);
			});

		_settingsCanvas.SetActive(true);
		_settingsMenu.Show();
	}

	/// <summary>
	/// Wraps forward: in the pause list 2 goes to 0, in the yes/no panel 1 goes to 0. Other states
	/// leave both indices unchanged.
	/// </summary>
	private void IncrementIndex()
	{
		switch (_menuState)
		{
			case MenuState.Pause:
			{
				++_selectedIndex;
				if (_selectedIndex > NUM_OPTIONS - 1)
				{
					_selectedIndex = 0;
				}
			}
			break;
			case MenuState.Quit:
			{
				++_restartIndex;
				if (_restartIndex > 1)
				{
					_restartIndex = 0;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Wraps backward: in the pause list 0 goes to 2, in the yes/no panel 0 goes to 1.
	/// </summary>
	private void DecrementIndex()
	{
		switch (_menuState)
		{
			case MenuState.Pause:
			{
				--_selectedIndex;
				if (_selectedIndex < 0)
				{
					_selectedIndex = NUM_OPTIONS - 1;
				}
			}
			break;
			case MenuState.Quit:
			{
				--_restartIndex;
				if (_restartIndex < 0)
				{
					_restartIndex = 1;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Resets the previous entry, scales up the new one, recolours through SetColours and tweens
	/// both arrows to the entry's edges at its height. For example, with a preferred width of 200,
	/// the pause arrows go to x = -76 and 76 (100 minus 24) and the quit arrows to ±100.
	/// SetUpdate(true) runs the tweens on unscaled time, which they need because the time scale is
	/// 0 while paused.
	/// </summary>
	private void HighlightSelected()
	{

		switch (_menuState)
		{
			case MenuState.Pause:
			{
				TextMeshProUGUI selectedText = null;
				if (_selectedIndex == 0)
				{
					selectedText = _resumeText;
				}
				else if (_selectedIndex == 1)
				{
					selectedText = _quitText;
				}
				else if (_selectedIndex == 2)
				{
					selectedText = _settingsText;
				}

				if (selectedText != null)
				{

					if (_lastSelectedText != null)
					{
						_lastSelectedText.color = Color.white;
						_lastSelectedText.transform.DOKill();
						_lastSelectedText.transform.DOScale(_defaultSize, 0.1f).SetUpdate(true);
					}

					_lastSelectedText = selectedText;

					_lastSelectedText.transform.DOKill();
					_lastSelectedText.transform.DOScale(_selectedSize, 0.1f).SetUpdate(true);

					// Called after _lastSelectedText is reassigned, so the new entry is the one
					// given the accent colour.
					SetColours();

					float selectedTextWidth = _lastSelectedText.preferredWidth;
					_leftTri.DOKill();
					_rightTri.DOKill();
					_leftTri.DOLocalMove(new Vector3(-(selectedTextWidth / 2 - PAUSE_ARROW_PADDING), _lastSelectedText.transform.localPosition.y, 1), 0.1f).SetUpdate(true);
					_rightTri.DOLocalMove(new Vector3(selectedTextWidth / 2 - PAUSE_ARROW_PADDING, _lastSelectedText.transform.localPosition.y, 1), 0.1f).SetUpdate(true);
				}
				break;
			}
			case MenuState.Quit:
			{
				TextMeshProUGUI selectedRestartText = null;
				if (_restartIndex == 0)
				{
					selectedRestartText = _restartNoText;
				}
				else if (_restartIndex == 1)
				{
					selectedRestartText = _restartYesText;
				}

				if (selectedRestartText != null)
				{

					if (_selectedRestartText != null)
					{
						_selectedRestartText.color = Color.white;
						_selectedRestartText.transform.DOKill();
						_selectedRestartText.transform.DOScale(_defaultSize, 0.1f).SetUpdate(true);
					}

					_selectedRestartText = selectedRestartText;

					_selectedRestartText.transform.DOKill();
					_selectedRestartText.transform.DOScale(_selectedSize, 0.1f).SetUpdate(true);

					float selectedTextWidth = _selectedRestartText.preferredWidth;
					SetColours();

					_leftTri.DOKill();
					_rightTri.DOKill();
					_leftTri.DOLocalMove(new Vector3(-(selectedTextWidth / 2), _selectedRestartText.transform.localPosition.y, 1), 0.2f).SetUpdate(true);
					_rightTri.DOLocalMove(new Vector3(selectedTextWidth / 2, _selectedRestartText.transform.localPosition.y, 1), 0.2f).SetUpdate(true);
				}
				break;
			}
		}
	}

	private void HidePauseMenu()
	{
		_pauseCanvas.SetActive(false);
	}

	private void SelectHighlighted()
	{
		switch (_menuState)
		{
		case MenuState.Pause:
		{
			// resume
			if (_selectedIndex == 0)
			{
				UnpauseGame();
			}
			// quit
			else if (_selectedIndex == 1)
			{
				// The yes/no panel gets its title here. Input stays off until its fade-in
				// completes, 0.15 s delay plus 0.2 s later.
				_yesNoMenuTitle.text = "QUIT TO TITLE";
				_restartMenuCanvasGroup.gameObject.SetActive(true);

				_pauseMenuCanvasGroup.DOFade(0, 0.2f).SetUpdate(true);
				_restartMenuCanvasGroup.DOFade(1, 0.2f).SetDelay(0.15f).SetUpdate(true).OnComplete(() =>
				{
					SetMenuState(MenuState.Quit);
				});

				// The callbacks above only run on later frames, so this assignment holds until
				// SetMenuState(Quit) replaces it.
				_menuState = MenuState.Transitioning; // Disable inputs

				// Reset no "selected"
				_restartNoText.color = _colorFader.color;
				// No is the default answer. When SetMenuState(Quit) fires, its HighlightSelected
				// call scales No and moves the arrows to it.
				_restartIndex = 0;
				FadeArrowsInOut();
			}
			// settings
			else if (_selectedIndex == 2)
			{
				HandleSettingsMenuOpened();
			}
			break;
		}
		case MenuState.Quit:
		{
			// no
			if (_restartIndex == 0)
			{
				// The panel fades out and deactivates while the pause list fades back in after a
				// 0.15 s delay, which re-enables Pause input.
				_menuState = MenuState.Transitioning;

				_pauseCanvas.SetActive(true);

				_restartMenuCanvasGroup.DOFade(0, 0.2f).SetUpdate(true).OnComplete(() =>
				{
					HideRestartMenu();
				});
					
				_pauseMenuCanvasGroup.DOFade(1, 0.2f).SetDelay(0.15f).SetUpdate(true).OnComplete(() =>
				{
					SetMenuState(MenuState.Pause);
				});

				FadeArrowsInOut();
			}
			// yes, restart game
			else if (_restartIndex == 1)
			{
				// The state stays Transitioning for the rest of this path, so input is ignored.
				// Reload runs when the 3 s overlay fade completes.
				_menuState = MenuState.Transitioning;

				_restartMenuCanvasGroup.DOFade(0, 0.2f).SetUpdate(true).OnComplete(() =>
				{
					HideRestartMenu();
				});

				_pauseBars.DOFade(1, 3).SetUpdate(true);		
				_whiteOverlay.DOFade(1, 3).SetUpdate(true).SetEase(Ease.InOutQuad).OnComplete(() =>
				{
					Reload();
				});
			}
			break;
		}
		}
	}

	private void HideRestartMenu()
	{
		_restartMenuCanvasGroup.gameObject.SetActive(false);

	}

	public void FadeSFXVolumeOut()
	{
		// Tweens the exposed SFXVolume parameter to -80 over 2 s of unscaled time.
		_sfxMixer.DOSetFloat("SFXVolume", -80.0f, 2).SetUpdate(true);
	}

	/// <summary>
	/// Restores audio and a time scale of 1 before reloading so the next scene does not start
	/// paused or muted. UnpauseAudio runs before the SFX fade-out, so the reverb and volume tweens
	/// run together. Each scene object is looked up and skipped when absent, and LoadingHandler
	/// performs the reload itself.
	/// </summary>
	private void Reload()
	{
		Singleton<SoundProxy>.Instance.ForgetFocus();

		UnpauseAudio();

		FadeSFXVolumeOut();

		Time.timeScale = 1;

		// Kill SFX
		Highlight highlight = FindObjectOfType<Highlight>();
		if (highlight != null)
		{
			highlight.Stop();
		}

		Puddles puddles = FindObjectOfType<Puddles>();
		if (puddles != null)
		{
			puddles.QuicklyReset();
		}
		
		AnimateDialogue animateDialogue = FindObjectOfType<AnimateDialogue>();
		if (animateDialogue != null)
		{
			animateDialogue.ClearDeerText();
		}

		EffectsManager effectsManager = FindObjectOfType<EffectsManager>();
		if (effectsManager != null)
		{
			effectsManager.HandleEventEffectTriggered("regularSoundFast");
		}

		LoadingHandler loadingHandler = FindObjectOfType<LoadingHandler>();
		if (loadingHandler != null)
		{
			loadingHandler.Reload();
		}
	}

	/// <summary>
	/// Both arrows fade out over 0.3 s, then fade back in from 0.3 s to 0.6 s, on unscaled time.
	/// </summary>
	private void FadeArrowsInOut()
	{
		DOTween.Sequence()
		.Append(_leftTriangle.DOFade(0, 0.3f))
		.Insert(0, _rightTriangle.DOFade(0, 0.3f))
		.Insert(0.3f, _leftTriangle.DOFade(1, 0.3f))
		.Insert(0.3f, _rightTriangle.DOFade(1, 0.3f))
		.SetUpdate(true)
		.Play();
	}

	/// <summary>
	/// Acts only from None, so repeated presses or a pause during a transition are ignored. With
	/// invisible set, the fades are skipped and the state goes straight to Pause.
	/// </summary>
	private void PauseGame(bool invisible = false)
	{
		if (_menuState != MenuState.None)
		{
			return;
		}

		UnityEngine.Cursor.visible = false;

		// Set before the time scale changes so engine code sees the pause at once.
		GameEngine.Paused = true;

		Singleton<SoundProxy>.Instance.PauseAll();
			
		_masterMixer.GetFloat("MasterVolume", out _unpausedVolume);
		_masterMixer.SetFloat("MasterVolume", -80);

		_sfxMixer.DOKill();
		_sfxMixer.DOSetFloat("SFXReverb", -2250.0f, 2).SetUpdate(true);

		SetColours();

		_settingsText.color = Color.white;
		_quitText.color = Color.white;
		// Resume is index 0, so it starts in the accent colour.
		_resumeText.color = _colorFader.color;

		_paused = true;

		_menuState = MenuState.Transitioning; // Disable inputs

		if (invisible == false)
		{
			_canvasGroup.DOKill();
			_canvasGroup.DOFade(1, 0.3f).SetUpdate(true).OnComplete(() =>
			{
				SetMenuState(MenuState.Pause);
			});

			_pauseCanvas.SetActive(true);

			_pauseMenuCanvasGroup.DOKill();
			_pauseMenuCanvasGroup.DOFade(1, 0.3f).SetUpdate(true);
		}
		else
		{
			SetMenuState(MenuState.Pause);
		}

		// Saved before zeroing, so a time scale of 0.5 at pause is restored as 0.5 rather than 1.
		_beforePausedTime = Time.timeScale;
		_pauseMenu.SetActive(true);
		Time.timeScale = 0;

		_selectedIndex = 0;
		_registeredDirection = false;

		// Reset selection
		_lastSelectedText = null;
		// On the visible path the state is still Transitioning, so this call does nothing; the
		// highlight is applied when SetMenuState(Pause) runs at the end of the fade.
		HighlightSelected();

		VibrationsManager vibManager = FindObjectOfType<VibrationsManager>();
		if (vibManager != null)
		{
			vibManager.PauseVibrations();
		}
	}

	/// <summary>
	/// Entry point for the pause-list buttons. It is ignored unless the state is Pause, then reuses
	/// the keyboard path by forcing the index. QuitPressed and SettingsPressed below follow the
	/// same pattern.
	/// </summary>
	public void ResumePressed()
	{
		if (_menuState != MenuState.Pause)
		{
			return;
		}

		_selectedIndex = 0;
		HighlightSelected();
		SelectHighlighted();
	}

	public void QuitPressed()
	{
		if (_menuState != MenuState.Pause)
		{
			return;
		}

		_selectedIndex = 1;
		HighlightSelected();
		SelectHighlighted();
	}

	public void SettingsPressed()
	{
		if (_menuState != MenuState.Pause)
		{
			return;
		}

		_selectedIndex = 2;
		HighlightSelected();
		SelectHighlighted();
	}

	/// <summary>
	/// Same pattern for the yes/no panel, which requires the Quit state.
	/// </summary>
	public void QuitNoPressed()
	{
		if (_menuState != MenuState.Quit)
		{
			return;
		}

		_restartIndex = 0;
		HighlightSelected();
		SelectHighlighted();
	}

	public void QuitYesPressed()
	{
		if (_menuState != MenuState.Quit)
		{
			return;
		}

		_restartIndex = 1;
		HighlightSelected();
		SelectHighlighted();
	}

	/// <summary>
	/// Used as the completion callback of fades to re-enable input, applying the highlight for the
	/// new state.
	/// </summary>
	private void SetMenuState(MenuState state)
	{
		// Re-enable inputs
		_menuState = state;

		HighlightSelected();
	}

	/// <summary>
	/// Acts only from Pause, so start presses in the yes/no panel or mid-fade are ignored. The time
	/// scale returns immediately, while GameEngine.Paused stays true for two more end-of-frame
	/// waits.
	/// </summary>
	private void UnpauseGame()
	{
		if (_menuState != MenuState.Pause)
		{
			return;
		}

		UnpauseAudio();

		_menuState = MenuState.Transitioning; // Disable inputs

		_paused = false;

		VibrationsManager vibManager = FindObjectOfType<VibrationsManager>();
		if (vibManager != null)
		{
			vibManager.UnpauseVibrations();
		}

		_canvasGroup.DOKill();
		_canvasGroup.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
		{
			UnpauseComplete();
		});

		_pauseMenuCanvasGroup.DOKill();
		_pauseMenuCanvasGroup.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
		{
			HidePauseMenu();
		});

		Time.timeScale = _beforePausedTime;

		StartCoroutine(UnpauseGameEngine());
	}

	private IEnumerator UnpauseGameEngine()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		GameEngine.Paused = false;
	}

	private void PauseFadeOutComplete()
	{
		_canvasGroup.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shared by unpausing, Reload and RestartSequence. It restores the saved master volume and
	/// tweens the reverb back to 0 over 2 s.
	/// </summary>
	private void UnpauseAudio()
	{
		Singleton<SoundProxy>.Instance.UnPauseAll();

		_masterMixer.SetFloat("MasterVolume", _unpausedVolume);

		Debug.Log("UNPAUSE AUDIO");
		_sfxMixer.DOKill();
		_sfxMixer.DOSetFloat("SFXReverb", 0f, 2).SetUpdate(true);
	}

	private void ExitSettingsFromTitleComplete()
	{
		SetMenuState(MenuState.None);
	}

	/// <summary>
	/// Runs when the backdrop fade-out completes. The text is reset directly rather than tweened
	/// because the menu is deactivated straight after.
	/// </summary>
	private void UnpauseComplete()
	{
		SetMenuState(MenuState.None);

		if (_lastSelectedText != null)
		{
			// Reset Text
			_lastSelectedText.color = Color.white;
			_lastSelectedText.transform.localScale = new Vector3(_defaultSize, _defaultSize, 1f);
		}
		_pauseMenu.SetActive(false);
	}

	private void Restart()
	{
		StartCoroutine(RestartSequence());
	}

	/// <summary>
	/// Clears player prefs, then waits 3.1 real seconds so the 3 s fades finish before scene 0
	/// loads with audio and time restored.
	/// </summary>
	private IEnumerator RestartSequence()
	{
		_whiteOverlay.DOFade(1, 3).SetUpdate(true);
		_pauseBars.DOFade(1, 3).SetUpdate(true);

		SaveData.ClearPlayerPrefs();
			
		// Wait for fade out
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3.1f));

		Singleton<SoundProxy>.Instance.ForgetFocus();

		UnpauseAudio();
		Time.timeScale = 1;
		
		SceneManager.LoadScene(0);

		GameEngine.Paused = false;
	}
	#endregion

	#region PUBLIC FUNCTIONS

	/// <summary>
	/// Pauses without the fade-in. It is skipped when already paused, and PauseGame also requires
	/// the None state.
	/// </summary>
	public void ForcePause()
	{
		if (!_paused)
		{
			PauseGame(true);
		}
	}

	/// <summary>
	/// UnpauseGame still requires the Pause state, so this does nothing mid-transition or in the
	/// yes/no panel.
	/// </summary>
	public void ForceUnpause()
	{
		if (_paused)
		{
			UnpauseGame();
		}
	}
	#endregion

	#region INPUTS

	private void Update()
	{
		// The settings menu owns input while open from the pause list.
		if (_menuState == MenuState.Settings)
		{
			return;
		}
		// inputs are disabled in the settings menu
		if (_inputs.StartKey())
		{
			if (_menuState == MenuState.SettingsMainMenu)
			{
				return;
			}

			// The same press also reaches the start check at the bottom, but PauseGame has just
			// set Transitioning, so UnpauseGame returns without resuming.
			if (_gameEngine.CanPause && !_paused)
			{
				PauseGame(false);
			}
		}

		// If not paused, do not process input
		if (!_paused)
		{
			return;
		}

		if (AxisInput.NoVerticallInput)
		{
			_registeredDirection = false;
		}

		// Arrow keys use GetKeyDown and bypass the latch; the stick must pass through neutral
		// between moves.
		if ((AxisInput.DownFull && !_registeredDirection) || Input.GetKeyDown(KeyCode.DownArrow))
		{
			_registeredDirection = true;
			IncrementIndex();
			HighlightSelected();
		}
		else if ((AxisInput.UpFull && !_registeredDirection) || Input.GetKeyDown(KeyCode.UpArrow))
		{
			_registeredDirection = true;
			DecrementIndex();
			HighlightSelected();
		}

		if (_inputs.ActionButton())
		{
			SelectHighlighted();
		}

		if (_inputs.StartKey())
		{
			UnpauseGame();
		}
	}

	#endregion

	// Apply player color
	private void SetColours()
	{
		if (_lastSelectedText != null)
		{
			_lastSelectedText.color = _colorFader.color;
		}

		if (_selectedRestartText != null)
		{
			_selectedRestartText.color = _colorFader.color;
		}

		_logo.color = _colorFader.color;

		// Arrows are skipped during transitions, since assigning a whole colour would overwrite
		// the alpha being tweened by FadeArrowsInOut.
		if (_menuState != MenuState.Transitioning)
		{
			_leftTriangle.color = _colorFader.color;
			_rightTriangle.color = _colorFader.color;
		}

		for (int i = 0; i < _lines.Length; ++i)
		{
			_lines[i].color = _colorFader.color;
		}
	}

	/// <summary>
	/// The Settings state is set immediately so Update ignores input. The pause list fades out and
	/// its canvas is deactivated.
	/// </summary>
	private void HandleSettingsMenuOpened()
	{
		_settingsCanvas.SetActive(true);
		_menuState = MenuState.Settings;
		_settingsMenu.Show();
		_pauseMenuCanvasGroup.DOFade(0, 0.2f).SetUpdate(true).OnComplete(HidePauseMenu);
	}

	/// <summary>
	/// The previous state decides where to return. Settings goes back to the pause list after a 0.2
	/// s delay; any other state is handled as the title path, which fades the backdrop out, ends in
	/// None and raises EventMainMenuSettingsClosed. The settings canvas is deactivated through the
	/// Hide callback.
	/// </summary>
	private void HandleSettingsMenuClosed()
	{
		MenuState state = _menuState;
		_menuState = MenuState.Transitioning;

		_settingsMenu.Hide(CloseSettings);

		if (state == MenuState.Settings)
		{
			_pauseCanvas.SetActive(true);
			_pauseMenuCanvasGroup.DOFade(1, 0.2f).SetDelay(0.2f).SetUpdate(true).OnComplete(() =>
			{
				SetMenuState(MenuState.Pause);
			});
		}
		else
		{
			_canvasGroup.DOKill();
			_canvasGroup.DOFade(0, 0.3f).SetUpdate(true).OnComplete(ExitSettingsFromTitleComplete);

			if (EventMainMenuSettingsClosed != null)
			{
				EventMainMenuSettingsClosed();
			}
		}
	}

	private void CloseSettings()
	{
		_settingsCanvas.SetActive(false);
	}
}
