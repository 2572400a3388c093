/*
 * Grows a bubble background to fit its sibling "Text". Awake measures the text's preferred width,
 * picks a one- or two-line height, collapses the rect and hides the text. RandomSequenceDelay
 * resets that same state, waits a random 0–0.5 seconds, and then plays a DOTween sequence that
 * reveals the bubble.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class FitToText : MonoBehaviour {
	
	RectTransform _rectTransform;
	RectTransform _textTransform;
	UnityEngine.UI.Text _text;

	Vector2 _targetDelta;

	public float TwoTierHeight = 85f;
	public float OneTierHeight = 55f;
	public float WidthBuffer = 35f;
	public float SequenceSectionTime = 1f;
	
	void Awake () {
		_text = transform.parent.FindChild("Text").GetComponent<UnityEngine.UI.Text>();
		_textTransform = _text.GetComponent<RectTransform>();
		_rectTransform = GetComponent<RectTransform>();
		Vector2 textSize = new Vector2(_text.preferredWidth, _textTransform.rect.height ) ;
		Debug.Log(textSize);
		bool twoLines = false;
		if(_text.text.Contains("\n")) {
			twoLines = true;
		}
		
		// Example: a preferred width of 120 gives a target width of 155. The height is 85 when the
		// text contains a newline, otherwise 55.
		_targetDelta = new Vector2(textSize.x + WidthBuffer, twoLines ? TwoTierHeight : OneTierHeight);

		_rectTransform.anchoredPosition = new Vector3(0, -80, 0);
		_rectTransform.sizeDelta = new Vector2(0,0);
		_text.DOFade(0,0);
	}

	IEnumerator RandomSequenceDelay() {
		// Killing running tweens first stops an earlier sequence from fighting the reset.
		DOTween.Kill(_rectTransform);
		DOTween.Kill(_text);
		_rectTransform.anchoredPosition = new Vector3(0, -80, 0);
		_rectTransform.sizeDelta = new Vector2(0,0);
		_text.DOFade(0,0);

		yield return new WaitForSeconds(Random.Range(0, 0.5f));
		PlaySequence(_targetDelta);
	}

	void PlaySequence(Vector2 targetSizeDelta) {
		Sequence seq = DOTween.Sequence();
		seq.Append(_rectTransform.DOSizeDelta(new Vector2(60, 60), SequenceSectionTime));
		seq.Insert(0, _rectTransform.DOLocalMoveY(0, SequenceSectionTime));
		// The prepended interval pushes the first two tweens to 3–4 s. With a section time of 1,
		// the second resize runs 4–5 s and the fade runs 4.5–5.5 s, overlapping the final resize.
		seq.PrependInterval(SequenceSectionTime*3);
		seq.Append(_rectTransform.DOSizeDelta(targetSizeDelta, SequenceSectionTime));
		seq.Insert(SequenceSectionTime*4.5f, _text.DOFade(1, SequenceSectionTime));
		seq.Play();
	}
}
