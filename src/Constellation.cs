/*
 * Fades a constellation's child sprites between transparent and opaque with DOTween. Awake makes
 * every sprite transparent. Appear staggers the fade-in star by star, Show fades all stars in
 * together, and Hide fades them out. The _visible flag turns a repeated call in the same direction
 * into a no-op.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A constellation's stars and lines, hidden until it appears star by star or is shown whole.
/// </summary>
public class Constellation : MonoBehaviour
{
	[SerializeField] private float _starInterval = 0.4f;
	[SerializeField] private float _appearTime = 2f;
	[SerializeField] private float _showTime = 3f;
	[SerializeField] private float _hideTime = 3f;

	private SpriteRenderer[] _stars;

	private bool _visible;

	private void Awake()
	{
		_stars = GetComponentsInChildren<SpriteRenderer>(true);

		for (int i = 0; i < _stars.Length; i++)
		{
			Color color = _stars[i].color;
			_stars[i].color = new Color(color.r, color.g, color.b, 0f);
		}

		_visible = false;
	}

	public void Appear()
	{
		if (_visible)
		{
			return;
		}

		Debug.Log("Constellation " + name + ": appears");
		_visible = true;

		for (int i = 0; i < _stars.Length; i++)
		{
			_stars[i].DOKill();
			// Star i waits i * _starInterval before fading. With the defaults the fifth star (i =
			// 4) starts at 1.6 s and is opaque at 3.6 s.
			_stars[i].DOFade(1f, _appearTime).SetDelay(i * _starInterval).SetEase(Ease.InOutSine);
		}
	}

	public void Show()
	{
		if (_visible)
		{
			return;
		}

		Debug.Log("Constellation " + name + ": shown");
		_visible = true;

		for (int i = 0; i < _stars.Length; i++)
		{
			_stars[i].DOKill();
			_stars[i].DOFade(1f, _showTime).SetEase(Ease.InOutSine);
		}
	}

	public void Hide()
	{
		if (!_visible)
		{
			return;
		}

		Debug.Log("Constellation " + name + ": hidden");
		_visible = false;

		for (int i = 0; i < _stars.Length; i++)
		{
			_stars[i].DOKill();
			_stars[i].DOFade(0f, _hideTime).SetEase(Ease.InOutSine);
		}
	}
}
