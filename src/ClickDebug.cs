/*
 * Moves the scene camera when this object is clicked. The camera travels to the assigned target if
 * there is one, otherwise to this object, and in both cases it looks at this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickDebug : MonoBehaviour, IPointerClickHandler
{

	public ScrollScene _scrollScene;
	public Transform _cameraTarget;

	private Transform _transform;


	void Awake()
	{
		_transform = transform;
	}

	void Start ()
	{
		if (_scrollScene == null) {
			// A scene object named ScrollScene is needed only when none was assigned in the
			// inspector.
			_scrollScene = GameObject.Find("ScrollScene").GetComponent<ScrollScene>();
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (_cameraTarget != null) {
			_scrollScene.SetCameraMovement(_cameraTarget, _transform);
		} else {
			_scrollScene.SetCameraMovement(_transform, _transform);
		}
	}
}
