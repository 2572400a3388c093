using UnityEngine;

/// <summary>
/// Drives the stag's Animator and reports the states it reaches (through StagAnimationBehaviour).
/// Triggers: "WalkIn", "Advance", "AtCar", "LookingOut", "IdleAlt", "WalkAway", "WalkAwayEnd".
/// Bools: "IdleAlt1", "LookAtStars", "Rain", "Lightning", "TortoiseLook".
/// The walk runs WalkingIn, EatingGrass (WalkIn), then WalkingToCliff, WaitingAtCliff (Advance),
/// then WalkingToCar, CloseUpAtCar, IdleAtCar (Advance). "AtCar" and "IdleAlt" jump to IdleAtCar,
/// "LookingOut" to WaitingAtCliff. EventTriggerReached is raised on EatingGrass (the walk-in is
/// over) and on CloseUpAtCar (the stag has reached the car).
/// </summary>
public class AnimationManager : MonoBehaviour
{
	public delegate void StagEvent();
	public event StagEvent EventTriggerReached;

	[SerializeField] private Animator _stag;

	private void Awake()
	{
		if (_stag == null)
		{
			_stag = GetComponent<Animator>();
		}
	}

	/// <summary>
	/// Called by the stag's states as they are entered.
	/// </summary>
	public void SetStateReached(DeerAnimationState state)
	{
		Debug.Log("stag reached " + state);
		if (state == DeerAnimationState.EatingGrass || state == DeerAnimationState.CloseUpAtCar)
		{
			if (EventTriggerReached != null)
			{
				EventTriggerReached();
			}
		}
	}

	/// <summary>
	/// Moves the stag on to its next place: from the grass to the cliff, then from the cliff to the
	/// car.
	/// </summary>
	public void AdvanceState()
	{
		_stag.SetTrigger("Advance");
	}

	public void WalkIn()
	{
		_stag.SetTrigger("WalkIn");
	}

	/// <summary>
	/// For a game continued at a point where the stag already stands at the car.
	/// </summary>
	public void StartStagAtCar()
	{
		_stag.SetTrigger("AtCar");
	}

	public void SetLookingOut()
	{
		_stag.SetTrigger("LookingOut");
	}

	/// <summary>
	/// At the car in the alternate idle, as after the chance meeting; the bool is set too so that
	/// ToggleIdleAlt1(false) later leaves it.
	/// </summary>
	public void StartStagIdleAlt()
	{
		_stag.SetBool("IdleAlt1", true);
		_stag.SetTrigger("IdleAlt");
	}

	public void ToggleIdleAlt1(bool on)
	{
		_stag.SetBool("IdleAlt1", on);
	}

	public void WalkAway()
	{
		_stag.SetTrigger("WalkAway");
	}

	public void WalkAwayEnd()
	{
		_stag.SetTrigger("WalkAwayEnd");
	}

	public void LookUpAtStars()
	{
		_stag.SetBool("LookAtStars", true);
	}

	public void LookDownFromStars()
	{
		_stag.SetBool("LookAtStars", false);
	}

	public void RainStart()
	{
		_stag.SetBool("Rain", true);
	}

	public void RainStop()
	{
		_stag.SetBool("Rain", false);
	}

	public void LightningStart()
	{
		_stag.SetBool("Lightning", true);
	}

	public void LightningStop()
	{
		_stag.SetBool("Lightning", false);
	}

	public void TortoiseLookStart()
	{
		_stag.SetBool("TortoiseLook", true);
	}

	public void TortoiseLookStop()
	{
		_stag.SetBool("TortoiseLook", false);
	}
}
