/*
 * Info popup that shows the localized message for the id left in PopupIntermediateData and closes
 * the current popup on request.
 */
using UnityEngine;

using UnityEngine.UI;

using com.CYNORIX.GameManagerFramework.Base;

public class PopUpGenericInfoController : MonoBehaviour {

	public Text mensaje;

	void Start () {
		mensaje.text = LocalizationManager.getMessage (PopupIntermediateData.id);
	}

	public void ClosePopUp(){ 
		SingletonGameObject<GUIControl>.Instance.PopupManagerCloseCurrentPopup();
	}



}
