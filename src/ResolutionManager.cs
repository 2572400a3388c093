/*
 * Lets a menu step through Screen.resolutions with arrow buttons, showing the chosen entry as text
 * and raising EventResolutionModified, while ApplyResolution actually sets the screen size. Awake
 * picks the entry matching the current screen, applies the last listed entry once per run, and
 * shows each arrow only where a step is possible.
 */
using UnityEngine;
using TMPro;

public class ResolutionManager : MonoBehaviour
{
	public delegate void ResolutionEvent();
	public event ResolutionEvent EventResolutionModified;

	[SerializeField]
	TextMeshProUGUI _resolutionText;
	[SerializeField]
	GameObject _leftArrow;
	[SerializeField]
	GameObject _rightArrow;
	
	/// <summary>
	/// Static, so the highest listed resolution is applied once per run and not again when the menu
	/// reloads; a reloaded menu starts at the screen's resolution.
	/// </summary>
	static bool SET_RES = false;

	Resolution[] _resolutions;
	Resolution _defaultResolution;
	int _currentResolution = 0;
	bool _inputAllowed;

	void Awake()
	{
		GetResolutions();
		// The default is the last entry in Screen.resolutions, and it is what ResetToDefaults
		// applies.
		_defaultResolution = Screen.resolutions[ _resolutions.Length - 1 ];
		for ( int i = 0; i < _resolutions.Length; i++ )
		{
			// There is no break, so when several entries share a width and height, the last match
			// is kept.
			if ( ResolutionsMatch( _resolutions[ i ], new Resolution { width = Screen.width, height = Screen.height } ) )
			{
				_currentResolution = i;
			}
		}

		if ( !SET_RES )
		{
			SET_RES = true;
			_currentResolution = _resolutions.Length - 1;
			
			ApplyResolution();
		}

		_resolutionText.text = _resolutions[ _currentResolution ].width + " x " + _resolutions[ _currentResolution ].height;

		SetArrows();
	}

	public void ToggleInputAllowed( bool allowed )
	{
		_inputAllowed = allowed;
	}

	bool ResolutionsMatch( Resolution a, Resolution b )
	{
		if ( a.width == b.width && a.height == b.height )
		{
			return true;
		}

		return false;
	}

	void GetResolutions()
	{
		_resolutions = Screen.resolutions;
	}

	void SetArrows()
	{
		_leftArrow.SetActive( _currentResolution > 0 );
		_rightArrow.SetActive( _currentResolution < _resolutions.Length - 1 );
	}

	public void PressedLeft()
	{
		CycleResolution( true );
	}

	public void PressedRight()
	{
		CycleResolution( false );
	}

	public void CycleResolution( bool left )
	{
		if ( !_inputAllowed )
		{
			return;
		}

		// Example: with 5 entries at index 4, stepping right gives 5, past the end, so nothing
		// changes.
		int nextResolution = _currentResolution + ( left ? -1 : 1 );
		if ( nextResolution < 0 || nextResolution > _resolutions.Length - 1 )
		{
			return;
		}

		_currentResolution = nextResolution;
		Resolution newResolution = _resolutions[ _currentResolution ];
		_resolutionText.text = newResolution.width + " x " + newResolution.height;

		SetArrows();

		if ( EventResolutionModified != null )
		{
			EventResolutionModified();
		}
	}

	public void ApplyResolution()
	{
		// With an empty list or an index out of range, nothing is set.
		if ( _resolutions.Length > 0 && _resolutions.Length > _currentResolution )
		{
			Resolution newResolution = _resolutions[ _currentResolution ];
			Screen.SetResolution( newResolution.width, newResolution.height, Screen.fullScreen );
		}
	}

	/// <summary>
	/// Unlike CycleResolution, this sets the screen size at once and raises no event.
	/// </summary>
	public void ResetToDefaults()
	{
		_currentResolution = _resolutions.Length - 1;
		_resolutionText.text = _defaultResolution.width + " x " + _defaultResolution.height;
		SetArrows();

		Screen.SetResolution( _defaultResolution.width, _defaultResolution.height, Screen.fullScreen );
	}
}
