// Stand-in for Unity's cameras, renderers, particle systems and canvases: the maths is real, nothing is drawn.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Screen, viewport and world conversions use the transform, the field of view or orthographic
	/// size, and the size of Screen or the target texture, as Unity does, but nothing is drawn, and
	/// particle systems and canvases keep only flags.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		private float? _aspect;

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture { get; set; }

		// The enabled camera on an active GameObject tagged "MainCamera".
		public static Camera main
		{
			get
			{
				GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
				if (tagged == null)
					return null;
				foreach (GameObject go in tagged)
				{
					if (go == null)
						continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}

		public int pixelWidth { get { return (int)(TargetWidth * rect.width); } }
		public int pixelHeight { get { return (int)(TargetHeight * rect.height); } }

		public float aspect
		{
			get
			{
				if (_aspect.HasValue)
					return _aspect.Value;
				return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
			}
			set { _aspect = value; }
		}

		private float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		private float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		// Renders nothing: the target texture, if any, is cleared to the background colour.
		public void Render()
		{
			if (targetTexture != null)
				targetTexture.Fill(backgroundColor);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx, ny;
			ToViewport(position, out nx, out ny);
			Vector3 local;
			Vector3 dir;
			if (orthographic)
			{
				local = new Vector3(nx * HalfWidth, ny * HalfHeight, nearClipPlane);
				dir = new Vector3(0f, 0f, 1f);
			}
			else
			{
				dir = new Vector3(nx * HalfWidth, ny * HalfHeight, 1f);
				local = new Vector3(dir.x * nearClipPlane, dir.y * nearClipPlane, nearClipPlane);
			}
			float len = (float)Math.Sqrt(dir.x * dir.x + dir.y * dir.y + dir.z * dir.z);
			dir = new Vector3(dir.x / len, dir.y / len, dir.z / len);
			return new Ray(LocalToWorld(local), Rotate(transform.rotation, dir));
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float nx, ny;
			ToViewport(position, out nx, out ny);
			float z = position.z;
			Vector3 local = orthographic
				? new Vector3(nx * HalfWidth, ny * HalfHeight, z)
				: new Vector3(nx * HalfWidth * z, ny * HalfHeight * z, z);
			return LocalToWorld(local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			Quaternion r = transform.rotation;
			Quaternion inv = new Quaternion(-r.x, -r.y, -r.z, r.w);
			Vector3 local = Rotate(inv, new Vector3(position.x - p.x, position.y - p.y, position.z - p.z));
			float nx, ny;
			if (orthographic)
			{
				nx = local.x / HalfWidth;
				ny = local.y / HalfHeight;
			}
			else
			{
				nx = local.x / (local.z * HalfWidth);
				ny = local.y / (local.z * HalfHeight);
			}
			return new Vector3(PixelX + (nx + 1f) * 0.5f * pixelWidth, PixelY + (ny + 1f) * 0.5f * pixelHeight, local.z);
		}

		private float PixelX { get { return rect.x * TargetWidth; } }
		private float PixelY { get { return rect.y * TargetHeight; } }

		private float HalfHeight
		{
			get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0); }
		}

		private float HalfWidth { get { return HalfHeight * aspect; } }

		// Screen pixels to -1..1 across this camera's viewport.
		private void ToViewport(Vector3 screen, out float nx, out float ny)
		{
			nx = pixelWidth > 0 ? (screen.x - PixelX) / pixelWidth * 2f - 1f : 0f;
			ny = pixelHeight > 0 ? (screen.y - PixelY) / pixelHeight * 2f - 1f : 0f;
		}

		private Vector3 LocalToWorld(Vector3 local)
		{
			Vector3 p = transform.position;
			Vector3 d = Rotate(transform.rotation, local);
			return new Vector3(p.x + d.x, p.y + d.y, p.z + d.z);
		}

		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
			float xx = q.x * x, yy = q.y * y, zz = q.z * z;
			float xy = q.x * y, xz = q.x * z, yz = q.y * z;
			float wx = q.w * x, wy = q.w * y, wz = q.w * z;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}
	}

	// Unity's Renderer is a Component (not a Behaviour).
	public class Renderer : Component
	{
		private Material _shared;
		[NonSerialized] private Material _instance;
		private MaterialPropertyBlock _block;

		public Material sharedMaterial
		{
			get { return _shared; }
			set { _shared = value; _instance = null; }
		}

		// The first read makes this renderer's own copy of the shared material, as Unity does.
		public Material material
		{
			get
			{
				if (_instance == null && _shared != null)
				{
					_instance = new Material(_shared);
					_instance.name = _shared.name + " (Instance)";
					_shared = _instance;
				}
				return _instance;
			}
			set { _shared = value; _instance = value; }
		}

		// World bounds of the local box, through the transform's position, rotation and scale.
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds;
				Vector3 lo = local.min, hi = local.max;
				Vector3 c = new Vector3((lo.x + hi.x) * 0.5f, (lo.y + hi.y) * 0.5f, (lo.z + hi.z) * 0.5f);
				Vector3 e = new Vector3((hi.x - lo.x) * 0.5f, (hi.y - lo.y) * 0.5f, (hi.z - lo.z) * 0.5f);
				Vector3 s = LossyScale(transform);
				Quaternion r = transform.rotation;
				Vector3 p = transform.position;
				float minX = float.MaxValue, minY = float.MaxValue, minZ = float.MaxValue;
				float maxX = float.MinValue, maxY = float.MinValue, maxZ = float.MinValue;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3(
						(c.x + ((i & 1) == 0 ? -e.x : e.x)) * s.x,
						(c.y + ((i & 2) == 0 ? -e.y : e.y)) * s.y,
						(c.z + ((i & 4) == 0 ? -e.z : e.z)) * s.z);
					Vector3 w = Camera.Rotate(r, corner);
					minX = Math.Min(minX, w.x); maxX = Math.Max(maxX, w.x);
					minY = Math.Min(minY, w.y); maxY = Math.Max(maxY, w.y);
					minZ = Math.Min(minZ, w.z); maxZ = Math.Max(maxZ, w.z);
				}
				return new Bounds(
					new Vector3(p.x + (minX + maxX) * 0.5f, p.y + (minY + maxY) * 0.5f, p.z + (minZ + maxZ) * 0.5f),
					new Vector3(maxX - minX, maxY - minY, maxZ - minZ));
			}
		}

		// A plain renderer stands for a unit quad.
		internal virtual Bounds LocalBounds
		{
			get { return new Bounds(new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 0f)); }
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			if (properties == null)
			{
				_block = null;
				return;
			}
			_block = new MaterialPropertyBlock();
			_block.CopyFrom(properties);
		}

		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			if (_block == null)
				dest.Clear();
			else
				dest.CopyFrom(_block);
		}

		private static Vector3 LossyScale(Transform t)
		{
			float x = 1f, y = 1f, z = 1f;
			for (; t != null; t = t.parent)
			{
				Vector3 s = t.localScale;
				x *= s.x; y *= s.y; z *= s.z;
			}
			return new Vector3(x, y, z);
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		private static Material defaultMaterial;

		public SpriteRenderer()
		{
			if (defaultMaterial == null)
			{
				defaultMaterial = new Material(Shader.Find("Sprites/Default"));
				defaultMaterial.name = "Sprites-Default";
			}
			sharedMaterial = defaultMaterial;
		}

		public Sprite sprite { get; set; }

		internal override Bounds LocalBounds
		{
			get { return sprite != null ? sprite.bounds : new Bounds(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f)); }
		}
	}

	// No particles are simulated or drawn: only the play state is kept.
	public sealed class ParticleSystem : Component
	{
		private bool _playing;
		private bool _paused;

		public bool isPlaying { get { return _playing && !_paused; } }
		public bool isPaused { get { return _paused; } }
		public bool isStopped { get { return !_playing && !_paused; } }

		/// <summary>
		/// withChildren is ignored in Play, Pause and Stop, so child particle systems are left
		/// alone, while Unity also plays, pauses or stops them.
		/// </summary>
		public void Play(bool withChildren = true)
		{
			_playing = true;
			_paused = false;
		}

		public void Pause(bool withChildren = true)
		{
			if (_playing)
				_paused = true;
		}

		public void Stop(bool withChildren = true)
		{
			_playing = false;
			_paused = false;
		}
	}

	public sealed class Canvas : Behaviour
	{
		/// <summary>
		/// Does nothing here, while Unity rebuilds the layout and geometry of every canvas.
		/// </summary>
		public static void ForceUpdateCanvases()
		{
		}
	}

	public sealed class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
