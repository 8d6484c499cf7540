/*
 * Connects the age gate inside this popup to the pending intermediate action. Passing the gate
 * executes PopUpIntermediateFunctions and closes the current popup; an error is only logged. Gate
 * handlers are attached in Start and detached in OnDestroy. Pressing Space reopens the age gate
 * popup and attaches a one-shot handler to the popup manager's opened event.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;
using CYNORIX.Miscellaneous;

public class Popup_AgeGate_Controller : MonoBehaviour
{
	AgegateController agegateController;

	// The gate is on the pop-up this controller is on.
	void Start()
	{
		agegateController = GetComponentInChildren<AgegateController>();
		if (agegateController != null)
		{
			agegateController.OnAgegatePass += OnAgegatePass;
			agegateController.OnAgegateError += OnAgegateError;
		}
	}

	void OnDestroy()
	{
		if (agegateController != null)
		{
			agegateController.OnAgegatePass -= OnAgegatePass;
			agegateController.OnAgegateError -= OnAgegateError;
		}
		// The exists check avoids touching the GUIControl singleton when it no longer exists
		// during teardown.
		if(SingletonGameObject<GUIControl>.exists)
			SingletonGameObject<GUIControl>.Instance.popupManager.OnOpenedOk-= OnAgegateOpened;
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{

			SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_AGEGATE);
			// Removing the handler before adding it stops repeated presses from stacking
			// duplicates.
			SingletonGameObject<GUIControl>.Instance.popupManager.OnOpenedOk -= OnAgegateOpened;
			SingletonGameObject<GUIControl>.Instance.popupManager.OnOpenedOk += OnAgegateOpened;
		}
	}

	void OnAgegateOpened()
	{
		// The handler detaches itself, so it runs only once per open.
		SingletonGameObject<GUIControl>.Instance.popupManager.OnOpenedOk -= OnAgegateOpened;
	}

	void OnAgegatePass()
	{
		Debug.Log ( "[PopupAgegateController] Pass");
		PopUpIntermediateFunctions.Run();
		SingletonGameObject<GUIControl>.Instance.PopupManagerCloseCurrentPopup();
	}

	void OnAgegateError()
	{
		Debug.Log ( "[PopupAgegateController] Error");
	}
}
