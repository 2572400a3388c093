/*
 * Moves the child cloud sprites between transparent and _visibleAlpha. Awake hides them,
 * StartCloudsVisible shows them at once, and StartClouds and StopClouds tween them in and out.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The night's clouds: hidden at first, faded in as the weather turns and out again after the
/// storm.
/// </summary>
public class NightClouds : MonoBehaviour
{
	[SerializeField] private float _visibleAlpha = 1f;
	[SerializeField] private float _fadeInTime = 20f;
	[SerializeField] private float _fadeOutTime = 15f;

	private SpriteRenderer[] _clouds;

	private void Awake()
	{
		_clouds = GetComponentsInChildren<SpriteRenderer>(true);
		SetAlpha(0f);
	}

	public void StartCloudsVisible()
	{
		Debug.Log("NightClouds: visible");
		SetAlpha(_visibleAlpha);
	}

	public void StartClouds()
	{
		Debug.Log("NightClouds: fading in");
		Fade(_visibleAlpha, _fadeInTime);
	}

	public void StopClouds()
	{
		Debug.Log("NightClouds: fading out");
		Fade(0f, _fadeOutTime);
	}

	private void Fade(float alpha, float time)
	{
		for (int i = 0; i < _clouds.Length; i++)
		{
			// Each cloud's running tween is killed first, so a new fade or a direct alpha set
			// replaces one still in progress instead of being overwritten by it.
			_clouds[i].DOKill();
			_clouds[i].DOFade(alpha, time).SetEase(Ease.InOutSine);
		}
	}

	private void SetAlpha(float alpha)
	{
		for (int i = 0; i < _clouds.Length; i++)
		{
			_clouds[i].DOKill();
			Color color = _clouds[i].color;
			_clouds[i].color = new Color(color.r, color.g, color.b, alpha);
		}
	}
}
