/*
 * Fades the title menu's CanvasGroup in or out over two seconds; Awake sets its alpha to 0 so it
 * starts hidden until FadeIn.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TitleMenu : MonoBehaviour {
   private CanvasGroup _canvasGroup;
   [SerializeField] private Text _detailText;

   private void Awake() {
      _canvasGroup = GetComponent<CanvasGroup>();
      _canvasGroup.alpha = 0f;
   }

   public void FadeIn() {
      _canvasGroup.DOFade(1f, 2f);
   }

   public void FadeOut() {
      _canvasGroup.DOFade(0f, 2f);
   }

   public void SetToEndState() {
   }

   private void FadeInDetailText() {
   }
}
