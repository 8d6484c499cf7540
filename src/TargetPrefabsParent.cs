/*
 * On start, sets the ActionObject's parent and scrolling parent to this object's current parent.
 */
using UnityEngine;

public class TargetPrefabsParent : MonoBehaviour {
	
	void Start() {
		GetComponent<ActionObject>().parentWhenScrolling = transform.parent;
		GetComponent<ActionObject>().parent = transform.parent;
	}
	
	void Update() {
		
	}
}
