/*
 * Runs the title screen's vertical option list. Awake hides Continue when no save exists, packs
 * the visible texts into _options and gives each button its visible position. Stick, arrow keys
 * and mouse all move or confirm one shared _selectedIndex. HighlightSelected recolours and
 * rescales the text that index points at, and SelectHighlighted turns it into an action. Each
 * action turns input off, and only Begin, a cancelled popup or the settings-closed event turn it
 * back on.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class StartMenu : MonoBehaviour {
   /// <summary>
   /// Text scales reached by the 0.1-second tweens in HighlightSelected.
   /// </summary>
   private const float DEFAULT_SIZE = 1f;
   private const float SELECTED_SIZE = 1.1f;

   /// <summary>
   /// Expects Continue at 0 and Quit at 3, and _buttons must match it index for index.
   /// </summary>
   [SerializeField] private TextMeshProUGUI[] _allOptions;
   [SerializeField] private Color _defaultTextColor;
   [SerializeField] private Color _highlightedTextColor;
   [SerializeField] private GameObject _popupPrefab;
   [SerializeField] private TextButton[] _buttons;

   private int _selectedIndex = 0;
   /// <summary>
   /// Set when a stick push moves the selection and cleared only when the vertical axis is neutral,
   /// so a held stick moves one step.
   /// </summary>
   private bool _registeredDirection = false;
   private bool _continueAvailable = false;
   private bool _quitAvailable = false;
   private bool _enabled = false;

   private CanvasGroup _canvasGroup;
   private TextMeshProUGUI _lastSelectedText;
   private TextMeshProUGUI[] _options;
   private Popup _newGamePopup;

   private PauseMenu _pauseMenu;
   private InputHandler _inputs;

   //---------------
   // Init
   //---------------
   private void SetColliderSettings(BoxCollider2D boxCollider, Vector2 offset, Vector2 size) {
      boxCollider.offset = offset;
      boxCollider.size = size;
   }

   private void Awake() {
      _canvasGroup = GetComponent<CanvasGroup>();

      //Set continue and quit availability
      _continueAvailable = SaveData.HasSaveData();
      _quitAvailable = true;

      _pauseMenu = FindObjectOfType<PauseMenu>();
      _inputs = FindObjectOfType<InputHandler>();

      //enable/disable options as necessary
      _allOptions[0].gameObject.SetActive(_continueAvailable);
      _allOptions[3].gameObject.SetActive(_quitAvailable);

      _options = new TextMeshProUGUI[NumOptions()];

      int optionCount = 0;
      for (int i = 0; i < _allOptions.Length; i++) {
         // Skipped options shift later ones down: with no save, _allOptions[1] becomes position 0
         // and its button reports 0.
         if (!_continueAvailable && i == 0) continue;
         if (!_quitAvailable && i == 3) continue;

         _buttons[i].Init(optionCount);

         _options[optionCount] = _allOptions[i];
         optionCount++;
      }

      // _lastSelectedText is still null here, so only the new highlight is applied.
      HighlightSelected();

      SaveData.IncrementTimesOpened();
   }

   public void Begin() {
      // A visible menu is enabled at once. Otherwise a three-second delay and a one-second fade
      // mean input opens four seconds after the call.
      if (_canvasGroup.alpha > 0.1f) {
         ToggleEnabled(true);
      } else {
         _canvasGroup.DOFade(1f, 1f).SetDelay(3f).SetEase(Ease.Linear).OnComplete(() => {
            ToggleEnabled(true);
         });
      }
   }

   private void ToggleEnabled(bool enabled) {
      _enabled = enabled;
   }

   //---------------
   // Main Menu
   //---------------
   private void IncrementIndex() {
      _selectedIndex++;
      if (_selectedIndex > NumOptions() - 1) { _selectedIndex = 0; }
   }

   private void DecrementIndex() {
      _selectedIndex--;
      if (_selectedIndex < 0) { _selectedIndex = NumOptions() - 1; }
   }

   private void HighlightSelected() {
      TextMeshProUGUI option = _options[_selectedIndex];
      if (option != null) {
         if (_lastSelectedText != null) {
            _lastSelectedText.color = _defaultTextColor;

            // DOKill stops a scale tween still running on that text before the new one starts, and
            // SetUpdate(true) lets the tweens run on unscaled time.
            _lastSelectedText.transform.DOKill();
            _lastSelectedText.transform.DOScale(DEFAULT_SIZE, 0.1f).SetUpdate(true);
         }

         _lastSelectedText = option;

         _lastSelectedText.transform.DOKill();
         _lastSelectedText.transform.DOScale(SELECTED_SIZE, 0.1f).SetUpdate(true);

         SetColours();
      }
   }

   private void SelectHighlighted() {
      // With Continue hidden, every action sits one position higher, so without a save 0 starts a
      // new game and 2 quits.
      if (_selectedIndex == 0) {
         if (_continueAvailable) {
            ContinueGame();
         } else {
            NewGame();
         }
      } else if (_selectedIndex == 1) {
         if (_continueAvailable) {
            NewGame();
         } else {
            OpenOptions();
         }
      } else if (_selectedIndex == 2) {
         if (_continueAvailable) {
            OpenOptions();
         } else {
            QuitGame();
         }
      } else if (_selectedIndex == 3) {
         QuitGame();
      }
   }

   //---------------
   // Menu Options
   //---------------
   private void ContinueGame() {
      StartGame(false);
   }

   private void QuitGame() {
      ToggleEnabled(false);

      // The popup is parented beside the menu with scale and position reset, and its answer
      // arrives at the callback passed to Init.
      GameObject popupGO = Instantiate(_popupPrefab, transform.parent);
      popupGO.transform.localScale = Vector3.one;
      popupGO.transform.localPosition = Vector3.zero;
      _newGamePopup = popupGO.GetComponent<Popup>();
      _newGamePopup.Init("QUIT GAME", "ARE YOU SURE?", HandleQuitToDesktopPopup);
      _newGamePopup.Appear();
      Canvas.ForceUpdateCanvases();
   }

   private void HandleQuitToDesktopPopup(int buttonIndex) {
      _newGamePopup.Hide();

      // Button 0 cancels and restores input half a second later, and any other button quits.
      if (buttonIndex == 0) {
         StartCoroutine(EnableAfterDelay(0.5f));
      } else {
         Application.Quit();
      }
   }

   private void NewGame() {
      // Confirmation is asked only when a save exists; otherwise the game starts at once.
      if (_continueAvailable) {
         ToggleEnabled(false);

         GameObject popupGO = Instantiate(_popupPrefab, transform.parent);
         popupGO.transform.localScale = Vector3.one;
         popupGO.transform.localPosition = Vector3.zero;
         _newGamePopup = popupGO.GetComponent<Popup>();
         _newGamePopup.Init("NEW GAME", "ARE YOU SURE?", HandleNewGamePopup);
         _newGamePopup.Appear();
         Canvas.ForceUpdateCanvases();
      } else {
         StartGame(true);
      }
   }

   private void HandleNewGamePopup(int buttonIndex) {
      _newGamePopup.Hide();

      if (buttonIndex == 0) {
         StartCoroutine(EnableAfterDelay(0.5f));
      } else {
         StartGame(true);
      }
   }

   private void StartGame(bool newGame) {
      // The engine is looked up on each call and skipped if absent, and the menu fades out over
      // two seconds either way.
      if (newGame) { SaveData.ClearTempPrefs(); }

      GameEngine engine = FindObjectOfType<GameEngine>();
      if (engine != null) { engine.Begin(newGame); }

      _canvasGroup.DOFade(0f, 2f).SetEase(Ease.Linear);

      ToggleEnabled(false);
   }

   private void OpenOptions() {
      ToggleEnabled(false);

      _pauseMenu.ShowSettingsMenuFromTitle();
   }

   private void SetColours() {
      if (_lastSelectedText != null) {
         _lastSelectedText.color = _highlightedTextColor;
      }
   }

   private IEnumerator EnableAfterDelay(float delay = 0.5f) {
      yield return new WaitForSeconds(delay);

      ToggleEnabled(true);
   }

   private void Update() {
      if (!_enabled) { return; }

      if (AxisInput.NoVerticallInput) {
         _registeredDirection = false;
      }

      // Stick moves need _registeredDirection clear, arrow keys count each fresh press, and down
      // is checked first, so there is at most one step per frame.
      if ((AxisInput.DownFull && !_registeredDirection) || Input.GetKeyDown(KeyCode.DownArrow)) {
         _registeredDirection = true;
         IncrementIndex();
         HighlightSelected();
      } else if ((AxisInput.UpFull && !_registeredDirection) || Input.GetKeyDown(KeyCode.UpArrow)) {
         _registeredDirection = true;
         DecrementIndex();
         HighlightSelected();
      }

      if (_inputs.ActionButton()) {
         SelectHighlighted();
      }
   }

   //---------------
   // Utilities
   //---------------
   private int NumOptions() {
      // With a save the count is 3 + 1 = 4; without one it is 2 + 1 = 3.
      int numOptions = _continueAvailable ? 3 : 2;
      return numOptions + (_quitAvailable ? 1 : 0);
   }

   private void HandleSettingsClosed() {
      StartCoroutine(EnableAfterDelay(0.5f));
   }

   //---------------
   // Button Callbacks
   //---------------
   private void HandleButtonPressed(int index) {
      // The button's index is its visible position, so it becomes _selectedIndex directly and is
      // confirmed at once.
      if (!_enabled) { return; }

      _selectedIndex = index;
      HighlightSelected();
      SelectHighlighted();
   }


   //---------------
   // Registration
   //---------------
   private void OnEnable() {
      _pauseMenu.EventMainMenuSettingsClosed += HandleSettingsClosed;

      for (int i = 0; i < _buttons.Length; i++) {
         _buttons[i].EventButtonSelected += HandleButtonPressed;
      }
   }

   private void OnDisable() {
      _pauseMenu.EventMainMenuSettingsClosed -= HandleSettingsClosed;

      for (int i = 0; i < _buttons.Length; i++) {
         _buttons[i].EventButtonSelected -= HandleButtonPressed;
      }
   }
}
