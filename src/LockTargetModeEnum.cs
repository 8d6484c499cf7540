using UnityEngine;

/// <summary>
/// SCENE is zero and ITEMS is one.
/// </summary>
public enum LockTargetModeEnum {


	SCENE,ITEMS,
	FULLSCREEN,
	MAIN_MENU
}
