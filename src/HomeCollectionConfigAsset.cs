/*
 * Defines the JSON shape of the home collection config and a ScriptableObject that holds it. The
 * list carries image paths, an image version and config items. Each item has regular and
 * soft-launch button sets, in-game promo buttons and special popups. The asset imports the list
 * through LitJson from a TextAsset or a JSON string, writes it back pretty-printed, and finds
 * items by id with an optional fallback to defaultConfigId.
 */
using System;
using System.Text;
using LitJson;
using UnityEngine;

// ------------------------------------------
// JSON DATA STRUCTURE AND SERIALIZATION
// ------------------------------------------

[Serializable]
public class HomeCollectionConfigList
{
   	/// <summary>
   	/// Names the item that GetDefaultHomeCollectionConfig returns.
   	/// </summary>
   	public string defaultConfigId;
    public string imagePath1;
    public string imagePath2;
    public string imagePath3;
    public string imagePath4;
    public string imagePath5;
    public string imagePathPromotions;
    public string imagePathIngamePromoButton;
    public string imagePathIngamePromoPopUp;
    public string imagePathSpecialPromoPopUp;
    public string imagesVersion;
    
    public string[] promoImageLanguages;
    public HomeCollectionConfigItem[] configList;
}

[Serializable]
public class HomeCollectionConfigItem
{
    public string id;
    public string template;
    public int numberOfButtons;
    public HCConfigButton[] buttons;
    
    public string softLaunchLanguage;
	public string[] softLaunchTimezones;
    public string softLaunchTemplate;
    public int softLaunchNumberOfButtons;
    public HCConfigButton[] softLaunchButtons;
    
    public bool ingamePromoActive;
    public string ingamePromoPosition;
    public IngamePromoButton[] ingamePromoButtons;
    public IngamePromoButton[] softLaunchIngamePromoButtons;
    
    public bool specialPromoPopUpActive;
    public SpecialPromoPopUp[] specialPromoPopUps;
    public SpecialPromoPopUp[] softLaunchSpecialPromoPopUps;
}

[Serializable]
public class HCConfigButton
{
    public string image;
    public string url;
    public string scheme;
    public string promotionImage;
    public bool installed;
}

[Serializable]
public class IngamePromoButton {

	public string image;
	public string popUpImage;
	public string url;
	public string scheme;
	public bool special;
	public IngamePromoButtonPosition position;
}

[Serializable]
public class SpecialPromoPopUp {
	
	public string image;
	public string url;
	public string scheme;
	public bool special;
}

public class HomeCollectionConfigAsset : ScriptableObject
{
	public TextAsset localConfig;
	public HomeCollectionConfigList configList;
	
	public HomeCollectionConfigItem GetHomeCollectionConfig(string id, bool useDefaultIfDoesNotExist = true)
	{
		// A null or empty id returns the default item when requested, otherwise null.
		if (string.IsNullOrEmpty(id)) return useDefaultIfDoesNotExist ? GetDefaultHomeCollectionConfig() : null;
		
		HomeCollectionConfigItem config = null;
		// If the list or its array is null, the result is null even when the default was
		// requested.
		if (configList != null && configList.configList != null)
		{
			for (int i=0, n=configList.configList.Length; i<n; i++)
			{
				// Ids are compared with ordinal ==; the first match wins and later duplicates are
				// ignored.
				if (id == configList.configList[i].id)
				{
					config = configList.configList[i];
					Debug.Log( string.Format("[HomeCollectionConfigAsset] Using config {0}", id) );	
					break;
				}
			}
			if (config == null)
			{
				Debug.LogWarning( string.Format("[HomeCollectionConfigAsset] HomeCollectionConfig {0} does not exist", id) );	
				// Example: id "x" is missing and defaultConfigId is "a". The method warns, then
				// returns item "a". If "a" is also missing, that inner call warns too and returns
				// null.
				if (useDefaultIfDoesNotExist) config = GetDefaultHomeCollectionConfig();
			}
		}
		
		return config;
	}
	
	public HomeCollectionConfigItem GetDefaultHomeCollectionConfig()
	{
		// Passing false stops recursion, so a missing default gives null. configList must be
		// non-null here, or reading defaultConfigId throws.
		return GetHomeCollectionConfig(configList.defaultConfigId, false);
	}
	
	public void ImportFromLocalConfig() {
		
		if (localConfig == null) { Debug.LogWarning("[HomeCollectionConfig] localConfig == NULL"); return; }
		
		ImportFromJsonString(localConfig.text);
	}
	
	public bool ImportFromJsonString(string json)
	{
		HomeCollectionConfigList configList;
		try
		{
			// Only JsonException is caught; a parse failure returns false.
			configList = JsonMapper.ToObject<HomeCollectionConfigList>(json);
		}
		catch (JsonException e)
		{
			Debug.LogWarning( string.Format("[HomeCollectionConfig] {0}", e.Message) );
			return false;
		}
		
		// Assigned only after a successful parse, so a failed import keeps the previous list.
		this.configList = configList;
		return true;
	}
	
	public void SaveAsJson(string path)
	{
		StringBuilder sb = new StringBuilder();
		JsonWriter writer = new JsonWriter(sb);
		// PrettyPrint makes the writer add indentation and line breaks to the JSON.
		writer.PrettyPrint = true;
		JsonMapper.ToJson(configList, writer);
		
		IOUtils.WriteFile(path, sb.ToString());
	}
}
