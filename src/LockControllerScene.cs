/*
 * Scene-wide lock that shows either a store overlay or a rewarded-video overlay under
 * lockScenePlaceholder, chosen by the AppLockManager's LockMode. Video mode first requests popup
 * info from PaymentsManager and downloads its image, and falls back to purchase mode when the list
 * is empty or the download fails. While any popup is open, overlay creation is put off:
 * _waitingForPopupManager is set and Update retries each frame using the stored _lockMode. Unlock
 * destroys the overlay and notifies the manager.
 */
using UnityEngine;
using SimpleJSON;
using com.CYNORIX.GameManagerFramework.Base;
using System.Collections.Generic;

public class LockControllerScene : LockController 
{
	public PurchasePopupDefs popupIdForRewardedVideo;
	
	[Debug] public AppLockManager appLockManager;
	
	[RedNull] public LockScenePurchaseMode lockPurchasePrefab;
    [RedNull] public LockSceneVideoMode lockVideoPrefab;

    [RedNull] public Transform lockScenePlaceholder;

	/// <summary>
	/// Set when overlay creation was put off because a popup was open; cleared once an overlay step
	/// runs without popups.
	/// </summary>
	private bool _waitingForPopupManager = false;

	private Texture2D _texForPopup;
	private PopUpsManager _popupManager;
	private LockModeEnum _lockMode;
	private PaymentInfo _currentPaymentInfo;

    [Debug] public LockScenePurchaseMode _lockScenePurchaseModeInstance;
    [Debug] public LockSceneVideoMode _lockSceneVideoModeInstance;

	public LockModeEnum LockMode
	{
		get
		{
			return _lockMode;
		}
	}
	
	protected override void Start()
	{
		base.Start ();
		appLockManager = this.lockManager as AppLockManager;
	}
		
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		
		// Unsubscribes only when a PaymentsManager instance exists, so its events do not keep
		// calling this destroyed object.
		if(PaymentsManager.exists)
		{
			PaymentsManager.Instance.OnRequestPopUpInfoFinished -= this.HandleRequestPopupInfo;
			PaymentsManager.Instance.OnTransactionFailed -= HandleOnTransactionFailed;
		}
		
		this._popupManager = null;
		this._texForPopup = null;
		this._currentPaymentInfo = null;
	}
	
	void Update()
	{
		// Waits until no popup is open, then rebuilds the overlay for the mode that was last
		// requested.
		if(_waitingForPopupManager)
		{
			if(!this.ArePopupsActive())
			{
				if(_lockMode == LockModeEnum.PURCHASE_LOCK)
				{
					this.InstantiateLockPurchaseMode();
				}
				else if(_lockMode == LockModeEnum.VIDEO_LOCK)
				{
					this.InstantiateLockRewardedVideo();
				}
				
				this._waitingForPopupManager = false;
			}
		}
	}
	
	private bool ArePopupsActive()
	{
		// The popup manager is looked up until it is found and then cached; without one, popups
		// count as inactive and overlays are built at once.
		if(this._popupManager == null)
			_popupManager = GUIControl.instance.popupManager;
		
		if(_popupManager != null)
			return _popupManager.ArePopupsActive;
		
		return false;
	}

	public override void Lock()
	{
		// Registration inside base.Start can call Lock before Start assigns appLockManager, so it
		// is resolved here too.
		if(this.appLockManager == null)
			this.appLockManager = this.lockManager as AppLockManager;
		
		if(this.appLockManager.LockMode == LockModeEnum.PURCHASE_LOCK)
		{
			LockPurchaseMode();
		}
		else if(this.appLockManager.LockMode == LockModeEnum.VIDEO_LOCK)
		{
			LockVideoMode();
		}
	}
	
	private void LockPurchaseMode()
	{
		_lockMode = LockModeEnum.PURCHASE_LOCK;
		// An overlay that is already shown is not rebuilt; in that case only the mode is recorded.
		if(!this._locked)
		{
			this.InstantiateLockPurchaseMode();
		}
	}
	
	private void InstantiateLockPurchaseMode()
	{
		if(ArePopupsActive())
		{
			this._waitingForPopupManager = true;
			return;
		}
		else
		{
			// When the item is already purchased, no overlay is built, _locked keeps its value and
			// the manager is not notified.
			if (!this.AmIPurchased()) 
			{
				if(this._lockScenePurchaseModeInstance != null)
				{
					GameObject.Destroy(this._lockScenePurchaseModeInstance.gameObject);
				}
				
				this._lockScenePurchaseModeInstance = GameObject.Instantiate(lockPurchasePrefab, Vector3.zero, Quaternion.identity) as LockScenePurchaseMode;
				this._lockScenePurchaseModeInstance.lockController = this;
				// worldPositionStays true keeps the world-origin position, so the overlay's local
				// offset depends on where the placeholder sits.
				this._lockScenePurchaseModeInstance.transform.SetParent(lockScenePlaceholder, true);
				this._lockScenePurchaseModeInstance.transform.localScale = Vector3.one;

				this._locked = true;
				this.appLockManager.InvokeOnUpdateMainLock();
			}
			this._waitingForPopupManager = false;
		}
	}
	
	public override void Unlock()
	{
        UnityEngine.Debug.Log("[LockControllerScene] Unlock");
		// Tears down only an active lock; both overlay kinds are checked because either one may
		// exist.
		if(this._locked)
		{
            if(this._lockScenePurchaseModeInstance != null)
            {
                // Deactivating first hides the overlay in this frame, because Destroy takes effect
                // only at the end of the frame.
                this._lockScenePurchaseModeInstance.gameObject.SetActive(false);
                GameObject.Destroy(this._lockScenePurchaseModeInstance.gameObject);
            }

            if (this._lockSceneVideoModeInstance != null)
            {
                this._lockSceneVideoModeInstance.gameObject.SetActive(false);
                GameObject.Destroy(this._lockSceneVideoModeInstance.gameObject);
            }
			
			this._texForPopup = null;
			this._currentPaymentInfo = null;
			
			this._waitingForPopupManager = false;
			this._locked = false;

			this.appLockManager.InvokeOnUpdateMainLock();
		}
	}
	
	private void LockVideoMode()
	{		
		_lockMode = LockModeEnum.VIDEO_LOCK;
		
		// Removing before adding keeps a repeated Lock from subscribing the handler twice.
		PaymentsManager.Instance.OnRequestPopUpInfoFinished -= this.HandleRequestPopupInfo;
		PaymentsManager.Instance.OnRequestPopUpInfoFinished += this.HandleRequestPopupInfo;

        UnityEngine.Debug.Log("[LockControllerScene] Ask PaymentsManager for PopupInfo " + this.popupIdForRewardedVideo.ToString());
		PaymentsManager.Instance.RequestPopUpInfo(this.popupIdForRewardedVideo);		
	}
	
	private void HandleRequestPopupInfo(List<PaymentInfo> popupInfoList)
	{
		// One-shot handler: it unsubscribes at once, so later responses do not reach it.
		PaymentsManager.Instance.OnRequestPopUpInfoFinished -= this.HandleRequestPopupInfo;
		
		if(popupInfoList == null || popupInfoList.Count == 0)
		{
            UnityEngine.Debug.LogWarning("[LockControllerScene] RequestPopupInfo response with 0 PopupInfo -> Using PurchaseMode");
			this.LockPurchaseMode();
		}
		else
		{
			// Only the first PaymentInfo is used; its imagePath and price fill the video overlay.
			this._currentPaymentInfo = popupInfoList[0];
			RemoteTextureManager.Instance.GetTexture(this._currentPaymentInfo.imagePath, this.HandleRemoteTextureDownload);
		}
	}
	
	private void HandleRemoteTextureDownload(Texture2D tex, bool isError)
	{
		if(isError)
		{
            UnityEngine.Debug.LogWarning("[LockControllerScene] RemoteTexture Error -> Using PurchaseMode");
			// After this fallback _lockMode is PURCHASE_LOCK, so a retry that was put off also
			// builds the store overlay in Update.
			this.LockPurchaseMode();
		}
		else
		{
			this._texForPopup = tex;
			this.InstantiateLockRewardedVideo();
		}
	}
	
	private void InstantiateLockRewardedVideo()
	{
		// _texForPopup and _currentPaymentInfo are already set at this point; a retry from Update
		// reuses them.
		if(this.ArePopupsActive())
		{
			this._waitingForPopupManager = true;
			return;
		}
		
		if ((!this.AmIPurchased())) 
		{
			if(this._lockSceneVideoModeInstance != null)
            {
                GameObject.Destroy(this._lockSceneVideoModeInstance.gameObject);
            }
			this._lockSceneVideoModeInstance = GameObject.Instantiate(lockVideoPrefab, Vector3.zero, Quaternion.identity) as LockSceneVideoMode;
			this._lockSceneVideoModeInstance.lockController = this;
			// worldPositionStays false keeps the prefab's local values, which places the overlay
			// at the placeholder's local origin.
			this._lockSceneVideoModeInstance.transform.SetParent(lockScenePlaceholder, false);
			this._lockSceneVideoModeInstance.transform.localScale = Vector3.one;
			
			this._lockSceneVideoModeInstance.SetImage(this._texForPopup);
			this._lockSceneVideoModeInstance.SetPrice(this._currentPaymentInfo.price);
			this._lockSceneVideoModeInstance.SetPurchaseBtnAnimationEnabled();
			this._lockSceneVideoModeInstance.SetLoadingEnabled(false);

			this._locked = true;
			this.appLockManager.InvokeOnUpdateMainLock();
		}

		this._waitingForPopupManager = false;
	}
	
	public void DoActionShowRewardedVideo()
	{
		if(this.appLockManager == null)
			this.appLockManager = this.lockManager as AppLockManager;
		
		this.appLockManager.DoActionShowRewardedVideo(this);		
	}

	public void DoActionShowStore()
	{
		if(this.appLockManager == null)
			this.appLockManager = this.lockManager as AppLockManager;
		
		this.appLockManager.DoActionShowStore(this);
	}

	public void DoActionDoPurchase()
	{
		// Always buys the SUPER_ALL product, not this lock's unlockId.
		string productId = PurchaseUtils.GetPurchaseId(PurchaseDefs.SUPER_ALL);
		PaymentsManager.Instance.PurchaseProduct(productId);
		
		if(this._lockSceneVideoModeInstance != null)
        {
            this._lockSceneVideoModeInstance.SetLoadingEnabled(true);
        }		
		
		// Adds the failure handler once per purchase attempt; success is not handled here, so the
		// overlay goes away only through Unlock.
		PaymentsManager.Instance.OnTransactionFailed -= HandleOnTransactionFailed;
		PaymentsManager.Instance.OnTransactionFailed += HandleOnTransactionFailed;
	}
	
	private void HandleOnTransactionFailed()
	{
		PaymentsManager.Instance.OnTransactionFailed -= HandleOnTransactionFailed;
		if(this._lockSceneVideoModeInstance != null)
        {
            this._lockSceneVideoModeInstance.SetLoadingEnabled(false);
			this.ShowStoreError();
        }	
	}
	
	private void ShowStoreError()
	{
		// The generic popup takes its message id from the static PopupIntermediateData, so the id
		// is set before the state changes.
		PopupIntermediateData.id = InfoLocalizationDefs.SHOP_ERROR;
		GUIControl.instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_GENERIC_INFO);
	}
}
