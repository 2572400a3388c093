/*
 * Passes deer dialogue lines to the scene's AnimateDialogue, which Awake finds once, so
 * AdvanceDialogue must run only after Awake.
 */
using UnityEngine;
using DG.Tweening;

public class DeerDialogue : MonoBehaviour
{
    [SerializeField] Transform _offsetBar;
    [SerializeField] float _offsetHeight;

    private AnimateDialogue _animateDialogue;

    bool _gameOver;

    bool _visible = true;

    void Awake()
    {
        _animateDialogue = FindObjectOfType<AnimateDialogue>();
    }

    public void AdvanceDialogue(DeerDialogueVO dialogue)
    {
        // Each newline-separated segment becomes one entry, so "Hi\nBye" plays as two lines.
        string[] textArray = dialogue.Text.Split(new [] { '\n' });
        _animateDialogue.PlayDeerText(textArray);
    }

    public void ToggleOffsetBar(bool show, bool animate = false)
    {
    }
}
