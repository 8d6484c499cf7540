/*
 * Shows an in-game promo button whose texture is either downloaded or reused from
 * HomeCollectionManager's cache. On Start it caches the Animator, reads the promo data and tells
 * the popup to load. The texture callback stores the texture back in the manager, turns it into a
 * sprite, sets imageDowloaded and plays Show. Show, Hide, Idle and the re-show in
 * SetButtonPosition do nothing until imageDowloaded is set, so calls made before the texture
 * arrives are ignored. Pressing the button tries to launch the Android package named in scheme. If
 * no launch intent results, it opens the popup and tracks the navigation.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Runtime.InteropServices;
using com.CYNORIX.GameManagerFramework.Base;

public class ConfigIngamePromoButton : MonoBehaviour {
	
	// CONSTANTS
	private const float OFFSET_X = -50f;
	/// <summary>
	/// Vertical anchored offsets. HOME uses -275 and every other position uses -515; X is always
	/// -50.
	/// </summary>
	private const float OFFSET_Y_HOME = -275f;
	private const float OFFSET_Y_ACTVITY = -515f;
	
	private const string ANIMATION_SHOW = "Show";
	private const string ANIMATION_HIDE = "Hide";
	private const string ANIMATION_IDLE = "Idle";
	
	// ------------------------------------------
	#region INSPECTOR FIELDS AND DYNAMIC DATA
	// ------------------------------------------

	public bool imageDowloaded;
	public Image buttonImage;
	public RectTransform parentRect;
	public ConfigIngamePromoPopup popup;
	
	private Rect _rect;
	private Vector2 _pivot;
	private IngamePromoButton _ingamePromoButton;
	private Animator _animator;
	private bool _isHidden;
	
	#endregion
	
	#region iOS
	[DllImport ("__Internal")] 
	private static extern void UtilIOSPlugin_SetConnector(string gameObjectName);
	
	[DllImport ("__Internal")]
	private static extern void UtilIOSPlugin_OpenAppWithUrlScheme(string closedMethod, string urlScheme);
	#endregion
	
	private void Start() {
		
		// This must come before LoadIngamePromoButton, because the cached-texture branch calls
		// ImageLoadedCallback at once, and that call plays an animation.
		_animator = GetComponent<Animator>();
		
		LoadIngamePromoButton();
		
	}
		
	public void LoadIngamePromoButton() {
	
		// _ingamePromoButton must be set here before ButtonPushed or LaunchOpenPopUpEvent read its
		// scheme.
		_ingamePromoButton = SingletonGameObject<HomeCollectionManager>.Instance.GetIngamePromoButton();
		popup.LoadPopUp();
		
		if(SingletonGameObject<HomeCollectionManager>.Instance.ShouldRefreshIngamePromoTextures() || SingletonGameObject<HomeCollectionManager>.Instance.GetIngamePromoTexture() == null) {
			
			// Make call to Texture2DLoaderManager.GetTexture
            SingletonGameObject<Texture2DLoaderManager>.Instance.GetTexture(SingletonGameObject<HomeCollectionManager>.Instance.GetImagePathForIngamePromoButton() + _ingamePromoButton.image, 
            	SingletonGameObject<HomeCollectionManager>.Instance.GetImagesVersion(), ImageLoadedCallback);

		}
		else {
			// Cached path: error is passed as false, so the callback rebuilds the sprite from the
			// stored texture and shows the button right away.
			ImageLoadedCallback(false, SingletonGameObject<HomeCollectionManager>.Instance.GetIngamePromoTexture());
		}
		
	}
	
	public void ButtonPushed() {
		
		AndroidJavaObject launch = null;
		
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			
		AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject> ("getPackageManager");
		
		try {
			
			// scheme is used as an Android package name. If the lookup or startActivity throws,
			// the catch clears launch, so the popup fallback below runs.
			launch = pm.Call<AndroidJavaObject> ("getLaunchIntentForPackage", _ingamePromoButton.scheme);
			currentActivity.Call("startActivity", launch);
			
		} catch (Exception e) {
			
			Debug.Log ("Error, Adroid app not installed " + e.Message);
			launch = null;
		}
		
		if( launch == null) {
			LaunchOpenPopUpEvent();
		}
		else {
			// The Java references are released after use; launch is disposed only when it is
			// non-null.
			launch.Dispose();
		}
		pm.Dispose();
		currentActivity.Dispose();
		UnityPlayer.Dispose();
	}
	
	public void StartIdleAnimation() {
		
		if(imageDowloaded) {
			_animator.Play(ANIMATION_IDLE);
		}
	}
	
	public void HideButton() {
		
		if(imageDowloaded) {
			_animator.Play(ANIMATION_HIDE);
			// _isHidden lets SetButtonPosition show again a button that was hidden earlier.
			_isHidden = true;
		}
		
	}
	
	public void ShowButton() {
		
		if(imageDowloaded) {
		
			_animator.Play(ANIMATION_SHOW);
			_isHidden = false;
	
		}
		
	}
	
	public void SetButtonPosition(IngamePromoButtonPosition position) {
		
		// Example: HOME gives (-50, -275); ACTIVITY or any other value gives (-50, -515).
		parentRect.anchoredPosition = new Vector2(OFFSET_X, position == IngamePromoButtonPosition.HOME ? OFFSET_Y_HOME : OFFSET_Y_ACTVITY);
		
		if(_isHidden && imageDowloaded) {
			
			ShowButton();
			
		}
	}
	
	private void LaunchOpenPopUpEvent() {
		
		// The popup deactivates itself when its hide animation finishes, so it is reactivated here
		// before Show plays.
		popup.gameObject.SetActive(true);
		popup.ShowPopUp();
		
		// The analytics event carries the app id that HomeCollectionManager maps from the button's
		// scheme.
		AnalyticsManager.GetInstance().TrackHomeCollectionNavigationButton(SingletonGameObject<HomeCollectionManager>.Instance.AppIdForScheme(_ingamePromoButton.scheme));
		
	}
	
	// ------------------------------------------
	#region CALLBACKS
	// ------------------------------------------
	
	public void ImageLoadedCallback(bool error, Texture2D texture)
	{		
		// On error nothing changes: imageDowloaded stays false, so the animation methods remain
		// no-ops.
		if(!error) {	
		
			SingletonGameObject<HomeCollectionManager>.Instance.SetIngamePromoTexture(texture);
			
			// Create rect
			_rect = new Rect(0,0,texture.width,texture.height);
			_pivot = new Vector2(0.5f,0.5f);
			
			// Replace the image
			buttonImage.sprite = Sprite.Create(texture, _rect, _pivot);
			
			// This is set before ShowButton, which checks it.
			imageDowloaded = true;
			
			ShowButton();
		}
	}
	
	public void OpenAppWithUrlSchemeCallback(string response) {
		
		// bool.Parse accepts only "true" or "false" (case-insensitive, surrounding whitespace
		// allowed); any other response throws FormatException.
		bool isInstalled = bool.Parse(response);
		
		if(!isInstalled) {
			LaunchOpenPopUpEvent();
		}
	}
	
	#endregion
}
