/*
 * Keeps the game's in-app purchase state. It loads a payments configuration, preferring a
 * downloaded JSON over the bundled copy, and fills lookup dictionaries for payments, their
 * hierarchy, popup contents and scene lock behaviours, then asks the store for product data.
 * UpdateConfig starts three coroutines that hand off through shared flags and the _updatingError
 * string: download and fill, then load products, then finish and raise OnUpdateConfigFinished.
 * Purchases and restores go through IAP, with _purchasingLock marking an operation in flight. Each
 * success is saved in PersistenceManager and spread to child and parent payments. Popup requests
 * refresh the config first and answer from the OnUpdateConfigFinished event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Initialize is guarded by _ready, so a second call, from Start or anywhere else, does nothing.
/// </summary>
public class PaymentsManager : SingletonGameObject<PaymentsManager>
{
	public delegate void OnUpdateConfigFinishedDelegate(string error);

    public delegate void OnRequestPopUpInfoFinishedDelegate(List<PaymentInfo> popupInfoList);

    public delegate void OnRestoreProductCompletedDelegate(string productId);

    public delegate void OnRestoreFailedDelegate(string error);

    public delegate void OnTransactionCompletedDelegate();

    public delegate void OnTransactionFailedDelegate();

    /// <summary>
    /// Passed to OnRestoreFailed when no restored product arrives within TIME_OUT seconds of
    /// RestorePurchases.
    /// </summary>
    public const string RESTORE_ERROR_TIMEOUT = "TIMEOUT";

    private const string CONFIG_ANDROID = "Android";

    private const string CONFIG_IPAD = "Ipad";

    private const string CONFIG_IPHONE = "Iphone";

    private const string PURCHASE_ADS_ID = "virtual.adds";

    /// <summary>
    /// Seconds. Used by the restore and config-update clocks in Update and by the download wait
    /// loop in _DownloadConfig.
    /// </summary>
    private const float TIME_OUT = 10;

    private const string DEFAULT_LENGUAGE = "English";

    public const string ERROR_UPDATING_NONE = "";

    /// <summary>
    /// Set when the version config or FillDatabase fails. _FinishUpdateConfig then clears every
    /// dictionary, and RequestPopUpInfo answers with a null list.
    /// </summary>
    public const string ERROR_UPDATING_DATABASE = "ERROR_DATABASE";

    /// <summary>
    /// Set when the payments dictionary is empty or the store callback returns no product list.
    /// </summary>
    public const string ERROR_UPDATING_LOAD_PRODUCTS = "ERROR_LOAD_PRODUCTS";

    /// <summary>
    /// Set by Update once an update has run longer than TIME_OUT. It releases the waits in
    /// _LoadProducts and _FinishUpdateConfig.
    /// </summary>
    public const string ERROR_UPDATING_TIME_OUT = "ERROR_TIME_OUT";

    /// <summary>
    /// PersistenceManager key recording that the version-dependent config has been built and
    /// written at least once.
    /// </summary>
    public const string SAVED_VERSION = "SAVED_VERSION";

    [RedNull]
    public PaymentsConfigAsset localConfig;

    [RedNull]
    public PaymentsVersionDataConfigAsset currentVersionConfig;

    public ABTestConfigItem currentABTestConfig;

    [RedNull]
    public PaymentPopUpManager paymentPopUpManager;

    /// <summary>
    /// Upper bound on how many unpurchased payments GetPaymentsForPopUp returns for one popup.
    /// </summary>
    public int maxPaymentsForPopup = 4;

    /// <summary>
    /// Seconds during which further ShowStorePopUp calls are ignored after one is accepted.
    /// </summary>
    public float activateShowingPopupTime = 2;

    [Debug]
    public bool simulateWrongUpdating = false;

    [Debug]
    public bool simulateWrongPurchase = false;

    private bool _ready = false;

    /// <summary>
    /// Keyed by paymentId from the local config payments. It defines the known real payments and
    /// supplies the product ids sent to the store.
    /// </summary>
    private Dictionary<string, PaymentConfigItem> _appPaymentsConfigDict = new Dictionary<string, PaymentConfigItem>();

    /// <summary>
    /// Hierarchy entries keyed by paymentId, walked in both directions to spread purchases to
    /// descendants and ancestors.
    /// </summary>
    private Dictionary<string, PaymentHierarchyItem> _appPaymentsHierarchyDict = new Dictionary<string, PaymentHierarchyItem>();

    /// <summary>
    /// Maps a popup id to the valid payment ids of its buttons, kept in button order.
    /// </summary>
    private Dictionary<string, string[]> _popUpPaymentsConfigDict = new Dictionary<string, string[]>();

    /// <summary>
    /// Store products keyed by productId. Only payments with an entry here can appear in a popup.
    /// </summary>
    private Dictionary<string, IAPProduct> _productsDict = new Dictionary<string, IAPProduct>();

    private Dictionary<string, SceneBehaviourLockConfig> _sceneBehavioursAfteExpireLockDict = new Dictionary<string, SceneBehaviourLockConfig>();

    private string _updatingError = string.Empty;

    /// <summary>
    /// Popup id waiting for the running config update. Its handler clears it once used, as it does
    /// _popUpIdToRequest.
    /// </summary>
    private string _popUpIdToShow = null;

    private string _popUpIdToRequest = null;

    /// <summary>
    /// False while _ActivateShowingPopupDelay runs. A level load sets it back to true at once.
    /// </summary>
    private bool _activeShowingPopup = true;

    private bool _isRestoring = false;

    /// <summary>
    /// Set while a purchase or restore is in flight. Cleared by the completion and failure paths
    /// and by the restore timeout.
    /// </summary>
    private bool _purchasingLock = false;

    /// <summary>
    /// Unscaled start time of the current restore, compared against TIME_OUT in Update.
    /// </summary>
    private float _restoreTime;

    /// <summary>
    /// True from UpdateConfig until _FinishUpdateConfig ends. A second UpdateConfig call during
    /// that time returns at once.
    /// </summary>
    private bool _updadingConfig = false;

    private float _updatingTime;

    /// <summary>
    /// Handoff flag from _DownloadConfig to _LoadProducts. _productsLoaded does the same from the
    /// store callback to _FinishUpdateConfig.
    /// </summary>
    private bool _configDownloadedAndFilledDatabase = false;

    private bool _productsLoaded = false;

    public event OnUpdateConfigFinishedDelegate OnUpdateConfigFinished;

    public event OnRestoreProductCompletedDelegate OnRestoreProductCompleted;

    public event OnRestoreFailedDelegate OnRestoreFailed;

    public event OnTransactionCompletedDelegate OnTransactionCompleted;

    public event OnTransactionFailedDelegate OnTransactionFailed;

    public event OnRequestPopUpInfoFinishedDelegate OnRequestPopUpInfoFinished;

    protected virtual void Start()
    {
        // The warning is logged before Initialize runs, which reads localConfig directly.
        if (null == localConfig)
        {
            Debug.LogWarning("[PaymentsManager] localConfig == NULL");
        }

        Initialize();
    }

    /// <summary>
    /// Each level load re-enables popups and refreshes the config. If an update is already running,
    /// the refresh call returns without starting another.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        _activeShowingPopup = true;
        UpdateConfig();
    }

    public override void Initialize()
    {
        if (_ready)
        {
            return;
        }

        // Order matters: the bundled config must be imported before GetLocalConfig reads the A/B
        // test entry from it, and both must come before UpdateConfig fills the dictionaries.
        localConfig.ImportFromLocalConfig();

        GetLocalConfig(true);

        UpdateConfig();

        // Purchases reported by a Google inventory query are registered as owned through
        // RestoreAndroidPurchases.
        GoogleIABManager.queryInventorySucceededEvent += RestoreAndroidPurchases;

        _ready = true;
    }

    /// <summary>
    /// Polls both timeouts against unscaled time, so a timeScale of zero does not stop them.
    /// </summary>
    public void Update()
    {
        if (_isRestoring)
        {
            // Example: a restore started at 100.0 s ends on the first frame after 110.0 s,
            // dropping the flag and sending TIMEOUT to OnRestoreFailed.
            if (Time.unscaledTime - _restoreTime > TIME_OUT)
            {
                _isRestoring = false;
                RestorationTimeoutFailed();
            }
        }

        if (_updadingConfig)
        {
            // The error is set again each frame until _FinishUpdateConfig, released by it, clears
            // _updadingConfig.
            if (Time.unscaledTime - _updatingTime > TIME_OUT)
            {
                SetUpdatingError(ERROR_UPDATING_TIME_OUT);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        // Detaches the popup handlers that ShowStorePopUp or RequestPopUpInfo may have left
        // subscribed, then the Google inventory handler added in Initialize.
        OnUpdateConfigFinished -= OnUpdateConfigFinished_ShowStorePopup;
        OnUpdateConfigFinished -= OnUpdateConfigFinished_RequestPopUpInfo;

        currentABTestConfig = null;

        GoogleIABManager.queryInventorySucceededEvent -= RestoreAndroidPurchases;
    }

    public void UpdateConfig()
    {
        if (_updadingConfig)
        {
            return;
        }

        // The error and both handoff flags are reset first so the coroutines below wait on fresh
        // state. A leftover true flag would let a later stage run before its input is ready.
        SetUpdatingError(string.Empty);
        _updadingConfig = true;
        _updatingTime = Time.unscaledTime;
        _configDownloadedAndFilledDatabase = false;
        _productsLoaded = false;

        // All three start together. _LoadProducts waits for _configDownloadedAndFilledDatabase,
        // _FinishUpdateConfig waits for _productsLoaded, and any recorded error releases both
        // waits.
        StartCoroutine(_DownloadConfig());
        StartCoroutine(_LoadProducts());
        StartCoroutine(_FinishUpdateConfig());
    }

    public bool AreAdsPurchased()
    {
        return IsPaymentPurchased(PURCHASE_ADS_ID);
    }

    public bool AreAllPaymentsPurchased()
    {
        // With no payments configured the loop checks nothing and the result is true.
        bool allPaymentsPurchased = true;

        string[] paymentIds = GetPaymentIds();
        foreach (string paymentId in paymentIds)
        {
            if (!IsPaymentPurchased(paymentId))
            {
                allPaymentsPurchased = false;
                break;
            }
        }
        return allPaymentsPurchased;
    }

    /// <summary>
    /// Builds platformPath + language + "/" + paymentId + ".png". Example: systemLanguage Spanish
    /// missing from the language list, Android path "Images/", id "pack1" gives
    /// "Images/English/pack1.png".
    /// </summary>
    public string GetImagePathForPayment(string paymentId)
    {
        string imagePath = string.Empty;
        string language = Application.systemLanguage.ToString();

        // A missing image config or language list, or an unlisted system language, falls back to
        // English.
        if ((null == localConfig.config.imagesConfig) ||
            (null == localConfig.config.imagesConfig.languages) ||
            !localConfig.config.imagesConfig.languages.Contains(language))
        {
            language = DEFAULT_LENGUAGE;
        }
        string platformPath = string.Empty;
        // The Android path is used only on Android and only when set. Every other case takes the
        // iOS path, and with no image config the prefix stays empty.
        if (Application.platform == RuntimePlatform.Android &&
            null != localConfig.config.imagesConfig &&
            !string.IsNullOrEmpty(localConfig.config.imagesConfig.imagesPathAndroid))
        {
            platformPath = localConfig.config.imagesConfig.imagesPathAndroid;
        }
        else if (null != localConfig.config.imagesConfig)
        {
            platformPath = localConfig.config.imagesConfig.imagesPathIOS;
        }

        imagePath = platformPath + language+ "/" + paymentId + ".png";

        return imagePath;
    }

    /// <summary>
    /// Returns the first lock entry of the active A/B config whose sceneId matches, or null when
    /// none does.
    /// </summary>
    public LockConfigItem GetLockConfigItemForScene(string sceneName)
    {
        LockConfigItem lockConfig = null;

        foreach (LockConfigItem item in currentABTestConfig.lockConfig)
        {
            if (sceneName == item.sceneId)
            {
                lockConfig = item;
                break;
            }
        }

        return lockConfig;
    }

	public bool IsPaymentFree(string paymentId)
	{
		// Unknown payment ids count as not free.
		PaymentConfigItem payment = GetPaymentConfig(paymentId);
        if (payment != null)
		{
			return payment.free;
		}

		return false;
	}

    /// <summary>
    /// A payment counts as owned when it is saved in persistence or marked free. An empty id counts
    /// as owned.
    /// </summary>
    public bool IsPaymentPurchased(string paymentId)
	{
		bool purchased;
        if (paymentId != string.Empty)
		{
            purchased = (IsPurchaseSaved(paymentId) || IsPaymentFree(paymentId));
        }
        else
		{
			purchased = true;
		}
		return purchased;
	}

    public bool IsAnyChildPaymentPurchased(string paymentId)
    {
        // Checks every descendant from the hierarchy, not only direct children. An id with no
        // descendants gives false.
        string[] childIds = GetAllChildPaymentIds(paymentId);
        if (childIds == null)
        {
            return false;
        }

        bool allChildPaymentsPurchased = false;
        for (int i = 0; i < childIds.Length; i++)
        {
            string childId = childIds[i];
            if (IsPaymentPurchased(childId))
            {
                allChildPaymentsPurchased = true;
                break;
            }
        }

        return allChildPaymentsPurchased;
    }

    public bool AreAllChildPaymentPurchased(string paymentId)
    {
        // An id with no hierarchy entry has an empty descendant list and so returns true, while a
        // null or empty id returns false.
        string[] childIds = GetAllChildPaymentIds(paymentId);
        if (childIds == null)
        {
            return false;
        }

        bool allChildPaymentsPurchased = true;
        for (int i = 0; i < childIds.Length; i++)
        {
            string childId = childIds[i];
            if (!IsPaymentPurchased(childId))
            {
                allChildPaymentsPurchased = false;
                break;
            }
        }

        return allChildPaymentsPurchased;
    }

    public void PurchaseProduct(string productId)
    {
        if (_purchasingLock)
        {
            TransactionFailed(productId, "Payment manager busy");
            // The purchase in flight still holds the lock.
            _purchasingLock = true;
            return;
        }

        // The lock is taken before the ownership check. Every branch below ends in
        // TransactionCompleted or TransactionFailed, which release it.
        _purchasingLock = true;

        // Already-owned products, free ones included, fail at once without contacting the store.
        if (!IsPaymentPurchased(productId))
        {
            // The callback reports success or an error message and decides which completion path
            // releases the lock.
            IAP.purchaseNonconsumableProduct(productId, (success, errorMsg) => { 
	            if(success) {
	            	TransactionCompleted(productId);
	            }
	            else {
	            	TransactionFailed(productId, errorMsg);
	            }
	        });
        }
        else
        {
			TransactionFailed(productId, "Product already purchased");
        }
    }

    public void RestorePurchases()
    {
        // The restore timer starts even when a purchase holds the lock and no restore request is
        // sent. In that case Update ends the wait after TIME_OUT and RestorationTimeoutFailed
        // releases the lock.
        _restoreTime = Time.unscaledTime;
        _isRestoring = true;

        if (!_purchasingLock)
        {
            // The callback runs once for each restored product id.
            IAP.restoreCompletedTransactions((productId) => { 
	            RestorationCompleted(productId); 
	        });
        }

        _purchasingLock = true;
    }

    public IAPProduct GetProduct(string productId)
    {
        // Null or empty ids, and ids the store did not return, give null.
        if (string.IsNullOrEmpty(productId))
        {
            return null;
        }

        IAPProduct product = null;
        _productsDict.TryGetValue(productId, out product);
        return product;
    }

    public int GetBackgroundTimeForResetVideo()
    {
        return localConfig.config.backgroundTimeForResetVideo;
    }

    public int GetExpirationHoursToDisablePurchaseLock()
    {
        return localConfig.config.purchaseLockExpirationConfig.expiredHoursToDisablePurchaseLock;
    }

    /// <summary>
    /// Returns null when the scene has no after-expire entry.
    /// </summary>
    public SceneBehaviourLockConfig GetSceneBehaviourAfterExpireConfig(string sceneId)
    {
        SceneBehaviourLockConfig outValueConfig = null;
        _sceneBehavioursAfteExpireLockDict.TryGetValue(sceneId, out outValueConfig);
        return outValueConfig;
    }

	public string[] GetAllChildPaymentIds(string paymentId)
	{
        // Null only for a null or empty id. Otherwise an array that may be empty, holding all
        // descendants without repeats.
        string[] allChilds = null;
        List<string> list = GetAllChildPaymentsRecursive(paymentId);
        if (null != list)
        {
            allChilds = list.ToArray();
        }

        return allChilds;
	}

	public string[] GetAllParentsPaymentIds(string paymentId)
	{
        // Null only for a null id. A direct parent is listed before its own ancestors, which
        // UpdateParentsPurchases relies on.
        string[] allParents = null;
        List<string> list = GetAllParentPaymentsRecursive(paymentId);
        if (null != list)
        {
            allParents = list.ToArray();
        }

        return allParents;
	}

    public void ShowStorePopUp(PurchasePopupDefs poPupDef)
    {
        string popUpId = PurchaseUtils.GetPurchasePopupId(poPupDef);
        this.ShowStorePopUp(popUpId);
    }

    public void ShowStorePopUp(string popUpId)
    {
        // Debounce: after an accepted call, further calls are dropped for activateShowingPopupTime
        // seconds of scaled time.
        if (!_activeShowingPopup)
        {
            return;
        }

        // The debounce starts before the id check, so a call with an empty id also blocks popups
        // for the whole window.
        StartCoroutine(_ActivateShowingPopupDelay(activateShowingPopupTime));

        if (string.IsNullOrEmpty(popUpId))
        {
            return;
        }
        // The popup is shown from the update's finish event. If an update is already running,
        // UpdateConfig returns and the handler fires when that update ends.
        _popUpIdToShow = popUpId;
        OnUpdateConfigFinished += OnUpdateConfigFinished_ShowStorePopup;
        UpdateConfig();
    }

    public void RequestPopUpInfo(PurchasePopupDefs popupDef)
    {
        string popUpId = PurchaseUtils.GetPurchasePopupId(popupDef);
        // The answer arrives through OnRequestPopUpInfoFinished once the triggered or already
        // running update finishes.
        _popUpIdToRequest = popUpId;
        OnUpdateConfigFinished += OnUpdateConfigFinished_RequestPopUpInfo;
        UpdateConfig();
    }

    public ABTestConfigItem GetABTestConfig(string configId)
    {
        if (string.IsNullOrEmpty(configId))
        {
            return null;
        }

        // Null or empty ids give null without querying the local config.
        return localConfig.GetABTestConfig(configId, true);
    }

    public Dictionary<string, PaymentConfigItem> GetPaymentsConfigDict()
    {
        // Returns the live dictionary, which every config update clears and refills. The three
        // getters below do the same.
        return _appPaymentsConfigDict;
    }

    public Dictionary<string, PaymentHierarchyItem> GetPaymentsHierarchyDict()
    {
        return _appPaymentsHierarchyDict;
    }

    public Dictionary<string, string[]> GetPopUpPaymentsConfigDict()
    {
        return _popUpPaymentsConfigDict;
    }

    public Dictionary<string, IAPProduct> GetProductsDict()
    {
        return _productsDict;
    }

    private void RestorationCompleted(string productId)
    {
        // The first restored product releases the lock and stops the restore timeout. Later
        // products in the same restore still register.
        _purchasingLock = false;
        _isRestoring = false;

        RegisterPurchase(productId);

		// Checked after registering, so an ads purchase that is restored or implied through the
		// hierarchy hides banners.
		if(AreAdsPurchased()) {
			AdsManager.Instance.SetBannersActive(false);
		}

        if (null != OnRestoreProductCompleted)
        {
            OnRestoreProductCompleted(productId);
        }
    }

    private void RestorationTimeoutFailed()
    {
        // Releases the lock even if the store restore is still running, so purchases can start
        // again.
        _purchasingLock = false;
        _isRestoring = false;
        Debug.LogWarning("Restoration timeout failed.");

        if (null != OnRestoreFailed)
        {
            OnRestoreFailed(RESTORE_ERROR_TIMEOUT);
        }
    }

    private void TransactionCompleted(string productId)
    {
		// Lock release, saving, the banner check, the event and then analytics, in that order.
		_purchasingLock = false;

		RegisterPurchase(productId);

		if(AreAdsPurchased()) {
			AdsManager.Instance.SetBannersActive(false);
		}

        if (null != OnTransactionCompleted)
        {
            OnTransactionCompleted();
        }

        AnalyticsManager.GetInstance().TrackPurchaseOk(productId);
    }

    private void TransactionFailed(string productId, string errorMsg)
    {
		// Listeners get no product id or message. Analytics records only the product id.
		_purchasingLock = false;

        if(null != OnTransactionFailed)
        {
            OnTransactionFailed();
        }

        AnalyticsManager.GetInstance().TrackPurchaseError(productId);
    }

    private void OnUpdateConfigFinished_RequestPopUpInfo(string error)
    {
        // Unsubscribes first so one request gets exactly one answer.
        OnUpdateConfigFinished -= OnUpdateConfigFinished_RequestPopUpInfo;

        List<PaymentInfo> popUpInfo = null;

        // Only a database error yields null. Timeout or product-load errors still build the list
        // from whatever the dictionaries hold.
        if (GetUpdatingError() != ERROR_UPDATING_DATABASE)
        {
            popUpInfo = GetPopUpButtonsInfo(_popUpIdToRequest);
        }

        if (null != OnRequestPopUpInfoFinished)
        {
            OnRequestPopUpInfoFinished(popUpInfo);
        }

        _popUpIdToRequest = null;
    }

    private void OnUpdateConfigFinished_ShowStorePopup(string error)
    {
        OnUpdateConfigFinished -= OnUpdateConfigFinished_ShowStorePopup;

        // With no error, a popup id with no entry still gives an empty list, not null, so the
        // store popup opens empty.
        if (!ThereIsUpdatingError())
        {
            List<PaymentInfo> popUpInfo = GetPopUpButtonsInfo(_popUpIdToShow);
            if (null != popUpInfo)
            {
                paymentPopUpManager.ShowPopUpStore(popUpInfo);
            }
            else
            {
                Debug.LogWarning("STORE ERROR. Product list empty.");
                paymentPopUpManager.ShowPopUpError();
            }
        }
        else if (GetUpdatingError() == ERROR_UPDATING_DATABASE)
        {
            Debug.LogWarning("STORE ERROR. Error in download or fill database");
            paymentPopUpManager.ShowPopUpError();
        }
        else if (GetUpdatingError() == ERROR_UPDATING_LOAD_PRODUCTS)
        {
            Debug.LogWarning("STORE ERROR. Error in load products");
            paymentPopUpManager.ShowPopUpError();
        }
        else
        {
            // Reached for ERROR_TIME_OUT and any other code.
            Debug.LogWarning("STORE ERROR. Unknown error");
            paymentPopUpManager.ShowPopUpError();
        }

        _popUpIdToShow = null;
    }

    private bool IsPurchaseSaved(string paymentId)
    {
        // Ownership is a persisted bool keyed directly by the payment id.
        return PersistenceManager.GetBool(paymentId);
    }

    private void RegisterPurchase(string paymentId)
    {
        // Order matters: the id and its descendants must be saved before the parent pass, which
        // checks that every descendant of each ancestor is owned.
        SavePurchase(paymentId);
        UpdateChildrenPurchases(paymentId);
        UpdateParentsPurchases(paymentId);
    }

    private void RestoreAndroidPurchases(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        // Each purchase the inventory query returns is registered again, which also refreshes its
        // children and parents.
        foreach (GooglePurchase item in purchases)
        {
            Debug.Log("El pago " + item.productId + " se ha realizado y se ha restablecido");
            RegisterPurchase(item.productId);
        }
    }

    private void SavePurchase(string paymentId)
    {
        PersistenceManager.SaveBool(paymentId, true);
    }

    private void UpdateChildrenPurchases(string paymentId)
    {
        // Every descendant is marked owned, so buying a bundle unlocks everything under it.
        string[] childIds = GetAllChildPaymentIds(paymentId);
        if (childIds == null)
        {
            return;
        }

        for (int i = 0; i < childIds.Length; i++)
        {
            string childId = childIds[i];
            SavePurchase(childId);
        }
    }

    private void UpdateParentsPurchases(string paymentId)
    {
        // Example: G has child P, and P has children X and Y. Buying Y when X is owned gives
        // ancestors [P, G]. P passes and is saved, then G passes because P is now saved. Checked
        // in reverse, G would fail.
        string[] parentsIds = GetAllParentsPaymentIds(paymentId);
        if (parentsIds == null)
        {
            return;
        }

        for (int i = 0; i < parentsIds.Length; i++)
        {
            string parentId = parentsIds[i];
            if(AreAllChildPaymentPurchased(parentId))
            {
                SavePurchase(parentId);
            }
        }
    }

    private IEnumerator _DownloadConfig()
    {
		// UpdateConfig clears the error just before starting this, so the download runs unless an
		// error was recorded in between.
		if(!ThereIsUpdatingError())
		{
			// The file-time query value changes on every call, so caches between the game and the
			// server cannot return an old copy.
			string url = string.Format("{0}?NoCache={1}", AppDefinitions.PAYMENTS_JSON_URL, DateTime.Now.ToFileTime());
			string response = string.Empty;
			WWW www = new WWW(url);
			float elapsedTime = 0.0f;
			// The wait counts Time.deltaTime, separate from the unscaled clock Update checks, and
			// gives up after TIME_OUT seconds.
			while(!www.isDone)
			{
				elapsedTime += Time.deltaTime;
				if(elapsedTime > TIME_OUT) break;
				yield return null;
			}
			
			// An unfinished request is treated like an error: the response stays empty.
			if(!www.isDone || !string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning(string.Format("[PaymentsManager] {0}", www.error));
			}
			else
			{
				response = www.text;
			}
			
			www.Dispose();
			
			// An empty response or a failed import keeps the config already held. Only a
			// successful import re-reads the A/B test entry.
			if(!string.IsNullOrEmpty(response))
			{
				if(localConfig.ImportFromJsonString(response))
				{
					GetLocalConfig(true);
				}
			}
		}
		
		// Both steps run whether or not the download worked, so the bundled or previously imported
		// config still fills the dictionaries.
		bool localConfigOk = GetLocalVersionConfig();
		bool filledDatabase = FillDatabase();
		
		if(!localConfigOk || !filledDatabase)
		{
			SetUpdatingError(ERROR_UPDATING_DATABASE);
		}
		// Set even after an error. _LoadProducts also leaves its wait on the error.
		_configDownloadedAndFilledDatabase = true;
    }

    private IEnumerator _LoadProducts()
    {
        // Polls once per frame until the database is filled or any error is recorded.
        while(!ThereIsUpdatingError() && !_configDownloadedAndFilledDatabase)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!ThereIsUpdatingError())
        {
            // Ids come from the payments dictionary just filled, so an empty or failed fill leaves
            // nothing to request.
            string[] paymentsIds = GetPaymentIds();
            if(null == paymentsIds || paymentsIds.Length == 0)
            {
                Debug.LogWarning("Wrong payments configuration.");
                SetUpdatingError(ERROR_UPDATING_LOAD_PRODUCTS);
                _productsLoaded = true;
            }
            else
            {
                string key = AppDefinitions.ANDROID_LICENSE_KEY;
                IAP.init(key);

                // The same id array is passed for both id parameters. The callback may arrive
                // frames later, and it sets _productsLoaded, which releases _FinishUpdateConfig.
                IAP.requestProductData(paymentsIds, paymentsIds, (productsList) =>
                {
                    if (null != productsList)
                    {
                        FillProductsDictionary(productsList);
                    }
                    else
                    {
                        SetUpdatingError(ERROR_UPDATING_LOAD_PRODUCTS);
                    }

                    _productsLoaded = true;
                });


            }
        }
    }

    private IEnumerator _FinishUpdateConfig()
    {
        while (!ThereIsUpdatingError() && !_productsLoaded)
        {
            yield return new WaitForEndOfFrame();
        }

        // After a database error the dictionaries are emptied, so lookups return nothing rather
        // than half-filled data.
        if (ERROR_UPDATING_DATABASE == GetUpdatingError())
        {
            CleanDatabase();
        }

        // Cleared before raising the event, so a handler that calls UpdateConfig starts a new
        // update instead of being ignored.
        _updadingConfig = false;

        if (null != OnUpdateConfigFinished)
        {
            OnUpdateConfigFinished(GetUpdatingError());
        }
    }

    private void GetLocalConfig(bool forceRead = false)
    {
        // Without forceRead, an entry already held is kept.
        if ((null == currentABTestConfig) || forceRead)
        {
            string platform = string.Empty;
            string replaceTag = string.Empty;

            // The platform is always Android here, whatever the runtime platform.
            platform = CONFIG_ANDROID;

            // Example: a suffix of "_B" gives the tag "ANDROID_B", looked up in the local config.
            replaceTag = platform.ToUpper() + ABTestManager.GetABTypeSuffix();

            currentABTestConfig = localConfig.GetABTestConfig(replaceTag, true);
        }
    }

    private bool GetLocalVersionConfig()
    {
        if (null == currentVersionConfig)
        {
            Debug.LogWarning("[PaymentsManager] PaymentsManager wrong configured. Config subject to version is null.");
            return false;
        }

		bool savedVersion = PersistenceManager.GetBool(SAVED_VERSION);
    
		 
		// Rebuilt from the local config when nothing was saved before or the config version equals
		// CURRENT_PAYMENTS_VERSION. Otherwise the persisted version config is kept.
		if(!savedVersion || localConfig.config.version == AppDefinitions.CURRENT_PAYMENTS_VERSION) 
		{
			currentVersionConfig.config = new PaymentsVersionDataConfig();
			currentVersionConfig.config.version = localConfig.config.version;
			
			VersionConfig versionConfig = new VersionConfig();
			currentVersionConfig.config.versionConfig = versionConfig;
			
	        if(localConfig.config.versionConfig !=  null)
	        {
	            if(localConfig.config.versionConfig.hierarchy != null)
	            {
	                versionConfig.hierarchy = new PaymentHierarchyItem[localConfig.config.versionConfig.hierarchy.Length];
	                for(int i=0;i<localConfig.config.versionConfig.hierarchy.Length;i++)
	                {
	                    // Copy is called on each entry, so later edits to the version config go
	                    // through these copies, not the local config arrays.
	                    versionConfig.hierarchy[i] = localConfig.config.versionConfig.hierarchy[i].Copy();
	                }
	            }
	            
	            if(localConfig.config.versionConfig.popUpButtonsConfig != null)
	            {
	                versionConfig.popUpButtonsConfig = new PopUpButtonConfigItem[localConfig.config.versionConfig.popUpButtonsConfig.Length];
	                for(int i=0;i<localConfig.config.versionConfig.popUpButtonsConfig.Length;i++)
	                {
	                    versionConfig.popUpButtonsConfig[i] = localConfig.config.versionConfig.popUpButtonsConfig[i].Copy();
	                }
	            }
	        }
			
			// The flag makes later runs take the import branch unless the version matches again.
			PersistenceManager.SaveBool(SAVED_VERSION, true);
			
			currentVersionConfig.WriteIntoLocalConfig();
		}
		else
		{
			// When no persisted version config can be imported, the defaults are loaded and
			// written so the next run finds one.
			if(!currentVersionConfig.ImportFromLocalConfig())
			{
		        currentVersionConfig.ImportFromDefaultConfig();
		        currentVersionConfig.WriteIntoLocalConfig();
		    }
		}

        // Returns false only when currentVersionConfig is not assigned.
        return true;
    }

    private bool FillDatabase()
    {
        // Any missing section fails the whole fill, which becomes ERROR_DATABASE.
        if (null == localConfig || null == localConfig.config ||
           null == currentVersionConfig.config || null == currentVersionConfig.config.versionConfig || 
           null == currentVersionConfig.config.versionConfig.hierarchy || null == localConfig.config.popUpConfig ||
           null == localConfig.config.purchaseLockExpirationConfig || null == localConfig.config.purchaseLockExpirationConfig.scenesBehavioursAfterExpireConfig
            )
        {
            Debug.LogWarning("Payments wrong configured.");
            return false;
        }

        // Limpiar Diccionarios.
        CleanDatabase();

        // Configuración de pagos.
        foreach (PaymentConfigItem item in localConfig.config.payments)
        {
            // Entries with an empty paymentId are skipped. Dictionary.Add throws on a repeated id,
            // so ids must be unique.
            if (!string.IsNullOrEmpty(item.paymentId))
            {
                _appPaymentsConfigDict.Add(item.paymentId, item);
            }
        }

        // Jerarquía de pagos.
        foreach (PaymentHierarchyItem item in currentVersionConfig.config.versionConfig.hierarchy)
        {
            // Hierarchy entries may name a real or a virtual payment. Popup buttons accept only
            // real ones.
            if (IsValidPayment(item.paymentId, true))
            {
                _appPaymentsHierarchyDict.Add(item.paymentId, item);
            }
        }

        // Configuración de PopUps.
        foreach (PopUpConfigItem item in localConfig.config.popUpConfig)
        {
            // One malformed popup stops the fill and returns false, leaving the dictionaries
            // partly filled until _FinishUpdateConfig clears them.
            if (!AddPopUpConfig(item))
            {
                return false;
            }
        }

        // Configuración de bloqueo de escenas al expirar
        foreach (SceneBehaviourLockConfig item in localConfig.config.purchaseLockExpirationConfig.scenesBehavioursAfterExpireConfig)
        {
            // A repeated sceneId keeps the first entry.
            if (!string.IsNullOrEmpty(item.sceneId) && !_sceneBehavioursAfteExpireLockDict.ContainsKey(item.sceneId))
            {
                _sceneBehavioursAfteExpireLockDict.Add(item.sceneId, item);
            }
        }

        return true;
    }

    /// <summary>
    /// Example: buttons ["b1","b2"], where b1 pays "pack1" and b2 has no button config, store
    /// ["pack1"]. Returns false only for missing button configs, popup id or button list.
    /// </summary>
    private bool AddPopUpConfig(PopUpConfigItem popUpConfig)
    {
        if (null == currentVersionConfig.config.versionConfig.popUpButtonsConfig)
        {
            Debug.LogWarning("Payments wrong configured.");
            return false;
        }

        string idPopUp = popUpConfig.popupId;
        if (string.IsNullOrEmpty(popUpConfig.popupId))
        {
            Debug.LogWarning("Payments wrong configured.");
            return false;
        }

        string[] buttonIds = popUpConfig.popupButtonIds;
        if (null == buttonIds)
        {
            Debug.LogWarning("Payments wrong configured.");
            return false;
        }

        List<string> validPaymentsId = new List<string>();
        for (int i = 0; i < buttonIds.Length; i++)
        {
            string buttonId = buttonIds[i];
            PopUpButtonConfigItem popUpButtonConfig = currentVersionConfig.config.versionConfig.GetPopUpButtonItem(buttonId);
            // Buttons without a config or payment, and payments not in the payments dictionary,
            // are dropped silently.
            if ((null != popUpButtonConfig) && !string.IsNullOrEmpty(popUpButtonConfig.payment))
            {
                string payment = popUpButtonConfig.payment;
                if (IsValidPayment(payment, false))
                {
                    validPaymentsId.Add(payment);
                }
            }
        }

        string[] validPaymentsIdArray = validPaymentsId.ToArray();
        // A repeated popup id keeps its first entry but still returns true.
        if (!_popUpPaymentsConfigDict.ContainsKey(idPopUp))
        {
            _popUpPaymentsConfigDict.Add(idPopUp, validPaymentsIdArray);
        }

        return true;
    }

    private void FillProductsDictionary(List<IAPProduct> productList)
    {
        if (null == productList)
        {
            return;
        }

        for(int i = 0; i < productList.Count ; i++)
        {
            IAPProduct product = productList[i];
            // Products with an empty id are skipped, and a repeated id keeps the first product.
            if(!string.IsNullOrEmpty(product.productId) && !_productsDict.ContainsKey(product.productId))
            {
                _productsDict.Add(product.productId, product);
            }
        }
    } 

    private void CleanDatabase()
    {
        _appPaymentsConfigDict.Clear();
        _appPaymentsHierarchyDict.Clear();
        _popUpPaymentsConfigDict.Clear();
        _sceneBehavioursAfteExpireLockDict.Clear();
        _productsDict.Clear();
    }

    private void SetUpdatingError(string error)
    {
        // Setting string.Empty clears the error without logging.
        if (error != string.Empty)
        {
            Debug.LogWarning("[PaymentsManager] Updating error: " + error);
        }
        _updatingError = error;
    }

    private string GetUpdatingError()
    {
        return _updatingError;
    }

    private bool ThereIsUpdatingError()
    {
        return _updatingError != string.Empty;
    }

    private PaymentConfigItem GetPaymentConfig(string paymentId)
    {
        PaymentConfigItem product = null;
        _appPaymentsConfigDict.TryGetValue(paymentId, out product);
        return product;
    }

    private string[] GetPaymentIds()
    {
        // Copies the keys into a new array, so callers can iterate while the dictionary changes.
        string[] paymentIds = new string[_appPaymentsConfigDict.Keys.Count];
        _appPaymentsConfigDict.Keys.CopyTo(paymentIds, 0);
        return paymentIds;
    }

    private bool IsValidPayment(string paymentId, bool checkVirtual)
    {
        if (string.IsNullOrEmpty(paymentId))
        {
            return false;
        }

        bool isValid = false;

        PaymentConfigItem payment = GetPaymentConfig(paymentId);
        if (null != payment)
        {
            isValid = true;
        }

        // Virtual payments are accepted only when checkVirtual is set, and only if the id is
        // absent from the real payments.
        if (!isValid && checkVirtual && localConfig.config.virtualPayments.Contains(paymentId))
        {
            isValid = true;
        }

        return isValid;
    }

    private bool AreValidPayments(string[] paymentIds, bool checkVirtual)
    {
        // A null or empty array counts as invalid.
        if (null == paymentIds || paymentIds.Length == 0)
        {
            return false;
        }

        for (int i = 0; i < paymentIds.Length; i++)
        {
            if (!IsValidPayment(paymentIds[i], checkVirtual))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Depth-first walk collecting all descendants without repeats. Example: A has [B,C] and B has
    /// [C,D]. Visiting B adds C and D, then C is skipped under A, giving [B,C,D].
    /// </summary>
    private List<string> GetAllChildPaymentsRecursive(string paymentId, List<string> parents = null)
    {
        if (string.IsNullOrEmpty(paymentId))
        {
            return null;
        }

        List<string> listOfChilds = new List<string>();

        List<string> actualParents = null;
        if (null == parents)
        {
            actualParents = new List<string>();
        }
        else
        {
            // Each branch gets its own copy of the path, so a node reached by two routes is not
            // mistaken for a loop.
            actualParents = new List<string>(parents);
        }
        actualParents.Add(paymentId);

        PaymentHierarchyItem item = null;
        if (_appPaymentsHierarchyDict.TryGetValue(paymentId, out item))
        {
            string[] childs = item.children;
            foreach (string childId in childs)
            {
                // A child already on the path above is a cycle and is skipped, so A to B to A ends
                // instead of recursing forever.
                if ((null != parents) && (parents.Contains(childId)))
                {
                    continue;
                }

                if (childId == paymentId)
                {
                    continue;
                }

                if (listOfChilds.Contains(childId))
                {
                    continue;
                }

                listOfChilds.Add(childId);

                // Recursion never returns null here because childId was just added as a non-null
                // entry.
                List<string> newChildList = GetAllChildPaymentsRecursive(childId, actualParents);
                foreach (string newChild in newChildList)
                {
                    if (!listOfChilds.Contains(newChild))
                    {
                        listOfChilds.Add(newChild);
                    }
                }
            }
        }

        return listOfChilds;
    }

    private List<string> GetAllParentPaymentsRecursive(string paymentId, List<string> children = null)
    {
        // Only null is rejected. An empty id is searched like any other.
        if (null == paymentId)
        {
            return null;
        }

        List<string> listOfParents = new List<string>();

        List<string> actualChildren = null;
        if (null == children)
        {
            actualChildren = new List<string>();
        }
        else
        {
            actualChildren = new List<string>(children);
        }
        actualChildren.Add(paymentId);

        // Parents are found by scanning every hierarchy entry for one listing paymentId as a
        // child, so each level costs a full pass.
        foreach (PaymentHierarchyItem item in _appPaymentsHierarchyDict.Values)
        {
            if (item.children.Contains(paymentId))
            {
                string parentId = item.paymentId;
                // A parent already on the path of children is a loop. It is logged and skipped.
                if ((null != children) && (children.Contains(parentId)))
                {
                    Debug.LogWarning("Habia un loop de " + parentId);
                    continue;
                }

                if (parentId == paymentId)
                {
                    continue;
                }

                if (listOfParents.Contains(parentId))
                {
                    continue;
                }

                listOfParents.Add(parentId);

                List<string> newParentList = GetAllParentPaymentsRecursive(parentId, actualChildren);
                foreach (string newParent in newParentList)
                {
                    if (!listOfParents.Contains(newParent))
                    {
                        listOfParents.Add(newParent);
                    }
                }
            }
        }

        return listOfParents;
    }

    private List<PaymentInfo> GetPopUpButtonsInfo(string popupId)
    {
        List<PaymentInfo> popupInfo = null;

        // Payments without a loaded store product are left out, so the list can be shorter than
        // the popup's button list.
        string[] payments = GetPaymentsForPopUp(popupId);

        if (null != payments)
        {
            popupInfo = new List<PaymentInfo>();
            for (int i = 0; i < payments.Length; i++)
            {
                string paymentId = payments[i];
                PaymentInfo info = GetPaymentInfoFromPaymentId(paymentId);
                if (null == info)
                {
                    continue;
                }
                popupInfo.Add(info);
            }
        }

        return popupInfo;
    }

    private PaymentInfo GetPaymentInfoFromPaymentId(string paymentId)
    {
        // Returns null when the store has no product for the id.
        IAPProduct iapProduct = GetProduct(paymentId);
        if (null == iapProduct)
        {
            return null;
        }

        return GetPaymentInfoFromPaymentId(iapProduct);
    }

    private PaymentInfo GetPaymentInfoFromPaymentId(IAPProduct iapProduct)
    {
        if (null == iapProduct)
        {
            return null;
        }

        // The image path comes from GetImagePathForPayment and the price is the store's price
        // string as given.
        return new PaymentInfo()
        {
            imagePath = GetImagePathForPayment(iapProduct.productId),
            price = GetPrice(iapProduct),
            id = iapProduct.productId,
        };
    }

    private string GetPrice(IAPProduct iapProduct)
    {
        if (null == iapProduct)
        {
            return null;
        }

        return iapProduct.price;
    }

    private string[] GetPaymentsForPopUp(string popUpConfigString)
    {
        if (string.IsNullOrEmpty(popUpConfigString))
        {
            return null;
        }

        List<string> notPurchasedPayments = new List<string>();
        string[] payments = null;

        if (_popUpPaymentsConfigDict.TryGetValue(popUpConfigString, out payments))
        {
            // Keeps config order and stops once maxPaymentsForPopup unpurchased ids are found.
            // Example: [a,b,c,d,e,f] with b owned and a cap of 4 gives [a,c,d,e].
            for (int i = 0; i < payments.Length && notPurchasedPayments.Count < this.maxPaymentsForPopup; i++)
            {
                string paymentId = payments[i];
                if (!IsPaymentPurchased(paymentId))
                {
                    notPurchasedPayments.Add(paymentId);
                }
            }
        }

        // An unknown popup id returns an empty array, not null.
        return notPurchasedPayments.ToArray();
    }

    private List<PaymentInfo> GetSimulatedPaymetInfoList()
    {
        List<PaymentInfo> paymentList = new List<PaymentInfo>();

        PaymentInfo info;

        PaymentConfigItem[] payments = localConfig.config.payments;
        // Picks three payments at random from the local config, so repeats are possible.
        for (int i = 0; i < 3; i++)
        {
            int random1 = UnityEngine.Random.Range(0, payments.Length);
            string paymentId = payments[random1].paymentId;
            info = new PaymentInfo();
            info.id = paymentId;
            // The price string is built from the picked index, for example index 2 gives "2.99".
            info.price = "" + random1 + ".99";
            info.imagePath = GetImagePathForPayment(paymentId);
            paymentList.Add(info);
        }

        return paymentList;
    }


	private IEnumerator _ActivateShowingPopupDelay(float time)
	{
		// Blocks ShowStorePopUp for the given scaled seconds. Overlapping runs re-enable when the
		// earliest one ends.
		_activeShowingPopup = false;
		yield return new WaitForSeconds(time);
		_activeShowingPopup = true;
	}
	

}
