// Stand-in for UnityEngine.Audio.AudioMixer, AudioMixerGroup and AudioMixerSnapshot (Unity engine):
// no mixing; the mixer keeps the values of the parameters the host exposes and which snapshot was
// last transitioned to.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

		public AudioMixer(string name)
		{
			this.name = name;
		}

		// Host: the snapshot last transitioned to (null before any).
		public AudioMixerSnapshot CurrentSnapshot { get; internal set; }

		// Host: makes a parameter exposed, as the mixer asset would, with its starting value.
		public void ExposeParameter(string name, float value)
		{
			_parameters[name] = value;
		}

		// Like the engine, only exposed parameters can be read or set; false otherwise.
		public bool GetFloat(string name, out float value)
		{
			return _parameters.TryGetValue(name, out value);
		}

		public bool SetFloat(string name, float value)
		{
			if (!_parameters.ContainsKey(name))
			{
				return false;
			}
			_parameters[name] = value;
			return true;
		}
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixerGroup(AudioMixer mixer, string name)
		{
			audioMixer = mixer;
			this.name = name;
		}

		public AudioMixer audioMixer { get; private set; }
	}

	public class AudioMixerSnapshot : Object
	{
		public AudioMixerSnapshot(AudioMixer mixer, string name)
		{
			audioMixer = mixer;
			this.name = name;
		}

		public AudioMixer audioMixer { get; private set; }

		// Makes this the mixer's current snapshot (the blend over timeToReach is not modelled).
		public void TransitionTo(float timeToReach)
		{
			audioMixer.CurrentSnapshot = this;
		}
	}
}
