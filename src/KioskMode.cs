/*
 * Reloads scene 0 after the player has been idle for a while, counting only while the game engine
 * reports it can pause. Idle time grows each frame and any key or axis input clears it. Past
 * _timeOut, a ten-second on-screen countdown runs. Input during the countdown hides the text and
 * stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class KioskMode : MonoBehaviour
{
    [SerializeField] private Text _kioskText;
    [SerializeField] private string _kioskMessage = "Looks like there's no one here. Resetting in... {0}";
    [SerializeField] private float _timeOut = 300f;

    private GameEngine _gameEngine;
    private float _idleTime;
    private Coroutine _timeOutCoroutine;
    private InputHandler _inputs;
    private bool _resetting;

    void Awake()
    {
        _gameEngine = FindObjectOfType<GameEngine>();
        _inputs = FindObjectOfType<InputHandler>();
    }

    void Update()
    {
        if (!_gameEngine.CanPause)
            return;

        if (_inputs.AnyKey() || Input.anyKeyDown || AxisInput.Any)
        {
            _idleTime = 0;

            if (_resetting)
            {
                _resetting = false;
                _kioskText.text = string.Empty;
                _kioskText.gameObject.SetActive(false);
            }

            if (_timeOutCoroutine != null)
                StopCoroutine(_timeOutCoroutine);
        }


        // While the countdown runs, idle time stops growing, so no second countdown starts on top
        // of it.
        if (_resetting)
            return;

        _idleTime += Time.deltaTime;
        if(_idleTime > _timeOut)
        {
            // StartCoroutine runs TimeOut up to its first yield at once, so _resetting is already
            // true by the next frame.
            _timeOutCoroutine = StartCoroutine(TimeOut());
        }
    }

    IEnumerator TimeOut()
    {
        _resetting = true;
        _kioskText.gameObject.SetActive(true);
        // Shows 10 down to 1, one second apart, and loads the scene only after all ten steps.
        int timer = 10;

        while(timer > 0)
        {
            _kioskText.text = string.Format(_kioskMessage, timer.ToString());
            timer--;
            yield return new WaitForSeconds(1);
        }

        _resetting = false;
        SceneManager.LoadScene(0);
    }
}
