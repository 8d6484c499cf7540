/*
 * Pop-up controller that fills in an update notice. It builds a sprite from the config's texture
 * for the background, and sets the text from two localized messages joined by a newline.
 * OpenDeviceStore opens a fixed store page.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateNotificationPopUpController :  NotificationPopUpController {
	[RedNull]
	public Image backgroundImage;
	[RedNull]
	public Text text;

	private Rect _rect;
	private Vector2 _pivot;
	private Sprite _sprite;

	/// <summary>
	/// Sprites made with Sprite.Create are not released with the scene, so the one built in
	/// ConfigureContent is destroyed along with this controller.
	/// </summary>
	void OnDestroy() {
		Destroy(_sprite);
	}
	
	protected override void ConfigureContent(PopUpConfig config) {
		UpdatePopUpConfig updatePopUpConfig = config as UpdatePopUpConfig;
		if(updatePopUpConfig != null && updatePopUpConfig.texture != null && backgroundImage != null) {
			// The rect spans the whole texture and the pivot is its centre; for example, a 512x256
			// texture gives a 512x256 sprite pivoted at 256,128.
			_rect = new Rect(0f, 0f, updatePopUpConfig.texture.width, updatePopUpConfig.texture.height);
			_pivot = new Vector2(0.5f, 0.5f);
			_sprite = Sprite.Create(updatePopUpConfig.texture, _rect, _pivot);			
			backgroundImage.sprite = _sprite;		
		} else {
			Debug.LogWarning("[UpdateNotificationPopUpController] Wrong configured. Texture is null");
		}
	    if(text != null ) {
	        
	        string localizedText = LocalizationManager.getMessage(InfoLocalizationDefs.UPDATE_MESSAGE_1) + "\n" + LocalizationManager.getMessage(InfoLocalizationDefs.UPDATE_MESSAGE_2);  
	        
	        if(localizedText != null) {
	            text.text = localizedText;
	        } else{
	            Debug.LogWarning("[UpdateNotificationPopUpController] Wrong configured. localized text is null ");
	        }
	    } else {
	        Debug.LogWarning("[UpdateNotificationPopUpController] Wrong configured. text is null ");
	    }
	}

	public void OpenDeviceStore() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.elvetec.myknitboutique");
	}
}
