/*
 * Per-platform Adjust settings stored as a ScriptableObject asset: the app token used to start the
 * SDK, and the event tokens sent for purchases, scene visits, cross promotion and interstitials.
 * AdjustManager picks one such asset and sends nothing for a token that is null or empty.
 */
using UnityEngine;
using System;

[Serializable]
public class AdjustEventsConfig :  ScriptableObject {
	public string  id							= null;
	
	//General
	public string appToken						= null;
	
	
	//Events
	public string eventCustomerPurchase			= null;
	public string eventAmigurumiPurchase		= null;
	public string eventCrossStitchPurchase		= null;
	public string eventSewingMachinePurchase	= null;
	public string eventKnittingNeedlesPurchase	= null;
	public string eventDressUpCharactersPurchase= null;
	public string eventDressUpWardrobesPurchase	= null;
	public string eventDressUpAllPurchase		= null;
	public string eventShowCasePurchase			= null;
	public string eventAllPurchase				= null;

	public string eventSceneDressUp				= null;
	public string eventSceneTool				= null;
	public string eventSceneGuidedGames			= null;
	
	public string eventCrossPromotion			= null;
	public string eventShowInterstitial			= null;
}
