/*
 * ScriptableObject holding a PaymentsConfig. The config is loaded through LitJson from a bundled
 * TextAsset or any JSON string, and can be written back as pretty-printed JSON. GetABTestConfig
 * picks an A/B entry by id, ignoring case, and can fall back to the entry named by
 * defaultConfigId.
 */
using UnityEngine;
using LitJson;

public class PaymentsConfigAsset : ScriptableObject
{
    public TextAsset localConfig;
    public PaymentsConfig config;

    /// <summary>
    /// Examples: id "b" matches an entry with id "B". An unknown id logs a warning and returns the
    /// default entry when the flag is true, or null when it is false. When config or configABTest
    /// is null the result is null even if a default was requested.
    /// </summary>
    public ABTestConfigItem GetABTestConfig(string configId, bool useDefaultIfDoesNotExist = true)
    {
        //when managing the default id too few consistency checks are done, it is filewise setted and it is verified before its retrieval
        if (string.IsNullOrEmpty(configId))
        {
            return useDefaultIfDoesNotExist ? this.GetDefaultPaymentsConfig() : null;
        }

        string id = configId.ToUpper();
        ABTestConfigItem pConfigABTest = null;

        if (this.config != null && this.config.configABTest != null)
        {
            for (int index = 0; index < this.config.configABTest.Length; index++)
            {
                if (!string.IsNullOrEmpty(this.config.configABTest[index].id) && id == this.config.configABTest[index].id.ToUpper())
                {
                    pConfigABTest = this.config.configABTest[index];
                    Debug.Log(string.Format("[PaymentsConfigAsset] Using config {0}", id));
                    break;
                }
            }

            if (pConfigABTest == null)
            {
                Debug.LogWarning(string.Format("[PaymentsConfigAsset] PaymentsConfig {0} does not exist", id));
                if (useDefaultIfDoesNotExist)
                {
                    pConfigABTest = this.GetDefaultPaymentsConfig();
                }
            }
        }

        return pConfigABTest;
    }

    /// <summary>
    /// Passing false stops the recursion: a missing or unknown default id gives null instead of
    /// another default lookup.
    /// </summary>
    public ABTestConfigItem GetDefaultPaymentsConfig() {
        return this.GetABTestConfig(this.config.defaultConfigId, false); 
    }

    public void ImportFromLocalConfig()
    {
        if (localConfig == null)
        {
            Debug.LogWarning("[PaymentsConfig] localConfig == NULL");
            return;
        }
        
        string source = localConfig.text;
        ImportFromJsonString(source);
    }

    /// <summary>
    /// On a JsonException the current config is kept and false is returned; only a successful parse
    /// replaces it.
    /// </summary>
    public bool ImportFromJsonString(string json)
    {
        PaymentsConfig conf;
        try
        {
            conf = JsonMapper.ToObject<PaymentsConfig>(json);
        }
        catch (JsonException e)
        {
            Debug.LogWarning(string.Format("[PaymentsConfig] {0}", e.Message));
            return false;
        }
        
        this.config = conf;

        return true;
    }

    public void SaveAsJson(string path)
    {
        var sb = new System.Text.StringBuilder();
        var jw = new JsonWriter(sb);
        // Pretty printing only changes layout; the saved JSON has the same fields that
        // ImportFromJsonString reads.
        jw.PrettyPrint = true;
        JsonMapper.ToJson(this.config, jw);

        string result = sb.ToString();
        IOUtils.WriteFile(path, result);
   }
}
