/*
 * Plays a set of credit panels one after another. Show can first recolor every TextMeshPro text
 * and Image under each panel to _whiteColor, then starts a coroutine. The coroutine fades each
 * panel in, holds it, fades it out and pauses before the next panel. Once the last panel is done,
 * it invokes the optional callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndCredits : MonoBehaviour
{
    [SerializeField] private CanvasGroup[] _credits;
    [SerializeField] private Color _whiteColor = Color.white;

    public void Show(Action callback = null, bool white = false)
    {
        if (white)
        {
            for (int i = 0; i < _credits.Length; i++)
            {
                var credits = _credits[i];
                var texts = credits.GetComponentsInChildren<TextMeshProUGUI>();
                var images = credits.GetComponentsInChildren<Image>();

                for (int j = 0; j < texts.Length; j++)
                {
                    texts[j].color = _whiteColor;
                }
                for (int j = 0; j < images.Length; j++)
                {
                    images[j].color = _whiteColor;
                }
            }
        }
        StartCoroutine(ShowCreditsRoutine(callback));
    }

    IEnumerator ShowCreditsRoutine(Action callback = null)
    {
        for (int i = 0; i < _credits.Length; i++)
        {
            _credits[i].alpha = 0;
            _credits[i].gameObject.SetActive(true);
            _credits[i].DOFade(1, 2f);
            // The fade-in runs during this wait. A normal panel takes 7 + 2 = 9 seconds. The panel
            // at index 4 takes 12 + 2 = 14 seconds.
            yield return new WaitForSeconds(i == 4 ? 12 : 7);
            _credits[i].DOFade(0, 2f);
            yield return new WaitForSeconds(2f);
        }

        if (callback != null)
        {
            Debug.Log("CALLBACK");
            callback();
        }
    }
}
