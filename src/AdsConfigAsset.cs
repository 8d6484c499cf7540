using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Holds the ads configs by id (device name plus A/B suffix, e.g. "Android_A") and the bundled
/// fallback JSON. The config with the id "default" stands in for any id that is not listed.
/// </summary>
public class AdsConfigAsset : ScriptableObject
{
	private const string DEFAULT_CONFIG_ID = "default";

	public TextAsset localConfig;

	public Dictionary<string, AdsConfigItem> configs;

	/// <summary>
	/// Null when nothing is imported, or when the id is not listed and the default is not wanted
	/// or not listed either.
	/// </summary>
	public AdsConfigItem GetAdsConfig(string id, bool useDefaultIfDoesNotExist = true)
	{
		if (configs == null)
		{
			return null;
		}

		AdsConfigItem config;
		if (id != null && configs.TryGetValue(id, out config))
		{
			Debug.Log(string.Format("[AdsConfigAsset] Using config {0}", id));
			return config;
		}

		Debug.LogWarning(string.Format("[AdsConfigAsset] AdsConfig {0} does not exist", id));
		if (useDefaultIfDoesNotExist && configs.TryGetValue(DEFAULT_CONFIG_ID, out config))
		{
			return config;
		}
		return null;
	}

	public void ImportFromLocalConfig()
	{
		if (localConfig == null)
		{
			Debug.LogWarning("[AdsConfigAsset] localConfig == NULL");
			return;
		}

		ImportFromJsonString(localConfig.text);
	}

	/// <summary>
	/// A payload that does not parse (or holds a wrong value type) returns false and keeps the
	/// previous configs.
	/// </summary>
	public bool ImportFromJsonString(string json)
	{
		Dictionary<string, AdsConfigItem> newConfigs;
		try
		{
			newConfigs = JsonMapper.ToObject<Dictionary<string, AdsConfigItem>>(json);
		}
		catch (Exception e)
		{
			Debug.LogWarning(string.Format("[AdsConfigAsset] {0}", e.Message));
			return false;
		}

		if (newConfigs == null)
		{
			return false;
		}

		configs = newConfigs;
		return true;
	}
}
