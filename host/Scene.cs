// Scene 0, built in code the way Unity would load it: an object for each component the game uses,
// the serialized values the code reads, the prefabs it instantiates (inactive templates) and the
// animator states whose StateMachineBehaviours the game waits on. What is left unset is filled by
// the engine stand-in (CoreEngine.FillSerializedFields); art stays absent.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scene
{
	public static bool Kiosk, Trailer, Demo;

	private static AudioMixer _masterMixer, _sfxMixer, _musicMixer;

	public static void Build()
	{
		_masterMixer = Mixer("Master", "MasterVolume", "SFXVolume", "SFXReverb", "MusicVolume");
		_sfxMixer = Mixer("SFX", "SFXVolumeSlider", "SFXVolume", "SFXReverb");
		_musicMixer = Mixer("Music", "MusicVolumeSlider");

		GameObject managers = Obj("Managers");
		managers.AddComponent<GameEngine>();
		managers.AddComponent<InputHandler>();
		managers.AddComponent<LoadingHandler>();
		managers.AddComponent<MoodManager>();
		managers.AddComponent<PersistentData>();
		managers.AddComponent<SteamAchievements>();
		managers.AddComponent<Highlight>().gameObject.AddComponent<AudioSource>();

		BuildCamera();
		Transform canvas = BuildTitle();
		BuildPause(canvas);
		BuildStory(canvas);
		BuildWorld(canvas);
		BuildSound();

		if (Kiosk) { Set(Add<KioskMode>("Kiosk"), "_kioskText", Txt("KioskText", canvas, "", false)); }

		// Mixer assets are not components: every unset one points into the master mixer.
		foreach (MonoBehaviour mb in Engine.Objects.SelectMany(o => o.GetComponents<MonoBehaviour>()))
		{
			FillAudioAssets(mb);
		}
	}

	private static AudioMixer Mixer(string name, params string[] parameters)
	{
		AudioMixer mixer = new AudioMixer(name);
		foreach (string p in parameters) { mixer.ExposeParameter(p, 0f); }
		return mixer;
	}

	private static void FillAudioAssets(MonoBehaviour mb)
	{
		for (Type t = mb.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(mb) != null) { continue; }
				string name = f.Name.TrimStart('_');
				if (f.FieldType == typeof(AudioMixer)) { f.SetValue(mb, _masterMixer); }
				else if (f.FieldType == typeof(AudioMixerSnapshot)) { f.SetValue(mb, new AudioMixerSnapshot(_masterMixer, name)); }
				else if (f.FieldType == typeof(AudioMixerGroup)) { f.SetValue(mb, new AudioMixerGroup(_masterMixer, name)); }
				else if (f.FieldType == typeof(AudioMixerGroup[])) { f.SetValue(mb, new[] { new AudioMixerGroup(_masterMixer, name) }); }
			}
		}
	}
}
