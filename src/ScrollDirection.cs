/*
 * Scroll direction values, numbered 0, 1 and 2 rather than as signed numbers.
 */
using UnityEngine;

public enum ScrollDirection
{
	ZERO,
	NEGATIVE,
	POSITIVE
}
