/*
 * Sends GameAnalytics design events whose names are built by joining a main name from GAConfig
 * with parameter strings, separated by ":", and sent with or without a numeric value. Timed events
 * have two halves: StartTimerEvent starts a TimeElapsed timer keyed by the composed name, and
 * SendTimerEvent ends the timer with that same name and sends the elapsed time. The start and end
 * calls must therefore pass the same main name and parameters. Per-key counters are kept through
 * PersistenceManager. While the component is enabled, successful Google Play purchases are also
 * reported as business events, with the price given in hundredths.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;

public class GAManager : MonoBehaviour {
    [RedNull]
    public GAConfig config = null;
    
    [RedNull]
    public GameAnalyticsSDK.Settings settings;
    
    [RedNull]
    public GAPurchaseToolConfig purchaseConfig;
    
    public DeployMode deployMode = DeployMode.PRODUCTION;    
    public bool activateLog = true;
    
    /// <summary>
    /// Goes before every parameter, so a parameter value that itself contains ":" adds an extra
    /// segment to the event name.
    /// </summary>
    public static readonly string EVENT_NAME_SEPARATOR = ":";
    public static readonly string PERSISTENCE_PARAM_START_APP = "GA_start_app";
    public static readonly string PERSISTENCE_PARAM_START_GAME = "GA_start_game";
    public static readonly string PERSISTENCE_PARAM_CASH_REGISTER = "GA_cash_register";    
    /// <summary>
    /// Static, so all GAManager instances share it. It starts at 0 and only changes when
    /// SendCashRegister gets numberOk == 1.
    /// </summary>
    private static int cashRegisterTime;    
    
    /// <summary>
    /// Configures the SDK settings object before any event is sent. settings is dereferenced
    /// without a null check.
    /// </summary>
    private void Awake() {
        ConfigureGAComponent();
    }
    
    private void OnEnable() {
        // Subscribing here and unsubscribing in OnDisable means a disabled or destroyed manager no
        // longer receives purchase callbacks.
        GoogleIABManager.purchaseSucceededEvent += SendBusinessEvent_Android;
    }
    private void OnDisable() {
        GoogleIABManager.purchaseSucceededEvent -= SendBusinessEvent_Android;
    }

    private void ConfigureGAComponent(){
        // Overwrites whatever deployMode was set in the inspector, so in practice only activateLog
        // decides which logging branch runs.
        this.deployMode = DeployMode.PRODUCTION;
        
        if(this.activateLog && this.deployMode == DeployMode.PRODUCTION){
            this.settings.InfoLogBuild = true;
            this.settings.InfoLogEditor = true;            
            this.settings.VerboseLogBuild = true;            
        }
        else{
            this.settings.InfoLogBuild = false;
            this.settings.InfoLogEditor = false;            
            this.settings.VerboseLogBuild = false;            
        }
    }
    
    //==========================
    // SEND EVENTS METHODS
    //==========================
    
    public void SendStartApp(){
        // The persisted counter makes the value the number of app starts including this one: 1 on
        // first launch, then 2, 3 and so on.
        int startAppTime = this.GetAndSavePersitentParamInt(GAManager.PERSISTENCE_PARAM_START_APP);
        this.SendEvent(config.eventNameStartApp, null, null, startAppTime);
    }
    
    public void SendOptionsSound(bool mute){
        string eventParamSoundValue = null;        
        if (mute) {
            eventParamSoundValue = config.eventValueOff;
        } else {
            eventParamSoundValue = config.eventValueOn;
        }
        this.SendEvent(config.eventNameOptions, new string[]{config.eventParamNameSound, eventParamSoundValue});
    }
    
    public void SendStartGame(string zoneId){
        // Gives each zone its own counter, e.g. zoneId "z1" gives the key "GA_start_game:z1".
        string persitentParam = GAManager.PERSISTENCE_PARAM_START_GAME+EVENT_NAME_SEPARATOR+zoneId;                
        int startGameTime = this.GetAndSavePersitentParamInt(persitentParam);
        this.SendEvent(config.eventNameStartGame, new string[]{config.eventParamNameZone, zoneId}, null, startGameTime);
        // The timer is keyed on the end-game event name plus the zone parameters, which are
        // exactly the name and parameters that SendEndGame passes to SendTimerEvent.
        this.StartTimerEvent(config.eventNameEndGame, new string[]{config.eventParamNameZone, zoneId});
    }
    
    public void SendEndGame(string zoneId, AnalyticsEndSceneResultType resultType  = AnalyticsEndSceneResultType.NONE, int objectivesCompleted=0){                                
        string endResultEventValue = null;        
        // NONE, or any other value, leaves endResultEventValue null, so no result segment appears
        // in the timed event name.
        switch(resultType){
            case AnalyticsEndSceneResultType.COMPLETE: endResultEventValue = config.eventValueComplete; break;
            case AnalyticsEndSceneResultType.ABANDON: endResultEventValue = config.eventValueAbandon; break;
        }            

        string[] eventNameParams = new string[]{config.eventParamNameZone, zoneId};        
        string[] eventNameParamsExt = null;
        if(endResultEventValue != null){
            // The extension parameters are added to the sent name but not to the timer key, so the
            // same started timer is found whatever the result type. With hypothetical config
            // values End, Zone, Complete and Time, and zone z1, the name is
            // "End:Zone:z1:Complete:Time".
            eventNameParamsExt = new string[]{endResultEventValue, config.eventParamNameTime};        
        }
        else{
            eventNameParamsExt = new string[]{config.eventParamNameTime};
        }                    
        this.SendTimerEvent(config.eventNameEndGame, eventNameParams, eventNameParamsExt);
        // This is a second, separate event carrying the objectives count. A count of 0 is still
        // sent as a value, because only -1 makes SendEvent drop the value.
        this.SendEvent(config.eventNameEndGame, eventNameParams, new string[]{config.eventParamNameObjectives}, objectivesCompleted);
    }
    
    
    public void SendStartPattern(string zoneId, string patternId){
        string[] eventNameParams = new string[]{config.eventParamNameZone, zoneId, config.eventParamNamePattern, patternId};
        this.SendEvent(config.eventNameStartPattern, eventNameParams);
        // Starts the timer that SendEndPattern ends, using an identical name array.
        this.StartTimerEvent(config.eventNameEndPattern, eventNameParams);
    }
    
    public void SendEndPattern(string zoneId, string patternId){
        string[] eventNameParams = new string[]{config.eventParamNameZone, zoneId, config.eventParamNamePattern, patternId};
        // Sends only when GetEventTime returns something other than -1.
        this.SendTimerEvent(config.eventNameEndPattern, eventNameParams);
    }
    
    public void SendGoBackground(string zoneId) {
        this.SendEvent(config.eventNameGoBackground, new string[]{zoneId});
    }
    
    public void SendCashRegister(int numberOk){        
        //Get GA_cashRegister to get time param and display total time in GA event. 
        if (numberOk == 1) {
            GAManager.cashRegisterTime = this.GetAndSavePersitentParamInt(GAManager.PERSISTENCE_PARAM_CASH_REGISTER);
        }
        
        this.SendEvent(config.eventNameCashRegister,  new string[]{numberOk.ToString()}, null, GAManager.cashRegisterTime);
    }
    
    public void SendUse(string zoneId, string objectId){
        this.SendEvent(config.eventNameUse, new string[]{zoneId, config.eventParamNameObject, objectId});
    }
    
    public void SendPurchase(string purchaseId, string zoneId, GAPurchaseResultType result){
        string ev = null;
        // An unmatched result leaves ev null. GetEventName skips null entries, so the name then
        // holds only the purchase and zone segments.
        switch(result){
            case GAPurchaseResultType.OK: ev = config.eventValueOK; break;
            case GAPurchaseResultType.CANCEL: ev = config.eventValueCancel; break;
            case GAPurchaseResultType.ERROR: ev = config.eventValueError; break;
        }
        this.SendEvent(config.eventNameIAP, new string[]{purchaseId, zoneId, ev});
    }
    
    public void SendStartObjective(string zoneId, string objectiveId){
        string[] eventNameParams = new string[]{zoneId, objectiveId, config.eventParamNameCompleted};
        this.StartTimerEvent(config.eventNameObjective, eventNameParams);
    }
    
    public void SendEndObjective(string zoneId, string objectiveId){
        string[] eventNameParams = new string[]{zoneId, objectiveId, config.eventParamNameCompleted};
        this.SendTimerEvent(config.eventNameObjective, eventNameParams);
    }
    
    public void SendNavigationScreen(string zoneId, AnalyticsScreen screen) {
        string screenId = null;
        switch(screen){
            case AnalyticsScreen.SHOP: screenId = config.eventValueScreenShop; break;
            case AnalyticsScreen.RATE: screenId = config.eventValueScreenRate; break;
            // The checklist screen id is prefixed with the zone, e.g. "z1_" plus the checklist
            // value. Other screens leave screenId null, and the event is sent under the bare
            // navigation name.
            case AnalyticsScreen.CHECKLIST: screenId = zoneId+"_"+config.eventValueScreenChecklist; break;
        }
        this.SendEvent(config.eventNameNavigation, new string[]{screenId});
    }
    
    public void SendNavigation(GANavigationType type, string optionalParam1=null, string optionalParam2=null) {
        // The plain NAVIGATION type sends nothing at all.
        if (type == GANavigationType.NAVIGATION) {
            return;
        }        
        List<string> evParams = new List<string>();
        evParams.Add(type.ToString());
        // optionalParam2 is only added when optionalParam1 is present, so the second value can
        // never end up in the first slot.
        if (!string.IsNullOrEmpty(optionalParam1)) {
            evParams.Add(optionalParam1);
            if (!string.IsNullOrEmpty(optionalParam2)) {
                evParams.Add(optionalParam2);
            }
        }
        this.SendEvent(config.eventNameNavigation, evParams.ToArray());
    }
    
    public void SendShowInterstitial(string zoneId, GAInterstitialType type=GAInterstitialType.AD) {
        this.SendEvent(config.eventNameShowInterstitial, new string[]{zoneId, type.ToString()});
    }
    
    public void SendABType(string type){        
        this.SendEvent(config.eventNameABTest, new string[]{type});
    }
    
    public void SendHomeCollectionAppCheck(string appId, bool hasApp){
        this.SendEvent(config.eventNameHomeCollectionAppCheck, new string[]{appId, hasApp.ToString()});
    }
    
    public void SendHomeCollectionNavigationButton(string appId){
        this.SendEvent(config.eventNameNavigation, new string[]{config.eventParamHomeCollectionBTN, appId});
    }
    
    public void SendNavigationSpecialPopUp(AnalyticsSpecialPopUpAction action, string appId){
        this.SendEvent(config.eventNameNavigation, new string[]{config.eventParamHomeCollectionCrossPopUp, action.ToString(), appId});
    }
    
    //==========================
    // PRIVATE METHODS
    //==========================
    
    private void StartTimerEvent(string mainEventName, string[] eventNameParams){
        string ev = GetEventName(mainEventName, eventNameParams);
        // A null or empty main name gives a null event name, and then no timer is started.
        if(ev != null && ev.Length > 0){
            TimeElapsed.Start(ev, true);
        }
    }
    
    private void SendTimerEvent(string mainEventName, string[] eventNameParams, string[] eventNameParamsExt=null){
        float time = this.GetEventTime(mainEventName, eventNameParams);
        // -1 is the sentinel for "no time available", returned when no event name could be built.
        if(time != -1f){
            this.SendEvent(mainEventName, eventNameParams, eventNameParamsExt, time);
        }
    }
    
    /// <summary>
    /// A value of -1f means "send without a value". So a real value of exactly -1 cannot be sent as
    /// a number.
    /// </summary>
    private void SendEvent(string mainEventName, string[] eventNameParams, string[] eventNameParamsExt=null, float value=-1f){        
        string ev = GetEventName(mainEventName, eventNameParams, eventNameParamsExt);                
        if(ev != null && ev.Length > 0){
            if(value != -1f){
                if(this.activateLog){
                    Debug.Log("<color=yellow>[GAManager] GA DESIGN EVENT: " + ev + ". VALUE = "+value+"</color>");
                }
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent(ev, value);
            }
            else{
                if(this.activateLog){
                    Debug.Log("<color=yellow>[GAManager] GA DESIGN EVENT: " + ev + "</color>");
                }
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent(ev);
            }
        }
    }

    private void SendBusinessEvent_Android(GooglePurchase purchase){
        // Purchases with no object or an empty product id are ignored.
        if(purchase == null){
            return;
        }
        string purchaseId = purchase.productId;
        if(purchaseId == null || purchaseId.Length == 0){
            return;
        }

        // Only products with an entry in purchaseConfig are reported. The product must also be
        // known to PaymentsManager so that its currency and price can be read.
        GAPurchaseConfig pc = purchaseConfig.GetPurchaseConfig(purchaseId);
        if (pc != null) {
            IAPProduct p = com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.GetProduct(purchaseId);
            if (p != null) {
                string currency_code = p.currencyCode;
                // Keeps only digits and dots, e.g. "$2.50" becomes "2.50".
                string price_number_string = Regex.Replace(p.price, "[^0123456789.]", string.Empty);
                int price_number_int = ConvertPriceToInt(price_number_string);
                // An empty price string gives -1 from ConvertPriceToInt, and a missing currency
                // code also skips the event.
                if(price_number_int > -1 && currency_code != null){
                    GameAnalytics.NewBusinessEventGooglePlay(currency_code, price_number_int, pc.itemType.ToString(), pc.itemId, pc.cartType.ToString(), purchase.originalJson, purchase.signature);
                }
            }
        }
    }
    
    private string GetEventName(string mainEventName, string[] eventNameParams, string[] eventNameParamsExt=null){
        string eventName = null;
        // A null or empty main name returns null, and every caller treats that as "send nothing".
        if(mainEventName != null && mainEventName != string.Empty){
            StringBuilder eventNameSB = new StringBuilder(mainEventName);
            if(eventNameParams != null && eventNameParams.Length > 0){
                for (int i = 0; i < eventNameParams.Length; i++){                        
                    // Null parameters are skipped, so optional values can be passed as null
                    // without leaving an empty segment.
                    if(eventNameParams[i] != null){
                        eventNameSB.Append(GAManager.EVENT_NAME_SEPARATOR+eventNameParams[i]);
                    }
                }
            }            
            if(eventNameParamsExt != null && eventNameParamsExt.Length > 0){
                for (int i = 0; i < eventNameParamsExt.Length; i++){                        
                    if(eventNameParamsExt[i] != null){
                        eventNameSB.Append(GAManager.EVENT_NAME_SEPARATOR+eventNameParamsExt[i]);
                    }
                }
            }
            eventName = eventNameSB.ToString();
        }
        return eventName;
    }
    
    private int GetAndSavePersitentParamInt(string persitentParam){
        int result = 0;
        // The first call for a key stores and returns 1. Each later call reads the stored value,
        // adds one, saves it and returns it.
        if (!PersistenceManager.ExistKey(persitentParam)) {
            result = 1;
            PersistenceManager.SaveInt(persitentParam, result);
        } else {
            result = PersistenceManager.GetInt(persitentParam);
            result = result + 1;
            PersistenceManager.SaveInt(persitentParam, result);
        }
        return result;
    }
    
    private float GetEventTime(string mainEventName, string[] eventNameParams){        
        float result = -1f;
        string eventName = GetEventName(mainEventName, eventNameParams);
        if (eventName != null && eventName.Length > 0){            
            // Ends the timer under the same composed name that StartTimerEvent used.
            result = TimeElapsed.End(eventName);            
        }
        return result;
    }
    
    private int ConvertPriceToInt(string price) {
        int result = -1;
        if (price != null && price != string.Empty) {
            // Parsing with InvariantCulture treats "." as the decimal point whatever the device
            // locale.
            float floatValue = float.Parse(price, System.Globalization.CultureInfo.InvariantCulture);
            // Converts to hundredths and truncates toward zero, e.g. "2.50" gives 250.
            result = (int)(floatValue * 100);
        }
        return result;
    }

}
