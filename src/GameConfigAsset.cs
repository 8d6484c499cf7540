/*
 * ScriptableObject holding a GameConfig that can be filled from its linked TextAsset or from any
 * JSON string via LitJson, and written back out as pretty-printed JSON behind a comment header.
 * ImportFromLocalConfig hands the asset text to ImportFromJsonString, which replaces config only
 * when parsing succeeds.
 */
using System.Text;
using LitJson;
using UnityEngine;

public class GameConfigAsset : ScriptableObject
{
    #region Constants

    private const string GAMECONFIG_JSON_HEADER = "" +
        "//SceneNames -> " + "\n" +
        "//ObjectNames -> " + "\n" +
        "//SceneNames -> " + "\n";

    #endregion

    #region Asset References

    public TextAsset localConfig;

    #endregion

    public GameConfig config;

    #region Public Methods

    public void ImportFromLocalConfig()   
    {
        if (localConfig == null)
        {
			Debug.LogWarning("[GameConfigAsset] localConfig == NULL");
			return;
        }


        ImportFromJsonString(localConfig.text);
	}

    /// <summary>
    /// On a LitJson JsonException this logs, returns false and leaves the previous config in place;
    /// other exception types are not caught.
    /// </summary>
    public bool ImportFromJsonString(string json)
    {	
        GameConfig gameConfig;

        try
        {
            gameConfig = JsonMapper.ToObject<GameConfig>(json);
        }
        catch (JsonException e)
        {
			Debug.LogWarning(string.Format("[GameConfigAsset] {0}", e.Message));
            return false;
        }

        config = gameConfig;
        
        return true;
    }

    public void SaveAsJson(string path)
    {
        StringBuilder builder = new StringBuilder();
        JsonWriter writer = new JsonWriter(builder);
        writer.PrettyPrint = true;

        JsonMapper.ToJson(config, writer);

        // The header is prepended to the serialized body before the whole string is written to
        // path.
        string json = GAMECONFIG_JSON_HEADER + builder.ToString();
        IOUtils.WriteFile(path, json);
    }

    #endregion
}
