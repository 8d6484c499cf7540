// Stand-in for Unity's Animator and legacy Animation: states and clips are timed in game time, nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		internal float _normalizedTime;
		internal float _length;

		public bool IsName(string name)
		{
			return this.name != null && (name == this.name || name == "Base Layer." + this.name);
		}

		public float normalizedTime { get { return _normalizedTime; } }
	}

	// The game's controllers are not available: a played state (or a trigger, which stands for the
	// state of the same name) becomes the current state and lasts Host.StateLengths[name] seconds, else 1.
	public class Animator : Behaviour
	{
		private sealed class LayerState
		{
			public string name;
			public float start;
		}

		private readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();

		public float speed { get; set; } = 1f;

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			int index = layer < 0 ? 0 : layer;
			LayerState current;
			// Playing the state that is still running does not restart it, as in Unity.
			if (float.IsNegativeInfinity(normalizedTime) && layers.TryGetValue(index, out current)
				&& current.name == stateName && Normalized(current) < 1f)
				return;
			float t = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			float s = speed == 0f ? 1f : speed;
			layers[index] = new LayerState { name = stateName, start = Time.time - t * LengthOf(stateName) / s };
		}

		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(stateName, layer, normalizedTime);
		}

		public void SetTrigger(string name)
		{
			layers[0] = new LayerState { name = name, start = Time.time };
		}

		public void Rebind()
		{
			layers.Clear();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState current;
			if (!layers.TryGetValue(layerIndex, out current))
				return new AnimatorStateInfo();
			return new AnimatorStateInfo { name = current.name, _normalizedTime = Normalized(current), _length = LengthOf(current.name) };
		}

		private float Normalized(LayerState state)
		{
			return (Time.time - state.start) * speed / LengthOf(state.name);
		}

		private static float LengthOf(string stateName)
		{
			float length;
			if (stateName != null && Host.StateLengths.TryGetValue(stateName, out length) && length > 0f)
				return length;
			return 1f;
		}
	}

	public sealed class AnimationClip : Object
	{
		private float _length;

		public float length { get { return _length; } }

		// For the host: Unity's length comes from the clip's curves, which are not available.
		public void SetLength(float length)
		{
			_length = length;
		}
	}

	public sealed class AnimationState
	{
		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	// Legacy Animation: a clip plays for its length in game time.
	public sealed class Animation : Behaviour, IEnumerable
	{
		private readonly List<AnimationState> states = new List<AnimationState>();
		private AnimationState playing;
		private float playStart;

		public bool isPlaying
		{
			get { return playing != null && Time.time - playStart < playing.length; }
		}

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
				throw new NullReferenceException("AddClip: clip is null");
			RemoveClip(newName);
			states.Add(new AnimationState(newName, clip));
		}

		public void RemoveClip(string clipName)
		{
			AnimationState s = this[clipName];
			if (s == null)
				return;
			states.Remove(s);
			if (playing == s)
				playing = null;
		}

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning(string.Format("The animation state {0} could not be played because it couldn't be found!", animation));
				return false;
			}
			return Start(s);
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		private bool Start(AnimationState s)
		{
			playing = s;
			playStart = Time.time;
			return true;
		}
	}
}
