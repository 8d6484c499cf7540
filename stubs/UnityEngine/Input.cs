// Stand-in for Unity's Input, Touch, TouchPhase, KeyCode, Screen, Gizmos, AnimationCurve and
// Keyframe: the host sets what the player does, the game reads it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		Space = 32,
		Mouse0 = 323,
	}

	public enum TouchPhase
	{
		Began,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly List<Touch> touchList = new List<Touch>();
		static Vector3 mouse;

		public static bool multiTouchEnabled { get; set; } = true;

		public static Vector3 mousePosition { get { return mouse; } }

		public static int touchCount { get { return touchList.Count; } }

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchList.Count)
				throw new ArgumentException("Index out of bounds.");
			return touchList[index];
		}

		// Clears keys, mouse and touches, and puts Screen back to 1024x768.
		internal static void HostReset()
		{
			held.Clear();
			down.Clear();
			touchList.Clear();
			mouse = Vector3.zero;
			multiTouchEnabled = true;
			Screen.width = 1024;
			Screen.height = 768;
		}

		// End of a frame: keys pressed this frame are no longer "down"; an ended or cancelled
		// touch goes away and the others stand still, as they would in the next frame.
		internal static void HostEndFrame()
		{
			down.Clear();
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touchList[i] = t;
			}
		}

		#region host only

		// Down this frame (unless already held) and held until HostReleaseKey.
		public static void HostPressKey(KeyCode key)
		{
			if (held.Add(key))
				down.Add(key);
		}

		public static void HostReleaseKey(KeyCode key)
		{
			held.Remove(key);
		}

		// The left button is KeyCode.Mouse0, as in Unity: GetKey(KeyCode.Mouse0) while it is held.
		public static void HostSetMouse(Vector3 position, bool buttonDown)
		{
			mouse = position;
			if (buttonDown)
				HostPressKey(KeyCode.Mouse0);
			else
				HostReleaseKey(KeyCode.Mouse0);
		}

		// The touches of the coming frame; they last (Stationary) until replaced or ended.
		public static void HostSetTouches(params Touch[] touches)
		{
			touchList.Clear();
			if (touches != null)
				touchList.AddRange(touches);
		}

		#endregion
	}

	public static class Screen
	{
		// Settable by the host (Unity's are read-only).
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}

	// The renderer is not rebuilt: gizmos draw nothing.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect)
		{
		}
	}

	public struct Keyframe
	{
		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}

		public float time { get; set; }
		public float value { get; set; }
	}

	// Evaluates linearly between keys; before the first key and after the last it holds their value.
	public sealed class AnimationCurve
	{
		Keyframe[] sorted = new Keyframe[0];

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])sorted.Clone(); }
			set
			{
				sorted = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public float Evaluate(float time)
		{
			if (sorted.Length == 0)
				return 0f;
			if (time <= sorted[0].time)
				return sorted[0].value;
			for (int i = 1; i < sorted.Length; i++)
			{
				Keyframe b = sorted[i];
				if (time <= b.time)
				{
					Keyframe a = sorted[i - 1];
					float span = b.time - a.time;
					return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
				}
			}
			return sorted[sorted.Length - 1].value;
		}
	}
}
