/*
 * Lock trigger kinds: time, event or mixed, numbered 0 to 2.
 */
using UnityEngine;

public enum LockTriggerModeEnum
{	
	TIME_TRIGGER,
	EVENT_TRIGGER,
	MIX_TRIGGER
}
