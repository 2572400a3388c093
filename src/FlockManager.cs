using UnityEngine;

/// <summary>
/// Holds the scene's small flocks: the day's butterflies and the night's fireflies.
/// </summary>
public class FlockManager : MonoBehaviour
{
	[SerializeField] private GameObject _butterflies;
	[SerializeField] private GameObject _fireflies;

	public void HideButterflies()
	{
		Debug.Log("FlockManager: butterflies hidden");
		_butterflies.SetActive(false);
	}

	public void ShowFireflies()
	{
		Debug.Log("FlockManager: fireflies shown");
		_fireflies.SetActive(true);
	}
}
