/*
 * Records a world-space center point for each character of a UI Text component, taken from its
 * text generator's glyph vertices. SetText chooses the font and string, CalculatePositions
 * rebuilds the list from the cached layout, and GetCharInfo reads from that list, so
 * CalculatePositions must run before any lookup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TextLayout : MonoBehaviour
{
    const float SECOND_LINE_CHAR_HEIGHT = 1.0f;
    const float IOS_BAR_ONE_HEIGHT = -624.5f;
    const float IOS_BAR_TWO_HEIGHT = -570.9f;
    const float IPAD_BAR_ONE_HEIGHT = -640.6f;
    const float IPAD_BAR_TWO_HEIGHT = -609.8f;

    [SerializeField]
    CanvasScaler _canvasScaler;
    [SerializeField]
    Canvas _canvas;
    [SerializeField]
    Font _typeReg;
    [SerializeField]
    Font _typeIt;
    [SerializeField]
    Transform _bottomBar;

    Text _text;
    List<CharInfo> _charInfo;

    void Awake()
    {
        _text = GetComponent<Text>();
    }

    public void SetText(string text, bool reg = true)
    {
        _text.font = reg ? _typeReg : _typeIt;
        _text.text = text;
    }

    public void CalculatePositions(bool ignoreBarHeight = false)
    {
        _charInfo = new List<CharInfo>();

        TextGenerator textGen = _text.cachedTextGenerator;
        int controlCharacters = 10000;

        // The last generator character gets no entry, so an index equal to characterCount - 1 or
        // higher is out of range.
        for (int i = 0; i < textGen.characterCount - 1; ++i)
        {
            // Find center position
            float x = textGen.verts[i * 4].position.x + textGen.verts[(i * 4) + 1].position.x;
            x /= 2;
            // Averaging vertices 0 and 1 gives the glyph's horizontal center in canvas pixels, and
            // the scale factor turns it into local units: x values of 10 and 30 average to 20, and
            // a scale of 2 gives 10.
            x /= _canvas.scaleFactor;

            Vector3 pos = new Vector3(x, 0, 100);
            bool emptyChar = false;

            pos = transform.TransformPoint(pos);

            _charInfo.Add(new CharInfo(pos, emptyChar));
        }
    }

    public CharInfo GetCharInfo(int index)
    {
        return _charInfo[index];
    }

    public static float GetScreenWidthRatio(CanvasScaler canvasScaler)
    {
        float screenRatio = (float)Screen.width / Screen.height;
        Vector2 referenceRatio = canvasScaler.referenceResolution;
        float referenceScreenRatio = referenceRatio.x / referenceRatio.y;

        // With a 1920x1080 reference and a 2400x1080 screen, the difference is about 0.444, so the
        // method returns 1920 / (2400 - 533.3), which is about 1.029.
        float screenDifference = screenRatio - referenceScreenRatio;
        return referenceRatio.x / (Screen.width - (Screen.width * screenDifference / 2.0f));
    }
}
