/*
 * Plays the intro as a chain of pages. Begin starts the music and the first page, each page calls
 * FadeNextPage when its lines are done, and after the last page Complete fades the sky, triggers
 * the camera and raises EventIntroComplete before hiding this object. While the pages run,
 * pressing Start or Space once shows a prompt and a second press jumps to Complete; FadeIn makes
 * the same jump without asking.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TextTitle : MonoBehaviour {
   [SerializeField] private SkyStart _sky;
   [SerializeField] private Animator _camera;
   [SerializeField] private Text _skipText;
   [SerializeField] private float _lineTime = 1f;
   [SerializeField] private float _timeBetweenPages = 1f;

   private TextTitlePage[] _pages;
   private int _currentPage;
   private Coroutine _pagesRoutine;
   private InputHandler _inputs;

   /// <summary>
   /// The state is None until Begin, Skippable while pages play, Ready after one skip press, and
   /// Skipped once ending.
   /// </summary>
   private SkipState _skipState = SkipState.None;
   private enum SkipState { None, Skippable, Ready, Skipped }

   public event IntroEvent EventIntroComplete;
   public delegate void IntroEvent();

   private void Awake() {
      _inputs = FindObjectOfType<InputHandler>();

      _pages = GetComponentsInChildren<TextTitlePage>(true);
      for (int i = 0; i < _pages.Length; i++) {
         _pages[i].gameObject.SetActive(false);
      }
   }

   private void Update() {
      switch (_skipState) {
      case SkipState.Skippable:
         if (_inputs.StartKey()) {
            _skipState = SkipState.Ready;
            _skipText.gameObject.SetActive(true);
            _skipText.text = "Press START again to skip.";
         } else if (Input.GetKeyDown(KeyCode.Space)) {
            _skipState = SkipState.Ready;
            _skipText.gameObject.SetActive(true);
            // The Space prompt starts transparent and fades in, while the Start prompt appears as
            // it is.
            _skipText.color = new Color(1f, 1f, 1f, 0f);
            _skipText.DOFade(1f, 0.2f);
            _skipText.text = "Press SPACE again to skip.";
         }

         break;
      case SkipState.Ready:
         if (_inputs.StartKey() || Input.GetKeyDown(KeyCode.Space)) {
            _skipState = SkipState.Skipped;

            _skipText.DOFade(0f, 0.2f).OnComplete(() => {
               _skipText.gameObject.SetActive(false);
            });

            SoundProxy.Instance.FadeStopMusic("Prologue", 10f);
            // _currentPage is one past the page on screen, so _currentPage - 1 is the page faded
            // out.
            StopCoroutine(_pagesRoutine);
            if (_currentPage != 0) { _pages[_currentPage - 1].FadeOut(); }
            StartCoroutine(Complete());
         }

         break;
      }
   }

   public void FadeIn() {
      _skipState = SkipState.Skipped;
      // _pagesRoutine is null if Begin never ran, hence the check.
      if (_pagesRoutine != null) { StopCoroutine(_pagesRoutine); }
      if (_currentPage != 0) { _pages[_currentPage - 1].FadeOut(); }
      StartCoroutine(Complete());
   }

   public void Begin() {
      _skipState = SkipState.Skippable;
      PlayIntroMusic();
      FadeNextPage(false, true);
   }

   public void SetSkyNormal() {
      _sky.FadeToColor(0.1f);
   }

   private void FadeNextPage(bool delay = true, bool introDelay = false) {
      float delayTime = delay ? _timeBetweenPages : 0f;
      
      // After the last page, the wait before Complete is three seconds shorter than the usual gap;
      // with a gap of 5 it is 2.
      if (_pages.Length <= _currentPage) {
         delayTime = _timeBetweenPages - 3f;
      }

      _pagesRoutine = StartCoroutine(FadeNextPageSequence(delayTime, introDelay));
   }

   private void PlayIntroMusic() {
      SoundProxy.Instance.PlayMusic("Prologue", 1f);
   }

   //---------------
   // Coroutines
   //---------------
   private IEnumerator FadeNextPageSequence(float delay, bool introDelay = false) {
      // Adds 0.6 seconds only for the first page, then shows the next page with FadeNextPage as
      // its callback.
      if (_currentPage != 0) { _pages[_currentPage - 1].FadeOut(); }
      if (introDelay) { yield return new WaitForSeconds(0.6f); }

      yield return new WaitForSeconds(delay);

      if (_pages.Length <= _currentPage) {
         yield return StartCoroutine(Complete());
         yield break;
      }

      _pages[_currentPage].gameObject.SetActive(true);
      _pages[_currentPage].FadeIn(_lineTime, FadeNextPage);

      _currentPage++;
   }

   private IEnumerator Complete() {
      _skipText.gameObject.SetActive(false);

      //Fade-outs
      _sky.FadeToColor(3.5f);

      yield return new WaitForSeconds(0.5f);

      // The trigger fires half a second into the 3.5-second sky fade, and the event follows 1.8
      // seconds later.
      _camera.SetTrigger("DownFromSky");

      yield return new WaitForSeconds(1.8f);

      IntroComplete();
   }

   private void IntroComplete() {
      if (EventIntroComplete != null) { EventIntroComplete(); }
      gameObject.SetActive(false);
   }
}
