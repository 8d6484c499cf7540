/*
 * Pop-up action kinds, where OPEN is zero and CLOSE is one.
 */
using UnityEngine;

public enum PopUpActionType {

	OPEN,
	CLOSE
}
