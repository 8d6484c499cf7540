/*
 * Hands out the inspector-set array of objects to colorize.
 */
using UnityEngine;

public class ToolsFacade : MonoBehaviour {
	
	
	public GameObject[] objectsToColorize;
	
	public GameObject[] GetObjectsToColorize() {
		return objectsToColorize;
	}
}
