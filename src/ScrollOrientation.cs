/*
 * Scroll orientation axis, with HORIZONTAL as the zero default.
 */
using UnityEngine;

public enum ScrollOrientation
{
	HORIZONTAL,
	VERTICAL
}
