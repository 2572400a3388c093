/*
 * Keeps a quality index from 0 to 2 in step with a slider, saves it, and applies it to Unity's
 * quality levels in reverse order. Slider changes and the low-power toggle update state and raise
 * EventQualityModified only while input is allowed; saving and applying happen only in
 * ApplyQualitySetting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class QualityManager : MonoBehaviour 
{
	public static readonly int DEFAULT_SETTING = 2;
	public static readonly int DEFAULT_SETTING_IOS = 2;
	const int NUM_SETTINGS = 3;

	public delegate void QualityEvent();
	public event QualityEvent EventQualityModified;

	[SerializeField]
	Slider _slider;
	[SerializeField]
	UIToggle _toggle;
	[SerializeField]
	AmplifyColorEffect[] _colorGrades;
	[SerializeField]
	VignetteAndChromaticAberration _vignette;

	int _currentQualitySetting;
	bool _inputAllowed = false;
	
	bool _lowPowerMode;

	public void Init()
	{
		_currentQualitySetting = SaveData.GetQuality();
		ApplyQualitySetting();

		_slider.value = _currentQualitySetting;
	}

	public void ForceLowPowerMode()
	{
	}

	public void ToggleInputAllowed( bool allowed )
	{
		_slider.interactable = allowed;
		_inputAllowed = allowed;
	}

	public void Increment()
	{
		if ( _currentQualitySetting >= NUM_SETTINGS - 1 )
		{
			return;
		}

		_currentQualitySetting++;
		// Setting the slider fires HandleSliderValueChanged, which stores the same value and
		// raises the modified event if input is allowed.
		_slider.value = _currentQualitySetting;
	}

	public void Decrement()
	{
		if ( _currentQualitySetting == 0 )
		{
			return;
		}

		_currentQualitySetting--;
		_slider.value = _currentQualitySetting;
	}

	public void ApplyQualitySetting()
	{
		SaveData.SetQuality( _currentQualitySetting );
		QualitySettings.SetQualityLevel( InvertQuality( _currentQualitySetting ), true );
	}

	public void ResetToDefaults()
	{
		_currentQualitySetting = DEFAULT_SETTING;
		ApplyQualitySetting();
		_slider.value = _currentQualitySetting;
	}

	void HandleSliderValueChanged( float value )
	{
		if ( !_inputAllowed )
		{
			return;
		}

		_currentQualitySetting = (int)value;

		if ( EventQualityModified != null )
		{
			EventQualityModified();
		}
	}

	void OnEnable()
	{
		_slider.onValueChanged.AddListener( HandleSliderValueChanged );
		_toggle.EventToggled += HandleToggled;
	}

	void OnDisable()
	{
		_slider.onValueChanged.RemoveListener( HandleSliderValueChanged );
		_toggle.EventToggled -= HandleToggled;
	}

	int InvertQuality( int current )
	{
		// Maps setting 0 to level 2 and setting 2 to level 0, so a higher setting selects a
		// lower-indexed Unity quality level.
		return NUM_SETTINGS - 1 - current;
	}

	void HandleToggled( int index )
	{
		if ( !_inputAllowed )
		{
			return;
		}
		
		// The index argument is ignored; each accepted toggle flips the stored flag and pushes it
		// back to the toggle.
		_lowPowerMode = !_lowPowerMode;
		_toggle.SetState( _lowPowerMode );

		if ( EventQualityModified != null )
		{
			EventQualityModified();
		}
	}
}
