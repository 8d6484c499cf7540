/*
 * Starts the Adjust SDK on Awake and forwards game events to it as Adjust event tokens. Awake
 * attaches or reuses an Adjust component, selects one AdjustEventsConfig as currentAdjustConfig,
 * sets the log level and environment, then starts the SDK with the selected app token. Purchase
 * and scene ids are first mapped to a category by the purchase or scene config assets, and the
 * category selects a token field in currentAdjustConfig. When an id, category or token is null or
 * empty, nothing is sent.
 */
using com.adjust.sdk;
using UnityEngine;

public class AdjustManager : MonoBehaviour {
	
	[RedNull]
	public AdjustEventsConfig 			iOSConfig 					= null;
	[RedNull]
	public AdjustEventsConfig 			androidConfig 				= null;
	[RedNull]
	public AdjustPurchaseEventsConfig	purchaseEventsConfig		= null;
	[RedNull]
	public AdjustSceneEventsConfig		sceneEventsConfig			= null;
	
	public DeployMode					deployMode;
	
	[Debug]
	public Device		device;
	
	/// <summary>
	/// Adjust component on this GameObject; it holds the token, environment and log level that are
	/// copied into AdjustConfig.
	/// </summary>
	private Adjust						adjust;
	/// <summary>
	/// Platform asset chosen in ConfigureDevice; every Send method and lookup reads tokens from it,
	/// so Awake must run before any of them.
	/// </summary>
	private AdjustEventsConfig 			currentAdjustConfig 		= null;
	
	/// <summary>
	/// Read only in TEST mode: true gives Debug logging, false gives Error.
	/// </summary>
	public bool activateLog = true;
	
	void Awake() {
		ConfigureAdjustComponent();
	}
	
	private void ConfigureAdjustComponent() {
		adjust = GetComponent<Adjust>();
		if(adjust == null) {
			adjust = gameObject.AddComponent<Adjust>();
		}
		
		// Order matters: ConfigureDevice sets currentAdjustConfig, which the next lines read, and
		// ConfigureDeployMode fills adjust.environment and logLevel before AdjustConfig copies
		// them.
		ConfigureDevice();
		ConfigureDeployMode();
		
		adjust.appToken = currentAdjustConfig.appToken;
		
		AdjustConfig adjustConfig = new AdjustConfig(adjust.appToken, adjust.environment);
		adjustConfig.setLogLevel(adjust.logLevel);
		adjustConfig.setEventBufferingEnabled(false);
		Adjust.start( adjustConfig );
		
	}
	
	private void ConfigureDevice() {
		// The Inspector value is overwritten here, so the ANDROID branch runs and androidConfig
		// becomes current.
		device = Device.ANDROID;
		
		if(device == Device.ANDROID) {
			currentAdjustConfig = androidConfig;
		} else {
			currentAdjustConfig = iOSConfig;
		}
	}
	
	private void ConfigureDeployMode() {
		// Assigning PRODUCTION sends control to the else branch, which sets Error logging and the
		// Production environment regardless of activateLog.
		deployMode = DeployMode.PRODUCTION;
		
		if(deployMode == DeployMode.TEST) {
			if(activateLog) {
				adjust.logLevel = AdjustLogLevel.Debug;
			}else{
				adjust.logLevel = AdjustLogLevel.Error;
			}
			adjust.environment = AdjustEnvironment.Sandbox;
		} else {
			adjust.logLevel = AdjustLogLevel.Error;
			adjust.environment = AdjustEnvironment.Production;
		}
	}
	
	/// <summary>
	/// Returns null when no purchase config asset is set, or when the id maps to a category with no
	/// case here, such as NONE for unlisted ids.
	/// </summary>
	private string GetPurchaseEventId(string purchaseId) {
		string eventId = null;
		if(purchaseEventsConfig != null) {
			PurchaseEvent purchaseEvent = purchaseEventsConfig.GetPurchaseEvent(purchaseId);
			
			switch(purchaseEvent) {
			case PurchaseEvent.ALL:
				eventId = currentAdjustConfig.eventAllPurchase;
				break;
			case PurchaseEvent.AMIGURUMI:
				eventId = currentAdjustConfig.eventAmigurumiPurchase;
				break;
			case PurchaseEvent.CROSS_STITCH:
				eventId = currentAdjustConfig.eventCrossStitchPurchase;
				break;
			case PurchaseEvent.CUSTOMERS:
				eventId = currentAdjustConfig.eventCustomerPurchase;
				break;
			case PurchaseEvent.DRESSUP_ALL:
				eventId = currentAdjustConfig.eventDressUpAllPurchase;
				break;
			case PurchaseEvent.DRESSUP_CHARACTERS:
				eventId = currentAdjustConfig.eventDressUpCharactersPurchase;
				break;
			case PurchaseEvent.DRESSUP_WARDROBES:
				eventId = currentAdjustConfig.eventDressUpWardrobesPurchase;
				break;
			case PurchaseEvent.KNITTINGNEEDLES:
				eventId = currentAdjustConfig.eventKnittingNeedlesPurchase;
				break;
			case PurchaseEvent.SEWINGMACHINE:
				eventId = currentAdjustConfig.eventSewingMachinePurchase;
				break;
			case PurchaseEvent.SHOWCASE:
				eventId = currentAdjustConfig.eventShowCasePurchase;
				break;
			}	
		} 
		
		return eventId;
	}
	
	private string GetSceneEventId(string sceneId) {
		string eventId = null;
		if(sceneEventsConfig != null) {
			// Scene ids that are not listed come back as NONE, which has no case, so eventId stays
			// null.
			SceneEvent sceneEvent = sceneEventsConfig.GetSceneEventType(sceneId);
			
			switch(sceneEvent) {
			case SceneEvent.DREESUP:
				eventId = currentAdjustConfig.eventSceneDressUp;
				break;
			case SceneEvent.GUIDED_GAME:
				eventId = currentAdjustConfig.eventSceneGuidedGames;
				break;
			case SceneEvent.TOOL:
				eventId = currentAdjustConfig.eventSceneTool;
				break;
			}
		}
		
		return eventId;
	}
	
	public void SendEventPurchase(string purchaseId) {
		// This null check also keeps a null key out of the dictionary lookup, where it would
		// throw.
		if(purchaseId != null && purchaseId != string.Empty) {
			string purchaseEventId = GetPurchaseEventId(purchaseId);
		
			if(purchaseEventId != null && purchaseEventId != string.Empty) {
				Adjust.trackEvent(new AdjustEvent(purchaseEventId));
			}
		}
	}
	
	public void SendScene(string sceneId) {
		if(sceneId != null && sceneId != string.Empty) {
			string sceneEventId = GetSceneEventId(sceneId);
			if(sceneEventId != null && sceneEventId != string.Empty) {
				Adjust.trackEvent(new AdjustEvent(sceneEventId));
			}
		}
	}
	
	public void SendCrossPromotion() {
		if(currentAdjustConfig.eventCrossPromotion != null && currentAdjustConfig.eventCrossPromotion != string.Empty) {
			Adjust.trackEvent(new AdjustEvent(currentAdjustConfig.eventCrossPromotion));
		}
	}
	
	public void SendShowInterstitial() {
		if(currentAdjustConfig.eventShowInterstitial != null && currentAdjustConfig.eventShowInterstitial != string.Empty) {
			Adjust.trackEvent(new AdjustEvent(currentAdjustConfig.eventShowInterstitial));
		}
	}
}
