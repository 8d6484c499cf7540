/*
 * Photo confirmation popup. It shows the localized message for the pending popup id; on confirm it
 * starts the tagged photo session with photoDelayTime as the delay, then closes.
 */
using UnityEngine;

using UnityEngine.UI;

using com.CYNORIX.GameManagerFramework.Base;

public class PopUpPhotoController : MonoBehaviour {

	public Text mensaje;
	public float photoDelayTime = 1f;

	void Start ()
	{
		mensaje.text = LocalizationManager.getMessage (PopupIntermediateData.id);
	}

	public void Confirm ()
	{
		GameObject go = GameObject.FindGameObjectWithTag (Tags.PHOTOSESSION_MANAGER);
		if (go != null) {
			go.GetComponent<PhotoSessionManager> ().StartPhotoSession (photoDelayTime);
		}
		// The popup closes even when no object carries the photo session tag.
		ClosePopUp ();
	}

	public void ClosePopUp ()
	{
		SingletonGameObject<GUIControl>.Instance.PopupManagerCloseCurrentPopup ();
	}
}
