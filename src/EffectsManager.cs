/*
 * Drives the scene's staged effects: animations, particles, weather, camera moves, audio mixer
 * snapshots, controller vibration and save flags. These are triggered by named effect cues from
 * the dialogue system. Awake caches the other managers and a few starting transform values, and
 * Init then sets the opening state from the given flags. After that, HandleEventEffectTriggered
 * receives each cue string through the AnimateDialogue event and maps it to one branch of actions.
 * Some cues start multi-step coroutines (the final lightning, the cliff crumble, delayed music) or
 * DOTween tweens. The scene lift-off and fade-back branches share the saved sun and sea light
 * values, so lift-off must run before fade-back.
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Scene-wide effect dispatcher; every reference below is wired in the inspector or found once in
/// Awake.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    public delegate void GameEvent();

    /// <summary>
    /// Raised only by the "endGame" cue, and only when something has subscribed.
    /// </summary>
    public event GameEvent EventDecideEnding;

    [SerializeField] private SmokeTwist _smoke;

    [SerializeField] private Animator _car;

    [SerializeField] private Animation _squintBars;

    /// <summary>
    /// Every star spawner in this array is started by Init (when stars is true) and by "starsPlay",
    /// and stopped by "starsStop".
    /// </summary>
    [SerializeField] private ParticleTrigger[] _stars;

    [SerializeField] private ParticleTrigger _rain;

    [SerializeField] private WhiteFlash _whiteFlash;

    [SerializeField] private ShootingStar _shootingStar;

    [SerializeField] private Animator _mainCameraAnimator;

    [SerializeField] private Animator _singleStarAnimator;

    [SerializeField] private Constellation _acrobatConstellation;

    [SerializeField] private Constellation _pelicanConstellation;

    [SerializeField] private Constellation _enidConstellation;

    [SerializeField] private Constellation _averyConstellation;

    [SerializeField] private Constellation _wormConstellation;

    [SerializeField] private Sparrows _sparrows;

    [SerializeField] private ParticleHolder _fallingLeaves;

    [SerializeField] private Squirrel _squirrel;

    [SerializeField] private Animator _tortoise;

    [SerializeField] private Animator _frog;

    [SerializeField] private Owl _owl;

    [SerializeField] private Badger _badger;

    [SerializeField] private Lightning _lightning;

    [SerializeField] private NightClouds _nightClouds;

    [SerializeField] private FadeableClouds _dayClouds;

    [SerializeField] private Puddles _puddles;

    /// <summary>
    /// Flock that "birdsExit" and Init (when birds is false) redirect to _flockExitPosition, and
    /// that "birdsReturn" restarts.
    /// </summary>
    [SerializeField] private FlockController _flock;

    /// <summary>
    /// Receives the "Advance" trigger from the "cliffCrack" cue and four more times from
    /// FinalCrumble, so each firing moves it on by one step.
    /// </summary>
    [SerializeField] private Animator _cliffFragmentAnimator;

    /// <summary>
    /// Skid sprites that FinalCrumble fades to zero alpha over 7 seconds.
    /// </summary>
    [SerializeField] private SpriteRenderer[] _skids;

    /// <summary>
    /// Moved and tilted away by WanderingLiftOffStarted and returned to zero position and identity
    /// rotation by "sceneFadeBack".
    /// </summary>
    [SerializeField] private Transform _nonCarScene;

    [SerializeField] private Transform _carHolder;

    [SerializeField] private Transform _dusties;

    /// <summary>
    /// Tweened by the camera cues and snapped by the lift-off and fade-back cues; its starting
    /// local position is saved in Awake.
    /// </summary>
    [SerializeField] private Transform _carDialogueCanvas;

    [SerializeField] private Transform _letterParent;

    /// <summary>
    /// Mixer whose "SFXVolume" parameter MuteSFX and UnmuteSFX drive through SetMasterVolume.
    /// </summary>
    [SerializeField] private AudioMixer _sfxMixer;

    /// <summary>
    /// Each snapshot is reached only through TransitionTo from a cue or Init, with the blend time
    /// in seconds given at the call.
    /// </summary>
    [SerializeField] private AudioMixerSnapshot _regularSnapshot;
    [SerializeField] private AudioMixerSnapshot _lightWindSnapshot;
    [SerializeField] private AudioMixerSnapshot _mediumWindSnapshot;
    [SerializeField] private AudioMixerSnapshot _strongWindSnapshot;
    [SerializeField] private AudioMixerSnapshot _stormSnapshot;
    [SerializeField] private AudioMixerSnapshot _nightSnapshot;
    [SerializeField] private AudioMixerSnapshot _regularSnapshotNoCreak;
    [SerializeField] private AudioMixerSnapshot _regularMeditate;
    [SerializeField] private AudioMixerSnapshot _regularQuiet;
    [SerializeField] private AudioMixerSnapshot _regularMedium;

    [SerializeField] private StemsHolder _mainThemeStems;

    /// <summary>
    /// Point the flock is sent to when birds should leave the scene.
    /// </summary>
    [SerializeField] private Vector3 _flockExitPosition;

    [SerializeField] private GameObject _stagObject;

    /// <summary>
    /// Starfield material whose "_TintColor" Awake resets and "starsStop" fades to transparent
    /// black.
    /// </summary>
    [SerializeField] private Material _starsMat;

    [SerializeField] private Transform _sunCircle;

    [SerializeField] private MeshRenderer _seaRenderer;

    private AnimationManager _animationManager;

    private ConversationManager _conversationManager;

    private AnimateDialogue _animateDialogue;

    private Weather _weather;

    private Radio _radio;

    private DayToNight _dayToNight;

    private SoundEventHandler _soundHandler;

    private FlockManager _flockManager;

    private VibrationsManager _vibration;

    /// <summary>
    /// Shared by SquirrelInTree and the "Horn" cue; once set, "Horn" no longer schedules the
    /// sparrows and falling leaves.
    /// </summary>
    private bool _honked;

    /// <summary>
    /// Saved in Awake so that "cameraDown" can tween the canvas back to its original height and
    /// "sceneFadeBack" can snap it back.
    /// </summary>
    private Vector3 _dialogueCanvasStartPos;

    /// <summary>
    /// Counts owl flights so the first two play different music cues; see the "owlflight" branch
    /// for the cycle.
    /// </summary>
    private int _owlIndex;

    /// <summary>
    /// Appended to every bar animation clip name; Awake sets it empty, so the clip names play as
    /// written.
    /// </summary>
    private string _platformSuffix;

    /// <summary>
    /// Local x of the sun circle at Awake, the target "sceneFadeBack" returns it to after lift-off
    /// moved it to 73.37.
    /// </summary>
    private float _startSunPosition;

    /// <summary>
    /// Sea light direction captured when the lift-off starts; "sceneFadeBack" tweens only its x
    /// back. It stays at all zeros until WanderingLiftOffStarted has run.
    /// </summary>
    private Vector4 _startSeaLightDirection;

    /// <summary>
    /// Set by MuteSFX and cleared by UnmuteSFX, so an unmute with no earlier mute does not touch
    /// the mixer.
    /// </summary>
    private bool _muted;

    /// <summary>
    /// Runs before OnEnable on this object, so _animateDialogue is already found when OnEnable
    /// subscribes to it.
    /// </summary>
    private void Awake()
    {
        _animationManager = FindObjectOfType<AnimationManager>();
        _conversationManager = FindObjectOfType<ConversationManager>();
        _animateDialogue = FindObjectOfType<AnimateDialogue>();
        _weather = FindObjectOfType<Weather>();
        _radio = FindObjectOfType<Radio>();
        _dayToNight = FindObjectOfType<DayToNight>();
        _soundHandler = FindObjectOfType<SoundEventHandler>();
        _flockManager = FindObjectOfType<FlockManager>();
        _vibration = FindObjectOfType<VibrationsManager>();

        // Both starting values are read before any cue can move these transforms, so later
        // restores go back to the scene's authored layout.
        _startSunPosition = _sunCircle.transform.localPosition.x;

        _dialogueCanvasStartPos = _carDialogueCanvas.transform.localPosition;

        // Resets the starfield tint each load, so the 20-second fade in "starsStop" always starts
        // from the same half-grey value.
        _starsMat.SetColor("_TintColor", new Color(0.5F, 0.5F, 0.5F, 0.5F));

        _platformSuffix = string.Empty;
    }

    /// <summary>
    /// Sets the opening state for a scene; each flag switches on or off one group of effects, and
    /// unlisted effects keep their authored state.
    /// </summary>
    public void Init(bool dayCloudsOn, bool nightCloudsOn, bool dayCloudsFading, bool stars, bool birds,
        bool butterflies, bool fireflies, bool hideCarRocks, bool hideOwl, bool puddlesOn)
    {
        // Restarts the owl flight cycle so the first "owlflight" cue plays the first owl music.
        _owlIndex = 0;

        // Hiding and fading are separate checks, so dayCloudsOn true with dayCloudsFading true
        // shows the clouds and then fades them out.
        if (!dayCloudsOn)
        {
            _dayClouds.StartFadedOut();
        }

        if (dayCloudsFading)
        {
            _dayClouds.FadeOut();
        }

        if (nightCloudsOn)
        {
            _nightClouds.StartCloudsVisible();
        }

        if (stars)
        {
            for (int i = 0; i < _stars.Length; i++)
            {
                _stars[i].Play();
            }
        }

        if (hideOwl)
        {
            HideOwl();
        }

        if (!birds)
        {
            _flock.OverrideWithNewDestination(_flockExitPosition);
        }

        if (!butterflies)
        {
            _flockManager.HideButterflies();
        }

        if (fireflies)
        {
            _flockManager.ShowFireflies();
        }

        // Any of the three night features moves the mix to the night snapshot over 5 seconds; a
        // day scene keeps the mixer's current snapshot.
        if (fireflies || nightCloudsOn || stars)
        {
            _nightSnapshot.TransitionTo(5);
        }

        //puddles.
        if (_puddles != null)
        {
            _puddles.Init(puddlesOn);
        }
    }

    /// <summary>
    /// Subscribes while enabled and unsubscribes in OnDisable so a disabled manager does not react
    /// to dialogue cues.
    /// </summary>
    private void OnEnable()
    {
        _animateDialogue.EventEffectTriggered += HandleEventEffectTriggered;
    }

    private void OnDisable()
    {
        _animateDialogue.EventEffectTriggered -= HandleEventEffectTriggered;
    }

    public void TriggerSquirrelCarStop()
    {
        _car.SetTrigger("SquirrelAppears");
    }

    /// <summary>
    /// Pairs the car tilt animation with a creak sound and a fading vibration so the three start
    /// together.
    /// </summary>
    public void TriggerSquirrelCarTilt()
    {
        _car.SetTrigger("SquirrelTilt");
        Sound.Instance.Play(SoundClip.LongCreak);
        _vibration.FadeInOutVibrate(0.6f, 6.0f, 2f, 3f);
    }

    /// <summary>
    /// Sparrows only fire when the "horn" conversation conditional is "0". Setting _honked here
    /// stops a later "Horn" cue from firing them a second time.
    /// </summary>
    public void SquirrelInTree()
    {
        if (_conversationManager.ConditionalMatches("horn", "0"))
        {
            SoundProxy.Instance.PlaySFX("rustlingLeaves", 0.8f);
            SoundProxy.Instance.PlaySFX("flappingWings", 0.8f, 2f);
            // Invoke looks the method up by its name string, so renaming TriggerSparrows without
            // updating this string would stop the sparrows.
            Invoke("TriggerSparrows", 1f);
            _honked = true;
        }
    } //end of rustle leaves

    /// <summary>
    /// Maps one cue name to its effects by exact, case-sensitive string comparison after trimming
    /// whitespace. A name that matches no branch only produces the log line. EndLightningSequence
    /// also calls this method directly to reuse the stop branches.
    /// </summary>
    public void HandleEventEffectTriggered(string name)
    {
        name = name.Trim();
        Debug.Log("Effect Triggered: " + name);

        // "medWind" and "mediumWind" are different cues: the first sets medium wind with the
        // light-wind snapshot, the second sets medium-heavy wind with the medium-wind snapshot and
        // stronger vibration.
        if (name == "smoke")
        {
            TriggerSmoke();
        }
        else if (name == "medWind")
        {
            _vibration.StartVibration(0.17f);
            _lightWindSnapshot.TransitionTo(5);
            _weather.SetMediumWind();
        }
        else if (name == "mediumWind")
        {
            _vibration.StartVibration(0.4f);
            _mediumWindSnapshot.TransitionTo(5);
            _weather.SetMediumHeavyWind();
        }
        else if (name == "strongwind")
        {
            _vibration.StartVibration(0.8f, true, 2);
            _strongWindSnapshot.TransitionTo(5);

            Sound.Instance.Play(SoundClip.SlowCrush, 11f);
            Sound.Instance.Play(SoundClip.LongCreak, 16.5f);
            Sound.Instance.Play(SoundClip.RocksFallings, 13);
            Sound.Instance.Play(SoundClip.RocksFallings, 16);
            Sound.Instance.Play(SoundClip.RocksFallings, 20);

            SoundProxy.Instance.PlayMusic("wind scene", 1f, 0, false, false);

            TriggerStrongWind();

            _car.SetTrigger("CarSlip");
        }
        else if (name == "regularSoundFast")
        {
            _regularSnapshot.TransitionTo(2);
        }
        else if (name == "regularSound")
        {
            _regularSnapshot.TransitionTo(8);
        }
        else if (name == "mediumSound")
        {
            _regularMedium.TransitionTo(8);
        }
        else if (name == "quietSound")
        {
            _regularQuiet.TransitionTo(8);
        }
        else if (name == "meditate")
        {
            _regularMeditate.TransitionTo(15);
        }
        else if (name == "squint")
        {
            // The bar clips are played by name on the legacy Animation component, so each name
            // plus _platformSuffix must match a clip on _squintBars.
            _squintBars.Play("NarrowedBars" + _platformSuffix);
        }
        else if (name == "unsquint")
        {
            _squintBars.Play("UnnarrowedBars" + _platformSuffix);
        }
        else if (name == "closeIntroBars")
        {
            _squintBars.Play("CloseIntroBars" + _platformSuffix);
        }
        else if (name == "openIntroBars")
        {
            _squintBars.Play("OpenIntroBars" + _platformSuffix);
        }
        else if (name == "starsPlay") //start stars twinkling
        {
            for (int i = 0; i < _stars.Length; i++)
            {
                _stars[i].Play();
            }

            _shootingStar.StartShooting();
        }
        else if (name == "starsStop") //stop stars from spawning
        {
            // Stopping the spawners leaves already spawned stars alone; the tint fade below hides
            // the starfield over 20 seconds.
            for (int i = 0; i < _stars.Length; i++)
            {
                _stars[i].Stop();
            }

            //fade in the background
            _starsMat.DOColor(new Color(0, 0, 0, 0), "_TintColor", 20);

            _shootingStar.StopShooting();

            //hide the stars and constellations, because for some reason they're leaking into the first destination's scene
            _singleStarAnimator.gameObject.SetActive(false);
            _pelicanConstellation.gameObject.SetActive(false);
            _acrobatConstellation.gameObject.SetActive(false);
            _enidConstellation.gameObject.SetActive(false);
            _averyConstellation.gameObject.SetActive(false);
            _wormConstellation.gameObject.SetActive(false);
        }
        else if (name == "rainStart")
        {
            //fade in the puddles so we dont have to snap to the safe co-ords.
            if (_puddles != null)
            {
                _puddles.FadeIn();
            }

            _rain.Play();
            _stormSnapshot.TransitionTo(2);
        }
        else if (name == "rainStop")
        {
            _rain.Stop();
            _nightSnapshot.TransitionTo(5);
        }
        else if (name == "lightningStart")
        {
            _lightning.StartStorm();
        }
        else if (name == "lightningStop")
        {
            _lightning.StopStorm();
        }
        else if (name == "closeBars")
        {
            _squintBars.Play("FullyCloseBars" + _platformSuffix);
            // Bars close and the white flash is scheduled with the two timing values given;
            // "openBars" reverses both.
            _whiteFlash.FlashOnDelay(6f, 2f);
        }
        else if (name == "openBars")
        {
            _squintBars.Play("FullyOpenBars" + _platformSuffix);
            _whiteFlash.FlashOffDelay(0.5f, 1.5f);
        }
        else if (name == "endGame")
        {
            if (EventDecideEnding != null)
            {
                EventDecideEnding();
            }
        }
        else if (name == "cameraUp")
        {
            // Tilts the camera and moves the dialogue canvas to height 5.02 with an 8.75 degree
            // tilt about the left axis over 5 seconds, so the text stays framed while the view
            // looks up.
            _mainCameraAnimator.SetBool("TiltedUp", true);
            _singleStarAnimator.SetTrigger("Appear");

            float standardCanvasHeight = 5.02f;

            _carDialogueCanvas.DOLocalMoveY(standardCanvasHeight, 5).SetEase(Ease.InOutSine);
            _carDialogueCanvas.DOLocalRotateQuaternion(Quaternion.AngleAxis(8.75f, Vector3.left), 5).SetEase(Ease.InOutSine);
        }
        else if (name == "cameraDown")
        {
            _mainCameraAnimator.SetBool("TiltedUp", false);

            // Reverses "cameraUp" by returning to the height saved in Awake and zero rotation over
            // the same 5 seconds.
            _carDialogueCanvas.DOLocalMoveY(_dialogueCanvasStartPos.y, 5).SetEase(Ease.InOutSine);
            _carDialogueCanvas.DOLocalRotateQuaternion(Quaternion.AngleAxis(0, Vector3.left), 5).SetEase(Ease.InOutSine);
        }
        else if (name == "singleStarAppear")
        {
            // Showing the single star also deactivates the tortoise; EnterTortoise is what
            // activates it again.
            _singleStarAnimator.SetBool("StarVisible", true);

            if (_tortoise.gameObject != null)
            {
                _tortoise.gameObject.SetActive(false);
            }
        }
        else if (name == "singleStarHide")
        {
            _singleStarAnimator.SetBool("StarVisible", false);
        }
        else
            //constellations
        if (name == "constellationPelican")
        {
            // Each constellation cue shows its figure and records it in SaveData;
            // "constellationsHide" later checks those records for the achievement.
            _pelicanConstellation.Appear();
            SaveData.SetSeenRalphie();
        }
        else if (name == "constellationAcrobat")
        {
            _acrobatConstellation.Appear();
            SaveData.SetSeenZowie();
        }
        else if (name == "constellationEnid")
        {
            _enidConstellation.Appear();
            SaveData.SetSeenEnid();
        }
        else if (name == "constellationAvery")
        {
            _averyConstellation.Appear();
            SaveData.SetSeenAvery();
        }
        else if (name == "constellationWorm")
        {
            _wormConstellation.Appear();
            SaveData.SetSeenWorm();
        }
        else if (name == "constellationsShow")
        {
            _pelicanConstellation.Show();
            _acrobatConstellation.Show();
            _enidConstellation.Show();
            _averyConstellation.Show();
            _wormConstellation.Show();
        }
        else if (name == "constellationsHide")
        {
            _pelicanConstellation.Hide();
            _acrobatConstellation.Hide();
            _enidConstellation.Hide();
            _averyConstellation.Hide();
            _wormConstellation.Hide();

            // The achievement is checked only when the constellations are hidden, so the last one
            // seen is counted at the next hide cue, not when it appears.
            if (SaveData.SeenAllConstellations())
            {
                AchievementManager.Achieve(AchievementType.Constellations);
            }
        }
        else if (name == "Horn")
        {
            PlayCarHonk();
            // The sparrows are scheduled only on the first honk, and the flag is set either way so
            // later honks only play the horn.
            if (!_honked)
            {
                SoundProxy.Instance.PlaySFX("rustlingLeaves", 0.5f);
                SoundProxy.Instance.PlaySFX("flappingWings", 0.8f, 2f);
                Invoke("TriggerSparrows", 1f);
            }

            _honked = true;
        }
        else if (name == "squirrelHonk")
        {
            PlayCarHonk();
            _squirrel.TriggerAnimation("RunAway");
        }
        else if (name == "tortAnim")
        {
            _tortoise.SetTrigger("Advance");
        }
        else if (name == "frogAnim")
        {
            _frog.SetTrigger("Advance");
        }
        else if (name == "frogOnTortoise")
        {
            _frog.SetBool("OnTortoise", true);
        }
        else if (name == "tortLeave")
        {
            _tortoise.SetBool("Leave", true);
        }
        else if (name == "tortAndFrogAnim")
        {
            _tortoise.SetTrigger("Advance");
        }
        else if (name == "owlHoot")
        {
            SoundProxy.Instance.PlaySFX("hornedOwl", 0.1f);
        }
        else if (name == "owlflight")
        {
            // Cycles 0, 1, 2: flight 0 plays the first owl cue and flight 1 the second. At index 2
            // it sets -1 and the increment below brings it back to 0. So the third flight plays no
            // music and the fourth starts the pair again, while the owl advances every time.
            if (_owlIndex == 0)
            {
                _soundHandler.HandleEventMusicTriggered(":once:owl1:0.7");
            }
            else if (_owlIndex == 1)
            {
                _soundHandler.HandleEventMusicTriggered(":once:owl2:0.7");
            }
            else
            {
                _owlIndex = -1;
            }

            _owl.Advance();
            _owlIndex++;
        }
        else if (name == "owlOnCar")
        {
            // Holds the car in its waiting pose before the owl advances onto it.
            _car.SetBool("WaitingForOwl", true);
            _owl.Advance();
        }
        else if (name == "owlHonk")
        {
            PlayCarHonk();
            _owl.Advance();
        }
        else if (name == "badgerEnter")
        {
            _badger.Enter();
        }
        else if (name == "badgerBefore")
        {
            _badger.MoveToBeforeCarDestination();
        }
        else if (name == "badgerCurious")
        {
            _badger.WalkToCar();
        }
        else if (name == "badgerExit")
        {
            _badger.WalkAway();
        }
        else if (name == "dayCloudsOut")
        {
            _dayClouds.FadeOut();
        }
        else if (name == "nightCloudsIn")
        {
            _nightClouds.StartClouds();
        }
        else if (name == "nightCloudsOut")
        {
            _nightClouds.StopClouds();
        }
        else if (name == "carDoor")
        {
            _car.SetTrigger("OpenDoor");
            // The four door sounds are spaced by their third argument to follow the open and close
            // animation, and the vibration spans the same stretch.
            SoundProxy.Instance.PlaySFX("DoorOpen", 0.8f, 0.5f);
            SoundProxy.Instance.PlaySFX("creakForward_slow", 1f, 2f);
            SoundProxy.Instance.PlaySFX("DoorClose", 0.9f, 4.8f);
            SoundProxy.Instance.PlaySFX("creakBack_slow", 0.5f, 5f);
            _vibration.FadeInOutVibrate(0.5f, 5.5f, 5f, 0.2f);
        }
        else if (name == "radio")
        {
            // Drops the mix to the quiet snapshot so the radio is heard over the regular sound;
            // "radioStop" returns to the regular snapshot.
            _regularQuiet.TransitionTo(5);
            _radio.ChangeStation();
        }
        else if (name == "radioStop")
        {
            _regularSnapshot.TransitionTo(5);
            _radio.StopRadio();
        }
        else if (name == "nightSound")
        {
            _nightSnapshot.TransitionTo(30);
        }
        else if (name == "deerLeave")
        {
            // The no-creak snapshot blends over 20 seconds while the deer walks away.
            _regularSnapshotNoCreak.TransitionTo(20);
            _animationManager.WalkAway();
        }
        else if (name == "deerLeaveEnd")
        {
            _animationManager.WalkAwayEnd();
        }
        else if (name == "lookUpAtStars")
        {
            _animationManager.LookUpAtStars();
        }
        else if (name == "lookDownFromStars")
        {
            _animationManager.LookDownFromStars();
        }
        else if (name == "deerRainStart")
        {
            _animationManager.RainStart();
        }
        else if (name == "deerRainStop")
        {
            _animationManager.RainStop();
        }
        else if (name == "deerLightningStart")
        {
            _animationManager.LightningStart();
        }
        else if (name == "deerLightningStop")
        {
            _animationManager.LightningStop();
        }
        else if (name == "deerTortoiseStart")
        {
            _animationManager.TortoiseLookStart();
        }
        else if (name == "deerTortoiseStop")
        {
            _animationManager.TortoiseLookStop();
        }
        else if (name == "birdsExit")
        {
            _flock.OverrideWithNewDestination(_flockExitPosition);
        }
        else if (name == "birdsReturn")
        {
            _flock.BeginAgain();
        }
        else if (name == "cliffCrack")
        {
            _cliffFragmentAnimator.SetTrigger("Advance");
            _vibration.Vibrate(0.3f, 2f);
        }
        else if (name == "squirrelCarStop")
        {
            TriggerSquirrelCarStop();
        }
        else if (name == "slowIn")
        {
            _mainCameraAnimator.SetBool("SlowIn", true);
        }
        else if (name == "slowOut")
        {
            _mainCameraAnimator.SetBool("SlowIn", false);
        }
        else if (name == "slowInMed")
        {
            _mainCameraAnimator.SetBool("SlowInMed", true);
        }
        else if (name == "slowOutMed")
        {
            _mainCameraAnimator.SetBool("SlowInMed", false);
        }
        else if (name == "sceneFadeAway")
        {
            // The lift-off moves do not start here; they run in WanderingLiftOffStarted once the
            // sound handler calls back for the started music section.
            _soundHandler.PlaySectionWithCallback("wandering_natureLiftOff:0.45", WanderingLiftOffStarted);
        }
        else if (name == "sceneFadeBack")
        {
            // Reverses the lift-off: the scene, dust, sun and sea light move back over 20 seconds.
            // The car holder waits 1 second and then takes 15 (delayTime plus 14), so it settles
            // at 16 seconds, before the scene finishes.
            float moveTime = 20f;

            float delayTime = 1;

            float rotateTime = delayTime + 14f;

            _nonCarScene.DOLocalMove(Vector3.zero, moveTime).SetEase(Ease.InOutSine);
            _nonCarScene.DOLocalRotateQuaternion(Quaternion.identity, moveTime).SetEase(Ease.InOutSine);

            _dusties.DOLocalMoveZ(0, moveTime).SetEase(Ease.InOutSine);

            _sunCircle.DOLocalMoveX(_startSunPosition, moveTime).SetEase(Ease.InOutSine);

            // Renderer.material gives this renderer its own material instance, so the tween
            // changes only this sea and not other users of the shared material.
            Material mat = _seaRenderer.material;
            Vector4 currentDir = mat.GetVector("_WorldLightDir");

            float dirX = currentDir.x;

            // Only the x of the light direction is tweened, through the local dirX. Each update
            // writes it back with y, z and w held at the values read here.
            DOTween.To(() => dirX, x => dirX = x, _startSeaLightDirection.x, moveTime).SetEase(Ease.InOutSine).OnUpdate(() =>
            {
                mat.SetVector("_WorldLightDir", new Vector4(dirX, currentDir.y, currentDir.z, currentDir.w));
            });

            _carHolder.DOLocalMove(Vector3.zero, rotateTime).SetEase(Ease.InOutSine).SetDelay(delayTime);
            _carHolder.DOLocalRotate(Vector3.zero, rotateTime).SetEase(Ease.InOutSine).SetDelay(delayTime);

            // The dialogue canvas snaps back at once instead of tweening, because its path would
            // not follow the car holder's delayed move.
            _carDialogueCanvas.transform.localPosition = _dialogueCanvasStartPos;
        }
        else if (name == "furyend")
        {
            Debug.Log("FURIOUS END. LIGHTNING STRIKETH NEAR THE CAR");

            // Lightning calls LightningStrikeNearCar when its final flash lands, which starts the
            // closing sequence.
            _lightning.FinalFlashNearCar(LightningStrikeNearCar);
        }
        else if (name == "deerTalk")
        {
            StartCoroutine(DelayDeerTalkMusic());
        }
        else if (name == "flatTrackOut")
        {
            _mainCameraAnimator.SetTrigger("FlatTrackOut");
        }
        else if (name == "ignition1")
        {
            // Both ignition cues play a failed-start sound with a vibration; the second uses a
            // shorter vibration.
            _soundHandler.HandleEventSoundTriggered("CarIgnitionFail1");
            _vibration.FadeInOutVibrate(0.17f, 5, 1f, 3f);
        }
        else if (name == "ignition2")
        {
            _soundHandler.HandleEventSoundTriggered("CarIgnitionFail2");
            _vibration.FadeInOutVibrate(0.17f, 3f, 0.5f, 3f);
        }
        else if (name == "director")
        {
            // These three cues only set save flags, with no visible effect.
            SaveData.SetSeenDirector();
        }
        else if (name == "architect")
        {
            SaveData.SetSeenArchitecture();
        }
        else if (name == "marine")
        {
            SaveData.SetSeenMarineBiology();
        }
    }

    /// <summary>
    /// Callback for the "sceneFadeAway" music section. It moves the scene to (-2.5, -2, -10) with a
    /// 25 degree tilt about x, and pushes the dust back 10 units. It also moves the sun to x 73.37
    /// and the sea light x to 0.02, all over 20 seconds.
    /// </summary>
    private void WanderingLiftOffStarted()
    {
        float moveTime = 20f;

        float delayTime = 1f;

        float rotateTime = delayTime + 14f;

        _nonCarScene.DOLocalMove(new Vector3(-2.5f, -2, -10), moveTime).SetEase(Ease.InOutSine);
        _nonCarScene.DOLocalRotateQuaternion(Quaternion.AngleAxis(25, Vector3.right), moveTime).SetEase(Ease.InOutSine);

        _dusties.DOLocalMoveZ(-10, moveTime).SetEase(Ease.InOutSine);

        Material mat = _seaRenderer.material;
        Vector4 currentDir = mat.GetVector("_WorldLightDir");
        // Saves the whole light vector before tweening so "sceneFadeBack" has a value to return x
        // to.
        _startSeaLightDirection = currentDir;
        float dirX = currentDir.x;

        DOTween.To(() => dirX, x => dirX = x, 0.02f, moveTime).SetEase(Ease.InOutSine).OnUpdate(() =>
        {
            mat.SetVector("_WorldLightDir", new Vector4(dirX, currentDir.y, currentDir.z, currentDir.w));
        });

        _sunCircle.DOLocalMoveX(73.37f, moveTime).SetEase(Ease.InOutSine);

        // Same 1-second delay and 15-second move as in the fade-back, so the car holder arrives at
        // 16 seconds in both directions.
        _carHolder.DOLocalMove(new Vector3(-6.85f, -0.2f, -1.8f), rotateTime).SetEase(Ease.InOutSine).SetDelay(delayTime);
        _carHolder.DOLocalRotate(new Vector3(0, 2.46f, 1.39f), rotateTime).SetEase(Ease.InOutSine).SetDelay(delayTime);

        // Places the dialogue canvas next to the moved car immediately, since the canvas is not
        // tweened along with the holder.
        _carDialogueCanvas.transform.localPosition = new Vector3(-2.81f, 3.94f, 10.03f);
    }

    /// <summary>
    /// Waits 2 seconds after the "deerTalk" cue before the sound handler gets the deer music cue.
    /// </summary>
    private IEnumerator DelayDeerTalkMusic()
    {
        yield return new WaitForSeconds(2f);

        _soundHandler.HandleEventMusicTriggered(":replace:deer_talks:1:0");
    }

    private void LightningStrikeNearCar()
    {
        StartCoroutine(EndLightningSequence());
    }

    /// <summary>
    /// Closing sequence after the last lightning strike. It flickers the flash, then after 1 second
    /// stops rain, lightning, stars and night clouds through the normal cue branches, starts the
    /// sunrise and hides the stag and car. It holds the camera pose for 15 seconds, waits 2 more,
    /// and from about 18 seconds fades the white flash off over 10.
    /// </summary>
    private IEnumerator EndLightningSequence()
    {
        //1. lightning strike
        _whiteFlash.FlashOnDelay(0.1f, 0.1f); //a flicker

        //2. effects end
        yield return new WaitForSeconds(1);

        // Going through the handler means "rainStop" also moves to the night snapshot and
        // "starsStop" also fades the star tint and deactivates the constellations.
        HandleEventEffectTriggered("rainStop");
        HandleEventEffectTriggered("lightningStop");
        HandleEventEffectTriggered("starsStop");
        HandleEventEffectTriggered("nightCloudsOut");

        _dayToNight.Sunrise();

        _stagObject.SetActive(false);
        _carHolder.gameObject.SetActive(false);

        //3. hold for a bit
        _mainCameraAnimator.SetBool("FinalLightningIn", true);

        yield return new WaitForSeconds(15f);

        _mainCameraAnimator.SetBool("FinalLightningIn", false);

        yield return new WaitForSeconds(2f);

        _whiteFlash.FlashOff(10f);
    }

    private void HideOwl()
    {
        _owl.gameObject.SetActive(false);
    }

    private void TriggerSparrows()
    {
        _sparrows.Play();
        _fallingLeaves.Play();
    }

    private void TriggerSmoke()
    {
        _smoke.Play();
    }

    /// <summary>
    /// The wind and the stop of the vibration started by "strongwind" both use 27 seconds, so they
    /// end together.
    /// </summary>
    private void TriggerStrongWind()
    {
        _weather.SetFastWind(27f);
        StartCoroutine(DelayStopVibration(27f));
    }

    private IEnumerator DelayStopVibration(float delay)
    {
        yield return new WaitForSeconds(delay);
        _vibration.StopVibration(true);
    }

    /// <summary>
    /// -80 is the lowest level the mixer parameter is set to here; it fades over the 5-second
    /// default unless fade is false.
    /// </summary>
    public void MuteSFX(bool fade = true)
    {
        _muted = true;
        SetMasterVolume(-80, fade);
    }

    /// <summary>
    /// Returns early when not muted, so repeated or unmatched unmutes leave the current volume
    /// alone. Otherwise it raises "SFXVolume" to 20, over 10 seconds by default.
    /// </summary>
    public void UnmuteSFX(bool fade = true, float fadeTime = 10f)
    {
        if (!_muted)
        {
            return;
        }

        _muted = false;
        SetMasterVolume(20, fade, fadeTime);
    }

    /// <summary>
    /// DOKill first removes any running tweens on the mixer, so a new mute or unmute does not fight
    /// a fade still in progress.
    /// </summary>
    private void SetMasterVolume(float volume, bool fade = true, float fadeTime = 5f)
    {
        Debug.Log("Setting master vol " + volume);
        _sfxMixer.DOKill();
        if (fade)
        {
            _sfxMixer.DOSetFloat("SFXVolume", volume, fadeTime);
        }
        else
        {
            _sfxMixer.SetFloat("SFXVolume", volume);
        }
    }

    /// <summary>
    /// Activates both animals before the trigger so the Animator on the reactivated tortoise
    /// receives "Advance".
    /// </summary>
    public void EnterTortoise()
    {
        _tortoise.gameObject.SetActive(true);
        _frog.gameObject.SetActive(true);

        _tortoise.SetTrigger("Advance");
    }

    private void PlayCarHonk()
    {
        SoundProxy.Instance.PlaySFX("carHorn", 0.1f);
        _vibration.Vibrate(1f, 0.7f);
    }

    /// <summary>
    /// Hides the owl if present and runs the crumble timeline; callback, if given, runs at the end
    /// of that timeline.
    /// </summary>
    public void FinalCliffCrumble(System.Action callback = null)
    {
        if (_owl != null)
        {
            _owl.gameObject.SetActive(false);
        }

        //this is called after the reading is ready to roll and after the first dialogue chunk has played
        StartCoroutine(FinalCrumble(callback));
    }

    /// <summary>
    /// Timeline from the start: skids and the big puddle fade over 7 seconds. The cliff advances at
    /// 4, 14, 25 and 32 seconds with growing vibration, which is started at 32 and stopped at 38.
    /// The callback runs at 43. The "cliffCrack" cue fires the same trigger, so a crack before this
    /// shifts the steps.
    /// </summary>
    private IEnumerator FinalCrumble(System.Action callback = null)
    {
        for (int i = 0; i < _skids.Length; i++)
        {
            _skids[i].DOFade(0, 7);
        }

        if (_puddles != null)
        {
            _puddles.FadeBigPuddleOut(7f);
        }

        yield return new WaitForSeconds(4f);

        _cliffFragmentAnimator.SetTrigger("Advance");
        _vibration.Vibrate(0.4f, 2f);

        yield return new WaitForSeconds(10f);

        _cliffFragmentAnimator.SetTrigger("Advance");
        _vibration.Vibrate(0.6f, 3f);

        yield return new WaitForSeconds(11f);

        _cliffFragmentAnimator.SetTrigger("Advance");
        _vibration.Vibrate(0.8f, 4f);

        yield return new WaitForSeconds(7f);

        _cliffFragmentAnimator.SetTrigger("Advance");
        _vibration.StartVibration(1f, false, 1.5f);

        yield return new WaitForSeconds(6f);

        _vibration.StopVibration(true);

        yield return new WaitForSeconds(5f);

        // Callback is optional, so a null check guards the call.
        if (callback != null)
        {
            callback();
        }
    }
}
