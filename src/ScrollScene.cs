/*
 * Sends the camera movement toward a target position while looking at another transform. It
 * subscribes to the finish event for each move and detaches when that event fires.
 */
using UnityEngine;

public class ScrollScene : MonoBehaviour {

	[RedNull]
	public CameraMovement cameraMovement;

	private bool _isCameraMoving = false;

	public void SetCameraMovement(Transform targetPosition, Transform targetLookAt)
	{
		cameraMovement.SetTarget(targetPosition.position, targetLookAt.position);
		cameraMovement.OnFinishMovement += OnFinishCameraMovement;
		cameraMovement.IsMovementActive = true;
	}

	public void OnFinishCameraMovement()
	{
		cameraMovement.OnFinishMovement -= OnFinishCameraMovement;
	}

}
