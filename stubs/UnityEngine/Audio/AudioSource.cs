// Stand-in for UnityEngine.AudioSource and UnityEngine.AudioListener (Unity engine): no sound is
// made; a clip "plays" for its length of unscaled game time (pitch scales the speed), so isPlaying,
// time and the other settings read as they would in the engine.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private AudioClip _clip;
		private bool _playing;
		private float _position;
		private float _delay;
		private float _volume = 1f;
		private float _pan;

		public bool loop { get; set; }
		public bool mute { get; set; }
		public float pitch { get; set; } = 1f;
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp(value, 0f, 1f); }
		}

		public float panStereo
		{
			get { return _pan; }
			set { _pan = Mathf.Clamp(value, -1f, 1f); }
		}

		// A new clip stops the one playing, as in the engine.
		public AudioClip clip
		{
			get { return _clip; }
			set
			{
				if (value != _clip)
				{
					Stop();
				}
				_clip = value;
			}
		}

		// True while playing (also while waiting out a PlayDelayed delay) until a non-looping clip ends.
		public bool isPlaying
		{
			get { return _playing && _clip != null && (loop || _position < _clip.length); }
		}

		// Playback position in seconds; setting it moves the position (also before Play).
		public float time
		{
			get { return _clip == null ? 0f : Mathf.Clamp(_position, 0f, _clip.length); }
			set { _position = _clip == null ? 0f : Mathf.Clamp(value, 0f, _clip.length); }
		}

		// Plays from the current position (restarts when already playing); an inactive or disabled
		// source does not play.
		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			if (_clip == null || !enabled || !gameObject.activeInHierarchy)
			{
				return;
			}
			if (_playing)
			{
				_position = 0f;
			}
			_delay = delay > 0f ? delay : 0f;
			_playing = true;
		}

		public void Stop()
		{
			_playing = false;
			_position = 0f;
			_delay = 0f;
		}

		protected internal override void EngineDisable()
		{
			Stop();
		}

		protected internal override void EngineFrame()
		{
			if (!_playing || _clip == null)
			{
				return;
			}
			float dt = Time.unscaledDeltaTime;
			if (_delay > 0f)
			{
				_delay -= dt;
				if (_delay > 0f)
				{
					return;
				}
				dt = -_delay;
				_delay = 0f;
			}
			_position += dt * pitch;
			float length = _clip.length;
			if (_position >= length || _position < 0f)
			{
				if (loop && length > 0f)
				{
					_position = ((_position % length) + length) % length;
				}
				else
				{
					Stop();
				}
			}
		}
	}

	public class AudioListener : Behaviour
	{
		// Master volume of all sound (0 mutes).
		public static float volume { get; set; } = 1f;
	}
}
