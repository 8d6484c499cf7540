/*
 * Drives the popup that the promo button opens. LoadPopUp reads the promo data, subscribes
 * ShowPopUp to the popup button's OnImageLoaded, passes the URL and starts the image load.
 * OnDestroy removes the subscription. Show and Hide play animations, and HideAnimationFinished
 * deactivates the object.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class ConfigIngamePromoPopup : MonoBehaviour {
	
	private const string SHOW_ANIM = "Show";
	private const string HIDE_ANIM = "Hide";
	
	public GameObject fillBlack;
	public PopupPromoButton popupButton;
	public Animator animator;

	private IngamePromoButton _ingamePromoButton;
	
	private bool _imageLoaded = false;
	
	void Update() {
		
		// Sets _imageLoaded to true on the first frame in which popupButton reports its image as
		// downloaded.
		if(!_imageLoaded && popupButton.imageDowloaded) {
			
			_imageLoaded = true;
			
		}
		
	}
	
	void OnDestroy() {
		
		popupButton.OnImageLoaded -= ShowPopUp;
		
	}
	
	public void LoadPopUp() {
		
		_ingamePromoButton = SingletonGameObject<HomeCollectionManager>.Instance.GetIngamePromoButton();
		popupButton.OnImageLoaded += ShowPopUp;
		popupButton.url = _ingamePromoButton.url;
		popupButton.LoadButtonImage(SingletonGameObject<HomeCollectionManager>.Instance.GetImagePathForIngamePromoPopUp() + _ingamePromoButton.popUpImage);
	}
	
	
	public void ShowPopUp() {
		
		animator.Play(SHOW_ANIM);
	}
	
	public void HidePopUp() {
		
		animator.Play(HIDE_ANIM);
	}
	
	public void HideAnimationFinished() {
		
		// After this, callers must SetActive(true) before ShowPopUp, as
		// ConfigIngamePromoButton.LaunchOpenPopUpEvent does.
		gameObject.SetActive(false);
	}
}
