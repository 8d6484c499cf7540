/*
 * Loads and shows the special promo popup. LoadPopUp fetches the popup data and requests its
 * texture only if data exists. On a successful load the popup is marked loaded in the manager and
 * activated. ShowPopUp is then wired to the button's OnImageLoaded, and the URL, scheme and
 * texture are handed to the button, so the popup appears once the button reports its image. Show
 * and Hide play animations and track VIEW or IGNORE with the app id mapped from the scheme.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class ConfigSpecialPromoPopUp : MonoBehaviour {
	
	private const string SHOW_ANIM = "Show";
	private const string HIDE_ANIM = "Hide";
	
	public GameObject fillBlack;
	public SpecialPromoButton popupButton;
	public Animator animator;
	
	private SpecialPromoPopUp _specialPromoPopUp;
	
	void OnDestroy() {
		
		popupButton.OnImageLoaded -= ShowPopUp;		
	}
	
	public void LoadPopUp() {
		
		_specialPromoPopUp = SingletonGameObject<HomeCollectionManager>.Instance.GetSpecialPromoPopUp();
		
		// When the manager returns no special popup, nothing loads and this code never activates
		// the popup.
		if(_specialPromoPopUp != null) {
			
			// Make call to Texture2DLoaderManager.GetTexture
            SingletonGameObject<Texture2DLoaderManager>.Instance.GetTexture(SingletonGameObject<HomeCollectionManager>.Instance.GetImagePathForSpecialPromoPopUp() + _specialPromoPopUp.image,
            	SingletonGameObject<HomeCollectionManager>.Instance.GetImagesVersion(), ImageLoadedCallback);
		}
		
	}
	
	public void ShowPopUp() {
		
		animator.Play(SHOW_ANIM);
		
		AnalyticsManager.GetInstance().TrackNavigationSpecialPopUp(AnalyticsSpecialPopUpAction.VIEW, 
			SingletonGameObject<HomeCollectionManager>.Instance.AppIdForScheme(_specialPromoPopUp.scheme));
	}
	
	public void HidePopUp() {
		
		animator.Play(HIDE_ANIM);
		
		AnalyticsManager.GetInstance().TrackNavigationSpecialPopUp(AnalyticsSpecialPopUpAction.IGNORE, 
			SingletonGameObject<HomeCollectionManager>.Instance.AppIdForScheme(_specialPromoPopUp.scheme));
	}
	
	public void HideAnimationFinished() {
		
		// This deactivates the popup; ImageLoadedCallback reactivates it on the next successful
		// load.
		gameObject.SetActive(false);
	}
	
	#region CALLBACKS
	
	public void ImageLoadedCallback(bool error, Texture2D texture)
	{		
		if(!error) {	
		
			SingletonGameObject<HomeCollectionManager>.Instance.SetSpecialPopUpLoaded(true);
			
			// Activated before the button loads, so the Animator is active when ShowPopUp plays
			// Show.
			gameObject.SetActive(true);
			
			popupButton.OnImageLoaded += ShowPopUp;
			popupButton.url = _specialPromoPopUp.url;
			popupButton.scheme = _specialPromoPopUp.scheme;
			popupButton.LoadButtonImage(texture);
		
		}
	}
	
	#endregion
}
