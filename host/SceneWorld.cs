// Scene 0: the world around the car: day to night and its listeners, the effects the dialogue and
// the director cue, the animals, the cliff and the cutscenes. Art is absent: renderers and
// particles carry no meshes or sprites, only the values the code reads and writes.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;
using UnityStandardAssets.ImageEffects;

public static partial class Scene
{
	/// <summary>
	/// Set by BuildCamera and read by BuildTitle and BuildWorld, so BuildCamera must run before
	/// both.
	/// </summary>
	private static Animator _camera;

	/// <summary>
	/// Reads _car, _stag and the AnimateDialogue from BuildStory, so BuildStory must run first.
	/// </summary>
	private static void BuildWorld(Transform canvas)
	{
		DayToNight dayToNight = Add<DayToNight>("DayToNight");
		dayToNight.SunLight = Obj("Sun");
		Light sun = dayToNight.SunLight.AddComponent<Light>();
		sun.intensity = 1.2f;
		sun.shadowStrength = 0.8f;
		// The Bloom and the vignette come from BuildCamera.
		dayToNight.BloomEffects = new[] { _camera.GetComponent<Bloom>() };
		dayToNight.CameraVignettes = new[] { _camera.GetComponent<VignetteAndChromaticAberration>() };
		dayToNight.StarParticles = Add<ParticleSystem>("StarParticles");
		dayToNight._skyGradient = Add<GradientThreeWay>("SkyGradient");
		dayToNight.FadeTime = 120f;
		dayToNight.NightFadeTime = 60f;
		dayToNight.SunriseTime = 30f;
		dayToNight.NightLength = 60f;
		dayToNight.SunsetLightRotation = new Vector3(10f, 200f, 0f);
		dayToNight.SunsetLightIntensity = 0.6f;
		dayToNight.SunsetShadowStrength = 0.5f;
		dayToNight.SunsetVignette = 0.3f;
		dayToNight.NightLightRotation = new Vector3(-10f, 220f, 0f);
		dayToNight.NightLightIntensity = 0.2f;
		dayToNight.NightShadowStrength = 0.1f;
		dayToNight.NightVignette = 0.4f;
		dayToNight.SunsetBloomIntensity = 1f;
		dayToNight.NightBloomIntensity = 0.5f;
		// BuildCamera adds no AmplifyColorEffect, so one is added here unless the camera already
		// has one.
		dayToNight.ColourGrades = new[] { _camera.GetComponent<AmplifyColorEffect>() ?? _camera.gameObject.AddComponent<AmplifyColorEffect>() };

		// Listeners that follow the time of day.
		SettingSun settingSun = Add<SettingSun>("SettingSun");
		settingSun.gameObject.AddComponent<MeshRenderer>();
		settingSun.transform.localPosition = new Vector3(0f, 12f, 80f);
		settingSun.EndPosition = new Vector3(0f, 2f, 80f);
		settingSun.EndScale = 1.4f;
		settingSun.StartColorTop = new Color(1f, 0.95f, 0.7f, 1f);
		settingSun.StartColorBottom = new Color(1f, 0.85f, 0.5f, 1f);
		settingSun.EndColourTop = new Color(1f, 0.5f, 0.2f, 1f);
		settingSun.EndColourBottom = new Color(0.9f, 0.3f, 0.2f, 1f);
		RisingMoon moon = Add<RisingMoon>("RisingMoon");
		moon.gameObject.AddComponent<MeshRenderer>();
		moon.transform.localPosition = new Vector3(20f, -10f, 80f);
		moon.EndPosition = new Vector3(20f, 15f, 80f);
		TintColorOverTime sea = Add<TintColorOverTime>("SeaTint");
		sea.gameObject.AddComponent<MeshRenderer>();
		// A new material per renderer, so changing one renderer's colour does not change the
		// others.
		sea.GetComponent<MeshRenderer>().sharedMaterial = new Material();
		sea.SunriseColor = new Color(0.6f, 0.8f, 1f, 1f);
		sea.SunsetColor = new Color(1f, 0.6f, 0.4f, 1f);
		sea.NightColor = new Color(0.1f, 0.15f, 0.3f, 1f);
		TintImageOverTime sky = Add<TintImageOverTime>("SkyTint", canvas);
		sky.gameObject.AddComponent<Image>();
		sky.SunriseColor = new Color(0.7f, 0.85f, 1f, 1f);
		sky.PreSunsetColor = new Color(1f, 0.8f, 0.6f, 1f);
		sky.SunsetColor = new Color(1f, 0.5f, 0.3f, 1f);
		sky.PreNightColor = new Color(0.4f, 0.3f, 0.5f, 1f);
		sky.NightColor = new Color(0.05f, 0.05f, 0.2f, 1f);
		sky.PreSunriseColor = new Color(0.5f, 0.4f, 0.6f, 1f);
		TintGroupOverTime land = Add<TintGroupOverTime>("LandTint");
		land._renderers = new[] { Add<MeshRenderer>("Hills", land.transform), Add<MeshRenderer>("Cliff", land.transform) };
		// Each land renderer gets its own material for the same reason.
		foreach (MeshRenderer r in land._renderers) { r.sharedMaterial = new Material(); }
		land.SunsetColor = new Color(0.9f, 0.6f, 0.5f, 1f);
		land.NightColor = new Color(0.2f, 0.2f, 0.35f, 1f);
		TriggerAnimation beam = Obj("LighthouseBeam").AddComponent<TriggerAnimation>();
		// The clip name here and AnimationName must match.
		AnimationWith(beam.gameObject, "BeamOn", 2f);
		beam.AnimationName = "BeamOn";
		beam.OnNight = true;
		beam.NightDelayFraction = 0.5f;
		Add<ParticleSystem>("SeaSparkle").gameObject.AddComponent<DayToNightParticleTrigger>();

		Weather weather = Add<Weather>("Weather");
		Set(weather, "_swayingObjects", new[] { Obj("Grass", weather.transform).transform, Obj("Bush", weather.transform).transform });
		Set(weather, "_windParticles", new[] { Add<ParticleSystem>("WindLeaves", weather.transform) });
		Radio radio = Add<Radio>("Radio");
		radio.gameObject.AddComponent<AudioSource>();
		radio.Stations = new[] { Clip("Audio/Misc/radio1"), Clip("Audio/Misc/radio2") };
		radio.Statics = new[] { Clip("Audio/Misc/static") };
		GameObject flocks = Obj("Flocks");
		FlockManager flockManager = flocks.AddComponent<FlockManager>();
		Set(flockManager, "_butterflies", Obj("Butterflies", flocks.transform));
		Set(flockManager, "_fireflies", Obj("Fireflies", flocks.transform, false));

		EffectsManager effects = Add<EffectsManager>("EffectsManager");
		// The Car's Animator from BuildStory is the only Animator under CarHolder, so index 0 is
		// that one.
		Set(effects, "_car", _car.GetComponentsInChildren<Animator>()[0]);
		Set(effects, "_carHolder", _car.transform);
		Set(effects, "_stagObject", _stag);
		Set(effects, "_mainCameraAnimator", _camera);
		Set(effects, "_starsMat", new Material());
		Set(effects, "_sunCircle", Obj("SunCircle").transform);
		Set(effects, "_carDialogueCanvas", canvas);
		Set(effects, "_nonCarScene", Obj("NonCarScene").transform);
		Set(effects, "_dusties", Obj("Dusties").transform);
		// The same LetterParent the dialogue places its letters under.
		Set(effects, "_letterParent", UnityEngine.Object.FindObjectOfType<AnimateDialogue>().LetterParent);
		Set(effects, "_squintBars", Bars());
		WhiteFlash flash = Add<WhiteFlash>("WhiteFlash", canvas);
		flash.gameObject.AddComponent<Image>();
		Set(effects, "_whiteFlash", flash);
		Set(effects, "_shootingStar", Effect<ShootingStar>("ShootingStar"));
		Set(effects, "_rain", Effect<ParticleTrigger>("Rain"));
		Set(effects, "_stars", new[] { Effect<ParticleTrigger>("Stars") });
		Set(effects, "_fallingLeaves", Effect<ParticleHolder>("FallingLeaves"));
		Set(effects, "_smoke", Effect<SmokeTwist>("Smoke"));
		Lightning lightning = Add<Lightning>("Lightning");
		Add<Light>("FlashNear", lightning.transform);
		Add<Light>("FlashFar", lightning.transform);
		Set(effects, "_lightning", lightning);
		Set(effects, "_seaRenderer", sea.GetComponent<MeshRenderer>());
		Set(effects, "_nightClouds", Clouds<NightClouds>("NightClouds"));
		Set(effects, "_dayClouds", Clouds<FadeableClouds>("DayClouds"));
		Set(effects, "_puddles", Clouds<Puddles>("Puddles"));
		Set(effects, "_flock", Add<FlockController>("Birds"));
		// Fills _acrobatConstellation, _pelicanConstellation and so on. Each gets three
		// SpriteRenderer children, which Constellation fades as its stars.
		foreach (string name in new[] { "acrobat", "pelican", "enid", "avery", "worm" })
		{
			Set(effects, "_" + name + "Constellation", Clouds<Constellation>(name + "Constellation"));
		}
		Animator star = Add<Animator>("SingleStar");
		star.AddState("Hidden");
		star.AddState("Shown");
		star.AddTransition("Hidden", "Shown", "Appear");
		Set(effects, "_singleStarAnimator", star);

		Sparrows sparrows = Add<Sparrows>("Sparrows");
		Set(sparrows, "_pathAnimations", new[] { AnimationWith(Obj("SparrowPath", sparrows.transform), "Path", 4f) });
		Set(effects, "_sparrows", sparrows);

		Squirrel squirrel = Add<Squirrel>("Squirrel", Obj("Tree").transform);
		SquirrelStates(squirrel.gameObject.AddComponent<Animator>());
		Set(effects, "_squirrel", squirrel);

		Tortoise tortoise = Add<Tortoise>("Tortoise");
		tortoise.ParentJoint = Obj("Joint", tortoise.transform).transform;
		Animator tortoiseAnimator = tortoise.gameObject.AddComponent<Animator>();
		tortoiseAnimator.AddState("Hidden");
		tortoiseAnimator.AddState("Walking");
		tortoiseAnimator.AddState("Leaving");
		tortoiseAnimator.AddTransition("Hidden", "Walking", "Advance");
		tortoiseAnimator.AddBoolTransition(null, "Leaving", "Leave", true);
		Set(effects, "_tortoise", tortoiseAnimator);
		Animator frog = Add<Animator>("Frog");
		frog.AddState("Sitting");
		frog.AddState("Hopping", 1f, new FrogOntoTurtBehaviour());
		frog.AddState("OnTortoise");
		frog.AddTransition("Sitting", "Hopping", "Advance");
		// Sitting goes to Hopping either on the Advance trigger or when the OnTortoise bool is
		// true.
		frog.AddBoolTransition("Sitting", "Hopping", "OnTortoise", true);
		frog.AddExitTransition("Hopping", "OnTortoise");
		Set(effects, "_frog", frog);

		GameObject owlPath = Obj("OwlPath");
		// AnimationWith reuses this Animation, so both swoops sit on one component.
		// ParentSwoopFromBehind, added first, becomes its default clip.
		owlPath.AddComponent<Animation>();
		AnimationWith(owlPath, "ParentSwoopFromBehind", 4f);
		AnimationWith(owlPath, "ParentSwoopFromLeft", 4f);
		Owl owl = Add<Owl>("Owl", owlPath.transform);
		Animator owlAnimator = owl.gameObject.AddComponent<Animator>();
		owlAnimator.AddState("Flying");
		owlAnimator.AddState("Landing", 2f);
		owlAnimator.AddState("OnCar");
		owlAnimator.AddState("TakeOff", 1.5f);
		// The clips' animation events: the landing ends on the car, the take-off out of frame.
		owlAnimator.AddEvent("Landing", "ParentToCar");
		owlAnimator.AddEvent("TakeOff", "MoveOutOfFrame");
		owlAnimator.AddTransition(null, "Landing", "LandOnCar");
		owlAnimator.AddExitTransition("Landing", "OnCar");
		owlAnimator.AddTransition("OnCar", "TakeOff", "FlyOffCar");
		owlAnimator.AddExitTransition("TakeOff", "Flying");
		Set(effects, "_owl", owl);

		Badger badger = Add<Badger>("Badger");
		Animator badgerAnimator = badger.gameObject.AddComponent<Animator>();
		badgerAnimator.AddState("Idle");
		badger.gameObject.AddComponent<NavMeshAgent>();
		Set(badger, "_destinations", new[] { new Vector3(5f, 0f, 0f), new Vector3(-5f, 0f, 2f) });
		Set(badger, "_carDestination", new Vector3(1f, 0f, 1f));
		Set(badger, "_endDestination", new Vector3(20f, 0f, 0f));
		Set(effects, "_badger", badger);

		Animator cliff = Add<Animator>("CliffFragment");
		cliff.AddState("Whole");
		string[] stages = { "Crack", "DipStart", "BreakAway", "FallOff" };
		string previous = "Whole";
		for (int i = 0; i < stages.Length; i++)
		{
			CliffBehaviour behaviour = new CliffBehaviour();
			// Enum.ToObject turns the index into the field's enum type: Crack gets 0, DipStart 1,
			// BreakAway 2 and FallOff 3. The stage order must match the enum's values.
			Set(behaviour, "_cliffState", System.Enum.ToObject(Field(behaviour, "_cliffState").FieldType, i));
			cliff.AddState(stages[i], 0f, behaviour);
			// Each stage is reached from the one before on Advance: Whole, Crack, DipStart,
			// BreakAway, FallOff.
			cliff.AddTransition(previous, stages[i], "Advance");
			previous = stages[i];
		}
		Set(effects, "_cliffFragmentAnimator", cliff);

		// Cutscenes.
		Add<CutsceneManager>("CutsceneManager");
		FrontWideShotMove wide = Add<FrontWideShotMove>("FrontWideShotMove");
		Set(wide, "_componentsToPlay", new[] { AnimationWith(Obj("WideCamera", wide.transform), "WideShot", 60f) });
		CutsceneParts(wide, "WideShot");
		GameObject cutawayBirds = Obj("CutawayBirds", wide.transform, false);
		Set(wide, "_birdsParent", cutawayBirds);
		Set(wide, "_birds", new[] { AnimationWith(Obj("Gull", cutawayBirds.transform), "Glide", 10f) });
		TopDownMove topDown = Add<TopDownMove>("TopDownMove");
		Set(topDown, "_componentsToPlay", new[] { AnimationWith(Obj("TopDownCamera", topDown.transform), "TopDown", 20f) });
		CutsceneParts(topDown, "TopDown");
		Set(topDown, "_sea", Obj("Sea").transform);
		Set(topDown, "_waves", new[] { Add<Wave>("Wave", topDown.transform) });

		if (Trailer)
		{
			Trailer trailer = Add<Trailer>("Trailer");
			Set(trailer, "_camera", _camera);
			Set(trailer, "_stars", Obj("TrailerStars", null, false));
			// The trailer's sky runs without the story's cues: the day goes on to night by itself.
			dayToNight.ForceCycle = true;
		}
	}

	/// <summary>The main camera: its animator (the intro's descent, the trailer, the camera cues) and image effects.</summary>
	private static void BuildCamera()
	{
		GameObject cameraObject = Obj("MainCamera");
		cameraObject.AddComponent<Camera>();
		Bloom bloom = cameraObject.AddComponent<Bloom>();
		bloom.settings.intensity = 0.8f;
		bloom.settings.threshold = 0.9f;
		bloom.settings.radius = 2f;
		VignetteAndChromaticAberration vignette = cameraObject.AddComponent<VignetteAndChromaticAberration>();
		vignette.intensity = 0.2f;

		_camera = cameraObject.AddComponent<Animator>();
		_camera.AddState("Sky");
		_camera.AddState("Down");
		_camera.AddTransition("Sky", "Down", "DownFromSky");
		_camera.AddTransition(null, "Trailer", "Start");
		_camera.AddState("Trailer");
		_camera.AddTransition(null, "FlatTrackOut", "FlatTrackOut");
		_camera.AddState("FlatTrackOut");

	}

	/// <summary>A cutscene's cameras (the main one and its own, off until it plays) and the set it toggles on.</summary>
	private static void CutsceneParts(AbstractCutscene cutscene, string name)
	{
		Set(cutscene, "_mainCamera", _camera.GetComponent<Camera>());
		Set(cutscene, "_sceneCamera", Add<Camera>(name + "Camera", cutscene.transform, false));
		Set(cutscene, "_objectsToToggle", new[] { Obj(name + "Set", cutscene.transform, false) });
	}

	/// <summary>
	/// The ParticleSystem goes on a Particles child, not on the effect's own object.
	/// </summary>
	private static T Effect<T>(string name) where T : Component
	{
		T effect = Add<T>(name);
		Add<ParticleSystem>("Particles", effect.transform);
		return effect;
	}

	private static T Clouds<T>(string name) where T : Component
	{
		T clouds = Add<T>(name);
		// Three renderers each, named e.g. DayClouds0 to DayClouds2.
		for (int i = 0; i < 3; i++) { Add<SpriteRenderer>(name + i, clouds.transform); }
		return clouds;
	}

	private static Animation AnimationWith(GameObject go, string clip, float length)
	{
		// Reuses an Animation already on the object, so repeated calls collect their clips on one
		// component.
		Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		AnimationClip c = new AnimationClip(clip, length);
		animation.AddClip(c, clip);
		// Only the first clip added becomes the default. Later ones leave it as it is.
		if (animation.clip == null) { animation.clip = c; }
		return animation;
	}

	private static Animation Bars()
	{
		GameObject bars = Obj("SquintBars");
		// All six clips share one Animation. NarrowedBars, added first, is its default clip.
		foreach (string clip in new[] { "NarrowedBars", "UnnarrowedBars", "CloseIntroBars", "OpenIntroBars", "FullyCloseBars", "FullyOpenBars" })
		{
			AnimationWith(bars, clip, 2f);
		}
		return bars.GetComponent<Animation>();
	}

	private static AudioClip Clip(string path)
	{
		// The path is relative to a Resources folder and has no extension. Resources.Load returns
		// null when nothing is found there.
		return Resources.Load<AudioClip>(path);
	}

	/// <summary>The squirrel's run down the tree, its look around (re-entered until it runs back up) and its leave.</summary>
	private static void SquirrelStates(Animator squirrel)
	{
		squirrel.AddState("InTree");
		squirrel.AddState("RunIn", 1.5f, new SquirrelRunInBehaviour());
		squirrel.AddState("LookingAround", 2f, new SquirrelLookingAroundBehaviour());
		squirrel.AddState("RunUpTree", 1.5f);
		squirrel.AddState("OnCar", 0f, new ParentToCar());
		squirrel.AddState("OffCar", 1f, new Unparent());
		squirrel.AddTransition("InTree", "RunIn", "JumpOffTree");
		squirrel.AddExitTransition("RunIn", "LookingAround");
		squirrel.AddTransition("LookingAround", "RunUpTree", "RunUpTree");
		// LookingAround exits into itself, so it repeats until the RunUpTree trigger fires.
		squirrel.AddExitTransition("LookingAround", "LookingAround");
		squirrel.AddExitTransition("RunUpTree", "InTree");
		squirrel.AddTransition(null, "OnCar", "Tilt");
		squirrel.AddTransition("OnCar", "OffCar", "RunAway");
		squirrel.AddExitTransition("OffCar", "InTree");
	}
}
