/*
 * Sets the mute button's icon from the audio state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteButtonView : MonoBehaviour {

	[RedNull]
	public Sprite muteSprite;

	[RedNull]
	public Sprite unMuteSprite;

	[RedNull]
	public Image icon;

	public bool isConfigured () {
		// If any inspector reference is unset, it logs a warning and leaves the icon unchanged.
		if (muteSprite == null || unMuteSprite == null || icon == null ) {
			Debug.LogWarning ("[MuteButton] Check Editor configuration!!");
			return false;
		} else {
			return true;
		}
	}	

	public void SetupButton(bool isMute){
		if (isConfigured()) {
			// The icon shows the opposite state: the unmute sprite while muted, the mute sprite
			// otherwise.
			if (isMute){
				icon.overrideSprite = unMuteSprite;
			}
			else{
				icon.overrideSprite = muteSprite;
			}
		}
	}
}
