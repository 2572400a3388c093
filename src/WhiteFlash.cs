/*
 * Both flashes kill the image's running tweens before starting their own, so the latest call wins,
 * even over a flash that is still waiting out its delay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen image that fades to white and back to clear.
/// </summary>
[RequireComponent(typeof(Image))]
public class WhiteFlash : MonoBehaviour
{
	private Image _image;

	private void Awake()
	{
		_image = GetComponent<Image>();
		// White at zero alpha, so tweening to white changes only the alpha.
		_image.color = new Color(1f, 1f, 1f, 0f);
	}

	public void FlashOnDelay(float delay, float duration)
	{
		Debug.Log("WhiteFlash: on in " + delay + " s over " + duration + " s");
		_image.DOKill();
		_image.DOColor(Color.white, duration).SetDelay(delay);
	}

	public void FlashOffDelay(float delay, float duration)
	{
		Debug.Log("WhiteFlash: off in " + delay + " s over " + duration + " s");
		_image.DOKill();
		_image.DOFade(0f, duration).SetDelay(delay);
	}

	public void FlashOff(float duration)
	{
		FlashOffDelay(0f, duration);
	}
}
