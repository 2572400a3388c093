/*
 * Pressing T starts a scripted sequence. Day-to-night transitions begin with effects updating, the
 * camera animator gets its Start trigger, and 13 seconds later the stars object is switched on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trailer : MonoBehaviour
{
    public CanvasGroup _title;
    public CanvasGroup _greenlight;
    public GameObject _startTree;
    public GameObject _endTree;
    public Director _director;

    [SerializeField] private Animator _camera;
    [SerializeField] private GameObject _stars;

    private DayToNight _dayToNight;

    private void Awake()
    {
        _dayToNight = FindObjectOfType<DayToNight>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            StartCoroutine(StartGame());
        }
    }

    IEnumerator StartGame()
    {
        _dayToNight.UpdateEffects = true;
        _dayToNight.StartTransitions(true);
        _camera.SetTrigger("Start");
        // The stars follow a fixed 13-second delay from the camera trigger, not any signal from
        // the animation itself.
        yield return new WaitForSeconds(13);
        _stars.SetActive(true);
    }
}
