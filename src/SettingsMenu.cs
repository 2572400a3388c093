/*
 * Runs a settings screen driven by stick, arrow keys, action and start input. Init picks a layout
 * by platform, hides and restacks rows, initialises the setting managers and subscribes to their
 * change events, and Show fades the panel in with Done selected. Each frame Update moves one row
 * index: HighlightSelected tints and scales the row it points at, and left, right and action are
 * routed by that index to the resolution, quality, volume, text speed and vibration managers.
 * Manager change events and the reset and done buttons move the same index, so pointer and pad
 * input share one selection. Choosing Done applies every manager's setting and raises
 * EventDoneButtonPressed, and Hide fades out before running its callback.
 */
using DG.Tweening;
using Rewired;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SettingsMenu : MonoBehaviour
{
    /// <summary>
    /// Chosen once from Application.platform by SetMenuMode; it decides which rows
    /// SetLayoutForMenuMode hides and where the footer goes.
    /// </summary>
    private enum MenuMode
    {
        PC,
        Console,
        Mobile,
    }

    /// <summary>
    /// Local Y given to _footerItems in Console and Mobile modes, where three rows are hidden and
    /// seven items remain; PC mode leaves the footer where it was placed.
    /// </summary>
    private const float FOOTER_HEIGHT_SEVEN_ITEMS = 83.47f;

    /// <summary>
    /// The rows each mode shows. The index always runs over the nine fixed indices, and
    /// IncrementIndex and DecrementIndex pass over the rows a mode hides.
    /// </summary>
    private const int NUM_OPTIONS_PC = 9;
    private const int NUM_OPTIONS_CONSOLE = 7;
    private const int NUM_OPTIONS_MOBILE = 7;

    [SerializeField] private TextMeshProUGUI[] _resolutionTexts;

    [SerializeField] private TextMeshProUGUI _qualityText;
    [SerializeField] private Image[] _qualitySliderImages;

    [SerializeField] private TextMeshProUGUI _sfxVolumeText;
    [SerializeField] private Image[] _sfxVolumeSliderImages;

    [SerializeField] private TextMeshProUGUI _musicVolumeText;
    [SerializeField] private Image[] _musicVolumeSliderImages;

    [SerializeField] private TextMeshProUGUI _textSpeedText;
    [SerializeField] private Image[] _textSpeedSliderImages;

    [SerializeField] private TextMeshProUGUI _muteText;
    [SerializeField] private Image[] _muteImages;

    [SerializeField] private TextMeshProUGUI _vibrationsText;
    [SerializeField] private Image[] _vibrationsImages;

    [SerializeField] private TextMeshProUGUI _resetText;
    [SerializeField] private TextMeshProUGUI _doneText;

    [SerializeField] private CanvasGroup _canvasGroup;

    [SerializeField] private TextMeshProUGUI _lowPowerText;
    [SerializeField] private Image[] _lowPowerImages;

    [SerializeField] private Transform _footerItems;
    [SerializeField] private Transform _resolutionsTransform;
    [SerializeField] private Transform _qualityTransform;
    [SerializeField] private Transform _sfxVolumeTransform;
    [SerializeField] private Transform _musicVolumeTransform;
    [SerializeField] private Transform _muteTransform;
    [SerializeField] private Transform _vibrationsTransform;
    [SerializeField] private Transform _textSpeedTransform;
    [SerializeField] private Transform _lowPowerTransform;

    [SerializeField] private ResolutionManager _resolutionManager;
    [SerializeField] private QualityManager _qualityManager;
    [SerializeField] private VolumeManager _volumeManager;
    [SerializeField] private VibrationsManager _vibrationsManager;
    [SerializeField] private TextSpeedManager _textSpeedManager;

    [SerializeField] private TextButton _resetButton;
    [SerializeField] private TextButton _doneButton;

    /// <summary>
    /// Selected row, 0 to 8, in this order: resolution, quality, SFX, music, text speed, mute,
    /// vibrations, reset, done. GoneRight, GoneLeft, SelectHighlighted, HighlightSelected and
    /// RowHidden all rely on this numbering.
    /// </summary>
    private int _currentMenuIndex;
    /// <summary>
    /// Gate read by Update and HandleSettingsButtonPressed; it is false during the show and hide
    /// fades.
    /// </summary>
    private bool _inputAllowed;

    /// <summary>
    /// Each latch is set when a stick move is acted on and cleared only when that axis returns to
    /// neutral, so a held stick steps once per push instead of once per frame.
    /// </summary>
    private bool _registeredVerticalDirection;
    private bool _registeredHorizontalDirection;

    /// <summary>
    /// Its current colour is the highlight tint. Init must set it before Show, because
    /// HighlightSelected reads it.
    /// </summary>
    private Image _colourFader;
    private InputHandler _inputs;

    public delegate void SettingsEvent();
    /// <summary>
    /// Raised by GoBack, both after Done applies the settings and directly from the start key,
    /// which applies nothing.
    /// </summary>
    public event SettingsEvent EventDoneButtonPressed;

    private MenuMode _menuMode;

    /// <summary>
    /// The row currently scaled up, and the X scale it had before FocusTransform enlarged it;
    /// UnFocusTransform tweens back to that value.
    /// </summary>
    private Transform _activeTransform;
    private float _activeTransformDefaultScale;

    public void Init(Image colourFader)
    {
        // SetMenuMode must run first, because SetLayoutForMenuMode switches on _menuMode.
        SetMenuMode();
        SetLayoutForMenuMode();

        _inputs = GameObject.FindObjectOfType<InputHandler>();
        _colourFader = colourFader;

        _qualityManager.Init();
        _volumeManager.Init();
        _vibrationsManager.Init();
        _textSpeedManager.Init();

        // Subscription comes after the manager Init calls, so any change event raised during those
        // calls reaches no handler here.
        RegisterEvents();
    }

    public void Destroy()
    {
        // Only the volume manager gets a Destroy call; the subscriptions from RegisterEvents are
        // then removed.
        _volumeManager.Destroy();
        UnregisterEvents();
    }

    public void Show()
    {
        //Start at the DONE button
        SetCurrentMenuIndex(NUM_OPTIONS_PC - 1);

        // The Done row is tinted and scaled at once, so it is already highlighted while the panel
        // fades in.
        HighlightSelected();

        // Input stays off until the 0.2 s delay and the 0.2 s fade have both run. SetUpdate(true)
        // makes the tween ignore Time.timeScale, so it completes even when the time scale is zero.
        ToggleInputAllowed(false);

        _canvasGroup.DOFade(1.0f, 0.2f).SetDelay(0.2f).SetUpdate(true).OnComplete(() =>
        {
            ToggleInputAllowed(true);
        });
    }

    /// <summary>
    /// Forwards to the resolution manager without checking _inputAllowed.
    /// </summary>
    public void ResolutionPressedLeft()
    {
        _resolutionManager.PressedLeft();
    }

    public void ResolutionPressedRight()
    {
        _resolutionManager.PressedRight();
    }

    public void Hide(System.Action callback)
    {
        // The highlighted row is tweened back to its recorded scale before the panel fades out.
        if (_activeTransform != null)
        {
            UnFocusTransform(_activeTransform);
        }

        ToggleInputAllowed(false);

        // The callback runs only once the fade finishes, and input is already off for the whole
        // fade.
        _canvasGroup.DOFade(0.0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            HideCompleteCallback(callback);
        });
    }

    private void HideCompleteCallback(System.Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Sets the gate that Update checks and passes the same flag on to all five managers.
    /// </summary>
    private void ToggleInputAllowed(bool allowed)
    {
        _inputAllowed = allowed;
        _resolutionManager.ToggleInputAllowed(allowed);
        _qualityManager.ToggleInputAllowed(allowed);
        _volumeManager.ToggleInputAllowed(allowed);
        _vibrationsManager.ToggleInputAllowed(allowed);
        _textSpeedManager.ToggleInputAllowed(allowed);


    }

    private void Update()
    {
        if (!_inputAllowed)
        {
            return;
        }

        // The latches are cleared before the direction checks, so a fresh push counts on the first
        // frame after the stick has been neutral.
        if (AxisInput.NoVerticallInput)
        {
            _registeredVerticalDirection = false;
        }

        if (AxisInput.NoHorizontalInput)
        {
            _registeredHorizontalDirection = false;
        }


        // Down is tested before up, so only down acts if both fire in one frame. Arrow keys use
        // GetKeyDown and bypass the latch.
        if ((AxisInput.DownFull && !_registeredVerticalDirection) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            _registeredVerticalDirection = true;
            IncrementIndex();
            HighlightSelected();
        }
        else if ((AxisInput.UpFull && !_registeredVerticalDirection || Input.GetKeyDown(KeyCode.UpArrow)))
        {
            _registeredVerticalDirection = true;
            DecrementIndex();
            HighlightSelected();
        }

        // Horizontal input is handled apart from vertical, so a diagonal push can move the row and
        // change a value in the same frame.
        if ((AxisInput.RightFull && !_registeredHorizontalDirection || Input.GetKeyDown(KeyCode.RightArrow)))
        {
            _registeredHorizontalDirection = true;
            GoneRight();
        }
        else if ((AxisInput.LeftFull && !_registeredHorizontalDirection || Input.GetKeyDown(KeyCode.LeftArrow)))
        {
            _registeredHorizontalDirection = true;
            GoneLeft();
        }

        // Action does something only on rows 5 to 8. Start leaves through GoBack without applying
        // any setting.
        if (_inputs.ActionButton())
        {
            SelectHighlighted();
        }

        if (_inputs.StartKey())
        {
            GoBack();
        }
    }

    /// <summary>
    /// Only rows 0 to 4 respond to right. On row 0 it calls CycleResolution with false, while
    /// GoneLeft passes true.
    /// </summary>
    private void GoneRight()
    {
        if (_currentMenuIndex == 0)
        {
            _resolutionManager.CycleResolution(false);
        }
        else if (_currentMenuIndex == 1)
        {
            _qualityManager.Increment();
        }
        else if (_currentMenuIndex == 2)
        {
            _volumeManager.IncrementSFX();
        }
        else if (_currentMenuIndex == 3)
        {
            _volumeManager.IncrementMusic();
        }
        else if (_currentMenuIndex == 4)
        {
            _textSpeedManager.Increment();
        }
    }

    private void GoneLeft()
    {
        if (_currentMenuIndex == 0)
        {
            _resolutionManager.CycleResolution(true);
        }
        else if (_currentMenuIndex == 1)
        {
            _qualityManager.Decrement();
        }
        else if (_currentMenuIndex == 2)
        {
            _volumeManager.DecrementSFX();
        }
        else if (_currentMenuIndex == 3)
        {
            _volumeManager.DecrementMusic();
        }
        else if (_currentMenuIndex == 4)
        {
            _textSpeedManager.Decrement();
        }
    }
    /// <summary>
    /// Row 7 resets every manager but keeps the menu open. Row 8 applies each manager's setting and
    /// then raises EventDoneButtonPressed, so listeners run after the settings are applied.
    /// </summary>
    private void SelectHighlighted()
    {
        if (_currentMenuIndex == 5)
        {
            _volumeManager.ToggleMute();
        }
        else if (_currentMenuIndex == 6)
        {
            _vibrationsManager.ToggleVibrations();
        }
        else if (_currentMenuIndex == 7)
        {
            _resolutionManager.ResetToDefaults();
            _qualityManager.ResetToDefaults();
            _volumeManager.ResetToDefaults();
            _vibrationsManager.ResetToDefaults();
            _textSpeedManager.ResetToDefaults();
        }
        else if (_currentMenuIndex == 8)
        {
            _resolutionManager.ApplyResolution();
            _qualityManager.ApplyQualitySetting();
            _volumeManager.ApplySettings();
            _vibrationsManager.SaveVibrations();
            _textSpeedManager.ApplyTextSpeed();


            GoBack();
        }
    }

    private void GoBack()
    {
        if (EventDoneButtonPressed != null)
        {
            EventDoneButtonPressed();
        }
    }

    /// <summary>
    /// The recursion ends because rows 7 and 8 are never hidden. Example on Console, where rows 0
    /// and 1 are hidden: from Done (8) the index goes to 9, wraps to 0, which is hidden, then to 1,
    /// also hidden, and lands on 2 (SFX).
    /// </summary>
    private void IncrementIndex()
    {
        // Moving past Done wraps to 0. Moving below 0 wraps to Done. A hidden row is passed over.
        SetCurrentMenuIndex(_currentMenuIndex + 1);

        if (_currentMenuIndex > NUM_OPTIONS_PC - 1)
        {
            SetCurrentMenuIndex(0);
        }

        if (RowHidden(_currentMenuIndex))
        {
            IncrementIndex();
        }
    }

    private void DecrementIndex()
    {
        // Example on Mobile, where rows 0, 1 and 6 are hidden: from Reset (7) the index goes to 6,
        // which is hidden, and stops at 5 (mute). From 2 it goes to 1, then 0, then to -1, which
        // wraps to 8.
        SetCurrentMenuIndex(_currentMenuIndex - 1);

        if (_currentMenuIndex < 0)
        {
            SetCurrentMenuIndex(NUM_OPTIONS_PC - 1);
        }

        if (RowHidden(_currentMenuIndex))
        {
            DecrementIndex();
        }
    }

    /// <summary>
    /// Rows 0 to 6 are hidden when SetLayoutForMenuMode switched them off; reset and done always
    /// show.
    /// </summary>
    private bool RowHidden(int index)
    {
        // The array order follows the menu index numbering, which differs from the stacking order
        // used in SetLayoutForMenuMode.
        Transform[] rows = { _resolutionsTransform, _qualityTransform, _sfxVolumeTransform, _musicVolumeTransform, _textSpeedTransform, _muteTransform, _vibrationsTransform };
        // Indices 7 and 8 fall past the array and short-circuit to false before the lookup.
        // Callers wrap the index before calling, so it is never negative here.
        return index < rows.Length && !rows[index].gameObject.activeSelf;
    }

    private void HighlightSelected()
    {
        // Every row is whitened first, so only the selected one carries the tint. The tint is read
        // from the fader on each call and follows whatever colour the fader has at that moment.
        ResetAllColours();

        var colour = _colourFader.color;

        if (_activeTransform != null)
        {
            // Unfocusing and then focusing the same row tweens it down and straight back up.
            // FocusTransform keeps the stored default scale in that case.
            UnFocusTransform(_activeTransform);
        }

        if (_currentMenuIndex == 0)
        {
            SetResolutionColours(colour);
            FocusTransform(_resolutionsTransform, false);
        }
        else if (_currentMenuIndex == 1)
        {
            SetQualityColours(colour);
            FocusTransform(_qualityTransform, false);
        }
        else if (_currentMenuIndex == 2)
        {
            SetSFXColours(colour);
            FocusTransform(_sfxVolumeTransform, false);
        }
        else if (_currentMenuIndex == 3)
        {
            SetMusicColours(colour);
            FocusTransform(_musicVolumeTransform, false);
        }
        else if (_currentMenuIndex == 4)
        {
            SetTextSpeedColours(colour);
            FocusTransform(_textSpeedTransform, false);
        }
        else if (_currentMenuIndex == 5)
        {
            SetMuteColors(colour);
            FocusTransform(_muteTransform, false);
        }
        else if (_currentMenuIndex == 6)
        {
            SetVibrationColors(colour);
            FocusTransform(_vibrationsTransform, false);
        }
        else if (_currentMenuIndex == 7)
        {
            SetResetColours(colour);
            // Reset and Done grow to 1.1, the other rows to 1.05.
            FocusTransform(_resetText.transform, true);
        }
        else if (_currentMenuIndex == 8)
        {
            SetDoneColours(colour);
            FocusTransform(_doneText.transform, true);
        }


    }

    private void ResetAllColours()
    {
        SetResolutionColours(Color.white);
        SetQualityColours(Color.white);
        
        SetResetColours(Color.white);
        SetDoneColours(Color.white);

        SetSFXColours(Color.white);
        SetMusicColours(Color.white);
        SetMuteColors(Color.white);
        SetVibrationColors(Color.white);
        SetTextSpeedColours(Color.white);
        SetLowPowerColors(Color.white);
    }

    private void SetResolutionColours(Color color)
    {
        for (int i = 0; i < _resolutionTexts.Length; i++)
        {
            _resolutionTexts[i].color = color;
        }
    }

    private void SetQualityColours(Color color)
    {
        _qualityText.color = color;

        for (int i = 0; i < _qualitySliderImages.Length; i++)
        {
            _qualitySliderImages[i].color = color;
        }
    }

    private void SetSFXColours(Color color)
    {
        _sfxVolumeText.color = color;

        for (int i = 0; i < _sfxVolumeSliderImages.Length; i++)
        {
            _sfxVolumeSliderImages[i].color = color;
        }
    }

    private void SetMusicColours(Color color)
    {
        _musicVolumeText.color = color;

        for (int i = 0; i < _musicVolumeSliderImages.Length; i++)
        {
            _musicVolumeSliderImages[i].color = color;
        }
    }

    private void SetTextSpeedColours(Color color)
    {
        _textSpeedText.color = color;

        for (int i = 0; i < _textSpeedSliderImages.Length; i++)
        {
            _textSpeedSliderImages[i].color = color;
        }
    }

    private void SetMuteColors(Color color)
    {
        _muteText.color = color;

        for (int i = 0; i < _muteImages.Length; i++)
        {
            _muteImages[i].color = color;
        }
    }
    private void SetVibrationColors(Color color)
    {
        _vibrationsText.color = color;

        for (int i = 0; i < _vibrationsImages.Length; i++)
        {
            _vibrationsImages[i].color = color;
        }
    }

    private void SetLowPowerColors(Color color)
    {
        _lowPowerText.color = color;

        for (int i = 0; i < _lowPowerImages.Length; i++)
        {
            _lowPowerImages[i].color = color;
        }
    }

    private void SetResetColours(Color color)
    {
        _resetText.color = color;
    }

    private void SetDoneColours(Color color)
    {
        _doneText.color = color;
    }

    private void UnFocusTransform(Transform transform)
    {
        // DOScale with one float sets all three axes to the stored X scale. SetUpdate(true) keeps
        // it running when Time.timeScale is zero.
        transform.DOScale(_activeTransformDefaultScale, 0.1f).SetUpdate(true);
    }

    private void FocusTransform(Transform transform, bool text)
    {
        // Records the current X scale so the row can be restored later, unless the row is already
        // focused and so enlarged. The one value is used for all axes.
        if (transform != _activeTransform)
        {
            _activeTransformDefaultScale = transform.localScale.x;
        }
        _activeTransform = transform;


        // Example: a row at scale 1 has 1 recorded, tweens to 1.05 over 0.1 s, and
        // UnFocusTransform later returns it to 1.
        var scaleTarget = text ? 1.1f : 1.05f;
        transform.DOScale(scaleTarget, 0.1f).SetUpdate(true);
    }


    private int GetNumOptionsForMenuMode()
    {
        switch(_menuMode)
        {
            case MenuMode.PC:
                return NUM_OPTIONS_PC;

            case MenuMode.Console:
                return NUM_OPTIONS_CONSOLE;

            case MenuMode.Mobile:
                return NUM_OPTIONS_MOBILE;
        }

        return NUM_OPTIONS_PC;
    }

    private void SetMenuMode()
    {
        // PS4 maps to Console and iPhone to Mobile. Every other platform, the editor included,
        // falls to PC.
        if (Application.platform == RuntimePlatform.PS4)
        {
            _menuMode = MenuMode.Console;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _menuMode = MenuMode.Mobile;
        }
        else
        {
            _menuMode = MenuMode.PC;
        }
    }

    private void SetLayoutForMenuMode()
    {
        // These are the rows in top-to-bottom stacking order. Low power sits third and stays
        // visible only in Mobile mode.
        Transform[] items =
        {
            _resolutionsTransform, _qualityTransform,_lowPowerTransform,
            _sfxVolumeTransform, _musicVolumeTransform,
            _textSpeedTransform,_muteTransform, _vibrationsTransform,
        };

        var list = new List<Transform>(items);
        // Start and spacing are read from the first two entries before any removal. They therefore
        // come from the placed positions of the resolution and quality rows, even when those rows
        // get hidden.
        var startY = list[0].localPosition.y;
        var gapY = list[1].localPosition.y - list[0].localPosition.y;

        switch(_menuMode)
        {
            case MenuMode.Console:
                _resolutionsTransform.gameObject.SetActive(false);
                _qualityTransform.gameObject.SetActive(false);
                _lowPowerTransform.gameObject.SetActive(false);
                list.Remove(_resolutionsTransform);
                list.Remove(_qualityTransform);
                list.Remove(_lowPowerTransform);
                // Console keeps five stacked rows plus Reset and Done, seven in all, which matches
                // NUM_OPTIONS_CONSOLE.
                _footerItems.localPosition = new Vector3(0, FOOTER_HEIGHT_SEVEN_ITEMS, 0);
                break;
                
            case MenuMode.Mobile:
                _resolutionsTransform.gameObject.SetActive(false);
                _vibrationsTransform.gameObject.SetActive(false);
                _qualityTransform.gameObject.SetActive(false);
                list.Remove(_resolutionsTransform);
                list.Remove(_vibrationsTransform);
                list.Remove(_qualityTransform);
                // Mobile keeps low power, SFX, music, text speed and mute, plus Reset and Done,
                // seven in all.
                _footerItems.localPosition = new Vector3(0, FOOTER_HEIGHT_SEVEN_ITEMS, 0);
                break;

            case MenuMode.PC:
                // PC keeps seven stacked rows plus Reset and Done, nine in all, and the footer is
                // not moved.
                _lowPowerTransform.gameObject.SetActive(false);
                list.Remove(_lowPowerTransform);
                break;
        }

        for (int i = 0; i < list.Count; ++i)
        {
            // Example: with resolution at y 100 and quality at y 60, gapY is -40. On Console, SFX,
            // music, text speed, mute and vibrations land at 100, 60, 20, -20 and -60, and x and z
            // are kept.
            list[i].localPosition = new Vector3(list[i].localPosition.x, startY + (gapY *i), list[i].localPosition.z);
        }
    }

    

    /// <summary>
    /// Index is the id set in RegisterEvents: 0 comes from the reset button, and any other value is
    /// treated as Done. Highlighting and then selecting follows the pad path, so a click resets, or
    /// applies and closes, just as the action button would.
    /// </summary>
    private void HandleSettingsButtonPressed(int index)
    {
        if (!_inputAllowed)
        {
            return;
        }

        if (index == 0)
        {
            SetCurrentMenuIndex(7); //Reset
        }
        else
        {
            SetCurrentMenuIndex(8); //Done
        }

        HighlightSelected();
        SelectHighlighted();
    }

    private void SetCurrentMenuIndex(int index)
    {
        _currentMenuIndex = index;
    }

    private void ResolutionModified()
    {
        // A manager reporting a change moves the selection to its row, so pointer edits and pad
        // navigation share one index. The highlight is redrawn only when the index really moves,
        // which avoids restarting the focus tweens on a row that is already selected.
        var priorIndex = _currentMenuIndex;
        SetCurrentMenuIndex(0);
        if (_currentMenuIndex != priorIndex)
        {
            HighlightSelected();
        }
    }

    private void QualityModified()
    {
        var priorIndex = _currentMenuIndex;
        SetCurrentMenuIndex(1);
        if (_currentMenuIndex != priorIndex)
        {
            HighlightSelected();
        }
    }

    private void SoundVolumeModified()
    {
        var priorIndex = _currentMenuIndex;
        SetCurrentMenuIndex(2);
        if (_currentMenuIndex != priorIndex)
        {
            HighlightSelected();
        }
    }

    private void MusicVolumeModified()
    {
        var priorIndex = _currentMenuIndex;
        SetCurrentMenuIndex(3);
        if (_currentMenuIndex != priorIndex)
        {
            HighlightSelected();
        }
    }

    private void TextSpeedModified()
    {
        var priorIndex = _currentMenuIndex;
        SetCurrentMenuIndex(4);
        if (_currentMenuIndex != priorIndex)
        {
            HighlightSelected();
        }
    }

    private void MuteModified()
    {
        var priorIndex = _currentMenuIndex;
        SetCurrentMenuIndex(5);
        if (_currentMenuIndex != priorIndex)
        {
            HighlightSelected();
        }
    }

    private void VibrationsModified()
    {
        var priorIndex = _currentMenuIndex;
        SetCurrentMenuIndex(6);
        if (_currentMenuIndex != priorIndex)
        {
            HighlightSelected();
        }
    }

    public void ForceLowPowerMode()
    {
        // Passed straight to the quality manager; the index and the highlight are left as they
        // are.
        _qualityManager.ForceLowPowerMode();
    }

    private void RegisterEvents()
    {
        // These ids are what HandleSettingsButtonPressed receives and maps to rows 7 and 8.
        _resetButton.Init(0);
        _doneButton.Init(1);

        _resetButton.EventButtonSelected += HandleSettingsButtonPressed;
        _doneButton.EventButtonSelected += HandleSettingsButtonPressed;

        _resolutionManager.EventResolutionModified += ResolutionModified;
        _qualityManager.EventQualityModified += QualityModified;
        _volumeManager.EventSfxVolumeModified += SoundVolumeModified;
        _volumeManager.EventMusicVolumeModified += MusicVolumeModified;
        _volumeManager.EventMuteModified += MuteModified;
        _textSpeedManager.EventTextSpeedModified += TextSpeedModified;
        _vibrationsManager.EventVibrationsModified += VibrationsModified;

    }

    private void UnregisterEvents()
    {
        // Removes exactly the handlers RegisterEvents added. Each one is a method group on this
        // instance, so it matches the delegate added earlier.
        _resetButton.EventButtonSelected -= HandleSettingsButtonPressed;
        _doneButton.EventButtonSelected -= HandleSettingsButtonPressed;

        _resolutionManager.EventResolutionModified -= ResolutionModified;
        _qualityManager.EventQualityModified -= QualityModified;
        _volumeManager.EventSfxVolumeModified -= SoundVolumeModified;
        _volumeManager.EventMusicVolumeModified -= MusicVolumeModified;
        _volumeManager.EventMuteModified -= MuteModified;
        _textSpeedManager.EventTextSpeedModified -= TextSpeedModified;
        _vibrationsManager.EventVibrationsModified -= VibrationsModified;
    }
}
