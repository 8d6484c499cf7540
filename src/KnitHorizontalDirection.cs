/*
 * Horizontal knitting order, with LEFT_TO_RIGHT as the zero default.
 */
using UnityEngine;

public enum KnitHorizontalDirection
{
	LEFT_TO_RIGHT,
	RIGHT_TO_LEFT
}
