/*
 * Three drag-direction options: both ways, positive only, or negative only.
 */
using UnityEngine;

public enum HumanDragAllowedDirection
{
	BOTH,
	POSITIVE,
	NEGATIVE
}
