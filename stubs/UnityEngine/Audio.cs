// Stand-in for Unity's audio: a clip has a length and plays for that long in game time; no sound is made.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
	}

	public sealed class AudioClip : Object
	{
		private AudioClip()
		{
		}

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		// As in Unity; the host uses it to make silent clips of a given length.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			return clip;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private AudioClip _clip;
		[NonSerialized] private bool playing;
		[NonSerialized] private bool paused;
		// Play position: basePosition seconds at game time baseTime, then advancing with pitch.
		[NonSerialized] private float basePosition;
		[NonSerialized] private float baseTime;
		private float _pitch = 1f;

		public AudioClip clip
		{
			get { return _clip; }
			set
			{
				if (value != _clip)
					Stop();
				_clip = value;
			}
		}

		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float pan { get; set; }
		public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		public float pitch
		{
			get { return _pitch; }
			set
			{
				Rebase();
				_pitch = value;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!playing || paused || _clip == null || !enabled)
					return false;
				if (!loop && RawPosition() >= _clip.length)
				{
					playing = false;
					basePosition = 0f;
					return false;
				}
				return true;
			}
		}

		public float time
		{
			get
			{
				if (_clip == null)
					return 0f;
				if (!playing || paused)
					return basePosition;
				float p = RawPosition();
				float len = _clip.length;
				if (len <= 0f)
					return 0f;
				if (loop)
					return p % len;
				return p >= len ? 0f : p;
			}
			set
			{
				basePosition = Math.Max(0f, value);
				baseTime = Time.time;
			}
		}

		// A paused source resumes; otherwise the clip starts from the set position (0 after Stop or a restart).
		public void Play()
		{
			if (playing && !paused)
				basePosition = 0f;
			if (!playing && _clip != null && basePosition >= _clip.length)
				basePosition = 0f;
			playing = _clip != null;
			paused = false;
			baseTime = Time.time;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			basePosition = 0f;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			basePosition = time;
			paused = true;
		}

		// Only a paused source goes on; a stopped, finished or playing one is left as it is.
		public void UnPause()
		{
			if (paused)
				Play();
		}

		// As in Unity: a source stops when disabled and, with playOnAwake, plays its clip when enabled.
		private void OnEnable()
		{
			if (playOnAwake && _clip != null)
				Play();
		}

		private void OnDisable()
		{
			Stop();
		}

		private float RawPosition()
		{
			return basePosition + (Time.time - baseTime) * Math.Abs(_pitch);
		}

		private void Rebase()
		{
			if (playing && !paused)
			{
				basePosition = RawPosition();
				baseTime = Time.time;
			}
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}

namespace UnityEngine.Audio
{
	// UnityEngine.Audio is imported by the game but none of its types is used; a namespace needs a type to exist.
	internal static class AudioNamespacePlaceholder
	{
	}
}
