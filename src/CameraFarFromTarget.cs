/*
 * Keeps the camera's far clip plane just beyond a target: whenever the distance changes, the far
 * plane is set to the camera-to-target distance plus offset, so 40 units away with offset 10 gives
 * 50.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFarFromTarget : MonoBehaviour {
	
	[RedNullAttribute]
	public Transform target;
	public float offset = 10f;
	
	private Transform _transform;
	private float _lastDistance;
	
	void Start () {
		_transform = transform;
		
		// Without a target the component disables itself, so Update never reads a null target.
		if(target == null) {
			Debug.LogWarning("[CameraFarFromTarget] target == NULL");
			enabled = false;
		}
	}
	
	void Update () {
	
		float currentDist = Vector3.Magnitude( target.position - _transform.position );
		
		if(_lastDistance != currentDist) {
			camera.farClipPlane = currentDist + offset;
			_lastDistance = currentDist;
		}
	}
}
