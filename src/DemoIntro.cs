/*
 * Plays the intro: it starts a sky colour fade and triggers the camera's descent one second later.
 * After another 1.8 seconds, 2.8 seconds after FadeIn, it raises completion and deactivates
 * itself.
 */
using System.Collections;
using UnityEngine;

public class DemoIntro : MonoBehaviour
{
    public delegate void IntroEvent();
    public event IntroEvent EventIntroComplete;

    [SerializeField]
    private SkyStart _sky;

    [SerializeField]
    private Animator _camera;

    public void FadeIn()
    {
        StartCoroutine(Begin());
    }

    private IEnumerator Begin()
    {
        _sky.FadeToColor(3.5f);

        yield return new WaitForSeconds(1f);
        
        _camera.SetTrigger("DownFromSky");

        yield return new WaitForSeconds(1.8f);

        IntroComplete();
    }

    private void IntroComplete()
    {
        if(EventIntroComplete != null)
        {
            EventIntroComplete();
        }
        gameObject.SetActive(false);
    }
}
