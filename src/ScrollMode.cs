/*
 * Scroll axis mode, with HORIZONTAL as the zero default.
 */
using UnityEngine;

public enum ScrollMode {

	HORIZONTAL,
	VERTICAL
}
