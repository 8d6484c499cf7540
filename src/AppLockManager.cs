/*
 * Decides, for the loaded scene, whether content is locked behind a purchase or a rewarded video,
 * and whether the lock covers single items or the whole screen. Initialize subscribes to payment
 * and ad events, reads the scene's config from PaymentsManager in GetLockConfig, and then lets
 * SetupLockConfig adjust it for purchase expiry, existing purchases and free sessions before any
 * lock is set up. Item locks join through RegisterLock and are opened or closed by UpdateLock,
 * while Update applies the fullscreen mainLock after a delay through UpdateMainLock. Taps go
 * through DoAction to the store or to a rewarded video. Purchase, restore and video events, and a
 * long background pause, then refresh every lock.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine.Events;

/// <summary>
/// Chooses one lock setup per scene from remote config, then locks items or the whole screen behind
/// a purchase or a rewarded video, with free sessions and an expiry switch to video.
/// </summary>
public class AppLockManager : LockManager {
	
	public bool useFakePurchaseManager = false;
    
    /// <summary>
    /// If this purchase or any child purchase under it is owned, SetupLockConfig forces item mode
    /// and drops the fullscreen lock; SetLockIds also passes it to mainLock.
    /// </summary>
    [Debug]
    public PurchaseDefs scenePurchaseId;
    
    /// <summary>
    /// Store popup that InvokeOnUpdateMainLock opens while the main purchase lock is closed; NONE
    /// shows no popup.
    /// </summary>
    [Debug]
    public PurchasePopupDefs scenePurchasePopupId;
    
    /// <summary>
    /// InitLock gives this sprite to each lock in video mode and purchaseModeLockSprite in purchase
    /// mode.
    /// </summary>
    [RedNull]
    public Sprite videoModeLockSprite;    
    
    [RedNull]
    public Sprite purchaseModeLockSprite;        
    
    /// <summary>
    /// The fullscreen lock; RegisterLock turns it away, and when it is null SetupLockConfig falls
    /// back to item mode.
    /// </summary>
    [RedNull]
    public LockController mainLock;    
    
    public bool showStoreAfterMainPurchaseLock = true;
    
    /// <summary>
    /// Used by GetLockConfig when PaymentsManager has no entry for the scene; its fields are copied
    /// into currentLockConfig, so later changes leave this object untouched.
    /// </summary>
    public LockConfigItem defaultLockConfig;    
    
    /// <summary>
    /// SetupLockConfig clears this when the fullscreen lock cannot apply: item mode, scene already
    /// purchased, no mainLock, or a free session.
    /// </summary>
    [Debug]
    public bool _isMainLockPotentialActive = true;
    public bool IsMainLockPotentialActive{
        get{return this._isMainLockPotentialActive;}
    }
    
    /// <summary>
    /// A new instance built in GetLockConfig and then changed by SetupLockConfig, which may switch
    /// its mode or its target.
    /// </summary>
    public LockConfigItem currentLockConfig;
    
    /// <summary>
    /// Seconds; GetLockConfig overwrites it from PaymentsManager, and OnApplicationPause compares
    /// the pause length against it.
    /// </summary>
    [Debug]
    public int backgroundTimeForResetVideo = 10;    
    
    /// <summary>
    /// Hours since first run; GetLockConfig overwrites it from PaymentsManager.
    /// </summary>
    public int timeForPurchaseExpiration = 10;
    public SceneBehaviourLockConfig behaviourIfPurchaseExpires;
    
    /// <summary>
    /// Adds up Time.deltaTime in Update and is never reset, so after a rerun of SetupLockConfig a
    /// delay already passed makes the main lock apply on the next frame.
    /// </summary>
    private float _triggerTime = 0;
    private float _startBackgroundTime;
    
    private bool _updateMainLock = false;
    [Debug]
    public bool _unlockBecauseFreeSessions = false;    
    [Debug]
    public LockController _currentLockController = null;
    
    /// <summary>
    /// uniqueIds of locks opened by a finished video; UpdateLock keeps these open until a long
    /// background pause clears the list.
    /// </summary>
    public List<string> _unlockedItemsBecauseVideo = new List<string>();
    
    public UnityEvent OnUpdateMainLock;
    
    // Properties
    public LockModeEnum LockMode{
        get{ 
            // Before Initialize runs currentLockConfig is not filled, so fixed defaults are
            // returned.
            if(this._initialized){
                return this.currentLockConfig.lockMode;
            }
            else{
                return LockModeEnum.PURCHASE_LOCK;
            }            
        }
    }
    public LockTargetModeEnum LockTargetMode {
        get{
            if(this._initialized){
                return this.currentLockConfig.lockTargetMode;
            }
            else{
                return LockTargetModeEnum.ITEMS;
            }
        }
    }
    
    /// <summary>
    /// Reports false when no main lock is assigned.
    /// </summary>
    public bool isMainLockLocked{
        get { return this.mainLock == null ? false : this.mainLock.isLocked; }
    }
    
    // Unity API
    protected override void OnDestroy(){
        base.OnDestroy();
        
        // Unsubscribes only from managers still alive, since singletons may be torn down first on
        // shutdown.
        if(SingletonGameObject<TestManagerPayment>.exists){
            SingletonGameObject<TestManagerPayment>.Instance.OnPurchase -= HandlePurchase;
        }

        if (SingletonGameObject<PaymentsManager>.exists) {
            SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= HandlePurchase;
            SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= HandleRestore;
        }

        if (SingletonGameObject<AdsManager>.exists) {
            SingletonGameObject<AdsManager>.Instance.OnVideoAdCompleted -= HandleVideoAdCompleted;
            SingletonGameObject<AdsManager>.Instance.OnVideoAdSkipped -= HandleVideoSkipped;
            SingletonGameObject<AdsManager>.Instance.OnVideoNoInternetConexion -= HandleVideoError;
            SingletonGameObject<AdsManager>.Instance.OnVideoAdsNotAvailable -= HandleVideoNotAvailable;
            SingletonGameObject<AdsManager>.Instance.SetDefaultLockInfo();
        }
    }
    
    private void OnApplicationPause(bool isPause){
        if(isPause){
            this._startBackgroundTime = Time.realtimeSinceStartup;
        }
        else{
            // Staying in background longer than the limit clears video unlocks and reruns the
            // setup, which also counts another free session.
            float timeInBackGround = Time.realtimeSinceStartup - this._startBackgroundTime;
            // Example: with a limit of 10, a 12.5 second pause resets the locks, while an 8 second
            // pause changes nothing.
            if(timeInBackGround > this.backgroundTimeForResetVideo){
                this.HandleResetFromBackground();
            }
        }
    }
    
    protected virtual void Update () {
        // The fullscreen lock is applied once, after lockTargetTriggerTime seconds of play, not at
        // scene start.
        if(this._updateMainLock && !this._unlockBecauseFreeSessions && this.currentLockConfig.lockTargetMode == LockTargetModeEnum.FULLSCREEN) {
            this._triggerTime += Time.deltaTime;
            // Example: with a trigger time of 30, the main lock applies on the first frame after
            // about 30 seconds of play.
            if(this._triggerTime > this.currentLockConfig.lockTargetTriggerTime){
                this.UpdateMainLock();
                this._updateMainLock = false;
            }
        }
	}
    
    // Public
    public override void Initialize() {
        // Removing before adding keeps repeated Initialize calls from subscribing handlers twice.
        SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= HandlePurchase;
        SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= HandleRestore;
        SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted += HandlePurchase;
        SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted += HandleRestore;
        
        SingletonGameObject<AdsManager>.Instance.OnVideoAdCompleted -= HandleVideoAdCompleted;
        SingletonGameObject<AdsManager>.Instance.OnVideoAdsNotAvailable -= HandleVideoNotAvailable;
        SingletonGameObject<AdsManager>.Instance.OnVideoNoInternetConexion -= HandleVideoError;
        SingletonGameObject<AdsManager>.Instance.OnVideoAdSkipped -= HandleVideoSkipped;
        
        SingletonGameObject<AdsManager>.Instance.OnVideoAdsNotAvailable += HandleVideoNotAvailable;
        SingletonGameObject<AdsManager>.Instance.OnVideoNoInternetConexion += HandleVideoError;
        SingletonGameObject<AdsManager>.Instance.OnVideoAdCompleted += HandleVideoAdCompleted;
        SingletonGameObject<AdsManager>.Instance.OnVideoAdSkipped += HandleVideoSkipped;
        
        // Config
        this.GetLockConfig();
        // GetLockConfig must run first because SetupLockConfig reads behaviourIfPurchaseExpires
        // and currentLockConfig, and InitAllLocks comes after so that sprites match the final lock
        // mode.
        this.SetupLockConfig();
        
        this.InitAllLocks();
        
        // Set last, so LockMode and LockTargetMode only report the real config once setup is done.
        this._initialized = true;
	}
    
    private bool IsAnyChildPurchased(PurchaseDefs purchaseEnum){
        string purchaseId = PurchaseUtils.GetPurchaseId(purchaseEnum);
        // Unlike IsIdPurchased, this asks PaymentsManager whether any child payment under the id
        // is purchased.
        bool result = SingletonGameObject<PaymentsManager>.Instance.IsAnyChildPaymentPurchased(purchaseId);        
        return result;
    }
    private bool IsIdPurchased(PurchaseDefs purchaseEnum){
        string purchaseId = PurchaseUtils.GetPurchaseId(purchaseEnum);        
        bool result = SingletonGameObject<PaymentsManager>.Instance.IsPaymentPurchased(purchaseId);        
        return result;
    }

    public override void RegisterLock(LockController _lock){
        // The main lock is handled by UpdateMainLock, never as an item lock.
        if(!this._lockDict.ContainsKey(_lock) && _lock != this.mainLock){
            // The dictionary keeps a lock from being added twice; InitLock and then UpdateLock
            // give it its sprite and state at once.
            this.lockList.Add(_lock);
            this._lockDict.Add(_lock, _lock.uniqueId);
            _lock.lockManager = this;
            this.InitLock(_lock);
            this.UpdateLock(_lock);            
        }
    }

    private void HandleResetFromBackground(){
        // The list is cleared before the locks are refreshed, so items opened by video close
        // again; SetupLockConfig also counts one more free session if the limit is not yet
        // reached.
        this._unlockedItemsBecauseVideo.Clear();
        this.SetupLockConfig();
        this.UpdateAllLocks();
    }
    
    public override void UpdateLock(LockController _lock){
        // If its free session or target mode !=itemLock or play ads or purchased
        if(this._unlockBecauseFreeSessions || this.currentLockConfig.lockTargetMode == LockTargetModeEnum.FULLSCREEN ||
            this._unlockedItemsBecauseVideo.Contains(_lock.uniqueId) ||
            this.IsIdPurchased(_lock.unlockId)){
                // In fullscreen mode every item is left open, because mainLock covers the screen
                // instead.
                _lock.ForceUnlock();
            }
        else{
            _lock.ForceLock();
        }
    }
    
    protected virtual void UpdateMainLock(){        
        // Lock or Unlock is only called when the state must change; owning either the id or any
        // child purchase opens the lock.
        if(this.mainLock != null && !this._unlockBecauseFreeSessions && currentLockConfig.lockTargetMode == LockTargetModeEnum.FULLSCREEN){
            if(!this.IsIdPurchased(mainLock.unlockId) && !this.IsAnyChildPurchased(mainLock.unlockId)){
                if(!this.mainLock.isLocked){
                	this.mainLock.Lock();
                }
            }
            else{
                if(this.mainLock.isLocked){
                	this.mainLock.Unlock();
                }
            }
        }
    }
    
    public void InvokeOnUpdateMainLock() {
        LockControllerScene _controller = this.mainLock as LockControllerScene;
        // The store only opens when the main lock is a LockControllerScene that is locked in
        // purchase mode and showStoreAfterMainPurchaseLock is on.
        if(_controller != null && _controller.isLocked && _controller.LockMode == LockModeEnum.PURCHASE_LOCK && showStoreAfterMainPurchaseLock){
            if(scenePurchasePopupId != PurchasePopupDefs.NONE){
                SingletonGameObject<PaymentsManager>.Instance.ShowStorePopUp(scenePurchasePopupId);
            }
        }
        
        this.OnUpdateMainLock.Invoke();
    }
    
    // Scene configuration
    protected virtual void GetLockConfig(){
        LockConfigItem configItem = null; 
        this.currentLockConfig = new LockConfigItem();
        // Config is looked up by the loaded scene's name, as are the expiry behaviour below and
        // the free session counts.
        configItem = SingletonGameObject<PaymentsManager>.Instance.GetLockConfigItemForScene(Application.loadedLevelName);
        behaviourIfPurchaseExpires = SingletonGameObject<PaymentsManager>.Instance.GetSceneBehaviourAfterExpireConfig(Application.loadedLevelName);
        this.timeForPurchaseExpiration = SingletonGameObject<PaymentsManager>.Instance.GetExpirationHoursToDisablePurchaseLock();        
        this.backgroundTimeForResetVideo= SingletonGameObject<PaymentsManager>.Instance.GetBackgroundTimeForResetVideo();                
        
        if(configItem == null){
            Debug.LogWarning(string.Format("[AppLockManager] {0} has NO Lock Configuration. Using Default", Application.loadedLevelName));
            configItem = this.defaultLockConfig;
        }
        if(behaviourIfPurchaseExpires == null){
            Debug.LogWarning(string.Format("[AppLockManager] {0} has NO Behaviour After Expire Using Default", Application.loadedLevelName));
            // Default when remote config is missing: expiry active, switching to video mode on
            // items.
            behaviourIfPurchaseExpires = new SceneBehaviourLockConfig();
            behaviourIfPurchaseExpires.activeExpiration = true;
            behaviourIfPurchaseExpires.videoLockMode = LockTargetModeEnum.ITEMS;
        }
        this.currentLockConfig.sceneId = configItem.sceneId;
        this.currentLockConfig.lockTargetMode = configItem.lockTargetMode;
        this.currentLockConfig.lockMode = configItem.lockMode;
        this.currentLockConfig.lockTargetTriggerTime = configItem.lockTargetTriggerTime;
        this.currentLockConfig.freeSessions = configItem.freeSessions;        
    }
    
    protected virtual void SetupLockConfig(){
        if(this.mainLock != null){
            this.mainLock.lockManager = this;
        }        
    
        this._isMainLockPotentialActive = true;
        this._updateMainLock = true;
        this._unlockBecauseFreeSessions = false;
        
        // EXPIRE CONFIG
        if(this.behaviourIfPurchaseExpires.activeExpiration){
            // Example: with timeForPurchaseExpiration at 10, a first run 12 hours ago switches the
            // scene to video mode with the behaviour's target mode; 5 hours leaves it unchanged.
            DateTime firstExecutionDate = UserDataController.GetUserFirstExecutionDate();
            // After the set number of hours since first run, the scene switches from purchase to
            // video locking.
            if(DateUtils.GetDiffInHours(DateTime.Now, firstExecutionDate) >= this.timeForPurchaseExpiration){
                this.currentLockConfig.lockMode = LockModeEnum.VIDEO_LOCK;
                this.currentLockConfig.lockTargetMode = this.behaviourIfPurchaseExpires.videoLockMode;
            }
        }
        
        // CHECK PURCHASED LIST
        if(this.IsIdPurchased(this.scenePurchaseId) || this.IsAnyChildPurchased(this.scenePurchaseId) || this.mainLock == null){
            this.currentLockConfig.lockTargetMode = LockTargetModeEnum.ITEMS;
            this._isMainLockPotentialActive = false;
        }
        
        // Covers item mode from remote config as well as item mode forced above, stopping Update
        // from ever applying the main lock.
        if(this.currentLockConfig.lockTargetMode == LockTargetModeEnum.ITEMS){
            this._isMainLockPotentialActive = false;
            this._updateMainLock = false;
        }
        
        // FREE SESSIONS !!! Always at the end
        if(VideoSessionDataController.GetUserVideoSessionCount(Application.loadedLevelName) < this.currentLockConfig.freeSessions){
            VideoSessionDataController.AddUserVideoSessionCount(Application.loadedLevelName, 1);
            this._unlockBecauseFreeSessions = true;
            this._updateMainLock = false;            
            this._isMainLockPotentialActive = false;
        }
        
        // AdsManager is told the final mode only after every adjustment above.
        SingletonGameObject<AdsManager>.Instance.SetLockInfo(this.currentLockConfig.lockMode, this.currentLockConfig.lockTargetMode);
        
        if(this.currentLockConfig.lockMode == LockModeEnum.PURCHASE_LOCK){
            // Mode-specific hooks for subclasses; both are empty here.
            this.SetupLockConfigPurchaseMode();
        }
        else if(this.currentLockConfig.lockMode == LockModeEnum.VIDEO_LOCK){
            this.SetupLockConfigVideoMode();
        }
    }
    
    protected virtual void SetupLockConfigVideoMode(){
    }
    
    protected virtual void SetupLockConfigPurchaseMode(){
    }
    
    // Init and actions
    protected override void InitLock(LockController _lock){
        // The sprite follows the mode in force when the lock is set up.
        if(this.currentLockConfig.lockMode == LockModeEnum.PURCHASE_LOCK){
            _lock.SetSprite(this.purchaseModeLockSprite);
        }
        else if(this.currentLockConfig.lockMode == LockModeEnum.VIDEO_LOCK){
            _lock.SetSprite(this.videoModeLockSprite);
        }
    }

    public void SetLockIds(PurchaseDefs purchaseDef, PurchasePopupDefs purchasePopupDef) {
        this.scenePurchaseId = purchaseDef;
        this.scenePurchasePopupId = purchasePopupDef;
        if(this.mainLock != null){
            // Keeps mainLock's ids in step with the scene ids that SetupLockConfig checks.
            this.mainLock.SetLockIds(purchaseDef, purchasePopupDef);
        }
    }

    public override void DoAction(LockController _lock){
        // Fullscreen locks do not react to taps on item locks.
        if(this.currentLockConfig.lockTargetMode == LockTargetModeEnum.FULLSCREEN){
            return;
        }
        else{
            // Remembered so that HandleVideoAdCompleted knows which lock to open.
            this._currentLockController = _lock;
            
            if(this.currentLockConfig.lockMode == LockModeEnum.VIDEO_LOCK){
                this.DoActionShowRewardedVideo(_lock);
            }
            else if(this.currentLockConfig.lockMode == LockModeEnum.PURCHASE_LOCK){
                this.DoActionShowStore(_lock);
            }
        }
    }
    
    public void DoActionShowRewardedVideo(LockController _lock){
        this._currentLockController = _lock;                
        SingletonGameObject<AdsManager>.Instance.PlayVideo();
    }
    
    public void DoActionShowStore(LockController _lock){
        this._currentLockController = _lock;
        // The lock's popup enum is turned into the string id that ShowStorePopUp takes.
        string purchasedPopupId = PurchaseUtils.GetPurchasePopupId(_lock.unlockPopupId);
        
        SingletonGameObject<PaymentsManager>.Instance.ShowStorePopUp(purchasedPopupId);
    }
    
    // Platforms handlers
    private void HandleVideoError() {
        ShowVideoError();
    }

    private void HandleVideoNotAvailable() {
        // AdsManager decides whether a missing video still earns the reward; if so, it is handled
        // like a finished video.
        bool result = SingletonGameObject<AdsManager>.Instance.GiveRewardWhenVideoNotAvaliable();
        if (result) {
            this.HandleVideoAdCompleted();
        } 
        else {
            ShowVideoError();
        }
    }
    
    private void HandleVideoAdCompleted() {
        // _currentLockController must have been set by DoAction first; otherwise this throws. The
        // id is stored once so a later UpdateLock keeps it open.
        if(!this._unlockedItemsBecauseVideo.Contains(_currentLockController.uniqueId)){
            this._unlockedItemsBecauseVideo.Add(_currentLockController.uniqueId);
        }
        _currentLockController.Unlock();
    }

    private void HandleVideoSkipped() {
    }

    private void HandleVideoAdError() {
    }
    
    public virtual void HandlePurchase() {
        // We check if the main lock should be unlocked
        this.UpdateMainLock();
        this.SetupLockConfig();
        this.UpdateAllLocks();
    }

    public void HandleRestore(string productId) {
        // productId is ignored, and any restore refreshes every lock just as a purchase does.
        this.HandlePurchase();
    }
    
    // UI
    private void ShowVideoError() {
        // The generic popup reads its text id from PopupIntermediateData, so the id is set before
        // the state change.
        PopupIntermediateData.id = InfoLocalizationDefs.VIDEO_ERROR;
        SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_GENERIC_INFO);
    }

    private void ShowStoreError() {
        PopupIntermediateData.id = InfoLocalizationDefs.SHOP_ERROR;
        SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_GENERIC_INFO);
    }
}
