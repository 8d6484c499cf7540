// Stand-in for Unity's textures, sprites, materials and shaders: pixels are kept in memory, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	/// <summary>
	/// Every texture keeps its pixels as one Color32 array with row 0 at the bottom, whatever its
	/// format. The format only chooses three or four channels when encoding to PNG. Rows are
	/// flipped between that layout and the top-first rows of the image library when loading and
	/// saving. Blits copy pixels by nearest neighbour, and a material only stores the properties
	/// set on it.
	/// </summary>
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}

	public enum FilterMode
	{
		Bilinear = 1,
		Trilinear = 2,
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Default = 7,
	}

	public class Texture : Object
	{
		// Row 0 is the bottom row, as in Unity.
		internal Color32[] pixels = new Color32[0];
		internal int w;
		internal int h;

		public virtual int width { get { return w; } }
		public virtual int height { get { return h; } }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		internal void Allocate(int width, int height)
		{
			w = Math.Max(0, width);
			h = Math.Max(0, height);
			pixels = new Color32[w * h];
		}

		internal Color32 Sample(int x, int y)
		{
			if (w == 0 || h == 0)
				return new Color32(0, 0, 0, 0);
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % w) + w) % w;
				y = ((y % h) + h) % h;
			}
			else
			{
				x = Math.Clamp(x, 0, w - 1);
				y = Math.Clamp(y, 0, h - 1);
			}
			return pixels[y * w + x];
		}

		internal void Fill(Color32 c)
		{
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = c;
		}

		// Nearest-neighbour copy of the whole source over the whole destination.
		internal static void CopyScaled(Texture src, Texture dst)
		{
			if (src.w == 0 || src.h == 0)
				return;
			for (int y = 0; y < dst.h; y++)
			{
				int sy = Math.Min(src.h - 1, (int)((y + 0.5f) * src.h / dst.h));
				for (int x = 0; x < dst.w; x++)
				{
					int sx = Math.Min(src.w - 1, (int)((x + 0.5f) * src.w / dst.w));
					dst.pixels[y * dst.w + x] = src.pixels[sy * src.w + sx];
				}
			}
		}
	}

	public sealed class Texture2D : Texture
	{
		private TextureFormat _format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		/// <summary>
		/// The mipmap flag is ignored and only one pixel level is kept, unlike Unity, which builds
		/// a mip chain when the flag is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			_format = format;
			Allocate(width, height);
		}

		public static Texture2D whiteTexture
		{
			get
			{
				// A fresh 4x4 white texture each time, so no caller can change a shared one.
				Texture2D t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
				t.name = "UnityWhite";
				t.Fill(new Color32(255, 255, 255, 255));
				return t;
			}
		}

		public Color GetPixel(int x, int y)
		{
			return Sample(x, y);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h)
				return;
			pixels[y * w + x] = color;
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = pixels[(y + j) * w + x + i];
			return result;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					pixels[(y + j) * w + x + i] = colors[j * blockWidth + i];
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length < pixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, pixels, pixels.Length);
		}

		/// <summary>
		/// Empty, unlike Unity, where Apply uploads the pixels to the GPU; here writes change the
		/// same array that GetPixel, encoding and Blit read, so reads see them whether or not Apply
		/// is called.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}

		// Reads from RenderTexture.active; with none active it reads the screen, which is never drawn (black).
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			RenderTexture src = RenderTexture.active;
			int sx0 = (int)source.x, sy0 = (int)source.y;
			int bw = (int)source.width, bh = (int)source.height;
			for (int j = 0; j < bh; j++)
			{
				int sy = sy0 + j, dy = destY + j;
				if (dy < 0 || dy >= h)
					continue;
				for (int i = 0; i < bw; i++)
				{
					int sx = sx0 + i, dx = destX + i;
					if (dx < 0 || dx >= w)
						continue;
					if (src == null)
						pixels[dy * w + dx] = new Color32(0, 0, 0, 255);
					else if (sx >= 0 && sy >= 0 && sx < src.w && sy < src.h)
						pixels[dy * w + dx] = src.pixels[sy * src.w + sx];
				}
			}
		}

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0)
				return false;
			ImageResult image;
			try
			{
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			if (image == null || image.Data == null)
				return false;
			Allocate(image.Width, image.Height);
			byte[] d = image.Data;
			for (int y = 0; y < h; y++)
			{
				int srcRow = (h - 1 - y) * w * 4;
				for (int x = 0; x < w; x++)
				{
					int k = srcRow + x * 4;
					pixels[y * w + x] = new Color32(d[k], d[k + 1], d[k + 2], d[k + 3]);
				}
			}
			_format = image.SourceComp == StbImageSharp.ColorComponents.RedGreenBlue || image.SourceComp == StbImageSharp.ColorComponents.Grey
				? TextureFormat.RGB24 : TextureFormat.RGBA32;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			bool rgb = _format == TextureFormat.RGB24;
			int comp = rgb ? 3 : 4;
			byte[] d = new byte[w * h * comp];
			for (int y = 0; y < h; y++)
			{
				int dstRow = (h - 1 - y) * w * comp;
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					int k = dstRow + x * comp;
					d[k] = c.r;
					d[k + 1] = c.g;
					d[k + 2] = c.b;
					if (!rgb)
						d[k + 3] = c.a;
				}
			}
			using (MemoryStream ms = new MemoryStream())
			{
				new ImageWriter().WritePng(d, w, h,
					rgb ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}

		public byte[] EncodeToJPG()
		{
			return EncodeToJPG(75);
		}

		public byte[] EncodeToJPG(int quality)
		{
			byte[] d = new byte[w * h * 3];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					int k = ((h - 1 - y) * w + x) * 3;
					d[k] = c.r;
					d[k + 1] = c.g;
					d[k + 2] = c.b;
				}
			using (MemoryStream ms = new MemoryStream())
			{
				new ImageWriter().WriteJpg(d, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
				return ms.ToArray();
			}
		}

		private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
				throw new ArgumentException(string.Format("Texture rectangle is out of bounds ({0},{1},{2},{3}) in {4}x{5}", x, y, blockWidth, blockHeight, w, h));
		}
	}

	public sealed class RenderTexture : Texture
	{
		private static readonly List<RenderTexture> temporaryPool = new List<RenderTexture>();

		internal RenderTextureFormat format;

		/// <summary>
		/// The pixels are allocated at once and the depth argument is ignored, unlike Unity, which
		/// allocates a render texture only when it is created or first used.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.format = format;
			Allocate(width, height);
		}

		public static RenderTexture active { get; set; }

		// Released temporaries are reused with their old contents, as in Unity.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			// A pooled texture is matched on width, height and format only, while Unity also
			// matches the depth buffer and the other descriptor settings.
			for (int i = 0; i < temporaryPool.Count; i++)
			{
				RenderTexture rt = temporaryPool[i];
				if (rt == null)
				{
					temporaryPool.RemoveAt(i--);
					continue;
				}
				if (rt.w == width && rt.h == height && rt.format == format)
				{
					temporaryPool.RemoveAt(i);
					return rt;
				}
			}
			return new RenderTexture(width, height, depthBuffer, format);
		}

		/// <summary>
		/// A released texture stays in the pool until ResetAll, unlike Unity, which destroys
		/// temporaries that stay unused for a few frames.
		/// </summary>
		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !temporaryPool.Contains(temp))
				temporaryPool.Add(temp);
		}

		internal static void ResetAll()
		{
			active = null;
			temporaryPool.Clear();
		}
	}

	public static class Graphics
	{
		// The material's shader is not run (the renderer is not rebuilt): the source pixels are copied.
		public static void Blit(Texture source, RenderTexture dest)
		{
			if (source == null || dest == null)
				return;
			Texture.CopyScaled(source, dest);
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			Blit(source, dest);
		}
	}

	public sealed class Sprite : Object
	{
		private Texture2D _texture;
		private Rect _rect;
		private Vector2 _pivot;
		private float _pixelsPerUnit;

		private Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			if (texture == null)
				return null;
			Sprite s = new Sprite();
			s._texture = texture;
			s._rect = rect;
			s._pivot = pivot;
			s._pixelsPerUnit = pixelsPerUnit;
			return s;
		}

		public Texture2D texture { get { return _texture; } }
		public Rect rect { get { return _rect; } }

		// Local bounds in world units, centred according to the normalized pivot.
		public Bounds bounds
		{
			get
			{
				float sw = _rect.width / _pixelsPerUnit, sh = _rect.height / _pixelsPerUnit;
				return new Bounds(new Vector3((0.5f - _pivot.x) * sw, (0.5f - _pivot.y) * sh, 0f), new Vector3(sw, sh, 0f));
			}
		}
	}

	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		private Shader()
		{
		}

		// Any name is found: shaders are not run, the name is all that is kept.
		public static Shader Find(string name)
		{
			Shader s;
			if (name == null)
				return null;
			if (found.TryGetValue(name, out s) && s != null)
				return s;
			s = new Shader();
			s.name = name;
			found[name] = s;
			return s;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in source.vectors) vectors[kv.Key] = kv.Value;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
		}

		public Shader shader { get; set; }

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		// Without shaders, a property exists once it has been set.
		public bool HasProperty(string propertyName)
		{
			return floats.ContainsKey(propertyName) || colors.ContainsKey(propertyName)
				|| vectors.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
		public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { Vector4 v; return vectors.TryGetValue(propertyName, out v) ? v : new Vector4(0f, 0f, 0f, 0f); }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
	}

	public sealed class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public void AddTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
		public void Clear() { textures.Clear(); }

		internal void CopyFrom(MaterialPropertyBlock other)
		{
			textures.Clear();
			foreach (var kv in other.textures) textures[kv.Key] = kv.Value;
		}
	}
}
