/*
 * Store-mode overlay button: a click forwards to the owning LockControllerScene's
 * DoActionShowStore, and only logs a warning when the owner is another controller type.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockScenePurchaseMode : LockUIButton
{
	public override void DoAction ()
	{
		LockControllerScene lockControllerScene = this.lockController as LockControllerScene;
		if(lockControllerScene == null)
		{
            UnityEngine.Debug.LogWarning("[LockScenePurchaseMode] lockController as LockControllerScene == NULL");
			return;
		}
		
		lockControllerScene.DoActionShowStore();
	}
}
