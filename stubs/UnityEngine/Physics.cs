// Stand-in for Unity's 3D picking (Physics.Raycast against BoxColliders) and 2D overlaps of
// BoxCollider2Ds (Physics2D), computed from the transforms.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 _origin;
		Vector3 _direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			_origin = origin;
			_direction = direction.normalized;
		}

		public Vector3 origin { get { return _origin; } set { _origin = value; } }
		public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }

		public Vector3 GetPoint(float distance)
		{
			return _origin + _direction * distance;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", _origin, _direction);
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	// The box is center/size in the transform's local space.
	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity);
		}

		// Nearest enabled BoxCollider on an active GameObject. As in Unity, a box that contains the
		// ray's origin is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			float best = maxDistance;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (box == null || !box.enabled || !ActiveInHierarchy(box.gameObject))
					continue;
				float distance;
				if (HitBox(ray, box, out distance) && distance <= best)
				{
					best = distance;
					found = true;
					hitInfo.collider = box;
					hitInfo.distance = distance;
					hitInfo.point = ray.GetPoint(distance);
				}
			}
			return found;
		}

		// Slab test in the box's local space; the ray parameter is the same in both spaces, and it
		// is the world distance because the ray's direction is normalized.
		static bool HitBox(Ray ray, BoxCollider box, out float distance)
		{
			distance = 0f;
			Transform t = box.transform;
			Vector3 scale = LossyScale(t);
			if (scale.x == 0f || scale.y == 0f || scale.z == 0f)
				return false;
			Quaternion inverse = Quaternion.Inverse(t.rotation);
			Vector3 o = Divide(inverse * (ray.origin - t.position), scale);
			Vector3 d = Divide(inverse * ray.direction, scale);
			Vector3 half = box.size * 0.5f;
			Vector3 c = box.center;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = Axis(o, axis), da = Axis(d, axis);
				float h = Math.Abs(Axis(half, axis));
				float lo = Axis(c, axis) - h, hi = Axis(c, axis) + h;
				if (Math.Abs(da) < 1E-12f)
				{
					if (oa < lo || oa > hi)
						return false;
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (enter > exit || enter < 0f)
				return false;
			distance = enter;
			return true;
		}

		static float Axis(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
		}

		// The product of the local scales up the parent chain (rotation skew ignored).
		internal static Vector3 LossyScale(Transform t)
		{
			Vector3 s = Vector3.one;
			for (Transform p = t; p != null; p = p.parent)
				s = Vector3.Scale(s, p.localScale);
			return s;
		}

		internal static bool ActiveInHierarchy(GameObject go)
		{
			for (Transform p = go.transform; p != null; p = p.parent)
			{
				if (!p.gameObject.activeSelf)
					return false;
			}
			return true;
		}
	}

	public sealed class Rigidbody2D : Component
	{
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; } = Vector2.zero;

		// The offset in local space, the box axis-aligned (rotation ignored).
		internal virtual Bounds WorldBounds()
		{
			Vector3 scale = Physics.LossyScale(transform);
			Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
			return new Bounds(center, Vector3.zero);
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override Bounds WorldBounds()
		{
			Bounds b = base.WorldBounds();
			Vector3 scale = Physics.LossyScale(transform);
			b.size = new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f);
			return b;
		}
	}

	public class Collision2D
	{
		internal Collision2D(Collider2D other)
		{
			collider = other;
			gameObject = other.gameObject;
		}

		// The other object of the collision, and its collider.
		public GameObject gameObject { get; private set; }
		public Collider2D collider { get; private set; }
	}

	public static class Physics2D
	{
		struct Pair
		{
			public BoxCollider2D a;
			public BoxCollider2D b;
			public bool trigger;
		}

		sealed class PairKey : IEqualityComparer<Pair>
		{
			public bool Equals(Pair p, Pair q)
			{
				return (ReferenceEquals(p.a, q.a) && ReferenceEquals(p.b, q.b)) || (ReferenceEquals(p.a, q.b) && ReferenceEquals(p.b, q.a));
			}

			public int GetHashCode(Pair p)
			{
				return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
			}
		}

		static HashSet<Pair> touching = new HashSet<Pair>(new PairKey());

		internal static void HostReset()
		{
			touching.Clear();
		}

		// Once a frame after Update: every pair of enabled BoxCollider2Ds on active objects, at least
		// one of them on a Rigidbody2D (its own object or a parent) and not both on the same one,
		// whose boxes overlap. Ended overlaps send the Exit messages first, then new ones Enter; a
		// pair with a destroyed collider ends without messages.
		internal static void HostStep()
		{
			List<BoxCollider2D> live = new List<BoxCollider2D>();
			foreach (BoxCollider2D c in Object.FindObjectsOfType<BoxCollider2D>())
			{
				if (c != null && c.enabled && Physics.ActiveInHierarchy(c.gameObject))
					live.Add(c);
			}
			List<Bounds> boxes = live.ConvertAll(c => c.WorldBounds());
			List<Rigidbody2D> bodies = live.ConvertAll(c => AttachedBody(c));

			HashSet<Pair> now = new HashSet<Pair>(new PairKey());
			List<Pair> entered = new List<Pair>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					if (bodies[i] == null && bodies[j] == null)
						continue;
					if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j]))
						continue;
					if (!Overlap(boxes[i], boxes[j]))
						continue;
					Pair p = new Pair { a = live[i], b = live[j], trigger = live[i].isTrigger || live[j].isTrigger };
					Pair old;
					if (touching.TryGetValue(p, out old))
						now.Add(old);
					else
					{
						now.Add(p);
						entered.Add(p);
					}
				}
			}

			List<Pair> exited = new List<Pair>();
			foreach (Pair p in touching)
			{
				if (!now.Contains(p) && p.a != null && p.b != null)
					exited.Add(p);
			}
			touching = now;

			foreach (Pair p in exited)
				Send(p, p.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
			foreach (Pair p in entered)
				Send(p, p.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
		}

		static void Send(Pair p, string message)
		{
			if (p.a == null || p.b == null)
				return;
			p.a.gameObject.SendMessage(message, p.trigger ? (object)p.b : new Collision2D(p.b), SendMessageOptions.DontRequireReceiver);
			if (p.a != null && p.b != null)
				p.b.gameObject.SendMessage(message, p.trigger ? (object)p.a : new Collision2D(p.a), SendMessageOptions.DontRequireReceiver);
		}

		static bool Overlap(Bounds p, Bounds q)
		{
			Vector3 pMin = p.min, pMax = p.max, qMin = q.min, qMax = q.max;
			return pMin.x < qMax.x && qMin.x < pMax.x && pMin.y < qMax.y && qMin.y < pMax.y;
		}

		static Rigidbody2D AttachedBody(Collider2D c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
				if (body != null)
					return body;
			}
			return null;
		}
	}
}
