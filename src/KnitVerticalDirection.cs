/*
 * Vertical knitting order, with UP_TO_DOWN as the zero default.
 */
using UnityEngine;

public enum KnitVerticalDirection
{
	UP_TO_DOWN,
	DOWN_TO_UP
}
