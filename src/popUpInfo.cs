/*
 * Info popup: on Start it shows the localized message for the id in PopupIntermediateData, and
 * closeStore closes the current popup through the GUI control.
 */
using UnityEngine;
using UnityEngine.UI;
using com.CYNORIX.GameManagerFramework.Base;

public class popUpInfo : MonoBehaviour {

	public Text mensaje;

    void Start () {
        mensaje.text = LocalizationManager.getMessage(PopupIntermediateData.id);
    }

	public void closeStore()
	{
		SingletonGameObject<GUIControl>.Instance.PopupManagerCloseCurrentPopup();
	}
}
