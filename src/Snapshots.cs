/*
 * Drives audio mixer changes from dialogue: AnimateDialogue events carry text commands, which are
 * parsed here into either a snapshot transition or a tweened exposed mixer parameter. A switch
 * maps snapshot names to serialized AudioMixerSnapshot fields, grouped as main theme, deer appear
 * and chance meeting. AudioMixerSnapshot.TransitionTo then blends the mixer to the chosen
 * snapshot. The event subscription lives in OnEnable and OnDisable and uses the AnimateDialogue
 * that Awake finds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

public class Snapshots : MonoBehaviour
{
    /// <summary>
    /// Each snapshot field is set in the Inspector; a field left empty makes its name fall through
    /// to the warning in BlendTo.
    /// </summary>
    [Header ("Main Theme")]
    [SerializeField]
    private AudioMixerSnapshot _themeNone;
    [SerializeField]
    private AudioMixerSnapshot _themeGlock;
    [SerializeField]
    private AudioMixerSnapshot _themeDrone;
    [SerializeField]
    private AudioMixerSnapshot _themeOboe;
    [SerializeField]
    private AudioMixerSnapshot _themePiano;
    [SerializeField]
    private AudioMixerSnapshot _themeGlockQuiet;
    [SerializeField]
    private AudioMixerSnapshot _themeGlockPiano;
    [SerializeField]
    private AudioMixerSnapshot _themeGlockPianoStrings;
    [SerializeField]
    private AudioMixerSnapshot _themeGlockPianoDroneStrings;
    [SerializeField]
    private AudioMixerSnapshot _themeAll;
    [Header ("Deer Appear")]
    [SerializeField]
    private AudioMixerSnapshot _appearNone;
    [SerializeField]
    private AudioMixerSnapshot _appearMain;
    [SerializeField]
    private AudioMixerSnapshot _appearMainQuiet;
    [SerializeField]
    private AudioMixerSnapshot _appearMainGlock;
    [Header ("ChanceMeeting")]
    [SerializeField]
    private AudioMixerSnapshot _deerOboeMain;
    [SerializeField]
    private AudioMixerSnapshot _deerOboeExt;
    [SerializeField]
    private AudioMixerSnapshot _deerOboeMainGlock;
    [SerializeField]
    private AudioMixerSnapshot _deerOboeMainPlucks;
    [SerializeField]
    private AudioMixerSnapshot _deerGlockOboeExt;
    [SerializeField]
    private AudioMixerSnapshot _deerMainTockTocks;
    [SerializeField]
    private AudioMixerSnapshot _deerTickTocks;
    [SerializeField]
    private AudioMixerSnapshot _deerTickTockGlocks;
    [SerializeField]
    private AudioMixerSnapshot _deerGlock;
    [SerializeField]
    private AudioMixerSnapshot _deerTickTockGlock2;
    [SerializeField]
    private AudioMixerSnapshot _deerOboeGlockStringPiano;
    [SerializeField]
    private AudioMixerSnapshot _deerOboeGlockTickTocks;
    /// <summary>
    /// Mixer whose exposed DeerAppearMaster parameter BlendParameter tweens.
    /// </summary>
    [SerializeField]
    private AudioMixer _deerAppearMixer;
    [SerializeField]
    private AudioMixer _sfxMixer;

    private AnimateDialogue _animateDialogue;

    private void Awake()
    {
        // Unity runs Awake before OnEnable, so this reference is set before the subscription uses
        // it.
        _animateDialogue = FindObjectOfType<AnimateDialogue>();
    }

    private void OnEnable()
    {
        _animateDialogue.EventSnapshotTriggered +=  HandleSnapshotTriggered;
        _animateDialogue.EventSnapshotBlendTriggered += HandleSnapshotBlend;
    }

    private void OnDisable()
    {
        // Unsubscribing mirrors OnEnable, so a disabled or destroyed component no longer receives
        // dialogue events.
        _animateDialogue.EventSnapshotTriggered -= HandleSnapshotTriggered;
        _animateDialogue.EventSnapshotBlendTriggered -= HandleSnapshotBlend;
    }

    private void HandleSnapshotTriggered(string snapshot)
    {
        // Accepts "name" or "name:seconds"; for example "themeGlock:2.5" splits at the first colon
        // into a 2.5 second blend to themeGlock, while plain "themeGlock" uses the 5 second
        // default.
        if (snapshot.Contains(":"))
        {
            float blendTime = ParseUtils.ParseFloatCultureInvariant(snapshot.Substring(snapshot.IndexOf(':') + 1));
            // The time is read before the name is cut down, because this line discards everything
            // from the colon on.
            snapshot = snapshot.Substring(0, snapshot.IndexOf(':'));
            BlendTo(snapshot, blendTime);
        }
        else
        {
            BlendTo(snapshot);
        }
    }
    
    private void HandleSnapshotBlend (string parameter)
    {
        // The blend time is fixed at 5 seconds: any ":..." suffix is cut off below and never read.
        float time = 5.0f;
	if (parameter.Contains (":"))
	{
	    parameter = parameter.Substring (0, parameter.IndexOf (':'));
	}
      
        // DeerAppearMaster,1
        float value = ParseUtils.ParseFloatCultureInvariant(parameter.Substring(parameter.IndexOf(',') + 1));
        // For "DeerAppearMaster,0.5:3" the colon part was dropped above and the value read is 0.5,
        // so this leaves the name "DeerAppearMaster".
        parameter = parameter.Substring(0, parameter.IndexOf(','));

        BlendParameter(parameter, value, time);
    }

    public void BlendParameter(string parameter, float value, float fadeTime = 5f)
    {
        // Only DeerAppearMaster is handled; any other name is ignored without a warning, unlike
        // unknown snapshot names.
        switch (parameter)
        {
            case "DeerAppearMaster":
                // DOTween's DOSetFloat tweens the exposed mixer parameter of the same name from
                // its current value to value over fadeTime seconds.
                _deerAppearMixer.DOSetFloat(parameter, value, fadeTime);
                break;
        }
    }
    
    public void BlendTo(string snapshotName, float time = 5)
    {
        // Stays null when no case matches or when the matched Inspector field was left unassigned,
        // and both cases reach the warning below.
        AudioMixerSnapshot snapshot = null;

        // Names are matched exactly and case-sensitively, so the strings in dialogue data must be
        // spelled as in these cases.
        switch (snapshotName)
        {
            //------------------------------------------- Main Theme 
            case "themeNone":
                snapshot = _themeNone;
                break;
            case "themeGlock":
                snapshot = _themeGlock;
                break;
            case "themeDrone":
                snapshot = _themeDrone;
                break;
            case "themeOboe":
                snapshot = _themeOboe;
                break;
            case "themePiano":
                snapshot = _themePiano;
                break;
            case "themeGlockQuiet":
                snapshot = _themeGlockQuiet;
                break;
            case "themeGlockPiano":
                snapshot = _themeGlockPiano;
                break;
            case "themeGlockPianoStrings":
                snapshot = _themeGlockPianoStrings;
                break;
            case "themeGlockPianoDroneStrings":
                snapshot = _themeGlockPianoDroneStrings;
                break;
            case "themeAll":
                snapshot = _themeAll;
                break;
            //------------------------------------------- Deer Appear 
            case "appearNone":
                snapshot = _appearNone;
                break;
            case "appearMain":
                snapshot = _appearMain;
                break;
            case "appearMainQuiet":
                snapshot = _appearMainQuiet;
                break;
            case "appearMainGlock":
                snapshot = _appearMainGlock;
                break;
            //------------------------------------------- Chance Meetings 
            case "deerOboeMain":
                snapshot = _deerOboeMain;
                break;
            case "deerOboeExt":
                snapshot = _deerOboeExt;
                break;
            case "deerOboeMainGlock":
                snapshot = _deerOboeMainGlock;
                break;
            case "deerOboeMainPlucks":
                snapshot = _deerOboeMainPlucks;
                break;
            case "deerGlockOboeExt":
                snapshot = _deerGlockOboeExt;
                break;
            case "deerMainTockTocks":
                snapshot = _deerMainTockTocks;
                break;
            case "deerTickTocks":
                snapshot = _deerTickTocks;
                break;
            case "deerTickTockGlocks":
                snapshot = _deerTickTockGlocks;
                break;
            case "deerGlock":
                snapshot = _deerGlock;
                break;
            case "deerTickTockGlock2":
                snapshot = _deerTickTockGlock2;
                break;
            case "deerOboeGlockStringPiano":
                snapshot = _deerOboeGlockStringPiano;
                break;
            case "deerOboeGlockTickTocks":
                snapshot = _deerOboeGlockTickTocks;
                break;
        }
        if (snapshot!=null)
          BlendTo(snapshot, time);
        else
          Debug.LogWarning("Snapshot " + snapshotName + " not got a link. Make one SON.");
    }

    private void BlendTo(AudioMixerSnapshot snapshot, float time)
    {
        // AudioMixerSnapshot.TransitionTo moves the mixer owning this snapshot to its settings
        // over time seconds.
        snapshot.TransitionTo(time);
    }
}
