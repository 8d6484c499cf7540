/*
 * Lock tied to an ActionObject: while locked the ActionObject component is disabled, and unlocking
 * re-enables it and fires its tap. OnScrollUpdate copies the purchase ids and unique id from the
 * object's ToolConfigStatic data, then asks the manager to re-evaluate the lock.
 */
using UnityEngine;

[RequireComponent(typeof(ActionObject))]
public class LockControllerActionObject : LockController
{
	[RedNull] public ActionObject actionObject;
	
	protected override void Start ()
	{
		// base.Start registers with the manager before GetComponent runs, so a Lock or Unlock
		// triggered during registration sees only an actionObject assigned in the inspector.
		base.Start ();
		
		if(actionObject == null)
			actionObject = this.GetComponent<ActionObject>();
	}
	
	protected virtual void OnScrollUpdate()
	{
		UpdateInternalInfo();
		UpdateLock();
	}
	
	protected virtual void UpdateInternalInfo()
	{
		if(actionObject == null)
		{
            UnityEngine.Debug.LogWarning(string.Format("[LockActionObject] {0} actionObject == NULL", this.gameObject.name));
			return;
		}
		
		ToolConfigStatic itemData = actionObject.data as ToolConfigStatic;
		if(itemData == null)
		{
            UnityEngine.Debug.LogWarning(string.Format("[LockActionObject] {0} data == NULL", this.gameObject.name));
			return;
		}
		
		unlockPopupId = itemData.purchasePopupId;
		unlockId = itemData.purchaseId;
		uniqueId = itemData.id;
	}

	public override void Lock()
	{
		if(this.actionObject != null)
			this.actionObject.enabled = false;
		
		this.lockBase.gameObject.SetActive(true);
		this.lockBase.Lock ();
			
		this._locked = true;
	}

	public override void ForceLock ()
	{
		this.Lock();
	}
	
	public override void Unlock()
	{
		// Acting only while locked keeps a repeated Unlock from firing the tap again.
		if(this._locked)
		{
			if(this.actionObject != null)
				this.actionObject.enabled = true;
			
			this.lockBase.Unlock ();
            this.DoActionInActionObject();
			
			this._locked = false;
		}
	}

	public override void ForceUnlock ()
	{
		if(this.actionObject != null)
			this.actionObject.enabled = true;

		this.lockBase.ForceUnlock (); 
	}

	private void DoActionInActionObject()
	{
		if(this.actionObject != null)
		{
			System.Type type = this.actionObject.GetType();
			// Compares exact types, so subclasses of these two types do not match and get no tap.
			if( type == typeof(ActionObjectTap))
				(this.actionObject as ActionObjectTap).DoTap();
			else if(type == typeof(ActionObjectDragAndTap))
				(this.actionObject as ActionObjectDragAndTap).DoTap();
		}
		
	}

}
