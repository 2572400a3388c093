using UnityEngine;

/// <summary>
/// Holds the deer's anger for this playthrough; the Director sets it on start and saves it.
/// </summary>
public class MoodManager : MonoBehaviour
{
	public int Anger { get; set; }

	public void IncreaseAnger(int amount)
	{
		Anger += amount;
		Debug.Log("anger increased by " + amount + " to " + Anger);
	}
}
