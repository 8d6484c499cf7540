using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Texture files on the device, encoded as PNG or JPG.
/// </summary>
public static class IOUtilsTexture
{
	/// <summary>
	/// False, with tex null, when the file is missing or is not an image.
	/// </summary>
	public static bool ReadTexture(string path, out Texture2D tex)
	{
		tex = null;
		if (!File.Exists(path))
		{
			return false;
		}
		try
		{
			Texture2D texture = new Texture2D(2, 2);
			if (!texture.LoadImage(File.ReadAllBytes(path)))
			{
				return false;
			}
			tex = texture;
			return true;
		}
		catch (Exception e)
		{
			Debug.LogWarning(string.Format("[IOUtilsTexture] Can't read {0}: {1}", path, e.Message));
			return false;
		}
	}

	public static void SaveTexture(Texture2D texture, string path, TextureEncoding encoding)
	{
		if (texture == null)
		{
			return;
		}
		IOUtils.WriteFile(path, encoding == TextureEncoding.JPG ? texture.EncodeToJPG() : texture.EncodeToPNG());
	}
}
