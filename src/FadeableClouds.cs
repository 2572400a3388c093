using DG.Tweening;
using UnityEngine;

/// <summary>
/// The day's clouds: visible from the start and faded out as the day ends.
/// </summary>
public class FadeableClouds : MonoBehaviour
{
	[SerializeField] private float _fadeOutTime = 20f;

	private SpriteRenderer[] _clouds;

	private void Awake()
	{
		_clouds = GetComponentsInChildren<SpriteRenderer>(true);
	}

	public void StartFadedOut()
	{
		Debug.Log("FadeableClouds: start faded out");

		for (int i = 0; i < _clouds.Length; i++)
		{
			_clouds[i].DOKill();
			Color color = _clouds[i].color;
			_clouds[i].color = new Color(color.r, color.g, color.b, 0f);
		}
	}

	public void FadeOut()
	{
		Debug.Log("FadeableClouds: fading out");

		for (int i = 0; i < _clouds.Length; i++)
		{
			_clouds[i].DOKill();
			_clouds[i].DOFade(0f, _fadeOutTime).SetEase(Ease.InOutSine);
		}
	}
}
