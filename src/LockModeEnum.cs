/*
 * Lock kinds, purchase lock being zero and video lock one.
 */
using UnityEngine;

public enum LockModeEnum
{
	PURCHASE_LOCK,
	VIDEO_LOCK
}
