/*
 * Drag direction values, with NONE first as the zero default.
 */
using UnityEngine;

public enum HumanDragDirection{
	NONE,
	POSITIVE,
	NEGATIVE
}
