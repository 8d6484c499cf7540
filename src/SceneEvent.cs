/*
 * Scene event kinds, with NONE as the zero default.
 */
using UnityEngine;

public enum  SceneEvent
{
	NONE,
	DREESUP,
	TOOL,
	GUIDED_GAME
}
