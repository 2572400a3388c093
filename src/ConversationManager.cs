/*
 * Drives a branching dialogue between the player and the deer. A section is parsed into deer lines
 * and player options, both keyed by node name, and a deer line is shown. When the stag text
 * animation reports completion, the player options under the same key are filtered by stored
 * conditionals and anger, then displayed. Choosing an option records its condition, raises anger
 * and may advance time. It then either hands off to another section through an event or looks up
 * the next deer line by its link. A link with no deer node ends the section or raises one of the
 * ending events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ConversationManager : MonoBehaviour
{
    public delegate void ConversationEvent();
    public delegate void ConversationBreakLinkEvent(ConversationKey key);
    public delegate void ConversationSaveEvent(string key);

    public event ConversationEvent EventSectionOver;
    public event ConversationEvent EventTimeReadyToAdvance;
    public event ConversationEvent EventEndCrack;
    public event ConversationEvent EventEndNoCrack;
    public event ConversationEvent EventEndStartEngine;
    public event ConversationBreakLinkEvent EventConversationBroken;
    public event ConversationSaveEvent EventSaveProgress;

    private ConversationParser _conversationParser;
    private ConversationSet _conversationSet;
    private AnimateDialogue _animateDialogue;
    private PlayerDialogue _playerDialogue;
    private DeerDialogue _deerDialogue;
    private ConstellationConversation _constellationConvo;
    private MoodManager _moodManager;

    /// <summary>
    /// String key/value flags set by chosen options and read to filter later options; Init replaces
    /// the whole dictionary.
    /// </summary>
    public Dictionary<string, string> Conditionals { get; private set; }

    /// <summary>
    /// Node key, with any [[ ]] brackets removed, whose player options are shown once the current
    /// stag text finishes.
    /// </summary>
    private string _activeLink;
    /// <summary>
    /// Number of constellation selections offered so far; it picks the wording of the give-up
    /// option.
    /// </summary>
    private int _constellationCount;

    private void Awake()
    {
        Conditionals = new Dictionary<string, string>();
        _conversationParser = FindObjectOfType<ConversationParser>();
        _animateDialogue = FindObjectOfType<AnimateDialogue>();
        _playerDialogue = FindObjectOfType<PlayerDialogue>();
        _deerDialogue = FindObjectOfType<DeerDialogue>();
        _constellationConvo = FindObjectOfType<ConstellationConversation>();
        _moodManager = FindObjectOfType<MoodManager>();
        // Init replaces the dictionary, so this entry exists only until Init runs.
        AddDebugConditionals();
    }

    public void Init(bool newGame)
    {
        // A new game starts with no conditionals; otherwise they are restored from the save data.
        if(newGame)
        {
            Conditionals = new Dictionary<string, string>();
        }
        else
        {
            Conditionals = SaveData.GetConditionals();
        }
    }

    private void OnEnable()
    {
        // Awake has already found the dialogue components these subscriptions need; OnDisable
        // removes them so the handlers do not run while this component is disabled.
        _animateDialogue.EventStagTextComplete += HandleEventStagTextFinished;
        _playerDialogue.EventDialogueSelected += HandleEventDialogueSelected;
    }

    private void OnDisable()
    {
        _animateDialogue.EventStagTextComplete -= HandleEventStagTextFinished;
        _playerDialogue.EventDialogueSelected -= HandleEventDialogueSelected;
    }

    public void StartConversation(ConversationKey sectionKey, string nodeKey = "Start")
    {
        Debug.Log("starting " + sectionKey + " conversation");
            
        // None means no conversation: nothing is parsed and the current set stays in place.
        if(sectionKey == ConversationKey.None)
        {
            return;
        }

        // The enum's name is the key the parser loads; the result replaces the previous set and is
        // what all later lookups read.
        _conversationSet = _conversationParser.ParseDialogue(sectionKey.ToString());
        
        // A start node that is a deer line is shown first, and its player options follow through
        // HandleEventStagTextFinished. Otherwise the node's player options are shown directly and
        // _activeLink is left unchanged.
        if(_conversationSet.DeerDialogue.ContainsKey(nodeKey))
        {
            _activeLink = Cleanup(nodeKey);
            _deerDialogue.AdvanceDialogue(_conversationSet.DeerDialogue[nodeKey]);
        }
        else
        {
            _playerDialogue.DisplayNextPlayerOptions(GetPlayerDialogue(nodeKey));
        }
    }

    public void StartConstellationSelection(ConversationKey[] keys)
    {
        var options = new List<PlayerDialogueVO>();
        for (int i = 0; i < keys.Length; i++)
        {
            options.Add(CreateLinkingDialogueOption(keys[i], _constellationConvo.GetIntro(keys[i])));
        }
        // The last option always lets the player give up. The count is read before the increment,
        // so calls made with a count of 0 and 1 show NotFoundOne and every later call shows
        // NotFoundTwo.
        options.Add(CreateLinkingDialogueOption(_constellationCount <= 1 ? ConversationKey.NotFoundOne : ConversationKey.NotFoundTwo, _constellationCount <= 1 ? "Actually... I can't think of any" : "Um... I'm out of ideas"));
        _constellationCount++;

        _playerDialogue.DisplayNextPlayerOptions(options);
    }

    public void FadeOutSelectedOption()
    {
        _playerDialogue.FadeOutSelectedOption();
    }

    public bool ConditionalMatches(string key, string value)
    {
        // An unset key matches no value.
        if (!Conditionals.ContainsKey(key))
        {
            return false;
        }
        else
        {
            return Conditionals[key] == value;
        }
    }

    private void HandleEventDialogueSelected(PlayerDialogueVO dialogueVO)
    {
        // _activeLink is updated first so the next stag text completion shows the options for this
        // link.
        _activeLink = Cleanup(dialogueVO.Link);

        // Overwrites an existing value or adds a new key, so setting the same condition twice
        // never throws.
        if(dialogueVO.SetCondition.Key != null)
        {
            if (Conditionals.ContainsKey(dialogueVO.SetCondition.Key))
            {
                Conditionals[dialogueVO.SetCondition.Key] = dialogueVO.SetCondition.Value;
            }
            else
            {
                Conditionals.Add(dialogueVO.SetCondition.Key, dialogueVO.SetCondition.Value);
            }
        }

        // Only positive amounts reach the mood manager; zero or negative values leave anger
        // unchanged.
        if(dialogueVO.AngerSet > 0)
        {
            _moodManager.IncreaseAnger(dialogueVO.AngerSet);
        }

        if (dialogueVO.AdvanceTime && EventTimeReadyToAdvance != null)
        {
            EventTimeReadyToAdvance();
        }

        // An option that links to another section ends this conversation here: listeners learn
        // which section, and no deer line is looked up. Options built by
        // CreateLinkingDialogueOption always take this path.
        if(dialogueVO.ConversationLink != ConversationKey.None)
        {
            if(EventConversationBroken != null)
            {
                EventConversationBroken(dialogueVO.ConversationLink);
            }

            return;
        }

        var deerDialogue = GetDeerDialogue(dialogueVO.Link);

        // Null means the link was not a deer node; GetDeerDialogue has already raised the matching
        // ending or section-over event.
        if (deerDialogue != null)
        {
            if(deerDialogue.Tags != null)
            {
                for(int i = 0; i < deerDialogue.Tags.Length; i ++)
                {
                    // The raw link, brackets included, goes to save listeners once per Save tag,
                    // before the line is shown.
                    if(deerDialogue.Tags[i] == "Save" && EventSaveProgress != null)
                    {
                        EventSaveProgress(dialogueVO.Link);
                    }
                }
            }

            _deerDialogue.AdvanceDialogue(deerDialogue);
        }
    }

    public void AddConditional(string key, string value)
    {
        // Unlike option selection, this throws if the key already exists.
        Conditionals.Add(key, value);
    }

    private void HandleEventStagTextFinished()
    {
        Debug.Log("Stag text" + _activeLink + "finished!");
        // Shows the options stored under the same key as the deer line that just finished; null is
        // passed when that key has no player options.
        _playerDialogue.DisplayNextPlayerOptions(GetPlayerDialogue(_activeLink));
    }

    private DeerDialogueVO GetDeerDialogue(string linkerKey)
    {
        // Strips the brackets so a link of "[[Hello]]" looks up "Hello".
        if(linkerKey.Contains("[["))
        {
            linkerKey = linkerKey.Replace("[[", string.Empty);
        }

        if (linkerKey.Contains("]]"))
        {
            linkerKey = linkerKey.Replace("]]", string.Empty);
        }
        
        if(_conversationSet.DeerDialogue.ContainsKey(linkerKey))
        {
            return _conversationSet.DeerDialogue[linkerKey];
        }
        else
        {
            // A missing key is checked for the ending markers by substring, in this order. The
            // first match raises its ending event and returns without raising EventSectionOver.
            if (linkerKey.Contains("BREAKendCredits"))
            {
                if (EventEndCrack != null)
                {
                    EventEndCrack();
                }
                return null;
            }
            else if(linkerKey.Contains("JUSTendCredits"))
            {
                if(EventEndNoCrack != null)
                {
                    EventEndNoCrack();
                }
                return null;
            }

            else if (linkerKey.Contains("ENDGINE"))
            {
                if (EventEndStartEngine != null)
                {
                    EventEndStartEngine();
                }
                return null;
            }

            // Any other missing key is treated as the end of the current section.
            if (EventSectionOver != null)
            {
                EventSectionOver();
            }

            Debug.LogWarning("Key: " + linkerKey + " does not exist in deer dialogue dictionary");
            return null;
        }
    }

    private List<PlayerDialogueVO> GetPlayerDialogue(string key)
    {
        if (_conversationSet == null)
        {
            Debug.LogWarning("Null conversation set cannot get player dialogue.");
            return null; 
        }

        if (_conversationSet.PlayerDialogue.ContainsKey(key))
        {
            // ToList gives a new list, so removing filtered options leaves the parsed set
            // untouched.
            var playerDialogue = _conversationSet.PlayerDialogue[key].ToList();
            var playerDialogueToRemove = new List<PlayerDialogueVO>();
            for (int i = 0; i < playerDialogue.Count; i++)
            {
                // An option is dropped if any of its conditionals names a key that is unset or
                // holds a different value.
                if(playerDialogue[i].Conditionals != null)
                {
                    foreach(Conditional con in playerDialogue[i].Conditionals)
                    {
                        Debug.Log("Conditional found: " + con.Key + " | " + con.Value);

                        if (Conditionals.ContainsKey(con.Key))
                        {
                            if (Conditionals[con.Key] != con.Value && !playerDialogueToRemove.Contains(playerDialogue[i]))
                            {
                                playerDialogueToRemove.Add(playerDialogue[i]);
                            }
                        }
                        else if (!playerDialogueToRemove.Contains(playerDialogue[i]))
                        {
                            playerDialogueToRemove.Add(playerDialogue[i]);
                        }
                    }
                }

                // A value of -1 disables this gate. Otherwise the option stays only while current
                // anger is above Anger: an Anger of 2 keeps it at anger 3 but drops it at 2.
                if(playerDialogue[i].Anger > -1 && !playerDialogueToRemove.Contains(playerDialogue[i]) && _moodManager.Anger <= playerDialogue[i].Anger)
                {
                    playerDialogueToRemove.Add(playerDialogue[i]);
                }

                // The option stays only while current anger is below AngerLess: an AngerLess of 2
                // keeps it at anger 1 but drops it at 2.
                if (playerDialogue[i].AngerLess > -1 && !playerDialogueToRemove.Contains(playerDialogue[i]) && _moodManager.Anger >= playerDialogue[i].AngerLess)
                {
                    playerDialogueToRemove.Add(playerDialogue[i]);
                }
            }

            // If filtering would leave nothing, every option is shown unfiltered instead of an
            // empty list.
            if(playerDialogueToRemove.Count == playerDialogue.Count)
            {
                Debug.LogWarning("<color=red>Oops! Some conditionals weren't met for the key: " + key + ", and there aren't any options available!!!!! Ignoring for safety purposes</color>");
                playerDialogueToRemove.Clear();
            }

            foreach(PlayerDialogueVO dialogue in playerDialogueToRemove)
            {
                playerDialogue.Remove(dialogue);
            }

            return playerDialogue;
        }
        else
        {
            Debug.LogWarning("Key: " + key + " does not exist in player dialogue dictionary");
            return null;
        }
    }

    private void AddDebugConditionals()
    {
        Conditionals.Add("carname", "0");
    }

    /// <summary>
    /// Builds an option that only hands off to another section. Its Link is never resolved to a
    /// deer line, because ConversationLink makes the selection handler return first.
    /// </summary>
    private PlayerDialogueVO CreateLinkingDialogueOption(ConversationKey key, string dialogue)
    {
        return new PlayerDialogueVO()
        {
            Text = dialogue,
            Link = "nuthin",
            ConversationLink = key

        };
    }

    private string Cleanup(string text)
    {
        // Removes every [[ and ]] anywhere in the text, so "[[Hello]]" becomes "Hello"; the
        // Contains checks only skip needless Replace calls.
        if (text.Contains("[["))
        {
            text = text.Replace("[[", string.Empty);
        }

        if (text.Contains("]]"))
        {
            text = text.Replace("]]", string.Empty);
        }

        return text;
    }
}
