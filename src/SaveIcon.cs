/*
 * Fades an on-screen image in and out twice whenever FlashIcon is called, and after the first
 * frame shifts it toward the right edge of its parent canvas when it is scaled up.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class SaveIcon : MonoBehaviour
{
	private const float FADE_MAX = 0.6f;

	private Image _image;

	private void Awake()
	{
		_image = GetComponent<Image>();
	}

	IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();

		Canvas canvas = transform.parent.GetComponent<Canvas>();
		if (canvas != null)
		{
			RectTransform rt = canvas.GetComponent<RectTransform>();
			if (rt != null)
			{
				if (transform.localScale.x > 1.2f)
				{
					// Puts the icon 65 units left of the canvas's right edge; a 1080-wide canvas
					// gives x = 475.
					transform.localPosition = new Vector3(rt.sizeDelta.x * 0.5f - 65f, transform.localPosition.y, transform.localPosition.z);
				}
			}
		}
	}

	public void FlashIcon()
	{
		// Ends any earlier flash, since the sequence targets the image, so the new one restarts
		// instead of overlapping.
		_image.DOKill();

		Sequence sequence = DOTween.Sequence().SetTarget(_image);
		sequence.Append(_image.DOFade(FADE_MAX, 1f).SetEase(Ease.InOutQuad));
		sequence.Append(_image.DOFade(0f, 1f).SetEase(Ease.InOutQuad));
		sequence.Append(_image.DOFade(FADE_MAX, 1f).SetEase(Ease.InOutQuad));
		sequence.Append(_image.DOFade(0f, 1f).SetEase(Ease.InOutQuad));
		sequence.Play();
	}
}
