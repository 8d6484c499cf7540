/*
 * Picks which cross-promotion buttons, in-game promo button and special promo pop-up the home
 * collection screen shows. The choice rests on a config downloaded as JSON and on whether each
 * promoted Android app is already installed. Initialize, and each change of level, reads the local
 * config for the Android key plus the A/B suffix, then starts a download. When the download
 * succeeds, the JSON is imported, the config is reread and the device time zone is fetched. Time
 * zone and system language set the soft-launch flag, which picks the regular or soft-launch arrays
 * for every later lookup. Only then are the button list, in-game promo and special pop-up filled,
 * so views see empty lists and null promos until that chain finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.CYNORIX.GameManagerFramework.Base;

public class HomeCollectionManager : SingletonGameObject<HomeCollectionManager> {

	private const string CONFIG_ANDROID = "Android";
	private const string CONFIG_IPAD = "Ipad";
	private const string CONFIG_IPHONE = "Iphone";

	private const string JSON_NAME = "homeCollection_v2.json";
	private const string SERVER_URL = "https://promo-config.example/HomeCollection/MKB";
	/// <summary>
	/// Separates fields in the native callback responses, e.g. "scheme@_@True" splits into a scheme
	/// and an installed flag.
	/// </summary>
	private const string SPLIT_SEPARATOR = "@_@";
	private const float TIME_OUT = 10f;

	public HomeCollectionConfigAsset localConfig;
	/// <summary>
	/// Config entry chosen for this platform and A/B group; reread by GetLocalConfig and cleared on
	/// destroy.
	/// </summary>
	public HomeCollectionConfigItem currentConfig;

	/// <summary>
	/// The chosen in-game promo; the previous one is kept next so ShouldRefreshIngamePromoTextures
	/// can tell whether cached textures still match.
	/// </summary>
	private IngamePromoButton _ingamePromoButton;
	private IngamePromoButton _lastIngamePromoButton;
	/// <summary>
	/// Slots still open in _finalButtons; set by FillButtonList and decremented for each app found
	/// not installed.
	/// </summary>
	private int _remainingButtons;
	/// <summary>
	/// Set once a not-installed in-game promo app has been chosen; until then installed apps are
	/// only held as a fallback.
	/// </summary>
	private bool _ingameButtonFound;

	/// <summary>
	/// Set by GetDeviceTimeZoneCallback; every lookup uses it to choose between the softLaunch*
	/// arrays and counts and the regular ones.
	/// </summary>
	private bool _isSoftLaunch;

	/// <summary>
	/// Makes Initialize run once, whether it is reached from Start or called from elsewhere.
	/// </summary>
	private bool _ready;

	[DllImport("__Internal")]
	private static extern void UtilIOSPlugin_SetConnector(string gameObjectName);
	[DllImport("__Internal")]
	private static extern void UtilIOSPlugin_CanOpenUrl(string closedMethod, string urlScheme);
	[DllImport("__Internal")]
	private static extern void UtilIOSPlugin_CanOpenIngamePromoUrl(string closedMethod, string urlScheme, bool isLast);
	[DllImport("__Internal")]
	private static extern void UtilIOSPlugin_GetDeviceTimeZone(string closedMethod);

	/// <summary>
	/// Prefab candidates per button count; GetFinalTemplate picks the list whose number matches the
	/// configured count.
	/// </summary>
	public List<GameObject> Buttons2Prefabs = new List<GameObject>();
	public List<GameObject> Buttons3Prefabs = new List<GameObject>();
	public List<GameObject> Buttons4Prefabs = new List<GameObject>();
	public List<GameObject> Buttons5Prefabs = new List<GameObject>();
	public List<GameObject> Buttons6Prefabs = new List<GameObject>();
	public List<GameObject> Buttons7Prefabs = new List<GameObject>();
	public List<GameObject> Buttons8Prefabs = new List<GameObject>();
	public List<GameObject> Buttons9Prefabs = new List<GameObject>();

	/// <summary>
	/// Buttons to display: not-installed apps first, then installed ones added as padding; the
	/// second list parks installed buttons until all checks are in.
	/// </summary>
	private List<HCConfigButton> _finalButtons = new List<HCConfigButton>();
	private List<HCConfigButton> _alreadyInstalledButtons = new List<HCConfigButton>();
	/// <summary>
	/// Handed to texture loaders by the views; stays "0" until a config with a non-empty
	/// imagesVersion is loaded.
	/// </summary>
	private string _imagesVersion = "0";

	/// <summary>
	/// Set in GetLocalConfig; CheckAvailableTemplate upper-cases it to match platform-specific
	/// prefab names.
	/// </summary>
	private string _devicePlatformId;

	private ConfigIngamePromoButton _configIngamePromo;

	/// <summary>
	/// Textures cached for the promo views, so they can skip a download when
	/// ShouldRefreshIngamePromoTextures returns false.
	/// </summary>
	private Texture2D _ingamePromoTexture;
	private Texture2D _ingamePopupTexture;

	private SpecialPromoPopUp _specialPromoPopUp;

	private bool _firstTimeHome = true;
    /// <summary>
    /// Plays the same role for the special pop-up that _ingameButtonFound plays for the in-game
    /// promo.
    /// </summary>
    private bool _specialPopUpFound;
	private bool _specialPopUpLoaded;

	// Use this for initialization
	protected virtual void Start () 
	{

		// A missing localConfig is only logged here, but Initialize and later lookups dereference
		// it, so it has to be assigned in the inspector.
		if (localConfig == null)
		{
			Debug.LogWarning ("[HomeCollectionManager] localConfig == NULL");
		}
		Initialize ();

	}

	public override void Initialize()
	{
		if (_ready)
			return;
		
		// The forced local read gives currentConfig a value right away; the download then replaces
		// it if it succeeds.
		GetLocalConfig(true);
		GetServerConfig();
		_ready = true;
	}

	#region doNotDestroyAnymore
	/// <summary>
	/// Static, so the last level index is shared by all instances; loading the same level index
	/// again does not trigger a rebuild.
	/// </summary>
	private static int _level = 0;
    /// <summary>
    /// Each new level clears both button lists and restarts the local read and the download, so the
    /// selection is rebuilt for the new scene.
    /// </summary>
    private void OnLevelWasLoaded(int level) 
	{
		if (_level != level) {
			_level = level;
			
			_finalButtons.Clear();
			_alreadyInstalledButtons.Clear();
			
			GetLocalConfig(true);
			GetServerConfig();
		}
    }
	#endregion

	protected override void OnDestroy()
	{
		base.OnDestroy();
		currentConfig = null;
	}

	/// <summary>
	/// Returns the scheme unchanged; callers use it as the app id for analytics.
	/// </summary>
	public string AppIdForScheme(string scheme)
	{
		return scheme;
	}

	public List<HCConfigButton> GetFinalButtons()
	{
		return _finalButtons;
	}

	/// <summary>
	/// Picks the prefab list for the active button count, 2 to 9; any other count, including 0 or
	/// 1, returns null. For example, softLaunchNumberOfButtons 4 under soft launch selects from
	/// Buttons4Prefabs.
	/// </summary>
	public GameObject GetFinalTemplate() 
	{
		GameObject finalTemplate = null;
		int numberOfButtons = _isSoftLaunch ? currentConfig.softLaunchNumberOfButtons : currentConfig.numberOfButtons;
		switch(numberOfButtons)
		{
			case 2:
				finalTemplate = CheckAvailableTemplate(Buttons2Prefabs);
			break;
			case 3:
				finalTemplate = CheckAvailableTemplate(Buttons3Prefabs);
			break;
			case 4:
				finalTemplate = CheckAvailableTemplate(Buttons4Prefabs);
			break;
			case 5:
				finalTemplate = CheckAvailableTemplate(Buttons5Prefabs);
			break;
			case 6:
				finalTemplate = CheckAvailableTemplate(Buttons6Prefabs);
			break;
			case 7:
				finalTemplate = CheckAvailableTemplate(Buttons7Prefabs);
			break;
			case 8:
				finalTemplate = CheckAvailableTemplate(Buttons8Prefabs);
			break;
			case 9:
				finalTemplate = CheckAvailableTemplate(Buttons9Prefabs);
			break;
		}
		return finalTemplate;
	}

	/// <summary>
	/// Maps the five button types to image paths in the local config; any other value gives an
	/// empty string.
	/// </summary>
	public string GetImagePathForButtonType(HomeCollectionButtonType type) 
	{
		string path = string.Empty;
		switch(type)
		{
			case HomeCollectionButtonType.BUTTON_TYPE_1:
				path = localConfig.configList.imagePath1;
				break;	
			case HomeCollectionButtonType.BUTTON_TYPE_2:
				path = localConfig.configList.imagePath2;
				break;
			case HomeCollectionButtonType.BUTTON_TYPE_3:
				path = localConfig.configList.imagePath3;
				break;
			case HomeCollectionButtonType.BUTTON_TYPE_4:
				path = localConfig.configList.imagePath4;
				break;
			case HomeCollectionButtonType.BUTTON_TYPE_5:
				path = localConfig.configList.imagePath5;
				break;
		}
		return path;
	}

	public string GetImagePathForIngamePromoButton() 
	{
		return localConfig.configList.imagePathIngamePromoButton;
	}

	public string GetImagePathForIngamePromoPopUp() 
	{
		return localConfig.configList.imagePathIngamePromoPopUp;
	}

	/// <summary>
	/// Builds the promotion image folder from the system language and falls back to English when
	/// the language is not listed; a listed French gives imagePathPromotions + "French/".
	/// </summary>
	public string GetImagePathForPromotion() 
	{
		string path = string.Empty;
		string language = Application.systemLanguage.ToString();
		if (!Extensions.Contains<string>(HomeCollectionManager.Instance.localConfig.configList.promoImageLanguages, language)) 
		{
			language = "English";
		}
		path = localConfig.configList.imagePathPromotions + language + "/";
		return path;
	}

	public string GetImagePathForSpecialPromoPopUp() 
	{
		return localConfig.configList.imagePathSpecialPromoPopUp;
	}

	public IngamePromoButton GetIngamePromoButton() 
	{
		return _ingamePromoButton;
	}

	public Texture2D GetIngamePromoTexture() 
	{
		return _ingamePromoTexture;
	}

	public Texture2D GetIngamePopupTexture() 
	{
		return _ingamePopupTexture;
	}

	public SpecialPromoPopUp GetSpecialPromoPopUp() 
	{
		return _specialPromoPopUp;
	}

	public bool IsFirstTimeHome() 
	{
		return _firstTimeHome;
	}

	public bool IsSpecialPopUpLoaded() 
	{
		return _specialPopUpLoaded;
	}

	public void SetFirstTimeHome(bool isFirstTime) 
	{
		_firstTimeHome = isFirstTime;
	}

	public void SetIngamePromoTexture(Texture2D texture) 
	{
		_ingamePromoTexture = texture;
	}

	public void SetIngamePopupTexture(Texture2D texture) 
	{
		_ingamePopupTexture = texture;
	}

	/// <summary>
	/// Returns true when both cached textures are missing, when there was no previous promo, or
	/// when the current promo's scheme or image differs from the previous one; otherwise the views
	/// reuse the cached textures.
	/// </summary>
	public bool ShouldRefreshIngamePromoTextures() {
		var value = false;
		// With no previous button the cached textures cannot be matched to the current one, so they
		// are refreshed.
		if ((_ingamePromoTexture == null && _ingamePopupTexture == null) || _lastIngamePromoButton == null || (_lastIngamePromoButton.scheme != _ingamePromoButton.scheme || _lastIngamePromoButton.image != _ingamePromoButton.image)) {
			value = true;
		}
		return value;
	}

	public void SetSpecialPopUpLoaded(bool isLoaded) 
	{
		_specialPopUpLoaded = isLoaded;
	}

	/// <summary>
	/// Called once per candidate, in order. The first not-installed app wins and locks the choice;
	/// before that, the first installed app is held as a fallback. With A installed and B not
	/// installed, A is held, then B replaces it and sets _ingameButtonFound. When the last
	/// candidate reports, the scene's promo view is refreshed.
	/// </summary>
	private void AssignIngamePromoButton(IngamePromoButton button, bool isInstalled, bool isLast) {
		
		if (!_ingameButtonFound) {
			if (!isInstalled) {
				_ingamePromoButton = button;
				_ingamePromoButton.position = GetIngamePromoButtonPositionForString(currentConfig.ingamePromoPosition);
				_ingameButtonFound = true;
			}
			else if (_ingamePromoButton == null) {
				_ingamePromoButton = button;
				_ingamePromoButton.position = GetIngamePromoButtonPositionForString(currentConfig.ingamePromoPosition);
			}
		}

		if (isLast) {
			RefreshIngamePromoButton();
		}
		
		return;
	}


	/// <summary>
	/// Records one install check. While slots remain, a not-installed button takes a slot and an
	/// installed one is marked and parked; analytics tracks every check, even after the slots are
	/// full.
	/// </summary>
	private void AssignInstalledButtonToList(HCConfigButton button, bool isInstalled)
	{
		AnalyticsManager.GetInstance().TrackHomeCollectionAppCheck(AppIdForScheme(button.scheme), isInstalled);

		if (_remainingButtons > 0)
		{
			if (!isInstalled) 
			{
				_finalButtons.Add(button);
				_remainingButtons --;
			}
			else 
			{
				button.installed = true;
				_alreadyInstalledButtons.Add(button);
			}
		}
		// Each report made while slots remain lands in exactly one list, so the sums match only
		// after every configured button has reported. Then open slots are padded from the parked
		// buttons in order. With 5 configured, 3 slots and 1 not installed, _finalButtons ends
		// with that 1 plus the first 2 installed.
		int totalConfigButtons = _isSoftLaunch ? currentConfig.softLaunchButtons.Length : currentConfig.buttons.Length;
		if (_remainingButtons > 0 && (_finalButtons.Count + _alreadyInstalledButtons.Count) == totalConfigButtons)
		{
			for(int j = 0; j < _remainingButtons && j < _alreadyInstalledButtons.Count; j++)
			{
				_finalButtons.Add(_alreadyInstalledButtons[j]);
			}
		}
		return;
	}

	/// <summary>
	/// Same choice as AssignIngamePromoButton (first not-installed wins, first installed is the
	/// fallback), but without a view refresh.
	/// </summary>
	private void AssignSpecialPromoPopUpButton(SpecialPromoPopUp popUp, bool isInstalled) {
		if (!_specialPopUpFound) {
			if (!isInstalled) {
				_specialPromoPopUp = popUp;
				_specialPopUpFound = true;
			} else if (_specialPromoPopUp == null) {
				_specialPromoPopUp = popUp;
			}
		}
		return;
	}

	/// <summary>
	/// Asks Android's PackageManager for a launch intent, using the scheme as a package name; a
	/// null intent or an exception counts as not installed. The Java handles are disposed before
	/// the result is passed on synchronously.
	/// </summary>
	private void CheckAppInstalled(HCConfigButton button)
	{

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject objIntent = null;
		try{
			objIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", button.scheme);      
		}catch(System.Exception e){
			Debug.Log("Error, Adroid app not installed " + e.Message);
		}
		
		bool installed = false;
		if (objIntent != null)  
		{
			installed = true;
			objIntent.Dispose();
		}
		packageManager.Dispose();
		jo.Dispose();
		jc.Dispose();

		AssignInstalledButtonToList(button, installed);

		return;
	}

	/// <summary>
	/// Same package check as CheckAppInstalled, passing the isLast flag on to
	/// AssignIngamePromoButton.
	/// </summary>
	private void CheckAppInstalledForIngamePromoButton(IngamePromoButton button, bool isLast)
	{

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject objIntent = null;
		try{
			objIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", button.scheme);      
		}catch(System.Exception e){
			Debug.Log("Error, Adroid app not installed " + e.Message);
		}
		
		bool installed = false;
		if (objIntent != null)  
		{
			installed = true;
			objIntent.Dispose();
		}
		packageManager.Dispose();
		jo.Dispose();
		jc.Dispose();

		AssignIngamePromoButton(button, installed, isLast);

		return;
	}

	/// <summary>
	/// Same package check as CheckAppInstalled, with the result going to
	/// AssignSpecialPromoPopUpButton.
	/// </summary>
	private void CheckAppInstalledForSpecialPromoPopUp(SpecialPromoPopUp popUp)
	{

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject objIntent = null;
		try{
			objIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", popUp.scheme);      
		}catch(System.Exception e){
			Debug.Log("Error, Adroid app not installed " + e.Message);
		}

		bool installed = false;
		if (objIntent != null)  
		{
			installed = true;
			objIntent.Dispose();
		}
		packageManager.Dispose();
		jo.Dispose();
		jc.Dispose();
		
		AssignSpecialPromoPopUpButton(popUp, installed);
		
		return;
	}

	/// <summary>
	/// Walks the prefabs in order, keeping the latest one whose name contains MULTI or the
	/// upper-cased platform id, and stops at the prefab named after the configured template. The
	/// result is the template itself if it qualifies, otherwise the last qualifying prefab before
	/// it, or the last one overall if no name matches; null if none qualifies.
	/// </summary>
	private GameObject CheckAvailableTemplate(List<GameObject> prefabList)
	{

		GameObject result = null ;
		string templateToCompare = _isSoftLaunch ? currentConfig.softLaunchTemplate : currentConfig.template;

		foreach(GameObject prefab in prefabList)
		{
			if (prefab.name.Contains("MULTI"))
				result = prefab;
			else if (prefab.name.Contains(_devicePlatformId.ToUpper()))
				result = prefab;

			if (prefab.name == templateToCompare)
				break;
		}
		
		return result;

	}

	/// <summary>
	/// Resets the open slot count and checks each configured button in order. The Android check is
	/// synchronous, so _finalButtons is complete when this returns.
	/// </summary>
	private void FillButtonList()
	{

		_remainingButtons = _isSoftLaunch ? currentConfig.softLaunchNumberOfButtons : currentConfig.numberOfButtons;

		var buttons = _isSoftLaunch ? currentConfig.softLaunchButtons : currentConfig.buttons;
		foreach(var button in buttons)
		{
			CheckAppInstalled(button);
		}
	}

	/// <summary>
	/// Returns the first button in the active array with this scheme, or null if there is none.
	/// </summary>
	private HCConfigButton GetButtonForScheme(string scheme) 
	{
		HCConfigButton auxButton = null;

		var buttons = _isSoftLaunch ? currentConfig.softLaunchButtons : currentConfig.buttons;

		foreach(HCConfigButton button in buttons) 
		{
			if (button.scheme == scheme) 
			{
				auxButton = button;
				break;
			}
		}

		return auxButton;

	}

	public string GetImagesVersion()
	{
		return _imagesVersion;
	}

	/// <summary>
	/// Returns the first in-game promo in the active array with this scheme, or null.
	/// </summary>
	private IngamePromoButton GetIngamePromoButtonForScheme(string scheme) 
	{
		IngamePromoButton auxButton = null;

		var buttons = _isSoftLaunch ? currentConfig.softLaunchIngamePromoButtons : currentConfig.ingamePromoButtons;

		foreach(IngamePromoButton button in buttons) 
		{
			if (button.scheme == scheme) 
			{
				auxButton = button;
				break;
			}
		}
		
		return auxButton;
		
	}

	/// <summary>
	/// Only the exact name of ACTIVITY maps to ACTIVITY; anything else, null included, gives HOME.
	/// </summary>
	private IngamePromoButtonPosition GetIngamePromoButtonPositionForString(string position) 
	{
		IngamePromoButtonPosition newPosition = IngamePromoButtonPosition.HOME;
		if (position == IngamePromoButtonPosition.ACTIVITY.ToString()) {
			newPosition = IngamePromoButtonPosition.ACTIVITY;
		}
		return newPosition;
	}

	/// <summary>
	/// Returns the first pop-up in the active array with this scheme, or null.
	/// </summary>
	private SpecialPromoPopUp GetSpecialPromoPopUpForScheme(string scheme) 
	{
		SpecialPromoPopUp auxPopUp = null;

		var popUps = _isSoftLaunch ? currentConfig.softLaunchSpecialPromoPopUps : currentConfig.specialPromoPopUps;
		foreach(var popUp in popUps) 
		{
			if (popUp.scheme == scheme) 
			{
				auxPopUp = popUp;
				break;
			}
		}
		
		return auxPopUp;
	}

	/// <summary>
	/// Reads the time zone string from an Android Java class and hands it straight to
	/// GetDeviceTimeZoneCallback, which continues the load chain.
	/// </summary>
	private void GetTimeZone()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.ralrotro.devicetimezone.DeviceTimeZone");
		string timezone = jc.CallStatic<string>("getDeviceTimeZone");
		jc.Dispose();
		this.GetDeviceTimeZoneCallback(timezone);
	}

	/// <summary>
	/// Saves the previous promo for the texture comparison, then chooses a new one. A button
	/// flagged special wins outright and refreshes the view at once. Otherwise every candidate goes
	/// through the install check, and the final one is marked isLast so the view refreshes only
	/// after all have reported. An inactive promo leaves the choice null.
	/// </summary>
	private void LoadIngamePromoButton() {
		
		_lastIngamePromoButton = _ingamePromoButton;
		_ingamePromoButton = null;
		_ingameButtonFound = false;
		if (currentConfig.ingamePromoActive) {

			var ingamePromoButtons = _isSoftLaunch ? currentConfig.softLaunchIngamePromoButtons : currentConfig.ingamePromoButtons;
			foreach(IngamePromoButton ingamePromoButton in ingamePromoButtons) 
			{
				if (ingamePromoButton.special) 
				{
					_ingamePromoButton = ingamePromoButton;
					_ingamePromoButton.position = GetIngamePromoButtonPositionForString(currentConfig.ingamePromoPosition);
					RefreshIngamePromoButton();
					break;
				}
			}

			var ingameButtonsCount = _isSoftLaunch ? currentConfig.softLaunchIngamePromoButtons.Length : currentConfig.ingamePromoButtons.Length;
			// Reached without a choice only when no candidate is flagged special.
			if (_ingamePromoButton == null) {
				for(int i = 0; i < ingameButtonsCount; i ++)
				{
					IngamePromoButton ingamePromoButton = _isSoftLaunch ? currentConfig.softLaunchIngamePromoButtons[i] : currentConfig.ingamePromoButtons[i]; 
					bool isLast = i == (ingameButtonsCount - 1);
					CheckAppInstalledForIngamePromoButton(ingamePromoButton, isLast);
				}
			}
		}

	}

	/// <summary>
	/// Same selection as LoadIngamePromoButton: a special pop-up wins, otherwise install checks
	/// decide. There is no view refresh, and an inactive config leaves the pop-up null.
	/// </summary>
	private void LoadSpecialPromoPopUp() {
		
		_specialPromoPopUp = null;
		_specialPopUpFound = false;
		if (currentConfig.specialPromoPopUpActive) {
			
			var specialPopUps = _isSoftLaunch ? currentConfig.softLaunchSpecialPromoPopUps : currentConfig.specialPromoPopUps;
			foreach(SpecialPromoPopUp specialPopUp in specialPopUps) 
			{
				if (specialPopUp.special) 
				{
					_specialPromoPopUp = specialPopUp;
					break;
				}
			}
			
			var popUpsCount = _isSoftLaunch ? currentConfig.softLaunchSpecialPromoPopUps.Length : currentConfig.specialPromoPopUps.Length;
			if (_specialPromoPopUp == null) {
				for(int i = 0; i < popUpsCount; i ++)
				{
					SpecialPromoPopUp specialPopUp = _isSoftLaunch ? currentConfig.softLaunchSpecialPromoPopUps[i] : currentConfig.specialPromoPopUps[i]; 
					CheckAppInstalledForSpecialPromoPopUp(specialPopUp);
				}
			}
		}
		
	}

	/// <summary>
	/// Looks up the scene's ConfigIngamePromoButton on each call, since it belongs to the current
	/// scene; nothing happens if none exists.
	/// </summary>
	private void RefreshIngamePromoButton() {
		_configIngamePromo = FindObjectOfType<ConfigIngamePromoButton>();
		if (_configIngamePromo != null) {
			_configIngamePromo.LoadIngamePromoButton();
		}
	}

	/// <summary>
	/// Parses "scheme@_@bool" from native code, resolves the scheme to a configured button and
	/// records it the same way as the Android path.
	/// </summary>
	void CanOpenUrlCallback(string response)
	{
		string[] param = {HomeCollectionManager.SPLIT_SEPARATOR};
		string scheme = response.Split(param, System.StringSplitOptions.None)[0];
		bool installed = bool.Parse(response.Split(param, System.StringSplitOptions.None)[1]);
		HCConfigButton button = GetButtonForScheme(scheme);
		
		// We use the installed value to asign the button to the final button list
		AssignInstalledButtonToList(button, installed);

		return;
	}

	/// <summary>
	/// Same as CanOpenUrlCallback with a third isLast field; "scheme@_@False@_@True" is a
	/// not-installed app that is the final candidate.
	/// </summary>
	void CanOpenUrlIngamePromoCallback(string response)
	{
		string[] param = {HomeCollectionManager.SPLIT_SEPARATOR};
		string scheme = response.Split(param, System.StringSplitOptions.None)[0];
		bool installed = bool.Parse(response.Split(param, System.StringSplitOptions.None)[1]);
		bool isLast = bool.Parse(response.Split(param, System.StringSplitOptions.None)[2]);
		IngamePromoButton button = GetIngamePromoButtonForScheme(scheme);

		AssignIngamePromoButton(button, installed, isLast);
		
		return;
	}

	void CanOpenUrlSpecialPromoPopUpCallback(string response)
	{
		string[] param = {HomeCollectionManager.SPLIT_SEPARATOR};
		string scheme = response.Split(param, System.StringSplitOptions.None)[0];
		bool installed = bool.Parse(response.Split(param, System.StringSplitOptions.None)[1]);
		SpecialPromoPopUp auxPopUp = GetSpecialPromoPopUpForScheme(scheme);
		AssignSpecialPromoPopUpButton(auxPopUp, installed);
		return;
	}

	/// <summary>
	/// Soft launch applies only when the system language equals softLaunchLanguage and the time
	/// zone is listed. The three loaders run after the flag is set because each reads it to choose
	/// its arrays.
	/// </summary>
	private void GetDeviceTimeZoneCallback(string response) 
	{
		if (Application.systemLanguage.ToString() == currentConfig.softLaunchLanguage && Extensions.Contains<string>(currentConfig.softLaunchTimezones, response)) 
		{
			_isSoftLaunch = true;
		} 
		else 
		{
			_isSoftLaunch = false;
		}
		FillButtonList();
		LoadIngamePromoButton();
		LoadSpecialPromoPopUp();
	}

	/// <summary>
	/// On error nothing changes, so lists and promos keep their earlier values. A successful import
	/// rereads the config before the time zone step, so the selection uses the new data; the images
	/// version changes only if the new config has a non-empty value.
	/// </summary>
	private void OnJsonDownloadFinished(bool error, string fileName, string response, bool readedFromServer)
	{
		if (!error)
		{
			if (localConfig.ImportFromJsonString(response)){

				GetLocalConfig(true); // Forzamos a que vuelva a leer la config para que se actualicen cambios en la config
				
			}
			
			GetTimeZone();
			

			if (localConfig.configList.imagesVersion != null && !string.IsNullOrEmpty(localConfig.configList.imagesVersion))
			{
				_imagesVersion = localConfig.configList.imagesVersion;
			}
		}
	}

	private void GetServerConfig()
	{
		StartCoroutine("_GetConfigFromServer");
	}

	/// <summary>
	/// Starts the download as its own coroutine; FileDownloader reports back through
	/// OnJsonDownloadFinished, and this wrapper ends after one frame.
	/// </summary>
	private IEnumerator _GetConfigFromServer()
	{
		StartCoroutine(FileDownloader.DownloadFile(SERVER_URL, JSON_NAME, OnJsonDownloadFinished, false, true, true));
		yield return null;
	}

	/// <summary>
	/// With forceRead or no config yet, sets the platform id to Android and looks the config up
	/// under that id plus the A/B suffix.
	/// </summary>
	private void GetLocalConfig(bool forceRead = false)
	{
		if (currentConfig == null || forceRead)
		{
			_devicePlatformId = string.Empty;

			string keyId = string.Empty;
			_devicePlatformId = HomeCollectionManager.CONFIG_ANDROID;
			keyId = _devicePlatformId + ABTestManager.GetABTypeSuffix();
	
			currentConfig = localConfig.GetHomeCollectionConfig(keyId, true);
		}
	}
	
}
