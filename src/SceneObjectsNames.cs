/*
 * Serializable scene name with the object names pop-ups are placed beneath.
 */
using System;

[Serializable]
public class SceneObjectsNames {
	public string sceneName;
	public string[] gameObjectsName;
}
