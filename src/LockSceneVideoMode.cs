/*
 * Rewarded-video overlay that LockControllerScene fills with an image, a price, a button animation
 * and a loading indicator. Its two button actions pass the choice of watching a video or buying
 * back to the owning LockControllerScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockSceneVideoMode : LockBase 
{
	[RedNull] public Image purchaseImage;
	[RedNull] public Button purchaseButton;
	[RedNull] public Button rewardedVideoButton;
	[RedNull] public Text priceTxt;
	public Animator purchaseButtonAnimator;
	[RedNull] public GameObject loadingObject;
	[RedNull] public string purchaseButtonAnimState = "TurnOn";
	
	public void SetImage(Texture2D tex)
	{
		if(purchaseImage != null)
		{
			// The sprite covers the whole texture with a centred pivot; for example, a 256×128
			// texture gives Rect(0, 0, 256, 128).
			purchaseImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}
	}
	
	public void SetImage(Sprite sprite)
	{
		if(purchaseImage != null)
		{
			purchaseImage.sprite = sprite;
		}
	}

	public void SetPrice(string t)
	{
		if(priceTxt != null)
		{
			priceTxt.text = t;
		}
	}
	
	/// <summary>
	/// LockControllerScene shows this while a purchase is running and hides it again when the
	/// transaction fails.
	/// </summary>
	public void SetLoadingEnabled (bool enabled)
	{
		if(loadingObject != null)
		{
			loadingObject.SetActive(enabled);
		}
	}
	
	public void SetPurchaseBtnAnimationEnabled ()
	{
		if(purchaseButtonAnimator != null)
		{
			// Plays purchaseButtonAnimState, which is "TurnOn" unless it is changed in the
			// inspector.
			purchaseButtonAnimator.Play(purchaseButtonAnimState);
		}
	}

	public void DoActionRewardedVideo()
	{
		LockControllerScene lockControllerScene = this.lockController as LockControllerScene;
		if(lockControllerScene == null)
		{
            UnityEngine.Debug.LogWarning("[LockScenePurchaseMode] lockController as LockControllerScene == NULL");
			return;
		}
		
		lockControllerScene.DoActionShowRewardedVideo();
	}

	public void DoActionDoPurchase()
	{
		LockControllerScene lockControllerScene = this.lockController as LockControllerScene;
		if(lockControllerScene == null)
		{
            UnityEngine.Debug.LogWarning("[LockScenePurchaseMode] lockController as LockControllerScene == NULL");
			return;
		}
		
		lockControllerScene.DoActionDoPurchase();
	}
}
