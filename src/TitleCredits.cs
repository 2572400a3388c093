/*
 * Plays the opening credits as one timed coroutine started by Begin, fading CanvasGroups in and
 * out with two-second tweens that overlap the waits between them.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class TitleCredits : MonoBehaviour {
   private const float HALF_WAIT = 0.5f;
   private const float SHORT_WAIT = 1f;
   private const float MIDSHORT_WAIT = 2f;
   private const float MED_WAIT = 3f;
   private const float LONG_WAIT = 5f;

   [SerializeField] private CanvasGroup _vignette;
   [SerializeField] private CanvasGroup _presenting;
   [SerializeField] private CanvasGroup _aGameBy;
   [SerializeField] private CanvasGroup _georgeWelvilio;
   [SerializeField] private CanvasGroup _musicBy;
   [SerializeField] private CanvasGroup _geoffPrirevio;

   //---------------
   // Creation
   //---------------
   public void Begin() {
      StartCoroutine(StartCredits());
   }

   //---------------
   // Coroutines
   //---------------
   private IEnumerator StartCredits() {
      // The order is vignette in, then the presenting line in and out, then two pairs that each
      // show a credit and its heading (_aGameBy, _musicBy) one second later, hold five seconds and
      // fade together, then vignette out. The waits add up to 29 seconds.
      yield return new WaitForSeconds(SHORT_WAIT);

      _vignette.DOFade(1f, 2f);

      yield return new WaitForSeconds(MED_WAIT);

      _presenting.DOFade(1f, 2f);

      yield return new WaitForSeconds(MED_WAIT);

      _presenting.DOFade(0f, 2f);

      yield return new WaitForSeconds(MED_WAIT);

      _georgeWelvilio.DOFade(1f, 2f);

      yield return new WaitForSeconds(SHORT_WAIT);

      _aGameBy.DOFade(1f, 2f);

      yield return new WaitForSeconds(LONG_WAIT);

      _georgeWelvilio.DOFade(0f, 2f);
      _aGameBy.DOFade(0f, 2f);

      yield return new WaitForSeconds(MED_WAIT);

      _geoffPrirevio.DOFade(1f, 2f);

      yield return new WaitForSeconds(SHORT_WAIT);

      _musicBy.DOFade(1f, 2f);

      yield return new WaitForSeconds(LONG_WAIT);

      _geoffPrirevio.DOFade(0f, 2f);
      _musicBy.DOFade(0f, 2f);

      yield return new WaitForSeconds(MIDSHORT_WAIT);

      _vignette.DOFade(0f, 2f);

      yield return new WaitForSeconds(MIDSHORT_WAIT);
   }
}
