// Stand-in for UnityEngine.Animation (legacy) and AnimationClip (Unity engine): no poses; a played
// clip runs for its length of game time, so what is playing can be read.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public AnimationClip()
		{
		}

		// Host: a clip with a name and a length in seconds.
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class Animation : Behaviour
	{
		private Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
		private AnimationClip _playing;
		private string _playingName;
		private float _time;

		// The default clip, played by Play().
		public AnimationClip clip { get; set; }

		public bool isPlaying
		{
			get { return _playing != null; }
		}

		// Host: adds a clip that Play(name) can play.
		public void AddClip(AnimationClip clip, string newName)
		{
			_clips[newName] = clip;
		}

		public bool IsPlaying(string name)
		{
			return _playing != null && _playingName == name;
		}

		public bool Play()
		{
			return Begin(clip, clip == null ? null : clip.name);
		}

		// False when there is no clip of that name.
		public bool Play(string animation)
		{
			AnimationClip c;
			return Begin(_clips.TryGetValue(animation, out c) ? c : null, animation);
		}

		public void Stop()
		{
			_playing = null;
			_time = 0f;
		}

		private bool Begin(AnimationClip c, string name)
		{
			if (c == null)
			{
				return false;
			}
			_playing = c;
			_playingName = name;
			_time = 0f;
			return true;
		}

		protected internal override void EngineFrame()
		{
			if (_playing == null)
			{
				return;
			}
			_time += Time.deltaTime;
			if (_time >= _playing.length)
			{
				Stop();
			}
		}
	}
}
