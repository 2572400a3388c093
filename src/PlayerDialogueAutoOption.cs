/*
 * Shows one player speech-bubble option that animates by itself and then picks itself. Init stores
 * the owning PlayerDialogue, and Setup sizes the bubble and builds the tween sequence. Start then
 * plays that sequence. When the sequence completes, AutoSelect hands this option's dialogue back
 * through PlayerDialogue.ChooseDialogue, so Init and Setup must both run before Start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDialogueAutoOption : MonoBehaviour, IDialogue
{
    private const int MAX_CHARS_PER_LINE = 15;

    public PlayerDialogueVO DialogueVO;
    [Header("Size Settings")]
    public float TwoTierHeight = 85f;
    public float OneTierHeight = 55f;
    public float WidthPadding = 35f;

    public float FloatUpSequenceSectionSplits = 0.5f;

    [Header("Hover Settings")]
    public Vector2 HoverSizeDeltaIncrease;
    public Vector2 FadeOutSizeDeltaIncrease;
    public float TextHoverScale = 1.1f;
    public float SpeechBubbleHoverScaleTime = 0.5f;
    public float TextHoverScaleTime = 0.4f;
    public float SpeechBubbleColourFadeTime = 0.3f;

    [Header("Fade Out Settings")]
    public float FadeTime = 1f;
    public float FadeOutHeightMovement = 5f;
    public float FadeOutTextScale = 2f;

    public Text Text;
    public RectTransform TextTransform;
    public RectTransform SpeechBubbleTransform;
    public CanvasGroup AllCanvasGroup;
    public Transform Content;

    public bool Selected = false;

    PlayerDialogue _playerDialogue;
    Vector2 _targetDelta;
    Sequence _sequence;
    bool _isTwoTiers;
    bool _inputsBlocked;

    public void Init(PlayerDialogue playerDialogue, InputHandler inputs)
    {
        _playerDialogue = playerDialogue;
        SpeechBubbleTransform.sizeDelta = new Vector2(0, 0);
    }

    void Start()
    {
        _sequence.Play();
    }

    public void SetText(string text)
    {
        Text.text = text;
    }

    public void Setup(PlayerDialogueVO dialogueVO)
    {
        DialogueVO = dialogueVO;

        float autoMovement = 0f;
        // The "{autoHi" marker moves the start position 10 left and 10 up, and raises the rise
        // target by 10.
        if (dialogueVO.Text.Contains("{autoHi"))
        {
            autoMovement = 10f;
        }

        // The width and line-break check read the text already shown in Text, not dialogueVO. A
        // preferred width of 100 gives a bubble 135 wide, 85 high if the text has a line break and
        // 55 high otherwise.
        Vector2 desiredSizeDelta = new Vector2(Text.preferredWidth, TextTransform.rect.height);
        _isTwoTiers = Text.text.Contains("\n");
        _targetDelta = new Vector2(desiredSizeDelta.x + WidthPadding, _isTwoTiers ? TwoTierHeight : OneTierHeight);
        SpeechBubbleTransform.sizeDelta = _targetDelta;
        // Content starts at zero scale, so the first tween grows it from nothing to 0.85.
        Content.localScale = Vector3.zero;

        Content.localPosition = new Vector3(-autoMovement, -52.1f + autoMovement, 0);

        _sequence = DOTween.Sequence();

        _sequence.Append(Content.DOScale(0.85f, 0.25f));
        // Inserting at time 0 runs the one-second rise alongside the 0.25s scale-up instead of
        // after it.
        _sequence.Insert(0f, Content.DOLocalMoveY(10f + autoMovement, 1f).SetEase(Ease.OutQuad));
        
        // From 0.75s the fade and the final scale to 0.875 both end at 0.95s, as the shake from
        // 0.3s does.
        _sequence.Insert(0.75f, AllCanvasGroup.DOFade(0f, 0.2f));
        _sequence.Insert(0.75f, Content.DOScale(0.875f, 0.2f));
        _sequence.Insert(0.3f, Content.DOShakeRotation(0.65f, new Vector3(0f, 0f, 50f), 50, 40f));

        // Completion comes after about one second, with no player input.
        _sequence.OnComplete(AutoSelect);
    }

    public Vector2 TargetDelta()
    {
        return _targetDelta;
    }

    public bool IsTwoTiers()
    {
        return _isTwoTiers;
    }

    public bool IsSelected()
    {
        return Selected;
    }

    public Transform GetTransform()
    {
        return transform;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    void AutoSelect()
    {
        _playerDialogue.ChooseDialogue(DialogueVO, this);
    }

    public void FadeOut()
    {
        Destroy(gameObject);
    }

    public void Select()
    {

    }

    public void Deselect()
    {

    }

    public void AutoChoose()
    {

    }
}
