using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saved values live in PlayerPrefs and outlast the run; exec values last for this run only.
/// </summary>
public static class PersistenceManager
{
	public static readonly string HOME_FIRST_EXEC = "HOME_FIRST_EXEC";
	// Not a key: the name of the last scene other than Home that was started (MKBScene.Init).
	public static string HOME_LAST_SCENE;

	private static readonly Dictionary<string, bool> _execValues = new Dictionary<string, bool>();

	public static bool ExistKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public static void SaveInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public static bool GetBool(string key)
	{
		return PlayerPrefs.GetInt(key) != 0;
	}

	public static void SaveBool(string key, bool value)
	{
		SaveInt(key, value ? 1 : 0);
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public static void SaveString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public static bool ExistExecKey(string key)
	{
		return _execValues.ContainsKey(key);
	}

	public static bool GetExecBool(string key)
	{
		bool value;
		return _execValues.TryGetValue(key, out value) && value;
	}

	public static void SaveExecBool(string key, bool value)
	{
		_execValues[key] = value;
	}
}
