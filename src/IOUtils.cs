using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Text files on the device; a failed read is logged and reported, never thrown.
/// </summary>
public static class IOUtils
{
	public static string CombinePath(string path1, string path2)
	{
		return Path.Combine(path1, path2);
	}

	/// <summary>
	/// False, with text null, when the file is missing or cannot be read.
	/// </summary>
	public static bool ReadTextFile(string path, out string text)
	{
		text = null;
		if (!File.Exists(path))
		{
			return false;
		}
		try
		{
			text = File.ReadAllText(path);
			return true;
		}
		catch (Exception e)
		{
			Debug.LogWarning(string.Format("[IOUtils] Can't read {0}: {1}", path, e.Message));
			return false;
		}
	}

	public static void WriteFile(string path, string text)
	{
		WriteFile(path, Encoding.UTF8.GetBytes(text ?? string.Empty));
	}

	/// <summary>
	/// Creates the folder if needed and replaces the file.
	/// </summary>
	public static void WriteFile(string path, byte[] data)
	{
		string folder = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(folder))
		{
			Directory.CreateDirectory(folder);
		}
		File.WriteAllBytes(path, data);
	}
}
