/*
 * Pop-up blocking flag, where ENABLED is the zero default.
 */
using UnityEngine;

public enum PopUpBlock
{
	ENABLED, DISABLED

}
