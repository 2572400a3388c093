/*
 * Plays camera cutscenes chosen by name or enum value, and relays squirrel triggers from the
 * dialogue animator. StartCutscene picks a component and plays it. A coroutine then waits for the
 * cutscene's length before stopping it and invoking the optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class CutsceneManager : MonoBehaviour
{
    public delegate void SquirrelCutsceneEvent(string tag);
    public event SquirrelCutsceneEvent EventSquirrelTrigger;

    private FrontWideShotMove _frontWideShotMove;
    private TopDownMove _topDownMove;
    private Action _callback;
    private ICutscene _activeCutscene;

    private AnimateDialogue _animateDialogue;

    private void Awake()
    {
        _frontWideShotMove = FindObjectOfType<FrontWideShotMove>();
        _topDownMove = FindObjectOfType<TopDownMove>();
        _animateDialogue = FindObjectOfType<AnimateDialogue>();
    }

    private void OnEnable()
    {
        _animateDialogue.EventCutsceneTriggered += HandleCutsceneTrigerred;
        _animateDialogue.EventSquirrelTrigger += HandleEventSquirrelTrigger;
    }

    private void OnDisable()
    {
        _animateDialogue.EventCutsceneTriggered -= HandleCutsceneTrigerred;
        _animateDialogue.EventSquirrelTrigger -= HandleEventSquirrelTrigger;
    }

    private void HandleCutsceneTrigerred(string name)
    {
        // Enum.Parse throws if the name is not a Cutscene member.
        StartCutscene((Cutscene)Enum.Parse(typeof(Cutscene), name));
    }

    public void StartCutscene(Cutscene scene, Action callback = null, bool controlledStop = false)
    {
        _callback = callback;
        // Any other value keeps whichever cutscene was last active.
        switch(scene)
        {
            case Cutscene.FrontWideShotMoveOut:
                _activeCutscene = _frontWideShotMove;
                break;
            case Cutscene.TopDownSlowFoward:
                _activeCutscene = _topDownMove;
                break;
        }
        _activeCutscene.Play();
        // With controlledStop set, the cutscene keeps running past its length until
        // StopActiveCutscene is called; the callback still fires.
        StartCoroutine(CutsceneComplete(_activeCutscene.GetLength(), controlledStop));
    }

    private IEnumerator CutsceneComplete(float delay, bool controlledStop = false)
    {
        yield return new WaitForSeconds(delay);
        if(!controlledStop)
        {
            _activeCutscene.Stop();
        }

        // The callback is read from the shared field when the wait ends, so a newer StartCutscene
        // call also replaces it for earlier coroutines.
        if(_callback != null)
        {
            _callback();
        }
    }

    public void StopActiveCutscene()
    {
        _activeCutscene.Stop();
    }

    private void HandleEventSquirrelTrigger(string tag)
    {
        if(EventSquirrelTrigger != null)
        {
            EventSquirrelTrigger(tag);
        }
    }
}
