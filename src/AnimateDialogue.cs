/*
 * Plays a list of dialogue lines one at a time as separately spawned sprite letters, and turns
 * brace tags inside the lines into visual effects, layout changes or events for other components.
 * PlayDeerText clears the current text and starts AnimateDeerLines. That method fades and removes
 * the previous line, parses the tags of the current line, gives the remaining text to a TextLayout
 * for character positions, and then starts a per-letter coroutine. When that coroutine has drawn
 * every character, it calls StartLines, which runs AnimateDeerLines again for the next index, so
 * lines are chained through coroutines rather than a loop. Effect flags and stack state are reset
 * for every line, while color, font and LetterParent's height carry over until another tag changes
 * them. Playback ends, raising EventStagTextComplete, at the end of the array or at the first
 * empty line.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class AnimateDialogue : MonoBehaviour {
    //
    // Delegates
    //
    public delegate void AudioEvent(float volume, float time);
    public delegate void AudioMasterEvent(int type, float time);
    /// <summary>
    /// When raised from a music tag, fade is always true.
    /// </summary>
    public delegate void MusicEvent(string name, bool fade);
    public delegate void TagEvent(string name);
    public delegate void TextFinished();
    public delegate void VibrateEvent(string info);

    //
    // Events
    //
    public event AudioEvent         EventFadePlayingMusicVolume;
    public event AudioMasterEvent   EventFadeMasterVolume;
    /// <summary>
    /// Raised when AnimateDeerLines reaches the end of the line array or a line that is an empty
    /// string; an empty line does not advance the index, so playback stops there.
    /// </summary>
    public event TextFinished       EventStagTextComplete;
    public event MusicEvent         EventMusicTriggered;
    /// <summary>
    /// Each receives the text between the tag's comma and its closing brace, trimmed, so "{sound,
    /// door }" gives "door"; after raising the event, the line shows nothing.
    /// </summary>
    public event TagEvent           EventEffectTriggered, EventSoundTriggered, EventCutsceneTriggered, EventSquirrelTrigger, EventSnapshotTriggered, EventSnapshotBlendTriggered;
    public event VibrateEvent       EventVibrateTriggered;

    //
    // Constants
    //
    const float TIME_BEFORE_RESPONSE = 0.2f;
    /// <summary>
    /// ClearLines waits TIME_BETWEEN_SENTENCES after a finished line before fading it, or
    /// TIME_BEFORE_RESPONSE when no line has been drawn yet.
    /// </summary>
    const float TIME_BETWEEN_SENTENCES = 1.5f;

    const float TIME_BEFORE_RESPONSE_SHORT = 0f;
    const float TIME_BETWEEN_SENTENCES_SHORT = 1.5f;

    const float IOS_FIRST_LINE_HEIGHT = 14.9f;
    const float IOS_SECOND_LINE_HEIGHT = 51;
    const float IPAD_FIRST_LINE_HEIGHT = 8.2f;
    const float IPAD_SECOND_LINE_HEIGHT = 33.5f;

    /// <summary>
    /// These are the prefixes of the sprite resource names that LoadLetters builds, e.g. "A" maps
    /// to "Letters/brandonLight_UPPER_A" in the regular map and to "Letters/brandonRegIt_UPPER_A"
    /// in the italic one.
    /// </summary>
    const string TYPEFACE = "brandonLight", TYPEFACE_IT = "brandonRegIt";
    
    //
    // General parameters
    //
    [Header("General")]
    public bool DebugMode;
    public float DebugLineDelay = 0.1f;
    /// <summary>
    /// Read only by ReturnSentenceWithNewLines, which splits longer sentences near their middle.
    /// </summary>
    public int MaxCharactersPerLine = 50;
    public GameObject LetterDefault;
    public Transform LetterParent;
    /// <summary>
    /// Exposes only the regular-typeface map; the italic map stays private.
    /// </summary>
    public Dictionary<string, string> Letters { get { return m_letters; } }
    
    //
    // Effect flags, values
    //
    [Header("Effects")]
    public bool SineWave, FloatUp, DriftUp;
    /// <summary>
    /// Stack state, set by a "{stack|...}" line: whether AnimateDeerStack rather than
    /// AnimateDeerText draws the line, the rows split on '|', and the row being drawn.
    /// ClearDeerText resets the flag and the row before every line.
    /// </summary>
    bool m_stacking;
    string[] m_stackSplits;
    int m_stackIndex;
    /// <summary>
    /// Seconds between characters. It starts at 0, which is below LetterDelayMin, so the first
    /// character drawn loads the saved text speed through UpdateLetterDelay.
    /// </summary>
    float m_letterDelay;

    //
    // Transform and timing parameters
    //
    [Header("Transformations")]
    public float GrowTextScaleMax = 0.7f;
    public float GrowTextScaleEnd = 0.06f;
    public float GrowTextHeightEnd = 0.05f;
    public float CharacterWidth = 0.03f;
    [Header("Timings")]
    public float LetterDelayMin = 0.01f;
    public float LetterDelayMax = 0.07f;
    /// <summary>
    /// FadeTime is both the longest fade of a letter and how long ClearLines waits before the
    /// letters are recycled.
    /// </summary>
    public float FadeTime = 0.3f;
    public float SegmentTime = 0.08f;
    /// <summary>
    /// Used by Update. Each frame, a letter in the wave range moves by sin(time × SineSpeed + index
    /// × SineWidth) × SineAmplitude, so neighbouring letters are SineWidth radians out of phase.
    /// </summary>
    public float SineSpeed = 5, SineAmplitude = 0.0002f, SineWidth = 1;

    //
    // Text parameters
    //
    [SerializeField]
    private Text m_debugText;
    /// <summary>
    /// These map one-character strings to sprite resource paths for the regular and the italic
    /// typeface.
    /// </summary>
    private Dictionary<string, string> m_letters, m_lettersIt;
    /// <summary>
    /// Holds only the sequence of the most recently spawned letter; each new letter overwrites it.
    /// </summary>
    private Sequence m_textGrowSequence;
	[SerializeField]
	private TextLayout m_textLayoutDefault, m_textLayoutIOS;
    /// <summary>
    /// Index of the line that AnimateDeerLines handles next; it is incremented only after a
    /// non-empty line has been set up and its letter coroutine started.
    /// </summary>
    private int m_currentDeerLineIndex;
    private string[] m_deerTextContent;
    private string m_currentDeerTextLine;
    /// <summary>
    /// Position within the current line, or within the current stack row, of the character the
    /// letter coroutine draws next.
    /// </summary>
    private int m_deerTextIndex;
    /// <summary>
    /// Renderers of the spawned letters in spawn order. Spaces get no entry, so index n is the n-th
    /// non-space character; FadeOutSentence and the sine wave rely on this.
    /// </summary>
    private List<SpriteRenderer> m_currentDeerLetters;
    /// <summary>
    /// Holds the start and the exclusive end of the "{sin|" range, counted in non-space characters.
    /// </summary>
    private List<int> m_effectIndexes;
    /// <summary>
    /// Handle of the AnimateDeerLines run started by StartLines, kept so that a later StartLines
    /// can stop it.
    /// </summary>
    private IEnumerator m_animateLinesCoroutine;
    /// <summary>
    /// A col tag changes this color, and it stays for later lines until another col tag.
    /// </summary>
    private Color m_color = Color.white;
    /// <summary>
    /// LetterParent's local height at Awake, restored by a "{resetText" line.
    /// </summary>
    private float m_letterParentHeight;
    private bool m_medText;
    /// <summary>
    /// Chooses between the regular and the italic sprite map; "{italic" and "{regular" lines switch
    /// it, and the choice persists across lines.
    /// </summary>
    private bool m_regularFont = true;
    /// <summary>
    /// Layout used to place letters; Awake sets it to m_textLayoutDefault.
    /// </summary>
    private TextLayout m_textLayout;

    //
	// Initialisation
	//
    void Awake()
    {
		// Awake reads LetterParent and fills both sprite maps, so LetterParent must be assigned
		// before this component wakes, and the maps exist before any line can play.
		m_textLayout = m_textLayoutDefault;
        m_effectIndexes = new List<int>();
        m_letterParentHeight = LetterParent.transform.localPosition.y;

        // DOTween is initialised before any letter tween can be created.
        DOTween.Init();
        m_letters = new Dictionary<string, string>();
        m_lettersIt = new Dictionary<string, string>();
        LoadLetters(TYPEFACE, m_letters);
        LoadLetters(TYPEFACE_IT, m_lettersIt);
    }
    public void UpdateLetterDelay(float speed)
    {
        // Lerp runs from the maximum to the minimum, so a higher speed gives a shorter delay. With
        // the defaults, a speed of 0.5 gives 0.07 + (0.01 − 0.07) × 0.5 = 0.04 seconds; Mathf.Lerp
        // clamps speed to the range 0 to 1.
        m_letterDelay = Mathf.Lerp(LetterDelayMax, LetterDelayMin, speed);
        Debug.Log("new letter delay: " + m_letterDelay);
    }
	public void StopAllTextCoroutines()
	{
		// Stops every coroutine on this component, including the line chain and letter spawning,
		// then removes all letters at once without fading them.
		StopAllCoroutines();
		ClearDeerText();
	}
    public void PlayDeerText(string[] text)
    {
        StartCoroutine(NewTextRoutine(text));
    }
    private IEnumerator NewTextRoutine(string[] text)
    {
        yield return StartCoroutine(ClearLines(false, false));
        m_deerTextContent = text;
        m_currentDeerLineIndex = 0;
        yield return StartCoroutine(AnimateDeerLines());
    }
    public void ClearDeerText()
    {
        // Resets the per-line state: debug text, sine range, the three effect flags and stacking.
        // Color, font and LetterParent's position are left as they are.
        m_debugText.text = string.Empty;
        m_effectIndexes.Clear();
        SineWave = false;
        FloatUp = false;
        DriftUp = false;
        m_stacking = false;
        m_stackIndex = 0;
        // Each child's tweens are stopped and it is returned to the pool, last first, as Recycle
        // moves it out of LetterParent.
        for (int i = LetterParent.childCount - 1; i >= 0; i--)
        {
            LetterParent.GetChild(i).DOKill();
            LetterParent.GetChild(i).gameObject.Recycle();
        }
        if (m_currentDeerLetters != null)
        {
            m_currentDeerLetters.Clear();
        }
    }
    float ExtractFloat(string line, string name)
    {
        // Strips the "{name," prefix and every '}', so "{wait,2.5}" leaves "2.5"; any other text
        // on the line stays in the string that is parsed.
        string value = line.Replace("{" + name + ",", string.Empty);
        value = value.Replace("}", string.Empty);
        return ParseUtils.ParseFloatCultureInvariant(value);
    }
    IEnumerator ClearLines(bool waitBefore = true, bool waitForResponse = true)
    {
        // An index above 0 means a line has been drawn, so it is faded out. NewTextRoutine calls
        // this before resetting the index, so an old line is faded there too.
        if (m_currentDeerLineIndex > 0)
        {
            if (waitBefore)
            {
                yield return new WaitForSeconds(TIME_BETWEEN_SENTENCES);
            }
            // This only fades the letters; the renderers stay under LetterParent until
            // ClearDeerText recycles them.
            FadeOutSentence(m_currentDeerLetters);
            m_debugText.text = string.Empty;
            // Each fade lasts at most FadeTime, so after this wait every letter is invisible
            // before the caller recycles it.
            yield return new WaitForSeconds(FadeTime);
        }
        else if (waitForResponse)
        {
            yield return new WaitForSeconds(TIME_BEFORE_RESPONSE);
        }
    }
    IEnumerator AnimateDeerLines()
    {
        // One pass sets up one line and returns. The letter coroutine it starts calls StartLines
        // at the end of the line, which runs this method again for the next index.
        if (m_currentDeerLineIndex < m_deerTextContent.Length)
        {
            // This must run before m_currentDeerLetters is replaced below, because the fade works
            // on that list of the previous line's letters.
            yield return StartCoroutine(ClearLines(true, true));
            m_currentDeerLetters = new List<SpriteRenderer>();
            ClearDeerText();
            StopCoroutine(AnimateDeerText());
            m_deerTextIndex = 0;
            m_currentDeerTextLine = m_deerTextContent[m_currentDeerLineIndex];
            // An empty line ends playback like the end of the array: the event is raised and the
            // index is not advanced.
            if (m_currentDeerTextLine.Length == 0)
            {
                if (EventStagTextComplete != null)
                {
                    EventStagTextComplete.Invoke();
                }
                yield break;
            }
            // WaitForSeconds uses scaled time, so an earlier "{time" tag stretches or shrinks this
            // pause.
            if (m_currentDeerTextLine.Contains("{wait"))
            {
                float waitTime = ExtractFloat(m_currentDeerTextLine, "wait");
                yield return new WaitForSeconds(waitTime);
                // A single space makes the letter coroutine spawn nothing and move straight on;
                // every command-only line is passed over this way.
                m_currentDeerTextLine = " ";
            }
            
            // Positions are found in a copy without spaces, so they count only non-space
            // characters, as m_currentDeerLetters does. For "ab{sin|cd}", the '|' is at 6 and the
            // '}' at 9. Subtracting the lengths of "{sin" and "{sin|" gives 2 and 4, the range
            // covering c and d once the tag is removed.
            if (m_currentDeerTextLine.Contains("{sin|"))
            {
                string line = m_currentDeerTextLine;
                line = line.Replace(" ", string.Empty);
                int startIndex = line.IndexOf('|');
                int endIndex = line.IndexOf('}');
                m_effectIndexes.Add(startIndex - 4);
                m_effectIndexes.Add(endIndex - 5);
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("{sin|", string.Empty);
                // Every '}' on the line is removed, not only the one that closes this tag.
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("}", string.Empty);
                SineWave = true;
            }
            // The letter coroutine reads this flag to choose the rising animation for every letter
            // of the line.
            if (m_currentDeerTextLine.Contains("{floatUp|"))
            {
                string line = m_currentDeerTextLine;
                line = line.Replace(" ", string.Empty);
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("{floatUp|", string.Empty);
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("}", string.Empty);
                FloatUp = true;
            }
            if (m_currentDeerTextLine.Contains("{driftUp|"))
            {
                string line = m_currentDeerTextLine;
                line = line.Replace(" ", string.Empty);
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("{driftUp|", string.Empty);
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("}", string.Empty);
                DriftUp = true;
            }
            // Only the first color tag found in the order red, white, rose is applied to a line.
            if (m_currentDeerTextLine.Contains("{col=red|"))
            {
                m_color = new Color(0.51f, 0.03f, 0.03f);
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("{col=red|", string.Empty);
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("}", string.Empty);
            }
            else if (m_currentDeerTextLine.Contains("{col=white|"))
            {
                m_color = Color.white;
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("{col=white|", string.Empty);
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("}", string.Empty);
            }
            else if (m_currentDeerTextLine.Contains("{col=rose|"))
            {
                m_color = HexUtils.HexToColor("D55454FF");
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("{col=rose|", string.Empty);
                m_currentDeerTextLine = m_currentDeerTextLine.Replace("}", string.Empty);
            }

            // After this the line is a single space, so the command tags checked below find
            // nothing on it. A line therefore carries one of these commands.
            if (m_currentDeerTextLine.Contains("{effect"))
            {
                string name = m_currentDeerTextLine.Replace("{effect,", string.Empty);
                name = name.Replace("}", string.Empty);
                name = name.Trim();
                if (EventEffectTriggered != null)
                {
                    EventEffectTriggered.Invoke(name);
                }
                m_currentDeerTextLine = " ";
            }
            // "{stack|one|two}" yields the rows "one" and "two". The line text keeps the tag, but
            // the stack branch below draws from m_stackSplits instead.
            if (m_currentDeerTextLine.Contains("{stack"))
            {
                string name = m_currentDeerTextLine.Replace("{stack|", string.Empty);
                name = name.Replace("}", string.Empty);
                name = name.Trim();
                m_stackSplits = name.Split('|');
                m_stacking = true;
                m_stackIndex = 0;
            }
            // These move LetterParent to a fixed local height of 36 or -268, or back to the height
            // stored in Awake; the position persists across lines.
            if (m_currentDeerTextLine.Contains("{highText"))
            {
                m_medText = false;
                LetterParent.transform.localPosition = new Vector3(LetterParent.transform.localPosition.x, 36, LetterParent.transform.localPosition.z);
                m_currentDeerTextLine = " ";
            }
            else if (m_currentDeerTextLine.Contains("{medText"))
            {
                m_medText = true;
                LetterParent.transform.localPosition = new Vector3(LetterParent.transform.localPosition.x, -268, LetterParent.transform.localPosition.z);
                m_currentDeerTextLine = " ";
            }
            else if (m_currentDeerTextLine.Contains("{resetText"))
            {
                m_medText = false;
                LetterParent.transform.localPosition = new Vector3(LetterParent.transform.localPosition.x, m_letterParentHeight, LetterParent.transform.localPosition.z);
                m_currentDeerTextLine = " ";
            }
            if (m_currentDeerTextLine.Contains("{sound"))
            {
                string name = m_currentDeerTextLine.Replace("{sound,", string.Empty);
                name = name.Replace("}", string.Empty);
                name = name.Trim();
                if (EventSoundTriggered != null)
                {
                    EventSoundTriggered.Invoke(name);
                }
                m_currentDeerTextLine = " ";
            }
            if (m_currentDeerTextLine.Contains("{music"))
            {
                string name = m_currentDeerTextLine.Replace("{music,", string.Empty);
                name = name.Replace("}", string.Empty);
                name = name.Trim();
                if (EventMusicTriggered != null)
                {
                    EventMusicTriggered.Invoke(name, true);
                }
                m_currentDeerTextLine = " ";
            }
            // "{fadeMusic,0.5:2}" fades to 0.5 over 2 seconds, and "{fadeMusic,0.5}" uses the
            // default of 5 seconds.
            if (m_currentDeerTextLine.Contains("{fadeMusic"))
            {
                string name = m_currentDeerTextLine.Replace("{fadeMusic,", string.Empty);
                name = name.Replace("}", string.Empty);
                float vol = 0;
                float fadeTime = 5;
                if (name.Contains(":"))
                {
                    string[] splits = name.Split(':');
                    vol = ParseUtils.ParseFloatCultureInvariant(splits[0]);
                    fadeTime = ParseUtils.ParseFloatCultureInvariant(splits[1]);
                }
                else
                {
					vol = ParseUtils.ParseFloatCultureInvariant(name);
                }
                if (EventFadePlayingMusicVolume != null)
                {
                    EventFadePlayingMusicVolume.Invoke(vol, fadeTime);
                }
                m_currentDeerTextLine = " ";
            }
            // "{masterVol,2:3}" passes type 2 and 3 seconds; without a colon, the whole value is
            // parsed as the type and the time stays 5.
            if (m_currentDeerTextLine.Contains("{masterVol"))
            {
                string name = m_currentDeerTextLine.Replace("{masterVol,", string.Empty);
                name = name.Replace("}", string.Empty);
                int type = 1;
                float fadeTime = 5;
                if (name.Contains(":"))
                {
                    string[] splits = name.Split(':');
					type = ParseUtils.ParseIntCultureInvariant(splits[0]);
					fadeTime = ParseUtils.ParseFloatCultureInvariant(splits[1]);
                }
                else
                {
					type = ParseUtils.ParseIntCultureInvariant(name);
                }
                if (EventFadeMasterVolume != null)
                {
                    EventFadeMasterVolume.Invoke(type, fadeTime);
                }
                m_currentDeerTextLine = " ";
            }
            // Sets the global Time.timeScale, which also scales every WaitForSeconds in this
            // class.
            if (m_currentDeerTextLine.Contains("{time"))
            {
                float time = ExtractFloat(m_currentDeerTextLine, "time");
                Time.timeScale = time;
                m_currentDeerTextLine = " ";
            }
            if (m_currentDeerTextLine.Contains("{cutscene"))
            {
                string name = m_currentDeerTextLine.Replace("{cutscene,", string.Empty);
                name = name.Replace("}", string.Empty);
                name = name.Trim();
                if (EventCutsceneTriggered != null)
                {
                    EventCutsceneTriggered.Invoke(name);
                }
                m_currentDeerTextLine = " ";
            }
            if (m_currentDeerTextLine.Contains("{squirrelAnim"))
            {
                string name = m_currentDeerTextLine.Replace("{squirrelAnim,", string.Empty);
                name = name.Replace("}", string.Empty);
                name = name.Trim();
                if (EventSquirrelTrigger != null)
                {
                    EventSquirrelTrigger.Invoke(name);
                }
                m_currentDeerTextLine = " ";
            }
            if (m_currentDeerTextLine.Contains("{snapshot"))
            {
                string name = m_currentDeerTextLine.Replace("{snapshot,", string.Empty);
                name = name.Replace("}", string.Empty);
                name = name.Trim();
                if (EventSnapshotTriggered != null)
                {
                    EventSnapshotTriggered.Invoke(name);
                }
                m_currentDeerTextLine = " ";
            }
            if (m_currentDeerTextLine.Contains("{snapBlend"))
            {
                string name = m_currentDeerTextLine.Replace("{snapBlend,", string.Empty);
                name = name.Replace("}", string.Empty);
                name = name.Trim();
                if (EventSnapshotBlendTriggered != null)
                {
                    EventSnapshotBlendTriggered.Invoke(name);
                }
                m_currentDeerTextLine = " ";
            }
            if (m_currentDeerTextLine.Contains("{italic"))
            {
                m_regularFont = false;
                m_currentDeerTextLine = " ";
            }
            if (m_currentDeerTextLine.Contains("{regular"))
            {
                m_regularFont = true;
                m_currentDeerTextLine = " ";
            }
            // Unlike the other tags, only the braces are removed, so the handler receives the
            // whole tag body including its name, e.g. "{vibrate,x}" gives "vibrate,x".
            if (m_currentDeerTextLine.Contains("{vibrate"))
            {
                string name = m_currentDeerTextLine.Replace("{", string.Empty);
                name = name.Replace("}", string.Empty);
                name = name.Trim();
                if (EventVibrateTriggered != null)
                {
                    EventVibrateTriggered.Invoke(name);
                }
                m_currentDeerTextLine = " ";
            }

            // Each stack row is followed by a newline, so the layout's character indexes include
            // one position per row break; AnimateDeerStack steps over that position to stay
            // aligned.
            if (m_stacking)
            {
                string line = string.Empty;
                for (int i = 0; i < m_stackSplits.Length; i++)
                {
                    line += m_stackSplits[i] + "\n";
                }
				m_textLayout.SetText(line, m_regularFont);
            }
            else
            {
				m_textLayout.SetText(m_currentDeerTextLine, m_regularFont);
            }
            yield return new WaitForEndOfFrame();
			bool ignoreBarHeight = false;
			Debug.Log("<color=lightblue>Calcin: " + m_currentDeerTextLine + " ignore? " + ignoreBarHeight + "</color>");
			m_textLayout.CalculatePositions(ignoreBarHeight);

            // Debug mode shows the plain line in the UI text and moves on after DebugLineDelay
            // instead of spawning letters.
            if (DebugMode)
            {
                DebugShowLine();
            }
            else if (m_stacking)
            {
                StartCoroutine(AnimateDeerStack());
            }
            else
            {
                StartCoroutine(AnimateDeerText());
            }
        }
        else
        {
            if (EventStagTextComplete != null)
            {
                EventStagTextComplete.Invoke();
            }
            yield break;
        }
        // This runs after the letter coroutine has reached its first yield, so the index already
        // points at the next line when that coroutine calls StartLines.
        m_currentDeerLineIndex++;
    }

    void Update()
    {
        // Runs only while a "{sin|" line has set SineWave and the game is not paused. The offset
        // is added to each letter's current height every frame, so the wave moves letters around
        // wherever their tweens leave them.
        if (SineWave && !GameEngine.Paused)
        {
            if (m_currentDeerLetters != null && m_currentDeerLetters.Count > 0)
            {
                // The upper bound is exclusive and capped at the number of spawned letters, so
                // while letters are still appearing the wave only touches those that exist. It
                // reads slots 0 and 1 of m_effectIndexes, which only a "{sin|" line fills.
                for (int i = m_effectIndexes[0], l = Mathf.Min(m_effectIndexes[1], m_currentDeerLetters.Count); i < l; i++)
                {
                    Vector3 pos = m_currentDeerLetters[i].transform.localPosition;
                    float yy = pos.y + Mathf.Sin(Time.time * SineSpeed + i * SineWidth) * SineAmplitude;
                    m_currentDeerLetters[i].transform.localPosition = new Vector3(pos.x, yy, pos.z);
                }
            }
        }
    }
    private IEnumerator AnimateDeerText()
    {
        while (true)
        {
            if (m_deerTextIndex < m_currentDeerTextLine.Length)
            {
                // Spaces spawn no letter but still advance the index and cost one delay, which
                // keeps m_deerTextIndex equal to the layout's character index.
                string character = m_currentDeerTextLine[m_deerTextIndex].ToString();
                if (character != " ")
                {
                    GameObject letter = LetterDefault.Spawn();
                    letter.layer = LayerMask.NameToLayer("Foreground");
                    SpriteRenderer renderer = letter.GetComponent<SpriteRenderer>();
                    m_currentDeerLetters.Add(renderer);
                    LoadLetterSprite(letter, character);
                    letter.transform.parent = LetterParent;
					CharInfo charInfo = m_textLayout.GetCharInfo(m_deerTextIndex);
                    // The layout position is converted into LetterParent space and its height is
                    // set to 0, so every letter of a line sits on LetterParent's own baseline and
                    // only x comes from the layout.
                    Vector3 pos = LetterParent.InverseTransformPoint(charInfo.position);
                    pos.y = 0;
                    if (FloatUp)
                    {
                        PlayFloatUpAnimation(letter, pos, character);
                    }
                    else if (DriftUp)
                    {
                        PlayDriftUpAnimation(letter, pos, character, m_deerTextIndex);
                    }
                    else
                    {
                        PlayGrowAnimation(letter, renderer, pos, character);
                    }
                }
            }
            else
            {
                // The whole line has been spawned; StartLines continues with the next line, which
                // first waits TIME_BETWEEN_SENTENCES.
                StartLines();
                yield break;
            }
            m_deerTextIndex++;
            // This also catches the delay of 0 used before any speed was loaded.
            if (m_letterDelay < LetterDelayMin)
            {
                UpdateLetterDelay(SaveData.GetTextSpeed());
            }
            yield return new WaitForSeconds(m_letterDelay);
        }
    }
    private IEnumerator AnimateDeerStack()
    {
		// Rows are stacked 21.7 units apart and centred: with three rows, fullHeight is 32.55, and
		// the rows sit at 32.55, 10.85 and -10.85.
		float stackHeight = 21.7f;
		float fullHeight = stackHeight * m_stackSplits.Length * 0.5f;
        // totalIndex counts positions in the joined layout text, newlines included. For rows "ab"
        // and "c", the layout text is "ab\nc\n": a and b use 0 and 1, the row-end step uses 2 for
        // the newline, and c uses 3.
        int totalIndex = 0;
        while (true)
        {
            if (m_stackIndex < m_stackSplits.Length)
            {
                if (m_deerTextIndex < m_stackSplits[m_stackIndex].Length)
                {
                    string character = m_stackSplits[m_stackIndex][m_deerTextIndex].ToString();
                    if (character != " ")
                    {
                        GameObject letter = LetterDefault.Spawn();
                        letter.layer = LayerMask.NameToLayer("Foreground");
                        SpriteRenderer renderer = letter.GetComponent<SpriteRenderer>();
                        m_currentDeerLetters.Add(renderer);
                        LoadLetterSprite(letter, character);
                        letter.transform.parent = LetterParent;
						Vector3 pos = LetterParent.InverseTransformPoint(m_textLayout.GetCharInfo(totalIndex).position);
						pos.y = 0 - stackHeight * m_stackIndex + fullHeight;
                        if (FloatUp)
                        {
                            PlayFloatUpAnimation(letter, pos, character);
                        }
                        else if (DriftUp)
                        {
                            PlayDriftUpAnimation(letter, pos, character, m_deerTextIndex);
                        }
                        else
                        {
                            PlayGrowAnimation(letter, renderer, pos, character);
                        }
                    }
                }
                else
                {
                    // Setting -1 lets the increment below bring the new row to 0; the row break
                    // also costs one delay.
                    m_stackIndex++;
                    m_deerTextIndex = -1;
                }
                m_deerTextIndex++;
                totalIndex++;
                if (m_letterDelay < LetterDelayMin)
                {
                    UpdateLetterDelay(SaveData.GetTextSpeed());
                }
                yield return new WaitForSeconds(m_letterDelay);
            }
            else
            {
                StartLines();
                yield break;
            }
        }
    }
    private void LoadLetterSprite(GameObject letter, string character)
    {
        try
        {
            // A character missing from the map throws KeyNotFoundException, which is swallowed, so
            // that letter keeps whatever sprite and color it already had.
            Sprite sprite = Resources.Load(m_regularFont ? m_letters[character] : m_lettersIt[character], typeof(Sprite)) as Sprite;
            SpriteRenderer renderer = letter.GetComponent<SpriteRenderer>();
            renderer.sprite = sprite;
            renderer.color = m_color;
        }
        catch
        {

        }
    }
    private void PlayFloatUpAnimation(GameObject letter, Vector3 startPosition, string character)
    {
        letter.transform.localPosition = startPosition;
        letter.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        // The sequence targets the letter's transform, so the DOKill on each child in
        // ClearDeerText also stops it.
        m_textGrowSequence = DOTween.Sequence().SetTarget(letter.transform);
        // The letter rises to a random local height from 160 to 190 over 3 seconds, while growing
        // to GrowTextScaleEnd during the first 0.5 seconds.
        m_textGrowSequence.Append(letter.transform.DOLocalMoveY(UnityEngine.Random.Range(160f, 190f), 3).SetEase(Ease.InOutQuad));
        m_textGrowSequence.Insert(0, letter.transform.DOScale(new Vector3(GrowTextScaleEnd, GrowTextScaleEnd, 1), 0.5f).SetEase(Ease.InQuad));
        m_textGrowSequence.Play();
    }
    private void PlayDriftUpAnimation(GameObject letter, Vector3 startPosition, string character, int index)
    {
        letter.transform.localPosition = startPosition;
        letter.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        m_textGrowSequence = DOTween.Sequence().SetTarget(letter.transform);
        // Each letter rises 10 units plus 1.5 per character index, so later letters end higher:
        // index 4 rises 16 units. In a stack, the index counts within the row.
        m_textGrowSequence.Append(letter.transform.DOLocalMoveY(startPosition.y + 10 + index * 1.5f, 3).SetEase(Ease.InOutQuad));
        m_textGrowSequence.Insert(0, letter.transform.DOScale(new Vector3(GrowTextScaleEnd, GrowTextScaleEnd, 1), 0.5f).SetEase(Ease.InQuad));
        m_textGrowSequence.Play();
    }
    private void PlayGrowAnimation(GameObject letter, SpriteRenderer renderer, Vector3 startPosition, string character, float overrideTime = -1)
    {
        // Any overrideTime of 0 or below, including the default of -1, keeps SegmentTime.
        float letterTime = SegmentTime;
        if (overrideTime > 0)
        {
            letterTime = overrideTime;
        }
        m_textGrowSequence = DOTween.Sequence();
        // The letter overshoots to GrowTextScaleMax and then settles at GrowTextScaleEnd, each
        // half taking letterTime (0.08 seconds by default, 0.16 in all), while it drops
        // GrowTextHeightEnd into place over the first 0.15 seconds.
        m_textGrowSequence.Append(letter.transform.DOScale(new Vector3(GrowTextScaleMax, GrowTextScaleMax, 1), letterTime).SetEase(Ease.OutQuad));
        m_textGrowSequence.Append(letter.transform.DOScale(new Vector3(GrowTextScaleEnd, GrowTextScaleEnd, 1), letterTime).SetEase(Ease.InQuad));
        m_textGrowSequence.Insert(0, letter.transform.DOLocalMoveY(startPosition.y, 0.15f).SetEase(Ease.InOutQuad));

        // The raised start position and the tiny scale are applied before Play, so the tweens
        // begin from them.
        letter.transform.localPosition = startPosition + new Vector3(0, GrowTextHeightEnd, 0);
        letter.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        m_textGrowSequence.Play();
    }
    private void FadeOutSentence(List<SpriteRenderer> letters)
    {
        foreach (SpriteRenderer letter in letters)
        {
            // Durations are random between a tenth of FadeTime and FadeTime (0.03 to 0.3 seconds
            // by default), so letters vanish unevenly; ClearLines waits the full FadeTime
            // afterwards.
            letter.DOFade(0, UnityEngine.Random.Range(FadeTime / 10, FadeTime));
        }
    }
    private string ReturnSentenceWithNewLines(string sentence)
    {
        // Walks back from the middle to the nearest space and inserts '|' at that position. With
        // MaxCharactersPerLine at 50, a 60-character sentence is searched from index 30 downward.
        if (sentence.Length > MaxCharactersPerLine)
        {
            int index = sentence.Length / 2;
            while (sentence[index] != ' ')
            {
                index--;
            }
            return sentence.Insert(index, "|");
        }
        return sentence;
    }
    private void DebugShowLine()
    {
        // Shows the line as it stands after tag processing, then moves on after DebugLineDelay by
        // invoking StartLines by name.
        m_debugText.text = m_currentDeerTextLine;
        m_deerTextIndex++;
        Invoke("StartLines", DebugLineDelay);
    }
    private void StartLines()
    {
        // Only one chained AnimateDeerLines is kept: an earlier one that is still running is
        // stopped before the next one starts.
        if (m_animateLinesCoroutine != null)
        {
            StopCoroutine(m_animateLinesCoroutine);
        }
        m_animateLinesCoroutine = AnimateDeerLines();
        StartCoroutine(m_animateLinesCoroutine);
    }
    private void LoadLetters(string type, Dictionary<string, string> dictionary)
    {
        // Keys are one-character strings, as produced by ToString on each char of a line;
        // characters not added here get no sprite. Each key is added once, and Dictionary.Add
        // would throw if a key were repeated.
        dictionary.Add("A", "Letters/" + type + "_UPPER_A");
        dictionary.Add("B", "Letters/" + type + "_UPPER_B");
        dictionary.Add("C", "Letters/" + type + "_UPPER_C");
        dictionary.Add("D", "Letters/" + type + "_UPPER_D");
        dictionary.Add("E", "Letters/" + type + "_UPPER_E");
        dictionary.Add("F", "Letters/" + type + "_UPPER_F");
        dictionary.Add("G", "Letters/" + type + "_UPPER_G");
        dictionary.Add("H", "Letters/" + type + "_UPPER_H");
        dictionary.Add("I", "Letters/" + type + "_UPPER_I");
        dictionary.Add("J", "Letters/" + type + "_UPPER_J");
        dictionary.Add("K", "Letters/" + type + "_UPPER_K");
        dictionary.Add("L", "Letters/" + type + "_UPPER_L");
        dictionary.Add("M", "Letters/" + type + "_UPPER_M");
        dictionary.Add("N", "Letters/" + type + "_UPPER_N");
        dictionary.Add("O", "Letters/" + type + "_UPPER_O");
        dictionary.Add("P", "Letters/" + type + "_UPPER_P");
        dictionary.Add("Q", "Letters/" + type + "_UPPER_Q");
        dictionary.Add("R", "Letters/" + type + "_UPPER_R");
        dictionary.Add("S", "Letters/" + type + "_UPPER_S");
        dictionary.Add("T", "Letters/" + type + "_UPPER_T");
        dictionary.Add("U", "Letters/" + type + "_UPPER_U");
        dictionary.Add("V", "Letters/" + type + "_UPPER_V");
        dictionary.Add("W", "Letters/" + type + "_UPPER_W");
        dictionary.Add("X", "Letters/" + type + "_UPPER_X");
        dictionary.Add("Y", "Letters/" + type + "_UPPER_Y");
        dictionary.Add("Z", "Letters/" + type + "_UPPER_Z");

        dictionary.Add("a", "Letters/" + type + "_a");
        dictionary.Add("b", "Letters/" + type + "_b");
        dictionary.Add("c", "Letters/" + type + "_c");
        dictionary.Add("d", "Letters/" + type + "_d");
        dictionary.Add("e", "Letters/" + type + "_e");
        dictionary.Add("f", "Letters/" + type + "_f");
        dictionary.Add("g", "Letters/" + type + "_g");
        dictionary.Add("h", "Letters/" + type + "_h");
        dictionary.Add("i", "Letters/" + type + "_i");
        dictionary.Add("j", "Letters/" + type + "_j");
        dictionary.Add("k", "Letters/" + type + "_k");
        dictionary.Add("l", "Letters/" + type + "_l");
        dictionary.Add("m", "Letters/" + type + "_m");
        dictionary.Add("n", "Letters/" + type + "_n");
        dictionary.Add("o", "Letters/" + type + "_o");
        dictionary.Add("p", "Letters/" + type + "_p");
        dictionary.Add("q", "Letters/" + type + "_q");
        dictionary.Add("r", "Letters/" + type + "_r");
        dictionary.Add("s", "Letters/" + type + "_s");
        dictionary.Add("t", "Letters/" + type + "_t");
        dictionary.Add("u", "Letters/" + type + "_u");
        dictionary.Add("v", "Letters/" + type + "_v");
        dictionary.Add("w", "Letters/" + type + "_w");
        dictionary.Add("x", "Letters/" + type + "_x");
        dictionary.Add("y", "Letters/" + type + "_y");
        dictionary.Add("z", "Letters/" + type + "_z");

        // Symbols
        dictionary.Add("'", "Letters/" + type + "_apostrophe");
        dictionary.Add(")", "Letters/" + type + "_closebracket");
        dictionary.Add(":", "Letters/" + type + "_colon");
        dictionary.Add(",", "Letters/" + type + "_comma");
        dictionary.Add("-", "Letters/" + type + "_dash");
        dictionary.Add("!", "Letters/" + type + "_exclamation");
        dictionary.Add("/", "Letters/" + type + "_forwardslash");
        dictionary.Add(".", "Letters/" + type + "_fullstop");
        dictionary.Add("(", "Letters/" + type + "_openbracket");
        dictionary.Add("?", "Letters/" + type + "_question");
        dictionary.Add(";", "Letters/" + type + "_semicolon");
        dictionary.Add("*", "Letters/" + type + "_star");

        // Numbers
        dictionary.Add("0", "Letters/" + type + "_0");
        dictionary.Add("1", "Letters/" + type + "_1");
        dictionary.Add("2", "Letters/" + type + "_2");
        dictionary.Add("3", "Letters/" + type + "_3");
        dictionary.Add("4", "Letters/" + type + "_4");
        dictionary.Add("5", "Letters/" + type + "_5");
        dictionary.Add("6", "Letters/" + type + "_6");
        dictionary.Add("7", "Letters/" + type + "_7");
        dictionary.Add("8", "Letters/" + type + "_8");
        dictionary.Add("9", "Letters/" + type + "_9");
    }
}
