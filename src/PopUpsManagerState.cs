/*
 * Pop-up manager states, where IDLE is the zero default, then CLOSING and OPENING.
 */
using UnityEngine;

public enum PopUpsManagerState {

	IDLE,
	CLOSING,
	OPENING

}
