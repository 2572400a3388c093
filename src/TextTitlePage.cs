/*
 * Shows one intro page by fading its text lines in one after another. Awake makes every found line
 * transparent, FadeIn stores the callback and starts the sequence, and FadeOut fades the whole
 * page through its CanvasGroup.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class TextTitlePage : MonoBehaviour {
   private const float LINE_FADE_TIME = 1f;

   private CanvasGroup _canvasGroup;
   private TextMeshProUGUI[] _lines;
   private System.Action<bool, bool> _callback;
   private int _currentLine;

   private void Awake() {
      _canvasGroup = GetComponent<CanvasGroup>();

      // Inactive children are not found, so hidden lines are skipped.
      _lines = GetComponentsInChildren<TextMeshProUGUI>();

      for (int i = 0; i < _lines.Length; i++) {
         _lines[i].color = new Color(_lines[i].color.r, _lines[i].color.g, _lines[i].color.b, 0f);
      }
   }

   //
   // Fade methods
   //
   public void FadeIn(float lineTime, System.Action<bool, bool> callback) {
      _callback = callback;

      StartCoroutine(FadeInAllLines(lineTime));
   }

   public void FadeOut() {
      _canvasGroup.DOFade(0f, 1f);
   }

   //
   // Coroutines
   //
   private IEnumerator FadeInAllLines(float lineTime) {
      // Each line gets a one-second fade and waits lineTime before the next starts, plus a final
      // lineTime, so three lines at 1 second call back after 4 seconds. _currentLine is never
      // reset.
      while (_currentLine < _lines.Length) {
         _lines[_currentLine].DOFade(1f, LINE_FADE_TIME);
         yield return new WaitForSeconds(lineTime);
         _currentLine++;
      }

      yield return new WaitForSeconds(lineTime);

      _callback(true, false);
   }
}
