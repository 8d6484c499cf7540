// Stand-in for Unity's Rect, Bounds and Matrix4x4 (engine math types).
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Rect, Bounds and Matrix4x4 are plain value types. Rect keeps its corner and size, Bounds
	/// keeps a centre and half-size from which size, min and max are derived, and Matrix4x4 has no
	/// m30, m31 or m32, so its bottom row besides m33 is always zero; TRS fills the matrix with a
	/// rotated, scaled basis and the position.
	/// </summary>
	public struct Rect : IEquatable<Rect>
	{
		float _x;
		float _y;
		float _width;
		float _height;

		public Rect(float x, float y, float width, float height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}

		public float x { get { return _x; } set { _x = value; } }
		public float y { get { return _y; } set { _y = value; } }
		public float width { get { return _width; } set { _width = value; } }
		public float height { get { return _height; } set { _height = value; } }

		public float xMin { get { return _x; } }
		public float yMin { get { return _y; } }
		public float xMax { get { return _x + _width; } }
		public float yMax { get { return _y + _height; } }

		public bool Equals(Rect other)
		{
			return _x.Equals(other._x) && _y.Equals(other._y) && _width.Equals(other._width) && _height.Equals(other._height);
		}

		public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
		public override int GetHashCode() { return _x.GetHashCode() ^ (_width.GetHashCode() << 2) ^ (_y.GetHashCode() >> 2) ^ (_height.GetHashCode() >> 1); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	public struct Bounds : IEquatable<Bounds>
	{
		Vector3 _center;
		Vector3 _extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			_center = center;
			_extents = size * 0.5f;
		}

		public Vector3 size { get { return _extents * 2f; } set { _extents = value * 0.5f; } }

		public Vector3 min
		{
			get { return _center - _extents; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return _center + _extents; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			_extents = (max - min) * 0.5f;
			_center = min + _extents;
		}

		public bool Equals(Bounds other) { return _center.Equals(other._center) && _extents.Equals(other._extents); }
		public override bool Equals(object other) { return other is Bounds && Equals((Bounds)other); }
		public override int GetHashCode() { return _center.GetHashCode() ^ (_extents.GetHashCode() << 2); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", _center, _extents);
		}
	}

	public struct Matrix4x4
	{
		public float m00, m10, m20;
		public float m01, m11, m21;
		public float m02, m12, m22;
		public float m03, m13, m23, m33;

		public static Matrix4x4 identity
		{
			get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; }
		}

		// Translation, then rotation, then scale: M = T * R * S.
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 c0 = q * new Vector3(s.x, 0f, 0f);
			Vector3 c1 = q * new Vector3(0f, s.y, 0f);
			Vector3 c2 = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4
			{
				m00 = c0.x, m10 = c0.y, m20 = c0.z,
				m01 = c1.x, m11 = c1.y, m21 = c1.z,
				m02 = c2.x, m12 = c2.y, m22 = c2.z,
				m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f,
			};
		}
	}
}
