using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Texts by id in the device's language, from the bundled resource "Localization": a JSON object
/// of languages (SystemLanguage names), each an object of id to text. English is the fallback
/// language, and an unknown id comes back as itself.
/// </summary>
public static class LocalizationManager
{
	public const string AGEGATE_MESSAGE = "AGEGATE_MESSAGE";

	private const string RESOURCE_NAME = "Localization";
	private const string DEFAULT_LANGUAGE = "English";

	private static Dictionary<string, Dictionary<string, string>> _texts;

	public static string getMessage(string key)
	{
		if (key == null)
		{
			return string.Empty;
		}
		if (_texts == null)
		{
			Load();
		}
		string text;
		if (_texts != null && (TryGet(Application.systemLanguage.ToString(), key, out text) || TryGet(DEFAULT_LANGUAGE, key, out text)))
		{
			return text;
		}
		Debug.LogWarning("[LocalizationManager] No text for " + key);
		return key;
	}

	private static bool TryGet(string language, string key, out string text)
	{
		Dictionary<string, string> texts;
		text = null;
		return _texts.TryGetValue(language, out texts) && texts.TryGetValue(key, out text);
	}

	// Kept only once found, so a later call retries while the resource is missing.
	private static void Load()
	{
		TextAsset asset = Resources.Load(RESOURCE_NAME) as TextAsset;
		if (asset == null)
		{
			Debug.LogWarning("[LocalizationManager] Resource " + RESOURCE_NAME + " not found");
			return;
		}
		_texts = JsonMapper.ToObject<Dictionary<string, Dictionary<string, string>>>(asset.text);
	}
}
