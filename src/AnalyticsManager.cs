/*
 * Keeps one persistent manager that sends each game event to Adjust, to GameAnalytics, or to both.
 * Awake first settles which instance survives, then appends the A/B suffix to the GameAnalytics
 * build strings, then instantiates both tracker prefabs as children and removes any tracker that
 * is switched off. Each public Track method reads the active scene name when the event needs it
 * and forwards the event to whichever tracker reference is set. Most events reach only
 * GameAnalytics; successful purchases, scene play, cross promotion and interstitial shows also
 * reach Adjust.
 */
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using System;
using GameAnalyticsSDK;

/// <summary>
/// Single persistent entry point that fans each tracked event out to Adjust and GameAnalytics.
/// </summary>
public class AnalyticsManager : MonoBehaviour {
	
	/// <summary>
	/// Set by the first Awake or by GetInstance, and any later manager compares itself against it
	/// in Awake.
	/// </summary>
	protected static AnalyticsManager instance = null;
	
	public AdjustManager 		adjustManager = null;
	public GAManager			gameAnalyticsManager = null;
	
	public GameAnalyticsSDK.Settings gaSettings;
	
	public bool activateAdjust = true;
	public bool activateGA = true;

	public GameObject adjustPrefab;
	public GameObject gameAnalyticsPrefab;

	/// <summary>
	/// Static, so the value would be shared by every manager across scene loads; it is only read in
	/// Start.
	/// </summary>
	private static bool startAppTracked = false;

	private GameObject adjustInstance;
	private GameObject gameAnalyticsInstance;
	
	/// <summary>
	/// The lazy lookup lets callers reach the manager even before its Awake has run; once instance
	/// is set, later calls return the cached object without searching.
	/// </summary>
	public static AnalyticsManager GetInstance() {
		
		if(instance == null) {
			// Throws if no AnalyticsManager exists in the scene.
			instance = FindObjectOfType<AnalyticsManager>();
			DontDestroyOnLoad(instance.gameObject);
			
		}
		
		return instance;
	}
	
	/// <summary>
	/// Order matters: the duplicate check, then the build suffix, then the prefabs, then the
	/// component lookups, and only then the deactivation of disabled trackers.
	/// </summary>
	void Awake() {
		if(instance == null) {
			instance = this;
			// Keeps this object across scene loads, along with the tracker prefabs parented to it
			// below.
			DontDestroyOnLoad(this);
		}else{
			if(this != instance) {
				// A duplicate is destroyed and creates no analytics children of its own.
				Destroy(gameObject);
				return;
			}
		}

		ABType abType = ABTestManager.GetABType();
		string gaVersionSuffix = ABTestManager.GetABTypeSuffix();
		
		// The A or B suffix is added to the GameAnalytics build strings before that prefab is
		// instantiated.
		this.SetGAVersionFromABTest(gaVersionSuffix);

		adjustInstance = Instantiate(adjustPrefab);
		adjustInstance.transform.SetParent(transform);

		gameAnalyticsInstance = Instantiate(gameAnalyticsPrefab);
		gameAnalyticsInstance.transform.SetParent(transform);
		
		// GetComponent returns null when a prefab lacks the component, and that tracker is then
		// skipped by every Track method.
		adjustManager = adjustInstance.GetComponent<AdjustManager>();
		gameAnalyticsManager = gameAnalyticsInstance.GetComponent<GAManager>();
		
		// Disabled trackers are destroyed, and the null checks in each Track method then skip
		// them.
		if(!activateAdjust) {
			DestroyAnalyticGameObject(adjustManager);
		}
		
		if(!activateGA) {
			DestroyAnalyticGameObject(gameAnalyticsManager);
		}
	}
	
	void Start () {
		// startAppTracked is never set true here, so every new manager's Start sends the start
		// event.
		if(!startAppTracked) {
			TrackStartApp();
		}
	}
	
	void OnApplicationPause(bool pauseStatus) {
		// Only entering pause is tracked; resuming sends nothing.
		if(pauseStatus) {
			TrackGoBackground();
		}
	}
	
	/// <summary>
	/// On the Adjust side, SendEventPurchase ignores null or empty ids and purchases without a
	/// mapped event token, so only GameAnalytics may record those.
	/// </summary>
	public void TrackPurchaseOk(string purchaseId) {
		if(adjustManager != null) {
			adjustManager.SendEventPurchase(purchaseId);
		}

		if(gameAnalyticsManager != null) {
			// The active scene name is sent as the scene id for every GameAnalytics event.
			string sceneId = Application.loadedLevelName;
			gameAnalyticsManager.SendPurchase(purchaseId, sceneId, GAPurchaseResultType.OK);
		}
	}
	
	/// <summary>
	/// Cancels and errors go only to GameAnalytics, not Adjust.
	/// </summary>
	public void TrackPurchaseCancel(string purchaseId) {
		if(gameAnalyticsManager != null) {
			string sceneId = Application.loadedLevelName;
			gameAnalyticsManager.SendPurchase(purchaseId, sceneId, GAPurchaseResultType.CANCEL);
		}
	}
	
	public void TrackPurchaseError(string purchaseId) {
		if(gameAnalyticsManager != null) {
			string sceneId = Application.loadedLevelName;
			gameAnalyticsManager.SendPurchase(purchaseId, sceneId, GAPurchaseResultType.ERROR);
		}
	}
	
	/// <summary>
	/// The same scene name is the lookup key for Adjust's scene category and the id sent with
	/// GameAnalytics' start-game event.
	/// </summary>
	public void TrackPlayInScene() {
		string sceneId = Application.loadedLevelName;
		
		if(adjustManager != null) {
			adjustManager.SendScene(sceneId);
		}
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendStartGame(sceneId);
		}
	}
	
	/// <summary>
	/// With the defaults, a caller can end a scene without a result, which sends NONE and zero
	/// objectives.
	/// </summary>
	public void TrackFinishPlayInScene(AnalyticsEndSceneResultType resultType = AnalyticsEndSceneResultType.NONE, int objectivesCompleted = 0) {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendEndGame(sceneId, resultType, objectivesCompleted);
		}
	}
	
	/// <summary>
	/// Goes to Adjust only, and SendCrossPromotion sends nothing when the platform config has no
	/// cross-promotion token.
	/// </summary>
	public void TrackCrossPromotion() {
		if(adjustManager != null) {
			adjustManager.SendCrossPromotion();
		}
	}
	
	public void TrackStartApp() {
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendStartApp();
		}
	}
	
	public void TrackSoundOption(bool mute) {
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendOptionsSound(mute);
		}
	}
	
	public void TrackStartPattern(string patternId) {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendStartPattern(sceneId, patternId);
		}
	}
	
	public void TrackEndPattern(string patternId) {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendEndPattern(sceneId, patternId);
		}
	}
	
	public void TrackGoBackground() {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendGoBackground(sceneId);
		}
	}
	
	public void TrackCashRegister(int numberOk) {
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendCashRegister(numberOk);
		}
	}
	
	public void TrackObjectUsage(string objectId) {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendUse(sceneId, objectId);
		}
	}

	public void TrackStartObjective(string objectiveId) {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendStartObjective(sceneId, objectiveId);
		}
	}


	public void TrackEndObjective(string objectiveId) {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendEndObjective(sceneId, objectiveId);
		}
	}
	
	public void TrackScreen(AnalyticsScreen screen) {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendNavigationScreen(sceneId, screen);
		}
	}
	
	/// <summary>
	/// The Adjust event carries no scene id, while GameAnalytics gets the scene and the AD
	/// interstitial type.
	/// </summary>
	public void TrackShowInterstitial() {
		string sceneId = Application.loadedLevelName;
		
		if(adjustManager != null) {
			adjustManager.SendShowInterstitial();
		}
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendShowInterstitial(sceneId, GAInterstitialType.AD);
		}
	}
	
	/// <summary>
	/// These six video methods differ only in the state they send, which is passed to
	/// SendNavigation as the enum member's name string.
	/// </summary>
	public void TrackNavigationRequestInterstitialVideo() {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendNavigation(GANavigationType.VIDEO, GANavigationVideoState.REQUEST.ToString(), sceneId);	
		}
	}
	
	public void TrackNavigationShowInterstitialVideo() {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendNavigation(GANavigationType.VIDEO, GANavigationVideoState.START.ToString(), sceneId);	
		}
	}
	
	public void TrackNavigationCompletedInterstitialVideo() {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendNavigation(GANavigationType.VIDEO, GANavigationVideoState.COMPLETED.ToString(), sceneId);	
		}
	}
	
	public void TrackNavigationCanceledInterstitialVideo() {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendNavigation(GANavigationType.VIDEO, GANavigationVideoState.CANCELED.ToString(), sceneId);	
		}
	}
	
	public void TrackNavigationErrorInInterstitialVideo() {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendNavigation(GANavigationType.VIDEO, GANavigationVideoState.ERROR.ToString(), sceneId);	
		}
	}
	
	public void TrackNavigationTimeoutInInterstitialVideo() {
		string sceneId = Application.loadedLevelName;
		
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendNavigation(GANavigationType.VIDEO, GANavigationVideoState.ERROR_TIMEOUT.ToString(), sceneId);	
		}
	}
	
	/// <summary>
	/// The type string is forwarded unchanged.
	/// </summary>
	public void TrackABType(string type) {
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendABType(type);
		}
	}
	
	/// <summary>
	/// Prevents adding the suffix twice, since the settings asset may keep the change, e.g. "1.0_A"
	/// stays "1.0_A".
	/// </summary>
	private bool _IsGAVersionFromABTestSet(string gaVersion, string abSuffix) {
		// gaVersion must be non-null, because EndsWith is called on it.
		return gaVersion.EndsWith(abSuffix);
	}
	
	/// <summary>
	/// Each Build entry is checked on its own: with suffix "_B", the array ["1.0", "1.0_B"] becomes
	/// ["1.0_B", "1.0_B"]. Missing settings log a warning and change nothing, and a null Build
	/// array is skipped.
	/// </summary>
	public void SetGAVersionFromABTest(string abSuffix) {
		if(gaSettings == null) {
			Debug.LogWarning("[AnalyticsManager] GASettings == NULL");
			return;
		}
		if(gaSettings.Build != null) {
			for(int i=0; i<gaSettings.Build.Length; i++) {
				if(!_IsGAVersionFromABTestSet(gaSettings.Build[i], abSuffix)) {
					Debug.Log(string.Format("[AnalyticsManager] Modificamos GA version {0}->{1}", gaSettings.Build[i], gaSettings.Build[i] + abSuffix));
					// The settings array is changed in place, which is why Awake calls this before
					// it instantiates the GameAnalytics prefab.
					gaSettings.Build[i] = gaSettings.Build[i] + abSuffix;
				}
			}
		}
	}	
	
	public void TrackHomeCollectionAppCheck(string appId, bool hasApp) {
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendHomeCollectionAppCheck(appId, hasApp);
		}
	}
	
	public void TrackHomeCollectionNavigationButton(string appId) {
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendHomeCollectionNavigationButton(appId);
		}
	}
	
	public void TrackNavigationSpecialPopUp(AnalyticsSpecialPopUpAction action, string appId) {
		if(gameAnalyticsManager != null) {
			gameAnalyticsManager.SendNavigationSpecialPopUp(action, appId);
		}
	}
	
	/// <summary>
	/// Destroys the whole GameObject holding the tracker, not only the component, and ignores a
	/// null reference.
	/// </summary>
	private void DestroyAnalyticGameObject(MonoBehaviour mono) {
		if(mono != null) {
			Destroy(mono.gameObject);
		}
	}
}
