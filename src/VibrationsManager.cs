/*
 * Drives gamepad rumble for every Rewired player and holds the vibration on/off setting shown by a
 * toggle. Init fills the player list, so it must run before any vibration call. Enabling the
 * component subscribes to toggle and dialogue events. Dialogue strings are parsed into commands
 * that start, time, stop or fade rumble. Fades use DOTween to tween one shared fader field, and
 * each tween is targeted at this object so that a new fade kills the old one. Each tween step
 * re-applies the level through StartVibration. Pausing zeroes the motors but keeps the target, so
 * unpausing can restore an untimed vibration.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using DG.Tweening;
using System.Collections.Generic;
public class VibrationsManager : MonoBehaviour
{
	#region Variables and Properties
	public delegate void VibrationsEvent ();
    public event VibrationsEvent EventVibrationsModified;
	/// <summary>
	/// ResetToDefaults uses this value.
	/// </summary>
	public static readonly bool DEFAULT_STATE = true;
	[SerializeField]
	private UIToggle _toggle;
    [SerializeField]
    private AnimateDialogue _dialogue;
    private bool _vibrationsEnabled;
	/// <summary>
	/// Gates toggle clicks; it stays false until ToggleInputAllowed(true) is called.
	/// </summary>
	private bool _inputAllowed;
	private IList<Player> _players;
	private bool _initialised;
	/// <summary>
	/// Both fade in and fade out tween this field, so starting one fade replaces the other.
	/// </summary>
	private float _vibrationFader;
	private Coroutine _fadingRoutine;

	private float _timeStarted;
	private float _timeLeft;
	private float _targetVibration;
	private float _duration;
	/// <summary>
	/// Timed vibrations are not restored by UnpauseVibrations.
	/// </summary>
	private bool _timedVibration;
	private bool _paused;
	private bool _vibrating;
	#endregion
	
	#region Public Methods
	public void Init() 
    {
        // Passing false leaves Rewired's system player out of the list.
        _players = ReInput.players.GetPlayers(false);
		_vibrationsEnabled = SaveData.GetVibrate();
		_toggle.Init(_vibrationsEnabled, 1);

	}

	public void ToggleInputAllowed(bool allowed)
	{
		_inputAllowed = allowed;
	}

    public void ToggleVibrations() 
	{
		// Only the in-memory state changes here; SaveVibrations persists it.
		_vibrationsEnabled = !_vibrationsEnabled;
		_toggle.SetState(_vibrationsEnabled);
	}
	
	public void SaveVibrations ()
	{
		SaveData.SetVibrate(_vibrationsEnabled);
	}
	
	public void ResetToDefaults ()
	{
		_vibrationsEnabled = DEFAULT_STATE;
		_toggle.SetState(_vibrationsEnabled);
	}

	public void FadeInOutVibrate(float value, float duration, float inTime = 1.5f, float outTime = 3.0f)
	{
		Debug.Log("FADE IN OUT VIBRATE: " + value + " duration: " + duration + " in time: " + inTime + " outTime: " + outTime);
		// Stops any earlier sequence so its pending fade-out cannot cut the new vibration short.
		if (_fadingRoutine != null)
		{
			StopCoroutine(_fadingRoutine);
		}
		_fadingRoutine = StartCoroutine(FadeInOutSequence(value, duration, inTime, outTime));
	}

	private IEnumerator FadeInOutSequence(float value, float duration, float inTime = 1.5f, float outTime = 3.0f)
	{
		StartVibration(value, true, inTime);
		// WaitForSeconds uses scaled time, and the duration counts from the start of the fade in.
		// For example, duration 5 with inTime 1.5 reaches full strength at 1.5 s, holds until 5 s,
		// and then fades over 3 s.
		yield return new WaitForSeconds(duration);

		StopVibration(true, outTime);

}

	/// <summary>
	/// Braces are removed first. For example, "{vibrateTimed,0.5,2}" becomes "vibrateTimed,0.5,2"
	/// and calls Vibrate(0.5, 2).
	/// </summary>
	private void HandleVibrateTriggered(string info)
	{
		if (info.Contains("{"))
		{
			info = info.Replace("{", string.Empty);
		}
		if (info.Contains("}"))
		{
			info = info.Replace("}", string.Empty);
		}

		Debug.Log("Received vibrate: " + info);

		if (info.Contains("vibrateOn"))
		{
			bool fade = false;
			if (info.Contains(":fade"))
			{
				info = info.Replace(":fade", string.Empty);
				fade = true;
			}
			// The value is taken from after the first comma. For example, "vibrateOn:fade,0.8"
			// becomes "vibrateOn,0.8" and yields 0.8 with fade on.
			float value = ParseUtils.ParseFloatCultureInvariant(info.Substring(info.IndexOf(",") + 1));
			StartVibration(value, fade);
		}
		else if (info.Contains("vibrateTimed"))
		{
			string fullString = info.Substring(info.IndexOf(",") + 1);
			string[] numbers = fullString.Split(',');
			// A command with fewer than two numbers after the keyword is ignored.
			if (numbers != null && numbers.Length > 1)
			{
				float value = ParseUtils.ParseFloatCultureInvariant(numbers[0]);
				float duration = ParseUtils.ParseFloatCultureInvariant(numbers[1]);
				Vibrate(value, duration);
			}
		}
		else if (info.Contains("vibrateOff"))
		{
			bool fade = false;
			if (info.Contains(":fade"))
			{
				info = info.Replace(":fade", string.Empty);
				fade = true;
			}
			StopVibration(fade);
		} else if (info.Contains("vibrateInOut"))
		{
			string fullString = info.Substring(info.IndexOf(",") + 1);
			string[] numbers = fullString.Split(',');
			if (numbers != null && numbers.Length > 1)
			{
				float value = ParseUtils.ParseFloatCultureInvariant(numbers[0]);
				float duration = ParseUtils.ParseFloatCultureInvariant(numbers[1]);
				// Uses the default fade-in time of 1.5 s and fade-out time of 3 s.
				FadeInOutVibrate(value, duration);
			}
		}
	}

	/// <summary>
	/// Start the vibrations
	/// </summary>
	/// <param name="value">Vibration amount 0.0 - 1.0</param>
	/// <param name="fadeIn">Fade in vibration</param>
	public void StartVibration(float value, bool fadeIn = false, float fadeTime = 1.5f)
	{
		// When vibration is disabled, no state is recorded, so unpausing will not start anything.
		if (!_vibrationsEnabled)
			return;

		_vibrating = true;
		_targetVibration = value;
		_timedVibration = false;

		// While paused, only the target is stored; UnpauseVibrations applies it later.
		if (_paused)
		{
			return;
		}

		Debug.Log("START VIBRATION: " + value + " fading: " + fadeIn + ". Time: " + fadeTime);

		for (int i = 0; i < _players.Count; i++)
		{
			for (int q = 0; q < _players[i].controllers.Joysticks.Count; q++)
			{
				Joystick j = _players[i].controllers.Joysticks[q];

				if (j != null && j.supportsVibration)
				{
					if (fadeIn)
					{
						// Passing false stops the previous tween without jumping it to its end
						// value.
						DOTween.Kill(this, false);
						// Starts the fade from the current fader level, or from 0 if that level is
						// unusable.
						if (float.IsNaN(_vibrationFader) || _vibrationFader < 0)
						{
							_vibrationFader = 0.0f;
						}
						// Each joystick pass kills the tweens targeted at this object, so only the
						// tween from the last capable joystick survives. Its OnUpdate calls
						// StartVibration without a fade, which sets every joystick to the current
						// fader level.
						DOTween.To(() => _vibrationFader, x => _vibrationFader = x, value, fadeTime).SetTarget(this).SetEase(Ease.InOutQuad)
							.OnUpdate(() => 
								{
									StartVibration(_vibrationFader);
								});
					}
					else
					{
						// Both motors get the same level.
						j.SetVibration(value, value);
					}
				}
			}
		}
	}

	public void PauseVibrations()
	{
		_paused = true;
		// Stores the remaining time of a timed vibration; the motors are still zeroed whether the
		// vibration is timed or not.
		_timeLeft = _duration - (Time.time - _timeStarted);

		for (int i = 0; i < _players.Count; i++)
		{
			for (int q = 0; q < _players[i].controllers.Joysticks.Count; q++)
			{
				Joystick j = _players[i].controllers.Joysticks[q];

				if (j != null && j.supportsVibration)
				{
					j.SetVibration(0.0f, 0.0f);
				}
			}
		}
	}

	public void UnpauseVibrations()
	{
		_paused = false;
		// Timed vibrations stay off, because their duration was handed to the controller only
		// once.
		if (_vibrating && !_timedVibration)
			StartVibration(_targetVibration);
	}

	/// <summary>
	/// Send vibrations
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="timer">Timer.</param>
	public void Vibrate(float value, float timer)
	{
		Debug.Log("START VIBRATE: " + value + ". Timer: " + timer);

		if (!_vibrationsEnabled)
			return;

		_vibrating = true;
		_targetVibration = value;
		_timedVibration = true;

		// Time.time is scaled time, and PauseVibrations measures elapsed time against it.
		_timeStarted = Time.time;
		_duration = timer;

		for (int i = 0; i < _players.Count; i++)
		{
			for (int q = 0; q < _players[i].controllers.Joysticks.Count; q++)
			{
				Joystick j = _players[i].controllers.Joysticks[q];

				if (j != null && j.supportsVibration)
				{
					// The timer is passed as both motors' durations, so the controller ends the
					// rumble on its own.
					j.SetVibration(value, value, timer, timer);
				}
			}
		}
	}

	/// <summary>
	/// Waits the given scaled seconds, then stops the vibration at once.
	/// </summary>
	private IEnumerator StopVibrateAfterDelay (float delay)
	{
		yield return new WaitForSeconds(delay);
		StopVibration();
	}

	/// <summary>
	/// Stop the vibration
	/// </summary>
	/// <param name="fadeOut">Fade out, or immediate</param>
	public void StopVibration(bool fadeOut = false, float fadeTime = 3.0f)
	{
		// Unlike StartVibration, this runs even when vibration is disabled.
		_vibrating = false;

		Debug.Log("STOP VIBRATION: " + fadeOut + ". Timer: " + fadeTime);

		for (int i = 0; i < _players.Count; i++)
		{
			for (int q = 0; q < _players[i].controllers.Joysticks.Count; q++)
			{
				Joystick controller = _players[i].controllers.Joysticks[q];

				if (controller != null && controller.supportsVibration)
				{
					if (fadeOut)
					{
						DOTween.Kill(this, false);
						// The fade starts from this controller's first motor level; with several
						// controllers, the last one's level wins.
						_vibrationFader = controller.GetVibration(0);
						DOTween.To(() => _vibrationFader, x => _vibrationFader = x, 0.0f, fadeTime).SetTarget(this).SetEase(Ease.InOutQuad)
							.OnUpdate(() => 
								{
									StartVibration(_vibrationFader);
								})
							.OnComplete(() => StopControllerVibration(controller));
					}
					else
					{
						DOTween.Kill(this, false);
						controller.StopVibration();
					}
				}
			}
		}
	}

	private void StopControllerVibration(Joystick controller)
	{
		// Clears the flag again, because each fade step set it back to true through
		// StartVibration.
		_vibrating = false;
		controller.StopVibration();
	}

	#endregion

	#region Private Methods

	#endregion

	#region Response to Events

	/// <summary>
	/// Listeners are notified before the state flips, so they still see the old value. The index
	/// argument is not used.
	/// </summary>
	private void HandleToggled(int index)
	{
		if (!_inputAllowed)
			return;

        if (EventVibrationsModified != null)
            EventVibrationsModified();

		ToggleVibrations();
	}

	#endregion
	
	#region Subbed Events / Listners
	
	/// <summary>
	/// These subscriptions are mirrored in OnDisable, so a disabled component gets no toggle or
	/// dialogue events.
	/// </summary>
	void OnEnable()
	{
		_toggle.EventToggled += HandleToggled;
        _dialogue.EventVibrateTriggered += HandleVibrateTriggered;
		
	}
	
	void OnDisable()
	{
		_toggle.EventToggled -= HandleToggled;
        _dialogue.EventVibrateTriggered -= HandleVibrateTriggered;
	}
	
	#endregion
}
