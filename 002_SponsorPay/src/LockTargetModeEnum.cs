using UnityEngine;

/// <summary>
/// Both members sit on one line; SCENE is zero and ITEMS is one.
/// </summary>
public enum LockTargetModeEnum {


	SCENE,ITEMS
}
