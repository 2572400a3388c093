using DG.Tweening;
using UnityEngine;

/// <summary>
/// The rain's puddles, the big one under the car among its children: faded in with the rain, set
/// directly for a continued game, and the big one faded out at the cliff.
/// </summary>
public class Puddles : MonoBehaviour
{
	[SerializeField] private SpriteRenderer _bigPuddle;
	[SerializeField] private float _visibleAlpha = 1f;
	[SerializeField] private float _fadeInTime = 10f;

	private SpriteRenderer[] _puddles;

	private void Awake()
	{
		_puddles = GetComponentsInChildren<SpriteRenderer>(true);
		SetAlpha(0f);
	}

	public void Init(bool puddlesOn)
	{
		Debug.Log("Puddles: " + (puddlesOn ? "on" : "off"));
		SetAlpha(puddlesOn ? _visibleAlpha : 0f);
	}

	public void FadeIn()
	{
		Debug.Log("Puddles: fading in");

		for (int i = 0; i < _puddles.Length; i++)
		{
			_puddles[i].DOKill();
			_puddles[i].DOFade(_visibleAlpha, _fadeInTime).SetEase(Ease.InOutSine);
		}
	}

	public void FadeBigPuddleOut(float time)
	{
		Debug.Log("Puddles: big puddle fading out");
		_bigPuddle.DOKill();
		_bigPuddle.DOFade(0f, time);
	}

	public void QuicklyReset()
	{
		SetAlpha(0f);
	}

	private void SetAlpha(float alpha)
	{
		for (int i = 0; i < _puddles.Length; i++)
		{
			_puddles[i].DOKill();
			Color color = _puddles[i].color;
			_puddles[i].color = new Color(color.r, color.g, color.b, alpha);
		}
	}
}
