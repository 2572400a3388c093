/*
 * Holds the SFX and music volumes as 0–1 slider values plus a global mute flag, and mirrors them
 * into the UI, the audio mixers and saved data. Init loads the saved values one frame later and
 * registers the slider and toggle listeners; Destroy removes those listeners. Slider and toggle
 * changes only update cached state, and nothing reaches the mixers or save data until
 * ApplySettings runs. Each volume is mapped through a falloff curve onto the mixers' -80 to 0 dB
 * range.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Audio;

/*
 * Min and Max vaules for References
 * ============================================
 * SFX 				:	-80		|	0
 * Music			:	-80		|	0
 *
 */

public class VolumeManager : MonoBehaviour
{
	#region Variables and Properties

	public delegate void VolumeEvent();
	
	public event VolumeEvent EventSfxVolumeModified;

	public event VolumeEvent EventMusicVolumeModified;

	public event VolumeEvent EventMuteModified;
	
	public static readonly float DEFAULT_SFX_VOLUME = 1.0f;
	
	public static readonly float DEFAULT_MUSIC_VOLUME = 1.0f;

	public static readonly bool DEFAULT_MUTE_SETTING = false;

	/// <summary>
	/// These must match the exposed parameter names in the mixers.
	/// </summary>
	private const string SFX_PARAMETER_NAME = "SFXVolumeSlider";
	
	private const string MUSIC_PARAMETER_NAME = "MusicVolumeSlider";

	private const float SFX_MAX = 0;
	
	private const float SFX_MIN = -80;
	
	private const float MUSIC_MAX = 0;
	
	private const float MUSIC_MIN = -80;
	
	[SerializeField]
	private Slider _sfxSlider;
	
	[SerializeField]
	private Slider _musicSlider;

	[SerializeField]
	private UIToggle _toggle;

	[SerializeField]
	private AudioMixer _sfxMixer;

	[SerializeField]
	private AudioMixer _musicMixer;
	
	/// <summary>
	/// Maps a 0–1 slider value to the factor used to blend between the minimum and maximum dB. With
	/// a linear curve, 0.5 gives -40 dB.
	/// </summary>
	[SerializeField]
	private AnimationCurve _falloff;
	
	private float _currentSfxVolume;
	
	private float _currentMusicVolume;

	private bool _mute;

	private bool _inputAllowed;
	#endregion
	
	#region Public Methods

	public void Init ()
	{
		// The listeners are registered before the deferred load runs, so the slider assignments
		// there reach the handlers.
		StartCoroutine((DelayIntialApply()));

		RegisterEvents();
	}

	public void Destroy()
	{
		UnregisterEvents();
	}

	private IEnumerator DelayIntialApply()
	{
		yield return new WaitForEndOfFrame();

		_currentSfxVolume = SaveData.GetSFXVolume();
		_currentMusicVolume = SaveData.GetMusicVolume();
		_mute = SaveData.GetMute();

		// Setting value raises onValueChanged; the handler ignores it unless input is allowed.
		_sfxSlider.value = _currentSfxVolume;
		_musicSlider.value = _currentMusicVolume;
		_toggle.Init(_mute, 0);
		ApplySettings();
	}

	public void ToggleInputAllowed(bool allowed)
	{
		// Locks the sliders as well, so gamepad and mouse input match the gate used by the
		// handlers.
		_sfxSlider.interactable = allowed;
		_musicSlider.interactable = allowed;
		_inputAllowed = allowed;
	}

	public void ToggleMute()
	{
		_mute = !_mute;
		_toggle.SetState(_mute);
	}

	public void IncrementSFX()
	{
		// Moves in steps of 0.1 within 0–1. The slider assignment then raises the handler, which
		// writes the same value back when input is allowed.
		if (_currentSfxVolume >= 1.0f)
			return;

		_currentSfxVolume += 0.1f;
		_sfxSlider.value = _currentSfxVolume;
	}

	public void IncrementMusic()
	{
		if (_currentMusicVolume >= 1.0f)
			return;
		
		_currentMusicVolume += 0.1f;
		_musicSlider.value = _currentMusicVolume;
	}

	public void DecrementSFX()
	{
		if (_currentSfxVolume <= 0.0f)
			return;

		_currentSfxVolume -= 0.1f;
		_sfxSlider.value = _currentSfxVolume;
	}

	public void DecrementMusic()
	{
		if (_currentMusicVolume <= 0.0f)
			return;
		
		_currentMusicVolume -= 0.1f;
		_musicSlider.value = _currentMusicVolume;
	}

	public void ApplySettings()
	{
		// For example, if the curve gives 1, Lerp(-80, 0, 1) = 0 dB; if it gives 0, the result is
		// -80 dB.
		_sfxMixer.SetFloat(SFX_PARAMETER_NAME, Mathf.Lerp(SFX_MIN, SFX_MAX, _falloff.Evaluate(_currentSfxVolume)));
		_musicMixer.SetFloat(MUSIC_PARAMETER_NAME, Mathf.Lerp(MUSIC_MIN, MUSIC_MAX, _falloff.Evaluate(_currentMusicVolume)));
		// Mute silences all audio through the listener and leaves the mixer levels unchanged.
		AudioListener.volume = _mute ? 0.0f : 1.0f;

		// Applying the settings also saves them, so there is no separate save step.
		SaveData.SetSFXVolume(_currentSfxVolume);
		SaveData.SetMusicVolume(_currentMusicVolume);
		SaveData.SetMute(_mute);
	}

	public void ResetToDefaults()
	{
		_currentSfxVolume = DEFAULT_SFX_VOLUME;
		_currentMusicVolume = DEFAULT_MUSIC_VOLUME;
		_mute = DEFAULT_MUTE_SETTING;
		// The settings are applied and saved before the UI is updated, so the slider handlers that
		// fire afterward see matching values.
		ApplySettings();
		
		_sfxSlider.value = _currentSfxVolume;
		_musicSlider.value = _currentMusicVolume;
		_toggle.SetState(_mute);
	}

	#endregion
	
	#region Private Methods

	#endregion
	
	#region Response to Events
	
	private void HandleSFXSliderValueChanged(float value)
	{
		if (!_inputAllowed)
			return;

		// The event fires before the cached value changes and without passing the new value.
		if (EventSfxVolumeModified != null)
			EventSfxVolumeModified();

		_currentSfxVolume = value;
	}

	private void HandleMusicSliderValueChanged(float value)
	{
		if (!_inputAllowed)
			return;

		if (EventMusicVolumeModified != null)
			EventMusicVolumeModified();

		_currentMusicVolume = value;
	}

	private void HandleMuteToggled(int index)
	{
		if (!_inputAllowed)
			return;

		if (EventMuteModified != null)
			EventMuteModified();

		// This only flips the cached flag; the audio is unmuted or muted when ApplySettings runs.
		ToggleMute();
	}

	#endregion
	
	#region Additional Functionality

	/// <summary>
	/// Init calls this once; calling it again would add the listeners twice, and the handlers would
	/// run twice per change.
	/// </summary>
	private void RegisterEvents()
	{
		_sfxSlider.onValueChanged.AddListener(HandleSFXSliderValueChanged);

		_musicSlider.onValueChanged.AddListener(HandleMusicSliderValueChanged);

		_toggle.EventToggled += HandleMuteToggled;
	}
	
	private void UnregisterEvents()
	{
		_sfxSlider.onValueChanged.RemoveListener(HandleSFXSliderValueChanged);
		
		_musicSlider.onValueChanged.RemoveListener(HandleMusicSliderValueChanged);
		
		_toggle.EventToggled -= HandleMuteToggled;
	}

	#endregion
}
