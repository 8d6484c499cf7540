/*
 * Base lock for one scene item: on Start it links itself to its LockBase visual, finds a
 * LockManager if none is assigned, and registers, then unregisters on OnDestroy. The manager
 * decides the state and calls Lock or Unlock, which toggle the LockBase object and the _locked
 * flag read through isLocked. Subclasses override these calls to add behaviour.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class LockController : CustomMono
{
		[Debug] public LockManager lockManager;
	
		public PurchaseDefs unlockId;
		public PurchasePopupDefs unlockPopupId;
	
		[RedNull] public LockBase lockBase;
    	/// <summary>
    	/// LockManager reads uniqueId when the lock registers, so it has to be set before Start
    	/// runs.
    	/// </summary>
    	public string uniqueId = string.Empty;
    
		protected bool _locked;
		public bool isLocked { get { return this._locked; } }
			
		protected virtual void Start()
		{
			if(lockBase != null)
				lockBase.lockController = this;
		
			if(lockManager == null)
				lockManager = GameObject.FindObjectOfType<LockManager>();
		
			RegisterLock();
		}
		
		protected virtual void OnDestroy()
		{
			UnRegisterLock();
		}
	
		protected virtual bool AmIPurchased()
		{
			// Maps the enum to a payment id and asks PaymentsManager whether that product has been
			// bought.
			string id = PurchaseUtils.GetPurchaseId(this.unlockId);
			return PaymentsManager.Instance.IsPaymentPurchased(id);
		}
	
		public virtual void SetLockIds(PurchaseDefs unlockId, PurchasePopupDefs unlockPopupId)
		{
			this.unlockId = unlockId;
			this.unlockPopupId = unlockPopupId;
		}

		public virtual void RegisterLock()
		{
			if(this.lockManager != null)
			{
				lockManager.RegisterLock(this);
			}

		}

		public virtual void UnRegisterLock()
		{
			if(this.lockManager != null)
			{
				lockManager.UnRegisterLock(this);
			}
		}

		public virtual void Lock()
		{
			if(this.lockBase != null)
			{
				this.lockBase.gameObject.SetActive (true);
			}
			
			this._locked = true;
		}

		public virtual void ForceLock()
		{
			if(this.lockBase != null)
			{
				this.lockBase.gameObject.SetActive (true);
			}
			
			this._locked = true;
		}

	
		public virtual void Unlock()
		{
			if(this.lockBase != null)
			{
				this.lockBase.gameObject.SetActive (false);
			}

			this._locked = false;
		}

		public virtual void ForceUnlock()
		{
			if (this.lockBase != null) 
			{
				this.lockBase.gameObject.SetActive (false);
			}

			this._locked = false;
		}

		public virtual void UpdateLock()
		{
			if(this.lockManager != null)
			{
				this.lockManager.UpdateLock(this);
			}
		}
    
    	public void SetSprite(Sprite s)
		{
			if(this.lockBase != null)
			{
				this.lockBase.SetSprite(s);
			}
		}
	
   	public virtual void DoAction()
		{
			if(this.lockManager != null)
			{
				this.lockManager.DoAction(this);
			}
		}

    
}
