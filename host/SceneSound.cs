// Scene 0: the sound managers, the fixed sound effects with their clips, and the mixers' snapshots
// (made for every snapshot field the scene leaves unset, Scene.FillAudioAssets).
using UnityEngine;
using UnityEngine.Audio;

public static partial class Scene
{
	private static void BuildSound()
	{
		Add<SoundProxy>("SoundProxy");
		SoundManager manager = Add<SoundManager>("SoundManager");
		manager.MusicOutputs = new AudioMixerGroup[manager.MusicBuffer];
		for (int i = 0; i < manager.MusicOutputs.Length; i++) { manager.MusicOutputs[i] = new AudioMixerGroup(_musicMixer, "Music" + i); }
		Sound sound = Add<Sound>("Sound");
		string[] fields = { "_carFail1", "_carFail2", "_fallingRocks", "_longCreak", "_slowCrush", "_carHorn" };
		string[] clips = { "carIgnitionFail1", "carIgnitionFail2", "rocksFalling", "longCreak", "slowCrush", "carHorn" };
		for (int i = 0; i < fields.Length; i++)
		{
			AudioSource source = Add<AudioSource>(fields[i].TrimStart('_'), sound.transform);
			source.clip = Clip("Audio/Effects/" + clips[i]);
			Set(sound, fields[i], source);
		}
		Add<SoundEventHandler>("SoundEventHandler");
		Set(Add<Snapshots>("Snapshots"), "_deerAppearMixer", Mixer("DeerAppear", "DeerAppearMaster"));
	}
}
