/*
 * A single home collection tile. LoadButtonImage fetches the main texture through
 * Texture2DLoaderManager using the manager's image version. LoadPromotionImage fetches a badge
 * through RemoteTextureManager. Both callbacks turn the texture into a full-size sprite with a
 * centred pivot; the main callback also hides the spinner and sets imageDowloaded. Pressing the
 * tile tracks a cross promotion, then tries to launch the Android package named by scheme, and
 * opens url when no intent is obtained. Destroying a tile calls stop on RemoteTextureManager if it
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using com.CYNORIX.GameManagerFramework.Base;

public class HomeCollectionButton : MonoBehaviour {

	// ------------------------------------------
	#region INSPECTOR FIELDS AND DYNAMIC DATA
	// ------------------------------------------

	public HomeCollectionButtonType type;
	public string url;
	public string scheme;
	
	public bool imageDowloaded;

	public Image buttonImage;
	public Image promotionImage;
	
	public GameObject spin;
	
	private Rect _rect;
	private Vector2 _pivot;	
	
	#endregion

	
	#region KILL PENDING REMOTE TEXTURE CALLS
	void OnDestroy() {
		if(SingletonGameObject<RemoteTextureManager>.exists) {
			SingletonGameObject<RemoteTextureManager>.Instance.stop();
		}
	}
	#endregion
	
	#region iOS
	[DllImport ("__Internal")] 
	private static extern void UtilIOSPlugin_SetConnector(string gameObjectName);
	
	[DllImport ("__Internal")]
	private static extern void UtilIOSPlugin_OpenAppWithUrlScheme(string closedMethod, string urlScheme);
	#endregion
	
	public void LoadButtonImage(string imageUrl) {
		
		// Make call to Texture2DLoaderManager.GetTexture
        SingletonGameObject<Texture2DLoaderManager>.Instance.GetTexture(imageUrl, 
        	SingletonGameObject<HomeCollectionManager>.Instance.GetImagesVersion(), ImageLoadedCallback);
	
	}
	
	public void LoadPromotionImage(string promoImageUrl) {
           
        // The callback here takes (texture, error), the reverse of the (error, texture) order that
        // Texture2DLoaderManager uses.
        SingletonGameObject<RemoteTextureManager>.Instance.GetTexture(promoImageUrl, PromoImageLoadedCallback);
	
	}
		
	// Called from inspector
	public void ButtonPushed() {
		
		//TrackCrossPromotion
		AnalyticsManager.GetInstance().TrackCrossPromotion();
		
		AndroidJavaObject launch = null;
		
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				
		AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject> ("getPackageManager");
		
		try {
			
			// The catch does not reset launch. If an intent was obtained but startActivity threw,
			// the URL fallback below is skipped.
			launch = pm.Call<AndroidJavaObject> ("getLaunchIntentForPackage", scheme);
			currentActivity.Call("startActivity", launch);
			
		} catch (System.Exception e) {
			
			Debug.Log ("Error, Adroid app not installed " + e.Message);
		}
		
		if( launch == null) {
			Application.OpenURL(url);
		}
	}
	
	#region CALLBACKS
	public void ImageLoadedCallback(bool error, Texture2D texture)
	{		
		if(!error) {
					
			// The spinner is hidden only on success; after an error it stays visible.
			this.spin.SetActive(false);
				
			// Create rect
			_rect = new Rect(0,0,texture.width,texture.height);
			_pivot = new Vector2(0.5f,0.5f);
			
			// Replace the image
			buttonImage.sprite = Sprite.Create(texture, _rect, _pivot);
			
			imageDowloaded = true;
			
		}
	}
	
	public void PromoImageLoadedCallback(Texture2D texture, bool error) {
		
		if(!error) {	
			
			
			// The badge Image is enabled only once its texture has arrived without error.
			promotionImage.enabled = true;
			
			// Create rect
			_rect = new Rect(0,0,texture.width,texture.height);
			_pivot = new Vector2(0.5f,0.5f);
			
			// Replace the image
			promotionImage.sprite = Sprite.Create(texture, _rect, _pivot);	
		
		}
	}
	
	public void OpenAppWithUrlSchemeCallback(string response) {
		
		// Only "true" or "false" (case-insensitive) parse; any other response throws
		// FormatException.
		bool isInstalled = bool.Parse(response);
		
		if(!isInstalled) {
			Application.OpenURL(url);
		}
	}
	
	#endregion
	
}
