/*
 * A UI speech-bubble option that animates in, reacts to hover or keyboard selection, and reports
 * the chosen dialogue to a PlayerDialogue. Init caches child components and hides the bubble,
 * SetText fills in the text, and Setup sizes the bubble to that text and builds the float-up
 * sequence that Start plays. Mouse events, Select/Deselect and AutoChoose all share the same
 * highlight tweens and the Selected flag. OnClick, whether from a click, the action button in
 * Update or AutoChoose, is guarded so the choice is sent only once. FadeOut animates the option
 * away and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using System.Collections;

public class PlayerDialogueOption : MonoBehaviour, IDialogue
{
    private const int MAX_CHARS_PER_LINE = 15;
    public PlayerDialogueVO DialogueVO;

    PlayerDialogue _playerDialogue;

    [Header("Colour Settings")]
    public Color SelectedColour;
    public Color DefaultColour;
    public Color SelectedTextColour;
    public Color DefaultTextColour;
    public Color SelectedActionColour;
    public Color DefaultActionColour;

    [Header("Size Settings")]
    public float TwoTierHeight = 85f;
    public float OneTierHeight = 55f;
    public float WidthPadding = 35f;
    public float FloatUpSequenceSectionSplits = 0.5f;
    public float TextHoverScale = 1.1f;
    public float SpeechBubbleHoverScaleTime = 0.5f;
    public float TextHoverScaleTime = 0.4f;
    public float SpeechBubbleColourFadeTime = 0.3f;
    [Header("Hover Settings")]
    public Vector2 HoverSizeDeltaIncrease;

    Image _speechBubbleGraphic;
    RectTransform _speechBubbleTransform;
    Text _text;
    public TMPro.TextMeshProUGUI _textMesh;
    Vector2 _targetDelta;
    Sequence _sequence;
    GameObject _button;
    bool _isTwoTiers;

    [Header("Fade Out Settings")]
    public float FadeTime = 1f;
    public float FadeOutHeightMovement = 5f;
    public float FadeOutTextScale = 2f;
    public Vector2 FadeOutSizeDeltaIncrease;

    private bool _inputsBlocked;

    public void Init(PlayerDialogue playerDialogue, InputHandler inputs)
    {
        // The parent is kept so a click can block its inputs and hand it the chosen dialogue.
        _playerDialogue = playerDialogue;
        _inputs = inputs;
        _text = transform.FindChild("Text").GetComponent<Text>();
        _speechBubbleTransform = transform.FindChild("SpeechBubble").GetComponent<RectTransform>();
        _speechBubbleGraphic = _speechBubbleTransform.GetComponent<Image>();
        // The bubble starts 80 units below its rest position with zero size and transparent text,
        // so Setup's sequence grows it in from nothing.
        _speechBubbleTransform.anchoredPosition = new Vector3(0, -80, 0);
        _speechBubbleTransform.sizeDelta = new Vector2(0, 0);
        _speechBubbleGraphic.color = DefaultColour;
        _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 0);
        _textMesh.color = new Color(_textMesh.color.r, _textMesh.color.g, _textMesh.color.b, 0);
        // The clickable object is the first child of the Text object; it stays disabled until the
        // bubble has finished growing.
        _button = _text.transform.GetChild(0).gameObject;
    }

    public void SetText(string text)
    {
        _text.text = text;
        _textMesh.text = text;
    }

    /// <summary>
    /// Size is measured from the Text component, so SetText must be called before this. Control
    /// tags are read from dialogueVO.Text.
    /// </summary>
    public void Setup(PlayerDialogueVO dialogueVO)
    {
        DialogueVO = dialogueVO;

        if (dialogueVO.Text.Contains("{type"))
        {
            // For text like "{type,action}Hi", removing "{type," gives "action}Hi" and cutting at
            // the first brace gives "action". The tag needs a closing brace.
            string type = dialogueVO.Text.Replace("{type,", string.Empty);
            type = type.Remove(type.IndexOf("}"));
            type = type.Replace("}", string.Empty);

            if (type == "action")
            {
                _speechBubbleGraphic.color = DefaultActionColour;
                // Overwriting the default and selected colours makes later hover and unhover
                // tweens use the action colours.
                DefaultColour = DefaultActionColour;
                SelectedColour = SelectedActionColour;
            }
        }

        bool toBeSelectedAutomatically = false;
        if (dialogueVO.Text.Contains("{auto}"))
        {
            toBeSelectedAutomatically = true;
        }

        Vector2 textPreferredSize = new Vector2(_text.preferredWidth, _text.GetComponent<RectTransform>().rect.height);

        _isTwoTiers = _text.text.Contains("\n");

        // For example, a preferred width of 120 gives a width of 155 with the default padding, and
        // a single line gives a height of 55.
        _targetDelta = new Vector2(textPreferredSize.x + WidthPadding, _isTwoTiers ? TwoTierHeight : OneTierHeight);

        // With the default split of 0.5: the bubble moves up and shrinks to 20x20 during 0–0.5s,
        // grows to its target size during 0.5–1.0s, and the text fades in during 0.75–1.25s.
        _sequence = DOTween.Sequence();
        _sequence.Append(_speechBubbleTransform.DOSizeDelta(new Vector2(20, 20), FloatUpSequenceSectionSplits));
        _sequence.Insert(0, _speechBubbleTransform.DOLocalMoveY(0, FloatUpSequenceSectionSplits));
        _sequence.Append(_speechBubbleTransform.DOSizeDelta(_targetDelta, FloatUpSequenceSectionSplits));
        _sequence.Insert(FloatUpSequenceSectionSplits * 1.5f, _textMesh.DOFade(1, FloatUpSequenceSectionSplits));

        if (toBeSelectedAutomatically)
        {
            Invoke("AutoSelect", FloatUpSequenceSectionSplits * 0.9f);
        }

        // The button is enabled partway through the grow step, at 0.75s by default, and sized once
        // the grow finishes at 1.0s.
        Invoke("SetButtonActive", FloatUpSequenceSectionSplits * 1.5f);

        Invoke("SetButtonSize", FloatUpSequenceSectionSplits * 2f);

        _button.SetActive(false);
    }

    public void FadeOut()
    {
        Sequence seq = DOTween.Sequence();
        // All five tweens start at time zero and run together for FadeTime, so the object is
        // destroyed only once they have all finished.
        seq.Insert(0, transform.DOLocalMoveY(transform.localPosition.y + FadeOutHeightMovement, FadeTime));
        seq.Insert(0, _speechBubbleTransform.DOSizeDelta(_speechBubbleTransform.sizeDelta + FadeOutSizeDeltaIncrease, FadeTime));
        seq.Insert(0, _speechBubbleGraphic.DOFade(0, FadeTime));
        seq.Insert(0, _textMesh.transform.DOScale(FadeOutTextScale, FadeTime));
        seq.Insert(0, _textMesh.DOFade(0, FadeTime));

        seq.OnComplete(() =>
        {
            Destroy(gameObject);
        });

        seq.Play();
    }

    public Vector2 TargetDelta()
    {
        return _targetDelta;
    }

    public bool IsTwoTiers()
    {
        return _isTwoTiers;
    }

    public Transform GetTransform()
    {
        return this.transform;
    }

    public bool Selected;

    public bool IsSelected()
    {
        return Selected;
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    void SetButtonActive()
    {
        _button.SetActive(true);
    }

    void SetButtonSize()
    {
        _button.GetComponent<RectTransform>().sizeDelta = _targetDelta;
    }

    /// <summary>
    /// The sequence is built in Setup, so Setup has to run before Start. Existing tweens on the
    /// bubble and text are cleared before the sequence plays.
    /// </summary>
    void Start ()
    {
        DOTween.Kill(_speechBubbleTransform, false);
        DOTween.Kill(_textMesh, false);

        _sequence.Play();
    }

    public void OnClick()
    {
        // Once set, this flag is never cleared in this class, so each option can be chosen at most
        // once.
        if (_inputsBlocked)
        {
            return;
        }
        _inputsBlocked = true;
        _playerDialogue.ToggleInputsBlocked(true);
        _button.SetActive(false);
        _playerDialogue.ChooseDialogue(DialogueVO, this);
    }

    public void Select()
    {
        OnMouseEnter();
    }

    public void Deselect()
    {
        OnMouseExit();
    }

    public void OnMouseEnter()
    {
        Selected = true;
        // Hovering grows the bubble by HoverSizeDeltaIncrease over the size stored in
        // _targetDelta, so _targetDelta must already be set by Setup.
        _speechBubbleTransform.DOSizeDelta(_targetDelta + HoverSizeDeltaIncrease, SpeechBubbleHoverScaleTime);
        _speechBubbleGraphic.DOColor(SelectedColour, SpeechBubbleColourFadeTime);
        _textMesh.transform.DOScale(TextHoverScale, TextHoverScaleTime);
        _textMesh.DOColor(SelectedTextColour, TextHoverScaleTime);
    }

    public void OnMouseExit()
    {
        Selected = false;
        _speechBubbleTransform.DOSizeDelta(_targetDelta, SpeechBubbleHoverScaleTime);
        _speechBubbleGraphic.DOColor(DefaultColour, SpeechBubbleColourFadeTime);
        _textMesh.transform.DOScale(1, TextHoverScaleTime);
        _textMesh.DOColor(DefaultTextColour, TextHoverScaleTime);
    }

    public void AutoChoose()
    {
        StartCoroutine(PlaySelectedSequence());
    }

    /// <summary>
    /// The highlight plays first, and the wait lets the hover growth finish before the option is
    /// chosen.
    /// </summary>
    IEnumerator PlaySelectedSequence()
    {
        OnMouseEnter();

        yield return new WaitForSeconds(SpeechBubbleHoverScaleTime);

        OnClick();
    }

    InputHandler _inputs;

    void Update()
    {
        if(GameEngine.Paused)
        {
            return;
        }
        // The action button counts only for the option currently flagged Selected, and it is
        // ignored while the game is paused.
        if (Selected && _inputs.ActionButton())
        {
            OnClick();
        }
    }
}
