/*
 * Holds a payments version configuration in a ScriptableObject and loads it from JSON, either from
 * a local file or from a bundled TextAsset, using LitJson. WriteIntoLocalConfig saves the current
 * config back to that same local file as pretty-printed JSON. Both import methods return false and
 * leave config unchanged when the source is missing or the JSON cannot be parsed.
 */
using UnityEngine;
using LitJson;
using System;
using System.Text;

[System.Serializable]
public class PaymentsVersionDataConfig {

  public string version;

  public VersionConfig versionConfig;
}

public class PaymentsVersionDataConfigAsset : ScriptableObject {

	public TextAsset defaultConfig;

	public PaymentsVersionDataConfig config;

	/// <summary>
	/// The same name is used for reading and writing the local copy.
	/// </summary>
	public static string VERSION_LOCAL_FILE = "paymentsVersionConfig.json";

	public bool ImportFromLocalConfig() {
		var fileContent = FileDownloader.ReadFileLocal(VERSION_LOCAL_FILE);
		if (string.IsNullOrEmpty(fileContent)) {
			Debug.LogWarning("[PaymentsVersionDataConfigAsset] No local file.");
			return false;
		}
		return ImportFromJsonString(fileContent);
	}

	public bool ImportFromDefaultConfig() {
		if (defaultConfig == null) {
			Debug.LogWarning("[PaymentsVersionDataConfigAsset] No default config.");
			return false;
		}
		var fileContent = defaultConfig.text;
		return ImportFromJsonString(fileContent);
	}

	public void WriteIntoLocalConfig () {
		var sb = new StringBuilder();
		var writer = new JsonWriter(sb);
		writer.PrettyPrint = true;
		JsonMapper.ToJson(config, writer);
		var jsonString = sb.ToString();
		FileDownloader.WriteFileLocal(VERSION_LOCAL_FILE, jsonString);
	}

	bool ImportFromJsonString(string json) {
		PaymentsVersionDataConfig paymentsVersionConfig;
		try {
			paymentsVersionConfig = JsonMapper.ToObject<PaymentsVersionDataConfig>(json);
		} catch(JsonException e) {
			Debug.LogWarning(string.Format("[PaymentsConfig] {0}", e.Message));
			return false;
		}
		config = paymentsVersionConfig;
		return true;
	}
}
