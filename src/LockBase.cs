/*
 * Base class for lock overlays. Lock and ForceLock are empty hooks for subclasses, both unlock
 * methods hide this GameObject, and DoAction forwards to the assigned lockController when one is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockBase : CustomMono {
	[Debug]
	public LockController lockController;
	
	[RedNull]
	public Image image;
    
	// Unity API	
	protected virtual void Start () {
	}
	
	protected virtual void OnDestroy () {
	}
	
	public virtual void Lock(){
		
	}
	
	public virtual void ForceLock(){
		
	}
	
	public virtual void Unlock(){
		this.gameObject.SetActive(false);
	}
	
	public virtual void ForceUnlock(){
		this.gameObject.SetActive(false);
	}
	
	public void SetSprite(Sprite s){
		// With no image assigned, it logs a warning and leaves the sprite unchanged.
		if(this.image == null){
			Debug.LogWarning(string.Format("[LockBase] sprite == NULL in {0}", this.gameObject.name));
			return;
		}
		
		this.image.sprite = s;
	}
	
	public virtual void DoAction() {
		if(this.lockController != null) {
            this.lockController.DoAction();
        }
	}
}
